namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    partial class PlantViewWithCheckbox
    {
        private System.ComponentModel.IContainer components;

        private Infragistics.Win.UltraWinTree.UltraTree m_TreeView;
        private System.Windows.Forms.GroupBox m_Title;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlantViewWithCheckbox));
            Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
            this.m_TreeView = new Infragistics.Win.UltraWinTree.UltraTree();
            this.m_Title = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).BeginInit();
            this.m_Title.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TreeView
            // 
            this.m_TreeView.AccessibleDescription = null;
            this.m_TreeView.AccessibleName = null;
            this.m_TreeView.AllowDrop = true;
            resources.ApplyResources(this.m_TreeView, "m_TreeView");
            this.m_TreeView.Font = null;
            this.m_TreeView.Name = "m_TreeView";
            _override1.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
            this.m_TreeView.Override = _override1;
            this.m_TreeView.CellValueChanged += new Infragistics.Win.UltraWinTree.CellValueChangedEventHandler(this.OnCellValueChanged);
            // 
            // m_Title
            // 
            this.m_Title.AccessibleDescription = null;
            this.m_Title.AccessibleName = null;
            resources.ApplyResources(this.m_Title, "m_Title");
            this.m_Title.BackgroundImage = null;
            this.m_Title.Controls.Add(this.m_TreeView);
            this.m_Title.Font = null;
            this.m_Title.Name = "m_Title";
            this.m_Title.TabStop = false;
            // 
            // PlantViewWithCheckbox
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_Title);
            this.Font = null;
            this.Name = "PlantViewWithCheckbox";
            ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).EndInit();
            this.m_Title.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
