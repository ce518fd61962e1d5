namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
   partial class ProgramReportPreviewDialog
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      private Infragistics.Win.Printing.UltraPrintPreviewControl m_printPreview;
      private Infragistics.Win.Misc.UltraButton m_closeButton;
      private System.Windows.Forms.Panel m_HeaderPanel;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
      private System.Windows.Forms.PictureBox m_TitleImage;
      private System.Windows.Forms.Label m_Title;
      private System.Windows.Forms.ToolStrip m_ToolStrip;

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

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgramReportPreviewDialog));
         Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
         this.m_printPreview = new Infragistics.Win.Printing.UltraPrintPreviewControl();
         this.m_closeButton = new Infragistics.Win.Misc.UltraButton();
         this.m_HeaderPanel = new System.Windows.Forms.Panel();
         this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
         this.m_TitleImage = new System.Windows.Forms.PictureBox();
         this.m_Title = new System.Windows.Forms.Label();
         this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
         ((System.ComponentModel.ISupportInitialize)(this.m_printPreview)).BeginInit();
         this.m_HeaderPanel.SuspendLayout();
         this.tableLayoutPanel1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.m_TitleImage)).BeginInit();
         this.SuspendLayout();
         // 
         // m_printPreview
         // 
         resources.ApplyResources(this.m_printPreview, "m_printPreview");
         this.m_printPreview.BackColorInternal = System.Drawing.SystemColors.ControlDark;
         this.m_printPreview.ForeColor = System.Drawing.SystemColors.ControlLightLight;
         this.m_printPreview.Name = "m_printPreview";
         // 
         // m_closeButton
         // 
         resources.ApplyResources(this.m_closeButton, "m_closeButton");
         appearance1.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.cancel;
         resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
         resources.ApplyResources(appearance1, "appearance1");
         appearance1.ForceApplyResources = "FontData|";
         this.m_closeButton.Appearance = appearance1;
         this.m_closeButton.Name = "m_closeButton";
         this.m_closeButton.Click += new System.EventHandler(this.OnCloseButtonClick);
         // 
         // m_HeaderPanel
         // 
         resources.ApplyResources(this.m_HeaderPanel, "m_HeaderPanel");
         this.m_HeaderPanel.BackColor = System.Drawing.SystemColors.Window;
         this.m_HeaderPanel.Controls.Add(this.tableLayoutPanel1);
         this.m_HeaderPanel.Controls.Add(this.m_Title);
         this.m_HeaderPanel.Name = "m_HeaderPanel";
         // 
         // tableLayoutPanel1
         // 
         resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
         this.tableLayoutPanel1.Controls.Add(this.m_TitleImage, 0, 0);
         this.tableLayoutPanel1.Name = "tableLayoutPanel1";
         // 
         // m_TitleImage
         // 
         resources.ApplyResources(this.m_TitleImage, "m_TitleImage");
         this.m_TitleImage.ErrorImage = null;
         this.m_TitleImage.Name = "m_TitleImage";
         this.m_TitleImage.TabStop = false;
         // 
         // m_Title
         // 
         resources.ApplyResources(this.m_Title, "m_Title");
         this.m_Title.Name = "m_Title";
         // 
         // m_ToolStrip
         // 
         this.m_ToolStrip.BackColor = System.Drawing.SystemColors.MenuBar;
         this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         resources.ApplyResources(this.m_ToolStrip, "m_ToolStrip");
         this.m_ToolStrip.Name = "m_ToolStrip";
         this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
         this.m_ToolStrip.TabStop = true;
         // 
         // ProgramReportPreviewDialog
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.m_ToolStrip);
         this.Controls.Add(this.m_HeaderPanel);
         this.Controls.Add(this.m_closeButton);
         this.Controls.Add(this.m_printPreview);
         this.MinimizeBox = false;
         this.Name = "ProgramReportPreviewDialog";
         this.ShowIcon = false;
         this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnProgramReportPreviewDialogHelpRequested);
         ((System.ComponentModel.ISupportInitialize)(this.m_printPreview)).EndInit();
         this.m_HeaderPanel.ResumeLayout(false);
         this.m_HeaderPanel.PerformLayout();
         this.tableLayoutPanel1.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.m_TitleImage)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion
   }
}
