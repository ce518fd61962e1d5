using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
    partial class SelectHostNamePage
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
            Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._progressBar = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this._infoLabel = new System.Windows.Forms.Label();
            this._selectHostNameLabel = new System.Windows.Forms.Label();
            this._hostNameList = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._hostNameLabel = new System.Windows.Forms.Label();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._hostNameList)).BeginInit();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this._progressBar, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._infoLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._selectHostNameLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._hostNameList, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._hostNameLabel, 0, 3);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Padding = new System.Windows.Forms.Padding(20, 40, 20, 20);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 4;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(480, 358);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _progressBar
            // 
            this._progressBar.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this._tableLayoutPanel.SetColumnSpan(this._progressBar, 2);
            appearance.ForeColor = System.Drawing.Color.Black;
            this._progressBar.FillAppearance = appearance;
            this._progressBar.Location = new System.Drawing.Point(23, 56);
            this._progressBar.Name = "_progressBar";
            this._progressBar.Size = new System.Drawing.Size(434, 23);
            this._progressBar.TabIndex = 3;
            this._progressBar.Text = "[Formatted]";
            // 
            // _infoLabel
            // 
            this._infoLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._infoLabel, 2);
            this._infoLabel.Location = new System.Drawing.Point(23, 40);
            this._infoLabel.Name = "_infoLabel";
            this._infoLabel.Size = new System.Drawing.Size(35, 13);
            this._infoLabel.TabIndex = 4;
            this._infoLabel.Text = "label1";
            // 
            // _selectHostNameLabel
            // 
            this._selectHostNameLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._selectHostNameLabel, 2);
            this._selectHostNameLabel.Location = new System.Drawing.Point(23, 133);
            this._selectHostNameLabel.Name = "_selectHostNameLabel";
            this._selectHostNameLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this._selectHostNameLabel.Size = new System.Drawing.Size(35, 33);
            this._selectHostNameLabel.TabIndex = 5;
            this._selectHostNameLabel.Text = "label1";
            // 
            // _hostNameList
            // 
            this._hostNameList.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this._hostNameList.Location = new System.Drawing.Point(64, 169);
            this._hostNameList.Name = "_hostNameList";
            this._hostNameList.Size = new System.Drawing.Size(200, 21);
            this._hostNameList.TabIndex = 6;
            this._hostNameList.ValueChanged += new System.EventHandler(this.HostNameListOnValueChanged);
            // 
            // _hostNameLabel
            // 
            this._hostNameLabel.AutoSize = true;
            this._hostNameLabel.Location = new System.Drawing.Point(23, 166);
            this._hostNameLabel.Name = "_hostNameLabel";
            this._hostNameLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._hostNameLabel.Size = new System.Drawing.Size(35, 19);
            this._hostNameLabel.TabIndex = 7;
            this._hostNameLabel.Text = "label1";
            // 
            // SelectHostNamePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "SelectHostNamePage";
            this.Size = new System.Drawing.Size(480, 358);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._hostNameList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TableLayoutPanel _tableLayoutPanel;
        private Infragistics.Win.UltraWinProgressBar.UltraProgressBar _progressBar;
        private Label _infoLabel;
        private Label _selectHostNameLabel;
        private UltraComboEditor _hostNameList;
        private Label _hostNameLabel;
    }
}
