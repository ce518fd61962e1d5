using System;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Fdm.Common.Resources.Export;
using Jalvirio.Shared.File;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    /// <summary>
    /// AutomaticBinaryExportJobDialog.
    /// </summary>
    public class AutomaticBinaryExportJobDialog : AutomaticJobDialogBase
    {
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraLabel spacerLabel;
        private Infragistics.Win.Misc.UltraButton saveButton;
        private Infragistics.Win.Misc.UltraButton cancelButton;
        private Infragistics.Win.Misc.UltraGroupBox printJobGroupBox;
        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel2;
        private AutomaticBinaryExportJobControl automaticBinaryExportJobControl;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor filePathEditor;
        private Infragistics.Win.Misc.UltraLabel filePathLabel;
        private Infragistics.Win.Misc.UltraButton filePathButton;
        private Infragistics.Win.Misc.UltraLabel maxFileSizeLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor maxFileSizeEditor;
        private Infragistics.Win.Misc.UltraPanel ultraPanel1;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticBinaryExportJobDialog"/> class.
        /// </summary>
        public AutomaticBinaryExportJobDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticBinaryExportJobDialog"/> class.
        /// </summary>
        /// <param name="databaseService"> The database service. </param>
        /// <param name="optionService"> The option service.  </param>
        /// <param name="device"> The device.   </param>
        /// <param name="isModifyAccessAllowed"> if set to <c>true</c> [is modify access allowed]. </param>
        /// <param name="isStartStopAccessAllowed"> if set to <c>true</c> [is start stop access allowed].  </param>
        public AutomaticBinaryExportJobDialog(IDatabaseService databaseService, IOptionService optionService, IDevice device, bool isModifyAccessAllowed, bool isStartStopAccessAllowed)
            : base(databaseService, optionService, isModifyAccessAllowed, isStartStopAccessAllowed)
        {
            InitializeComponent();
            InitialzeUI(device);
        }

        /// <summary>
        /// Initialzes the UI.
        /// </summary>
        /// <param name="device"> The device.   </param>
        private void InitialzeUI(IDevice device)
        {
            Device = device;
            maxFileSizeEditor.Items.Add(MaxFileSizeTypes.Unlimited, Resources.Export.Resources.Str_Unlimited);
            maxFileSizeEditor.Items.Add(MaxFileSizeTypes.Size650, Resources.Export.Resources.Str_CD);
            maxFileSizeEditor.Items.Add(MaxFileSizeTypes.Size4500, Resources.Export.Resources.Str_DVD);
            maxFileSizeEditor.SelectedIndex = 0;
            InitialzeUICulture();
            var preferedSize = System.Windows.Forms.TextRenderer.MeasureText(saveButton.Text, Font);
            ultraGridBagLayoutPanel1.SetPreferredSize(saveButton, preferedSize);
            preferedSize = System.Windows.Forms.TextRenderer.MeasureText(cancelButton.Text, Font);
            ultraGridBagLayoutPanel1.SetPreferredSize(cancelButton, preferedSize);
            preferedSize = System.Windows.Forms.TextRenderer.MeasureText(filePathButton.Text, Font);
            ultraGridBagLayoutPanel1.SetPreferredSize(filePathButton, preferedSize);
            automaticBinaryExportJobControl.Initialize(DatabaseService, OptionService, Device);
        }

        /// <summary>
        /// Initialzes the UI culture.
        /// </summary>
        private void InitialzeUICulture()
        {
            filePathButton.Text = Resources.Automatic.Resources.Str_File;
            filePathLabel.Text = Resources.Automatic.Resources.Str_FilePath;
            maxFileSizeLabel.Text = Resources.Automatic.Resources.StrMaxFileSize;
            Text = Resources.Automatic.Resources.StrAutomaticBinJobsText;
            saveButton.Text = Resources.Automatic.Resources.Str_SaveAndQuit;
            cancelButton.Text = Resources.Automatic.Resources.Str_Cancel;
            printJobGroupBox.Text = Resources.Automatic.Resources.StrBinaryGroupBox;
        }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value> The device. </value>
        private IDevice Device { get; set; }

        /// <summary>
        /// Handles the ValueChanged event of the filePathEditor control.
        /// </summary>
        /// <param name="sender"> The source of the event.   </param>
        /// <param name="e"> The <see cref="EventArgs"/> instance containing the event data. </param>
        private void filePathEditor_ValueChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(filePathEditor.Text) 
                || filePathEditor.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0
                || !Directory.Exists(Path.GetDirectoryName(filePathEditor.Text))
                || string.IsNullOrEmpty(Path.GetExtension(filePathEditor.Text))
                || !Path.GetExtension(filePathEditor.Text).Equals(".fdm"))
            {
                automaticBinaryExportJobControl.Enabled = false;
                saveButton.Enabled = false;
                return;
            }

            automaticBinaryExportJobControl.Enabled = true;
            saveButton.Enabled = true;
            var job = automaticBinaryExportJobControl.Job;
            job.FileName = Path.GetFileName(filePathEditor.Text);
            job.DirName = Path.GetDirectoryName(filePathEditor.Text) + Path.DirectorySeparatorChar;
            job.UNCFilePath = ShareCollection.PathToUnc(job.DirName);
        }

        /// <summary>
        /// Handles the ValueChanged event of the maxFileSizeEditor control.
        /// </summary>
        /// <param name="sender"> The source of the event.   </param>
        /// <param name="e"> The <see cref="EventArgs"/> instance containing the event data. </param>
        private void maxFileSizeEditor_ValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the filePathButton control.
        /// </summary>
        /// <param name="sender"> The source of the event.   </param>
        /// <param name="e"> The <see cref="EventArgs"/> instance containing the event data. </param>
        private void filePathButton_Click(object sender, EventArgs e)
        {
            var fileDialog = new SaveFileDialog
            {
                Filter = string.Format("FDM {0} (*.fdm)|*.fdm", Resources.Automatic.Resources.Str_Files)
            };

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                filePathEditor.Items.Add(fileDialog.FileName);
                filePathEditor.SelectedIndex = filePathEditor.Items.Count - 1;
            }
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns> true on success. </returns>
        public bool Save()
        {
            var automaticBinaryExportJob = automaticBinaryExportJobControl.Job;
            if (automaticBinaryExportJob == null)
            {
                return false;
            }

            return SaveAutomaticJob(automaticBinaryExportJob) && SaveAutomaticSettings(automaticBinaryExportJobControl.ServiceSettings);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"> true if managed resources should be disposed; otherwise, false. </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint2 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint3 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint4 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutomaticBinaryExportJobDialog));
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint5 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint6 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint7 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint8 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint9 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.spacerLabel = new Infragistics.Win.Misc.UltraLabel();
            this.printJobGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraGridBagLayoutPanel2 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.maxFileSizeEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.maxFileSizeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.filePathButton = new Infragistics.Win.Misc.UltraButton();
            this.filePathEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.filePathLabel = new Infragistics.Win.Misc.UltraLabel();
            this.automaticBinaryExportJobControl = new AutomaticBinaryExportJobControl();
            this.ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.saveButton = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.printJobGroupBox)).BeginInit();
            this.printJobGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel2)).BeginInit();
            this.ultraGridBagLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxFileSizeEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filePathEditor)).BeginInit();
            this.ultraPanel1.ClientArea.SuspendLayout();
            this.ultraPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.spacerLabel);
            this.ultraGridBagLayoutPanel1.Controls.Add(this.printJobGroupBox);
            this.ultraGridBagLayoutPanel1.Controls.Add(this.ultraPanel1);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(924, 459);
            this.ultraGridBagLayoutPanel1.TabIndex = 0;
            // 
            // spacerLabel
            // 
            gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.SouthEast;
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Horizontal;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 1;
            gridBagConstraint1.WeightX = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.spacerLabel, gridBagConstraint1);
            this.spacerLabel.Location = new System.Drawing.Point(0, 457);
            this.spacerLabel.Name = "spacerLabel";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.spacerLabel, new System.Drawing.Size(99, 2));
            this.spacerLabel.Size = new System.Drawing.Size(924, 2);
            this.spacerLabel.TabIndex = 3;
            // 
            // printJobGroupBox
            // 
            this.printJobGroupBox.Controls.Add(this.ultraGridBagLayoutPanel2);
            gridBagConstraint2.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint2.Insets.Bottom = 5;
            gridBagConstraint2.Insets.Left = 10;
            gridBagConstraint2.Insets.Right = 10;
            gridBagConstraint2.Insets.Top = 10;
            gridBagConstraint2.OriginX = 0;
            gridBagConstraint2.OriginY = 0;
            gridBagConstraint2.SpanX = 4;
            gridBagConstraint2.WeightX = 100F;
            gridBagConstraint2.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.printJobGroupBox, gridBagConstraint2);
            this.printJobGroupBox.Location = new System.Drawing.Point(10, 10);
            this.printJobGroupBox.Name = "printJobGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.printJobGroupBox, new System.Drawing.Size(199, 109));
            this.printJobGroupBox.Size = new System.Drawing.Size(904, 413);
            this.printJobGroupBox.TabIndex = 0;
            this.printJobGroupBox.Text = "Binary Export Job Settings";
            // 
            // ultraGridBagLayoutPanel2
            // 
            this.ultraGridBagLayoutPanel2.Controls.Add(this.maxFileSizeEditor);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.maxFileSizeLabel);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.filePathButton);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.filePathEditor);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.filePathLabel);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.automaticBinaryExportJobControl);
            this.ultraGridBagLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.ultraGridBagLayoutPanel2.Name = "ultraGridBagLayoutPanel2";
            this.ultraGridBagLayoutPanel2.Size = new System.Drawing.Size(898, 394);
            this.ultraGridBagLayoutPanel2.TabIndex = 0;
            // 
            // maxFileSizeEditor
            // 
            gridBagConstraint3.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint3.Insets.Top = 5;
            gridBagConstraint3.OriginX = 1;
            gridBagConstraint3.OriginY = 1;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.maxFileSizeEditor, gridBagConstraint3);
            this.maxFileSizeEditor.Location = new System.Drawing.Point(103, 35);
            this.maxFileSizeEditor.Name = "maxFileSizeEditor";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.maxFileSizeEditor, new System.Drawing.Size(144, 20));
            this.maxFileSizeEditor.Size = new System.Drawing.Size(329, 21);
            this.maxFileSizeEditor.TabIndex = 5;
            this.maxFileSizeEditor.ValueChanged += new System.EventHandler(this.maxFileSizeEditor_ValueChanged);
            // 
            // maxFileSizeLabel
            // 
            appearance1.TextVAlignAsString = "Middle";
            this.maxFileSizeLabel.Appearance = appearance1;
            gridBagConstraint4.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint4.Insets.Bottom = 20;
            gridBagConstraint4.Insets.Left = 5;
            gridBagConstraint4.Insets.Top = 5;
            gridBagConstraint4.OriginX = 0;
            gridBagConstraint4.OriginY = 1;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.maxFileSizeLabel, gridBagConstraint4);
            this.maxFileSizeLabel.Location = new System.Drawing.Point(5, 35);
            this.maxFileSizeLabel.MinimumSize = new System.Drawing.Size(80, 0);
            this.maxFileSizeLabel.Name = "maxFileSizeLabel";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.maxFileSizeLabel, new System.Drawing.Size(99, 22));
            this.maxFileSizeLabel.Size = new System.Drawing.Size(98, 22);
            this.maxFileSizeLabel.TabIndex = 4;
            this.maxFileSizeLabel.Text = "Max File Size:";
            // 
            // filePathButton
            // 
            appearance5.Image = resources.GetObject("appearance5.Image");
            this.filePathButton.Appearance = appearance5;
            this.filePathButton.AutoSize = true;
            gridBagConstraint5.Anchor = Infragistics.Win.Layout.AnchorType.South;
            gridBagConstraint5.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint5.Insets.Left = 5;
            gridBagConstraint5.OriginX = 2;
            gridBagConstraint5.OriginY = 0;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.filePathButton, gridBagConstraint5);
            this.filePathButton.Location = new System.Drawing.Point(437, 8);
            this.filePathButton.MinimumSize = new System.Drawing.Size(55, 0);
            this.filePathButton.Name = "filePathButton";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.filePathButton, new System.Drawing.Size(45, 20));
            this.filePathButton.Size = new System.Drawing.Size(55, 26);
            this.filePathButton.TabIndex = 3;
            this.filePathButton.Text = "File";
            this.filePathButton.Click += new System.EventHandler(this.filePathButton_Click);
            // 
            // filePathEditor
            // 
            gridBagConstraint6.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint6.OriginX = 1;
            gridBagConstraint6.OriginY = 0;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.filePathEditor, gridBagConstraint6);
            this.filePathEditor.Location = new System.Drawing.Point(103, 8);
            this.filePathEditor.Name = "filePathEditor";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.filePathEditor, new System.Drawing.Size(349, 20));
            this.filePathEditor.Size = new System.Drawing.Size(329, 21);
            this.filePathEditor.TabIndex = 2;
            this.filePathEditor.ValueChanged += new System.EventHandler(this.filePathEditor_ValueChanged);
            // 
            // filePathLabel
            // 
            appearance2.TextVAlignAsString = "Middle";
            this.filePathLabel.Appearance = appearance2;
            gridBagConstraint7.Anchor = Infragistics.Win.Layout.AnchorType.South;
            gridBagConstraint7.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint7.Insets.Left = 5;
            gridBagConstraint7.OriginX = 0;
            gridBagConstraint7.OriginY = 0;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.filePathLabel, gridBagConstraint7);
            this.filePathLabel.Location = new System.Drawing.Point(5, 8);
            this.filePathLabel.MinimumSize = new System.Drawing.Size(80, 0);
            this.filePathLabel.Name = "filePathLabel";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.filePathLabel, new System.Drawing.Size(79, 22));
            this.filePathLabel.Size = new System.Drawing.Size(98, 22);
            this.filePathLabel.TabIndex = 1;
            this.filePathLabel.Text = "File Path:";
            // 
            // automaticBinaryExportJobControl
            // 
            this.automaticBinaryExportJobControl.AutoScroll = true;
            this.automaticBinaryExportJobControl.AutoScrollMinSize = new System.Drawing.Size(850, 250);
            this.automaticBinaryExportJobControl.Enabled = false;
            gridBagConstraint8.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint8.Insets.Bottom = 5;
            gridBagConstraint8.Insets.Left = 5;
            gridBagConstraint8.Insets.Right = 5;
            gridBagConstraint8.Insets.Top = 5;
            gridBagConstraint8.OriginX = 0;
            gridBagConstraint8.OriginY = 2;
            gridBagConstraint8.SpanX = 4;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.automaticBinaryExportJobControl, gridBagConstraint8);
            this.automaticBinaryExportJobControl.IsFilePathVisible = true;
            this.automaticBinaryExportJobControl.Location = new System.Drawing.Point(5, 82);
            this.automaticBinaryExportJobControl.Margin = new System.Windows.Forms.Padding(5);
            this.automaticBinaryExportJobControl.Name = "automaticBinaryExportJobControl";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.automaticBinaryExportJobControl, new System.Drawing.Size(934, 299));
            this.automaticBinaryExportJobControl.Size = new System.Drawing.Size(888, 299);
            this.automaticBinaryExportJobControl.TabIndex = 0;
            // 
            // ultraPanel1
            // 
            this.ultraPanel1.ClientArea.Controls.Add(this.cancelButton);
            this.ultraPanel1.ClientArea.Controls.Add(this.saveButton);
            gridBagConstraint9.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint9.Insets.Bottom = 5;
            gridBagConstraint9.Insets.Right = 10;
            gridBagConstraint9.OriginX = 0;
            gridBagConstraint9.OriginY = 1;
            gridBagConstraint9.SpanX = 4;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.ultraPanel1, gridBagConstraint9);
            this.ultraPanel1.Location = new System.Drawing.Point(0, 428);
            this.ultraPanel1.Name = "ultraPanel1";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.ultraPanel1, new System.Drawing.Size(199, 26));
            this.ultraPanel1.Size = new System.Drawing.Size(914, 26);
            this.ultraPanel1.TabIndex = 4;
            this.ultraPanel1.Text = "ultraPanel1";
            // 
            // cancelButton
            // 
            appearance4.Image = resources.GetObject("appearance4.Image");
            this.cancelButton.Appearance = appearance4;
            this.cancelButton.AutoSize = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.cancelButton.Location = new System.Drawing.Point(729, 0);
            this.cancelButton.MinimumSize = new System.Drawing.Size(75, 0);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 26);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            // 
            // saveButton
            // 
            appearance3.Image = resources.GetObject("appearance3.Image");
            this.saveButton.Appearance = appearance3;
            this.saveButton.AutoSize = true;
            this.saveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.saveButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.saveButton.Location = new System.Drawing.Point(804, 0);
            this.saveButton.MinimumSize = new System.Drawing.Size(110, 0);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(110, 26);
            this.saveButton.TabIndex = 2;
            this.saveButton.Text = "Save and Quit";
            // 
            // AutomaticBinaryExportJobDialog
            // 
            this.AcceptButton = this.saveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(924, 459);
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(400, 250);
            this.Name = "AutomaticBinaryExportJobDialog";
            this.Text = "Configure Automatic Binary Export Job ";
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.printJobGroupBox)).EndInit();
            this.printJobGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel2)).EndInit();
            this.ultraGridBagLayoutPanel2.ResumeLayout(false);
            this.ultraGridBagLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxFileSizeEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filePathEditor)).EndInit();
            this.ultraPanel1.ClientArea.ResumeLayout(false);
            this.ultraPanel1.ClientArea.PerformLayout();
            this.ultraPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
