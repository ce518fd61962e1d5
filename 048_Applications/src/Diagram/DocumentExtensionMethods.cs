/*
 * Reports whether a Nevron node list holds any TargetShape element, scanning by type rather than
 * by name.
 */
namespace Jalvirio.Diagramer.Application.Diagram
{
    using System;
    using System.Linq;

    using Jalvirio.Diagramer.Application.Nodes;

    using Nevron.Dom;

    /// <summary>
    /// Extension methods for nodes.
    /// </summary>
    public static class DocumentExtensionMethods
    {
        public static bool ExistsTargetNodes(this NNodeList nodes)
        {
            try
            {
                if (nodes == null || nodes.Count <= 0)
                {
                    return false;
                }

                if (nodes.OfType<TargetShape>().Any())
                {
                    return true;
                }

                return false;
            }
            catch
            {
                // Any exception raised while scanning is swallowed and reported as no target
                // nodes.
                return false;
            }            
        }
    }
}
