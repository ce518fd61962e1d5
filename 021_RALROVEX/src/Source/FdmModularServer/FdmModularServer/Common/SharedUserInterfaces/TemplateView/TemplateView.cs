using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using IAccessControlService = Jalvirio.Fdm.Common.Interfaces.AccessControlService.IAccessControlService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView
{
    /// <summary>
    /// The tree of the template folders and templates of the template service. A node can be dragged
    /// (as <see cref="UltraTreeNode"/> in <see cref="DataFormats.Serializable"/>) when drag and drop is allowed.
    /// </summary>
    public class TemplateView : UserControl
    {
        private readonly UltraTree _tree = new UltraTree { Dock = DockStyle.Fill, HideSelection = false };
        private readonly Button _helpButton = new Button { Text = "?", Dock = DockStyle.Top };
        private TemplateViewOperationModes _operationModes;

        public TemplateView()
        {
            Controls.Add(_tree);
            Controls.Add(_helpButton);
            _helpButton.Click += (sender, e) => OnlineHelp.OpenHelp(this, OnlineHelpKey.TemplateManagement);
            _tree.AfterSelect += (sender, e) => SelectedTemplateNodeChanged?.Invoke(this, EventArgs.Empty);
            _tree.NodeMouseDoubleClick += OnTreeNodeDoubleClick;
            _tree.SelectionDragStart += OnTreeSelectionDragStart;
        }

        public event EventHandler<EventArgs> SelectedTemplateNodeChanged;

        public event EventHandler<TemplateNodeEventArgs> NodeDoubleClicked;

        public bool IsHelpButtonVisible
        {
            get { return _helpButton.Visible; }
            set { _helpButton.Visible = value; }
        }

        public ITemplateNode SelectedTemplateNode
        {
            get { return _tree.SelectedNodes.Count > 0 ? _tree.SelectedNodes[0].Tag as ITemplateNode : null; }
        }

        public void Initialize(TemplateViewOperationModes operationModes, ITemplateService templateService, IDatabaseService databaseService, IAccessControlService accessControlService)
        {
            _operationModes = operationModes;
            _tree.Nodes.Clear();
            if (templateService.RootNode != null)
            {
                foreach (var child in templateService.RootNode.Children)
                {
                    _tree.Nodes.Add(CreateNode(child));
                }
            }
        }

        private static UltraTreeNode CreateNode(ITemplateNode templateNode)
        {
            var node = new UltraTreeNode(templateNode.DatabaseId.ToString(System.Globalization.CultureInfo.InvariantCulture), templateNode.Name) { Tag = templateNode };
            foreach (var child in templateNode.Children)
            {
                node.Nodes.Add(CreateNode(child));
            }

            return node;
        }

        private void OnTreeNodeDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var templateNode = e.Node.Tag as ITemplateNode;
            if (templateNode != null)
            {
                NodeDoubleClicked?.Invoke(this, new TemplateNodeEventArgs(templateNode));
            }
        }

        private void OnTreeSelectionDragStart(object sender, EventArgs e)
        {
            if ((_operationModes & TemplateViewOperationModes.AllowDragDrop) == TemplateViewOperationModes.AllowDragDrop && _tree.SelectedNodes.Count > 0)
            {
                _tree.DoDragDrop(new DataObject(DataFormats.Serializable, _tree.SelectedNodes[0]), DragDropEffects.Copy | DragDropEffects.Move);
            }
        }
    }

    /// <summary>
    /// The template node an event of the <see cref="TemplateView"/> is about.
    /// </summary>
    public class TemplateNodeEventArgs : EventArgs
    {
        public TemplateNodeEventArgs(ITemplateNode templateNode)
        {
            TemplateNode = templateNode;
        }

        public ITemplateNode TemplateNode { get; private set; }
    }
}
