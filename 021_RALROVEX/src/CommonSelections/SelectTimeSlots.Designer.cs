namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    partial class SelectTimeSlots
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTimeSlots));
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this.m_SelectedTimeSlots = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_add = new Infragistics.Win.Misc.UltraButton();
            this.m_remove = new Infragistics.Win.Misc.UltraButton();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.m_PeriodSelector = new Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector.PeriodSelector();
            this.m_compare = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(this.m_SelectedTimeSlots)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_compare)).BeginInit();
            this.SuspendLayout();
            // 
            // m_SelectedTimeSlots
            // 
            resources.ApplyResources(this.m_SelectedTimeSlots, "m_SelectedTimeSlots");
            this.m_SelectedTimeSlots.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.m_SelectedTimeSlots.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.m_SelectedTimeSlots.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.m_SelectedTimeSlots.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.m_SelectedTimeSlots.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.m_SelectedTimeSlots.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.m_SelectedTimeSlots.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.m_SelectedTimeSlots.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.m_SelectedTimeSlots.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.m_SelectedTimeSlots.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            this.m_SelectedTimeSlots.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.m_SelectedTimeSlots.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.m_SelectedTimeSlots.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.m_SelectedTimeSlots.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.m_SelectedTimeSlots.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.m_SelectedTimeSlots.Name = "m_SelectedTimeSlots";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.m_add, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_remove, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // m_add
            // 
            resources.ApplyResources(this.m_add, "m_add");
            appearance5.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.arrow_down_blue;
            appearance5.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance5.ImageVAlign = Infragistics.Win.VAlign.Middle;
            resources.ApplyResources(appearance5.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance5, "appearance1");
            appearance5.ForceApplyResources = "FontData|";
            this.m_add.Appearance = appearance5;
            this.m_add.Name = "m_add";
            this.m_add.Click += new System.EventHandler(this.OnButtonAddClick);
            // 
            // m_remove
            // 
            appearance4.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.arrow_up_blue;
            appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance4.ImageVAlign = Infragistics.Win.VAlign.Middle;
            resources.ApplyResources(appearance4.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance4, "appearance2");
            appearance4.ForceApplyResources = "FontData|";
            this.m_remove.Appearance = appearance4;
            resources.ApplyResources(this.m_remove, "m_remove");
            this.m_remove.Name = "m_remove";
            this.m_remove.Click += new System.EventHandler(this.OnButtonRemoveClick);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.m_PeriodSelector, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // m_PeriodSelector
            // 
            resources.ApplyResources(this.m_PeriodSelector, "m_PeriodSelector");
            this.m_PeriodSelector.MaxStopTime = null;
            this.m_PeriodSelector.MinRange = null;
            this.m_PeriodSelector.MinStartTime = null;
            this.m_PeriodSelector.Name = "m_PeriodSelector";
            this.m_PeriodSelector.RangeChanged += new System.EventHandler<Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector.RangeChangedEventArgs>(this.OnPeriodSelectorRangeChanged);
            // 
            // m_compare
            // 
            resources.ApplyResources(this.m_compare, "m_compare");
            this.m_compare.Name = "m_compare";
            this.m_compare.CheckedChanged += new System.EventHandler(this.OnCompareCheckedChanged);
            // 
            // SelectTimeSlots
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_compare);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.m_SelectedTimeSlots);
            this.Name = "SelectTimeSlots";
            ((System.ComponentModel.ISupportInitialize)(this.m_SelectedTimeSlots)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_compare)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinGrid.UltraGrid m_SelectedTimeSlots;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.Misc.UltraButton m_add;
        private Infragistics.Win.Misc.UltraButton m_remove;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector.PeriodSelector m_PeriodSelector;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_compare;

    }
}
