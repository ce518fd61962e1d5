namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
  partial class SelectLiveViewChannelsPage
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectLiveViewChannelsPage));
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinTree.Override ultraTreeIfGauge = new Infragistics.Win.UltraWinTree.Override();
      Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
      Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.m_TreeView = new Infragistics.Win.UltraWinTree.UltraTree();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.m_ViewType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).BeginInit();
      this.groupBox3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_ViewType)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBox2
      // 
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Controls.Add(this.m_TreeView);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // m_TreeView
      // 
      this.m_TreeView.AllowAutoDragScrolling = false;
      this.m_TreeView.AllowDrop = true;
      resources.ApplyResources(this.m_TreeView, "m_TreeView");
      appearance1.BackColor = System.Drawing.SystemColors.Window;
      appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
      resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
      resources.ApplyResources(appearance1, "appearance1");
      appearance1.ForceApplyResources = "FontData|";
      this.m_TreeView.Appearance = appearance1;
      this.m_TreeView.Name = "m_TreeView";
      ultraTreeIfGauge.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
      this.m_TreeView.Override = ultraTreeIfGauge;
      this.m_TreeView.ViewStyle = Infragistics.Win.UltraWinTree.ViewStyle.OutlookExpress;
      this.m_TreeView.CellValueChanged += new Infragistics.Win.UltraWinTree.CellValueChangedEventHandler(this.OnCellValueChanged);
      // 
      // groupBox3
      // 
      resources.ApplyResources(this.groupBox3, "groupBox3");
      this.groupBox3.Controls.Add(this.m_ViewType);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.TabStop = false;
      // 
      // m_ViewType
      // 
      appearance6.BackColorDisabled = System.Drawing.Color.Transparent;
      resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
      resources.ApplyResources(appearance6, "appearance6");
      appearance6.ForceApplyResources = "FontData|";
      this.m_ViewType.Appearance = appearance6;
      this.m_ViewType.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.m_ViewType.CheckedIndex = 0;
      valueListItem3.DataValue = "Decimal point";
      resources.ApplyResources(valueListItem3, "valueListItem3");
      valueListItem3.ForceApplyResources = "";
      valueListItem4.DataValue = "Decimal comma";
      resources.ApplyResources(valueListItem4, "valueListItem4");
      valueListItem4.ForceApplyResources = "";
      valueListItem1.DataValue = "Decimal comma";
      resources.ApplyResources(valueListItem1, "valueListItem1");
      valueListItem1.ForceApplyResources = "";
      this.m_ViewType.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem3,
            valueListItem4,
            valueListItem1});
      this.m_ViewType.ItemSpacingHorizontal = 10;
      this.m_ViewType.ItemSpacingVertical = 5;
      resources.ApplyResources(this.m_ViewType, "m_ViewType");
      this.m_ViewType.Name = "m_ViewType";
      // 
      // SelectLiveViewChannelsPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox3);
      this.Name = "SelectLiveViewChannelsPage";
      this.groupBox2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).EndInit();
      this.groupBox3.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_ViewType)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox groupBox2;
    private Infragistics.Win.UltraWinTree.UltraTree m_TreeView;
    private System.Windows.Forms.GroupBox groupBox3;
    private Infragistics.Win.UltraWinEditors.UltraOptionSet m_ViewType;
  }
}
