/*
 * Mutable template tree node holding a name, node type, movability flag and template reference,
 * with a parent link and a list of children that callers manage.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    public class TemplateNode : ITemplateNode
    {
        private readonly IList<ITemplateNode> m_children = new List<ITemplateNode>();

        /// <summary>
        /// Starts at -1 rather than 0 for nodes that are never given a reference.
        /// </summary>
        private long m_visualizationTemplateRef = -1;
        private string m_name;
        private bool m_canMove = true;
        private TemplateNodeType m_templateNodeType;

        public long DatabaseId { get; set; }
        public string Name
        {
            get
            {
                // Null and empty stored names both read back as an empty string, so callers never
                // see null.
                if (string.IsNullOrEmpty(m_name))
                {
                    return string.Empty;
                }
                return m_name;
            }
            set { m_name = value; }
        }

        public bool CanMove
        {
            get { return m_canMove; }
            set { m_canMove = value; }
        }


        public long VisualizationTemplateRef
        {
            get { return m_visualizationTemplateRef; }
            set { m_visualizationTemplateRef = value; }
        }

        public TemplateNodeType NodeType
        {
            get { return m_templateNodeType; }
            set { m_templateNodeType = value; }
        }
        
        public ITemplateNode Parent { get; set; }

        /// <summary>
        /// Returns the single owned list itself, so callers can add or remove children directly;
        /// the list reference itself never changes.
        /// </summary>
        public IList<ITemplateNode> Children
        {
            get { return m_children; }
        }

        /// <summary>
        /// Appends in enumeration order and allows duplicates, but does not set the Parent of the
        /// added nodes; a null sequence throws.
        /// </summary>
        public void AddRange(IEnumerable<ITemplateNode> children)
        {
            foreach (ITemplateNode item in children)
            {
                m_children.Add(item);
            }
        }

        public void ClearAll()
        {
            m_children.Clear();
        }
    }
}
