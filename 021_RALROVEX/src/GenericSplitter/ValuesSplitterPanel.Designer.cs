namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
   partial class ValuesSplitterPanel
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      private Infragistics.Win.Misc.UltraButton m_Search;

      private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker m_Date;

      private Infragistics.Win.UltraWinEditors.UltraTextEditor m_batchName;

      private Infragistics.Win.Misc.UltraButton m_batchNameSearch;

      private Infragistics.Win.UltraWinEditors.UltraTextEditor m_batchNumber;

      private Infragistics.Win.Misc.UltraButton m_batchNumberSearch;

      private System.Windows.Forms.Label m_batchNumberLabel;

      private System.Windows.Forms.Label m_batchNameLabel;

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
         this.m_Search = new Infragistics.Win.Misc.UltraButton();
         this.m_Date = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
         this.m_batchName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
         this.m_batchNameSearch = new Infragistics.Win.Misc.UltraButton();
         this.m_batchNumber = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
         this.m_batchNumberSearch = new Infragistics.Win.Misc.UltraButton();
         this.m_batchNameLabel = new System.Windows.Forms.Label();
         this.m_batchNumberLabel = new System.Windows.Forms.Label();
         ((System.ComponentModel.ISupportInitialize)(this.m_Date)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.m_batchName)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.m_batchNumber)).BeginInit();
         this.SuspendLayout();
         // 
         // controlHost
         // 
         this.controlHost.Size = new System.Drawing.Size(956, 192);
         // 
         // m_Search
         // 
         this.m_Search.Cursor = System.Windows.Forms.Cursors.Default;
         this.m_Search.Location = new System.Drawing.Point(245, 1);
         this.m_Search.Name = "m_Search";
         this.m_Search.Size = new System.Drawing.Size(65, 22);
         this.m_Search.TabIndex = 5;
         this.m_Search.Text = "Search";
         this.m_Search.Click += new System.EventHandler(this.SearchTimeStampButtonClick);
         // 
         // m_Date
         // 
         this.m_Date.Cursor = System.Windows.Forms.Cursors.Default;
         this.m_Date.CustomFormat = "G";
         this.m_Date.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
         this.m_Date.JumpToNextFieldOnEdition = true;
         this.m_Date.Location = new System.Drawing.Point(86, 2);
         this.m_Date.Name = "m_Date";
         this.m_Date.Size = new System.Drawing.Size(155, 21);
         this.m_Date.TabIndex = 4;
         this.m_Date.Value = new System.DateTime(2009, 1, 1, 0, 0, 0, 0);
         // 
         // m_batchName
         // 
         this.m_batchName.Location = new System.Drawing.Point(392, 2);
         this.m_batchName.Name = "m_batchName";
         this.m_batchName.Size = new System.Drawing.Size(75, 21);
         this.m_batchName.TabIndex = 0;
         // 
         // m_batchNameSearch
         // 
         this.m_batchNameSearch.Cursor = System.Windows.Forms.Cursors.Default;
         this.m_batchNameSearch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.m_batchNameSearch.Location = new System.Drawing.Point(471, 1);
         this.m_batchNameSearch.Name = "m_batchNameSearch";
         this.m_batchNameSearch.Size = new System.Drawing.Size(65, 22);
         this.m_batchNameSearch.TabIndex = 6;
         this.m_batchNameSearch.Text = "Search";
         this.m_batchNameSearch.Click += new System.EventHandler(this.SearchBatchNameButtonClick);
         // 
         // m_batchNumber
         // 
         this.m_batchNumber.Location = new System.Drawing.Point(626, 2);
         this.m_batchNumber.Name = "m_batchNumber";
         this.m_batchNumber.Size = new System.Drawing.Size(75, 21);
         this.m_batchNumber.TabIndex = 7;
         // 
         // m_batchNumberSearch
         // 
         this.m_batchNumberSearch.Cursor = System.Windows.Forms.Cursors.Default;
         this.m_batchNumberSearch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.m_batchNumberSearch.Location = new System.Drawing.Point(705, 1);
         this.m_batchNumberSearch.Name = "m_batchNumberSearch";
         this.m_batchNumberSearch.Size = new System.Drawing.Size(65, 22);
         this.m_batchNumberSearch.TabIndex = 8;
         this.m_batchNumberSearch.Text = "Search";
         this.m_batchNumberSearch.Click += new System.EventHandler(this.SearchBatchNumberButtonClick);
         // 
         // m_batchNameLabel
         // 
         this.m_batchNameLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(214)))), ((int)(((byte)(255)))));
         this.m_batchNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.m_batchNameLabel.Location = new System.Drawing.Point(318, 6);
         this.m_batchNameLabel.Name = "m_batchNameLabel";
         this.m_batchNameLabel.Size = new System.Drawing.Size(73, 17);
         this.m_batchNameLabel.TabIndex = 7;
         this.m_batchNameLabel.Text = "Batch name:";
         // 
         // m_batchNumberLabel
         // 
         this.m_batchNumberLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(214)))), ((int)(((byte)(255)))));
         this.m_batchNumberLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.m_batchNumberLabel.Location = new System.Drawing.Point(547, 6);
         this.m_batchNumberLabel.Name = "m_batchNumberLabel";
         this.m_batchNumberLabel.Size = new System.Drawing.Size(77, 17);
         this.m_batchNumberLabel.TabIndex = 8;
         this.m_batchNumberLabel.Text = "Batch number:";
         // 
         // ValuesSplitterPanel
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.m_Search);
         this.Controls.Add(this.m_Date);
         this.Controls.Add(this.m_batchNumberLabel);
         this.Controls.Add(this.m_batchNameLabel);
         this.Controls.Add(this.m_batchNumberSearch);
         this.Controls.Add(this.m_batchNumber);
         this.Controls.Add(this.m_batchNameSearch);
         this.Controls.Add(this.m_batchName);
         this.Name = "ValuesSplitterPanel";
         this.Size = new System.Drawing.Size(956, 219);
         this.Controls.SetChildIndex(this.m_batchName, 0);
         this.Controls.SetChildIndex(this.m_batchNameSearch, 0);
         this.Controls.SetChildIndex(this.m_batchNumber, 0);
         this.Controls.SetChildIndex(this.m_batchNumberSearch, 0);
         this.Controls.SetChildIndex(this.m_batchNameLabel, 0);
         this.Controls.SetChildIndex(this.m_batchNumberLabel, 0);
         this.Controls.SetChildIndex(this.controlHost, 0);
         this.Controls.SetChildIndex(this.m_Date, 0);
         this.Controls.SetChildIndex(this.m_Search, 0);
         ((System.ComponentModel.ISupportInitialize)(this.m_Date)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.m_batchName)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.m_batchNumber)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }
      #endregion
   }
}
