namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    partial class SelectBatchSettingsAndChannels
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectBatchSettingsAndChannels));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_optionSet = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_TreeView = new Infragistics.Win.UltraWinTree.UltraTree();
            this.m_instantaneousButton = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_optionSet)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_instantaneousButton)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.m_optionSet);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_optionSet
            // 
            this.m_optionSet.AccessibleDescription = null;
            this.m_optionSet.AccessibleName = null;
            resources.ApplyResources(this.m_optionSet, "m_optionSet");
            this.m_optionSet.BackgroundImage = null;
            this.m_optionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.m_optionSet.Font = null;
            this.m_optionSet.ItemSpacingHorizontal = 10;
            this.m_optionSet.Name = "m_optionSet";
            this.m_optionSet.ValueChanged += new System.EventHandler(this.OnReportTypeChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.m_TreeView);
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_TreeView
            // 
            this.m_TreeView.AccessibleDescription = null;
            this.m_TreeView.AccessibleName = null;
            this.m_TreeView.AllowAutoDragScrolling = false;
            this.m_TreeView.AllowDrop = true;
            resources.ApplyResources(this.m_TreeView, "m_TreeView");
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            resources.ApplyResources(appearance1, "appearance1");
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            appearance1.ForceApplyResources = "FontData|";
            this.m_TreeView.Appearance = appearance1;
            this.m_TreeView.Font = null;
            this.m_TreeView.Name = "m_TreeView";
            _override1.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
            this.m_TreeView.Override = _override1;
            this.m_TreeView.ViewStyle = Infragistics.Win.UltraWinTree.ViewStyle.OutlookExpress;
            this.m_TreeView.CellValueChanged += new Infragistics.Win.UltraWinTree.CellValueChangedEventHandler(this.OnCellValueChanged);
            // 
            // m_instantaneousButton
            // 
            this.m_instantaneousButton.AccessibleDescription = null;
            this.m_instantaneousButton.AccessibleName = null;
            resources.ApplyResources(this.m_instantaneousButton, "m_instantaneousButton");
            appearance2.BackColorDisabled = System.Drawing.SystemColors.Window;
            appearance2.BackColorDisabled2 = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance2, "appearance2");
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            appearance2.ForceApplyResources = "FontData|";
            this.m_instantaneousButton.Appearance = appearance2;
            this.m_instantaneousButton.BackgroundImage = null;
            this.m_instantaneousButton.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.m_instantaneousButton.Font = null;
            valueListItem1.DataValue = "Instantaneous";
            resources.ApplyResources(valueListItem1, "valueListItem1");
            valueListItem1.ForceApplyResources = "";
            this.m_instantaneousButton.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1});
            this.m_instantaneousButton.Name = "m_instantaneousButton";
            this.m_instantaneousButton.ValueChanged += new System.EventHandler(this.OnMeasurementValuesSelected);
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = null;
            this.groupBox3.AccessibleName = null;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.BackgroundImage = null;
            this.groupBox3.Controls.Add(this.m_instantaneousButton);
            this.groupBox3.Font = null;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // SelectBatchSettingsAndChannels
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Font = null;
            this.Name = "SelectBatchSettingsAndChannels";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_optionSet)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_TreeView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_instantaneousButton)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private Infragistics.Win.UltraWinTree.UltraTree m_TreeView;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet m_optionSet;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet m_instantaneousButton;
        private System.Windows.Forms.GroupBox groupBox3;
    }
}
