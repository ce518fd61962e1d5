namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    partial class SelectBatches
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectBatches));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_descriptionLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_descriptionFilter = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_FilteredBatchesList = new Jalvirio.Fdm.Common.SharedUserInterfaces.Batch.BatchesList();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_Add = new Infragistics.Win.Misc.UltraButton();
            this.m_Remove = new Infragistics.Win.Misc.UltraButton();
            this.m_BatchTime = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.m_IsBatchTimeEnabled = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.m_BatchNumber = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_BatchName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_BatchesPeriod = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_Devices = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_startTimeLabel = new System.Windows.Forms.Label();
            this.m_batchesLabel = new System.Windows.Forms.Label();
            this.m_batchNumberLabel = new System.Windows.Forms.Label();
            this.m_devicesLabel = new System.Windows.Forms.Label();
            this.m_batchNameLabel = new System.Windows.Forms.Label();
            this.m_SelectedBatchesList = new Jalvirio.Fdm.Common.SharedUserInterfaces.Batch.BatchesList();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_descriptionFilter)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchesPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Devices)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_descriptionLabel);
            this.splitContainer1.Panel1.Controls.Add(this.m_descriptionFilter);
            this.splitContainer1.Panel1.Controls.Add(this.m_FilteredBatchesList);
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Panel1.Controls.Add(this.m_BatchTime);
            this.splitContainer1.Panel1.Controls.Add(this.m_IsBatchTimeEnabled);
            this.splitContainer1.Panel1.Controls.Add(this.m_BatchNumber);
            this.splitContainer1.Panel1.Controls.Add(this.m_BatchName);
            this.splitContainer1.Panel1.Controls.Add(this.m_BatchesPeriod);
            this.splitContainer1.Panel1.Controls.Add(this.m_Devices);
            this.splitContainer1.Panel1.Controls.Add(this.m_startTimeLabel);
            this.splitContainer1.Panel1.Controls.Add(this.m_batchesLabel);
            this.splitContainer1.Panel1.Controls.Add(this.m_batchNumberLabel);
            this.splitContainer1.Panel1.Controls.Add(this.m_devicesLabel);
            this.splitContainer1.Panel1.Controls.Add(this.m_batchNameLabel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_SelectedBatchesList);
            // 
            // m_descriptionLabel
            // 
            resources.ApplyResources(this.m_descriptionLabel, "m_descriptionLabel");
            this.m_descriptionLabel.Name = "m_descriptionLabel";
            // 
            // m_descriptionFilter
            // 
            resources.ApplyResources(this.m_descriptionFilter, "m_descriptionFilter");
            this.m_descriptionFilter.Name = "m_descriptionFilter";
            this.m_descriptionFilter.ValueChanged += new System.EventHandler(this.BatchFilterEventHandler);
            // 
            // m_FilteredBatchesList
            // 
            resources.ApplyResources(this.m_FilteredBatchesList, "m_FilteredBatchesList");
            this.m_FilteredBatchesList.Name = "m_FilteredBatchesList";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.m_Add, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Remove, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // m_Add
            // 
            resources.ApplyResources(this.m_Add, "m_Add");
            appearance1.Image = Properties.Resources.arrow_down_blue;
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.m_Add.Appearance = appearance1;
            this.m_Add.Name = "m_Add";
            this.m_Add.Click += new System.EventHandler(this.OnAddButtonClick);
            // 
            // m_Remove
            // 
            resources.ApplyResources(this.m_Remove, "m_Remove");
            appearance3.Image = Properties.Resources.arrow_up_blue;
            appearance3.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance3.ImageVAlign = Infragistics.Win.VAlign.Middle;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.m_Remove.Appearance = appearance3;
            this.m_Remove.Name = "m_Remove";
            this.m_Remove.Click += new System.EventHandler(this.OnRemoveButtonClick);
            // 
            // m_BatchTime
            // 
            this.m_BatchTime.CustomFormat = "G";
            resources.ApplyResources(this.m_BatchTime, "m_BatchTime");
            this.m_BatchTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_BatchTime.JumpToNextFieldOnEdition = true;
            this.m_BatchTime.Name = "m_BatchTime";
            this.m_BatchTime.Value = new System.DateTime(2009, 1, 1, 0, 0, 0, 0);
            this.m_BatchTime.ValueChanged += new System.EventHandler(this.BatchFilterEventHandler);
            // 
            // m_IsBatchTimeEnabled
            // 
            resources.ApplyResources(this.m_IsBatchTimeEnabled, "m_IsBatchTimeEnabled");
            this.m_IsBatchTimeEnabled.Name = "m_IsBatchTimeEnabled";
            this.m_IsBatchTimeEnabled.CheckedChanged += new System.EventHandler(this.OnBatchTimeEnabledCheckedChanged);
            // 
            // m_BatchNumber
            // 
            resources.ApplyResources(this.m_BatchNumber, "m_BatchNumber");
            this.m_BatchNumber.Name = "m_BatchNumber";
            this.m_BatchNumber.TextChanged += new System.EventHandler(this.BatchFilterEventHandler);
            // 
            // m_BatchName
            // 
            resources.ApplyResources(this.m_BatchName, "m_BatchName");
            this.m_BatchName.Name = "m_BatchName";
            this.m_BatchName.TextChanged += new System.EventHandler(this.BatchFilterEventHandler);
            // 
            // m_BatchesPeriod
            // 
            this.m_BatchesPeriod.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            resources.ApplyResources(this.m_BatchesPeriod, "m_BatchesPeriod");
            this.m_BatchesPeriod.Name = "m_BatchesPeriod";
            this.m_BatchesPeriod.SelectionChanged += new System.EventHandler(this.BatchFilterEventHandler);
            // 
            // m_Devices
            // 
            this.m_Devices.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            resources.ApplyResources(this.m_Devices, "m_Devices");
            this.m_Devices.Name = "m_Devices";
            this.m_Devices.SelectionChanged += new System.EventHandler(this.BatchFilterEventHandler);
            // 
            // m_startTimeLabel
            // 
            resources.ApplyResources(this.m_startTimeLabel, "m_startTimeLabel");
            this.m_startTimeLabel.Name = "m_startTimeLabel";
            // 
            // m_batchesLabel
            // 
            resources.ApplyResources(this.m_batchesLabel, "m_batchesLabel");
            this.m_batchesLabel.Name = "m_batchesLabel";
            // 
            // m_batchNumberLabel
            // 
            resources.ApplyResources(this.m_batchNumberLabel, "m_batchNumberLabel");
            this.m_batchNumberLabel.Name = "m_batchNumberLabel";
            // 
            // m_devicesLabel
            // 
            resources.ApplyResources(this.m_devicesLabel, "m_devicesLabel");
            this.m_devicesLabel.Name = "m_devicesLabel";
            // 
            // m_batchNameLabel
            // 
            resources.ApplyResources(this.m_batchNameLabel, "m_batchNameLabel");
            this.m_batchNameLabel.Name = "m_batchNameLabel";
            // 
            // m_SelectedBatchesList
            // 
            resources.ApplyResources(this.m_SelectedBatchesList, "m_SelectedBatchesList");
            this.m_SelectedBatchesList.Name = "m_SelectedBatchesList";
            // 
            // SelectBatches
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SelectBatchesPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_descriptionFilter)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BatchesPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Devices)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label m_devicesLabel;
        private System.Windows.Forms.Label m_batchesLabel;
        private System.Windows.Forms.Label m_batchNameLabel;
        private System.Windows.Forms.Label m_batchNumberLabel;
        private System.Windows.Forms.Label m_startTimeLabel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_BatchesPeriod;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_Devices;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_BatchName;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_IsBatchTimeEnabled;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_BatchNumber;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker m_BatchTime;
        private Infragistics.Win.Misc.UltraButton m_Remove;
        private Infragistics.Win.Misc.UltraButton m_Add;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Batch.BatchesList m_FilteredBatchesList;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Batch.BatchesList m_SelectedBatchesList;
        private Infragistics.Win.Misc.UltraLabel m_descriptionLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_descriptionFilter;
    }
}
