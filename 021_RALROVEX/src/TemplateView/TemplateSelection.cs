/*
 * A user control that builds an ordered list of template nodes chosen from a tree view, keeping
 * the list in a one-column grid. Nodes enter through the add button, a double-click in the tree or
 * a drag from the tree. Each grid row shows the node's name and holds the node itself in its Tag.
 * The up and down buttons or a drag inside the grid reorder rows, and the remove button, a row
 * double-click or a drag out of the grid delete them. Add, Remove and each move refresh the
 * buttons and then raise SelectedTemplateNodesChanged. Initialize must run before AllTemplateNodes
 * is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using IAccessControlService=Jalvirio.Fdm.Common.Interfaces.AccessControlService.IAccessControlService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView
{
	public partial class TemplateSelection : UserControl
	{
		#region Private Fields

		/// <summary>
		/// Set only by Initialize; AllTemplateNodes reads its RootNode, so that property throws a
		/// NullReferenceException before Initialize.
		/// </summary>
		private ITemplateService _templateService;

		#endregion

		#region Public Events

		/// <summary>
		/// Raised once per add, remove or reorder; ClearAll on its own does not raise it.
		/// </summary>
		public event EventHandler<EventArgs> SelectedTemplateNodesChanged;

		#endregion

		#region Constructors and Destructors

		public TemplateSelection()
		{
			InitializeComponent();

			_templatesGroupBox.Text = Resources.SharedUserInterface.Resources.TemplateSelection_Templates;
			_selectionGroupBox.Text = Resources.SharedUserInterface.Resources.TemplateSelection_SelectedTemplates;

			// Sets the buttons' starting enabled state from the tree selection and the still-empty
			// grid.
			UpdateButtons();
		}

		#endregion

		#region Public Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList<ITemplateNode> AllTemplateNodes
		{
			// Flattens the tree into its Control-type nodes, depth first in child order; nodes of
			// other types serve only as containers.
			get { return GetAllChildTemplateNodes(_templateService.RootNode).ToList(); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList<ITemplateNode> SelectedTemplateNodes
		{
			get
			{
				var templateNodes = new List<ITemplateNode>();
				// The list follows grid row order and is read from each row's Tag, not from the
				// displayed name.
				foreach (UltraDataRow row in _selectedTemplatesDataSource.Rows)
				{
					var templateNode = (ITemplateNode) row.Tag;
					templateNodes.Add(templateNode);
				}
				return templateNodes;
			}
			set
			{
				// Replaces the list, and CanAdd drops nulls, non-Control nodes and repeats, so
				// setting [A, B, A] yields [A, B]. Each accepted node raises the change event
				// once.
				ClearAll();
				foreach (var node in value)
				{
					if (CanAdd(node)) Add(node);
				}
			}
		}

		#endregion

		#region Public Methods and Operators

		public void Initialize(IDatabaseService databaseService, ITemplateService templateService, IAccessControlService accessControlService)
		{
			_templateService = templateService;

			_templateView.Initialize(TemplateViewOperationModes.SelectTrendTemplates | TemplateViewOperationModes.AllowDragDrop, templateService, databaseService, accessControlService);
		}

		#endregion

		#region Methods

		protected virtual void OnSelectedTemplatesChanged()
		{
			// Copying the delegate first means a handler removed between the null check and the
			// call cannot cause a null invocation.
			var eh = SelectedTemplateNodesChanged;
			if (eh != null) eh(this, EventArgs.Empty);
		}

		private void UpdateButtons()
		{
			_addButton.Enabled = CanAdd(_templateView.SelectedTemplateNode);
			_removeButton.Enabled = CanRemove();
			_upButton.Enabled = CanMoveUp();
			_downButton.Enabled = CanMoveDown();
		}

		/// <summary>
		/// Only Control nodes may be added. The duplicate check compares Tags by reference, so a
		/// different object for the same template counts as new.
		/// </summary>
		private bool CanAdd(ITemplateNode templateNode)
		{
			if (templateNode == null) return false;
			if (templateNode.NodeType != TemplateNodeType.Control) return false;

			foreach (UltraDataRow row in _selectedTemplatesDataSource.Rows)
			{
				if (row.Tag == templateNode) return false;
			}

			return true;
		}

		private void Add(ITemplateNode templateNode)
		{
			var row = _selectedTemplatesDataSource.Rows.Add(true, new object[] {templateNode.Name});
			// CanAdd and SelectedTemplateNodes read the node back from this Tag.
			row.Tag = templateNode;
			// Selecting the new row makes the remove and move buttons act on it.
			_selectedTemplatesGrid.Rows[row.Index].Selected = true;
			UpdateButtons();
			OnSelectedTemplatesChanged();
		}

		private bool CanRemove()
		{
			return _selectedTemplatesGrid.Selected.Rows.All.Length > 0;
		}

		private void Remove()
		{
			var index = _selectedTemplatesGrid.Selected.Rows[0].Index;
			_selectedTemplatesDataSource.Rows.RemoveAt(index);
			// The row that moved into the freed index is selected; if the last row was removed,
			// the new last row is. With 3 rows, removing index 2 selects index 1, and removing the
			// only row selects nothing.
			if (index < _selectedTemplatesGrid.Rows.Count) _selectedTemplatesGrid.Rows[index].Selected = true;
			else if (_selectedTemplatesGrid.Rows.Count > 0) _selectedTemplatesGrid.Rows[_selectedTemplatesGrid.Rows.Count - 1].Selected = true;
			UpdateButtons();
			OnSelectedTemplatesChanged();
		}

		private bool CanMoveUp()
		{
			var selectedRow = _selectedTemplatesGrid.Selected.Rows.Cast<UltraGridRow>().FirstOrDefault();
			return selectedRow != null && selectedRow.Index > 0;
		}

		private void MoveUp()
		{
			var index = _selectedTemplatesGrid.Selected.Rows[0].Index;
			MoveRow(index, index - 1);
			UpdateButtons();
			OnSelectedTemplatesChanged();
		}

		private bool CanMoveDown()
		{
			var selectedRow = _selectedTemplatesGrid.Selected.Rows.Cast<UltraGridRow>().FirstOrDefault();
			// With 3 rows, index 1 can move down (2 < 3) but index 2 cannot.
			return selectedRow != null && (selectedRow.Index + 1) < _selectedTemplatesGrid.Rows.Count;
		}

		private void MoveDown()
		{
			var index = _selectedTemplatesGrid.Selected.Rows[0].Index;
			MoveRow(index, index + 1);
			UpdateButtons();
			OnSelectedTemplatesChanged();
		}

		private bool CanMoveRow(int oldIndex, int newIndex)
		{
			// Only a drop of a row onto itself is rejected.
			return oldIndex != newIndex;
		}

		private void MoveRow(int oldIndex, int newIndex)
		{
			// Rebuilds the row rather than moving it: the cell value and Tag are copied, the old
			// row is removed, and a new one is inserted. newIndex applies after the removal, so
			// moving index 0 to 2 in 3 rows puts the row last. Callers must refresh the buttons
			// and raise the event themselves.
			var oldRow = _selectedTemplatesDataSource.Rows[oldIndex];
			var values = new object[] {oldRow.GetCellValue(0)};
			_selectedTemplatesDataSource.Rows.Remove(oldRow);
			var newRow = _selectedTemplatesDataSource.Rows.Insert(newIndex, values);
			newRow.Tag = oldRow.Tag;
			_selectedTemplatesGrid.Rows[newIndex].Selected = true;
		}

		private void ClearAll()
		{
			// Neither refreshes the buttons nor raises the event; the setter's Add calls do that
			// once a node is accepted.
			_selectedTemplatesDataSource.Rows.Clear();
		}

		private IEnumerable<ITemplateNode> GetAllChildTemplateNodes(ITemplateNode node)
		{
			if (node == null) return Enumerable.Empty<ITemplateNode>();
			if (node.NodeType == TemplateNodeType.Control) return new[] {node};

			var templateNodes = new List<ITemplateNode>();
			foreach (var child in node.Children)
			{
				templateNodes.AddRange(GetAllChildTemplateNodes(child));
			}
			return templateNodes;
		}

		private void OnDragDrop(object sender, DragEventArgs args)
		{
			var templateNode = GetTemplateNodeFromDragEvent(args);
			if (CanAdd(templateNode)) Add(templateNode);
			args.Effect = DragDropEffects.None; // Don't move the node out of the tree.
		}

		private void OnDragOver(object sender, DragEventArgs args)
		{
			var templateNode = GetTemplateNodeFromDragEvent(args);
			// Effect is left unchanged for nodes CanAdd rejects.
			if (CanAdd(templateNode)) args.Effect = DragDropEffects.Copy;
		}

		private ITemplateNode GetTemplateNodeFromDragEvent(DragEventArgs dragEventArgs)
		{
			// Anything other than a tree node whose Tag is an ITemplateNode yields null, which
			// CanAdd rejects. This lets this handler pair ignore grid-row drags, which the other
			// pair handles.
			var treeNode = (dragEventArgs.Data.GetData(DataFormats.Serializable) as Infragistics.Win.UltraWinTree.UltraTreeNode);
			if (treeNode == null) return null;
			return treeNode.Tag as ITemplateNode;
		}

		private void AddButtonOnClick(object sender, EventArgs e)
		{
			var node = _templateView.SelectedTemplateNode;
			if (CanAdd(node)) Add(node);
		}

		private void RemoveButtonOnClick(object sender, EventArgs e)
		{
			if (CanRemove()) Remove();
		}

		private void UpButtonOnClick(object sender, EventArgs e)
		{
			if (CanMoveUp()) MoveUp();
		}

		private void DownButtonOnClick(object sender, EventArgs e)
		{
			if (CanMoveDown()) MoveDown();
		}

		private void TemplateViewOnSelectedTemplateNodeChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void TemplateViewOnNodeDoubleClicked(object sender, TemplateNodeEventArgs e)
		{
			if (CanAdd(e.TemplateNode)) Add(e.TemplateNode);
		}

		private void SelectedTemplatesGridOnAfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			UpdateButtons();
		}

		private void SelectedTemplatesGridOnDoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			if (CanRemove()) Remove();
		}

		private void SelectedTemplatesGridOnSelectionDrag(object sender, CancelEventArgs e)
		{
			var row = _selectedTemplatesGrid.Selected.Rows.Cast<UltraGridRow>().FirstOrDefault();
			if (row != null)
			{
				// DoDragDrop returns once the drop ends. The grid's own drop handler resets Effect
				// to None, so a reorder inside the grid does not come back as Move and remove the
				// row.
				var result = _selectedTemplatesGrid.DoDragDrop(row, DragDropEffects.Move);
				if (result == DragDropEffects.Move && CanRemove()) Remove();
			}
		}

		private void SelectedTemplatesGridOnDragOver(object sender, DragEventArgs e)
		{
			var row = e.Data.GetData(typeof (UltraGridRow)) as UltraGridRow;
			if (row != null)
			{
				// Converts the screen position of the drag to grid coordinates to find the row
				// under the pointer.
				var element = _selectedTemplatesGrid.DisplayLayout.UIElement.ElementFromPoint(_selectedTemplatesGrid.PointToClient(new System.Drawing.Point(e.X, e.Y)));
				var elementUnderMouse = element.GetContext(typeof (UltraGridRow), true) as UltraGridRow;
				if (elementUnderMouse != null)
				{
					var oldIndex = row.Index;
					var newIndex = elementUnderMouse.Index;
					e.Effect = CanMoveRow(oldIndex, newIndex) ? DragDropEffects.Move : DragDropEffects.None;

					var controlPoint = _selectedTemplatesGrid.PointToClient(new System.Drawing.Point(e.X, e.Y));
					// DragOver repeats while the pointer hovers, so within 20 px of an edge the
					// grid keeps scrolling one line per event. With height 333, Y = 320 (> 313)
					// scrolls down. This happens only while a row is under the pointer.
					const int overlap = 20;
					if (controlPoint.Y < overlap) _selectedTemplatesGrid.ActiveRowScrollRegion.Scroll(RowScrollAction.LineUp);
					else if (controlPoint.Y > _selectedTemplatesGrid.Height - overlap) _selectedTemplatesGrid.ActiveRowScrollRegion.Scroll(RowScrollAction.LineDown);
				}
			}
		}

		private void SelectedTemplatesGridOnDragDrop(object sender, DragEventArgs e)
		{
			var row = e.Data.GetData(typeof (UltraGridRow)) as UltraGridRow;
			if (row != null)
			{
				var oldIndex = row.Index;
				var element = _selectedTemplatesGrid.DisplayLayout.UIElement.ElementFromPoint(_selectedTemplatesGrid.PointToClient(new System.Drawing.Point(e.X, e.Y)));
				var elementUnderMouse = element.GetContext(typeof (UltraGridRow), true) as UltraGridRow;
				if (elementUnderMouse != null)
				{
					var newIndex = elementUnderMouse.Index;
					// Dropping row 0 onto row 2 of 3 rows places it last.
					MoveRow(oldIndex, newIndex);
					UpdateButtons();
					OnSelectedTemplatesChanged();
				}
				else
				{
					var grid = element.GetContext(typeof(UltraGrid)) as UltraGrid;
					if (grid == _selectedTemplatesGrid)
					{
						// A drop on the grid's empty area below the rows moves the dragged row to
						// the end.
						var newIndex = _selectedTemplatesGrid.Rows.Count - 1;
						MoveRow(oldIndex, newIndex);
						UpdateButtons();
						OnSelectedTemplatesChanged();
					}
				}
			}
			// Always cleared so the drag source never sees a Move from this grid.
			e.Effect = DragDropEffects.None;
		}

		#endregion
	}
}
