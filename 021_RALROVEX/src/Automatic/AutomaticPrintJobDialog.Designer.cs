namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic {
  using Infragistics.Win.Misc;

  partial class AutomaticPrintJobDialog {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing ) {
      if ( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode( "Visual Studio Designer", "10.0.0.0" )]
    private void InitializeComponent() {
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticPrintJobDialog ) );
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
      ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
      this.borderPanel = new System.Windows.Forms.Panel();
      this.spacerLabel = new Infragistics.Win.Misc.UltraLabel();
      this.printJobGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
      this.printJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticPrintJobControl2();
      this.buttonPanel = new Infragistics.Win.Misc.UltraPanel();
      this.helpButton = new Infragistics.Win.Misc.UltraButton();
      this.okButton1 = new Infragistics.Win.Misc.UltraButton();
      this.cancelButton = new Infragistics.Win.Misc.UltraButton();
      this.backgroundPanel = new Infragistics.Win.Misc.UltraPanel();
      ( (System.ComponentModel.ISupportInitialize) ( this.ultraGridBagLayoutPanel1 ) ).BeginInit();
      this.ultraGridBagLayoutPanel1.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize) ( this.printJobGroupBox ) ).BeginInit();
      this.printJobGroupBox.SuspendLayout();
      this.buttonPanel.ClientArea.SuspendLayout();
      this.buttonPanel.SuspendLayout();
      this.backgroundPanel.ClientArea.SuspendLayout();
      this.backgroundPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // ultraGridBagLayoutPanel1
      // 
      this.ultraGridBagLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
      this.ultraGridBagLayoutPanel1.Controls.Add( this.borderPanel );
      this.ultraGridBagLayoutPanel1.Controls.Add( this.spacerLabel );
      this.ultraGridBagLayoutPanel1.Controls.Add( this.printJobGroupBox );
      this.ultraGridBagLayoutPanel1.Controls.Add( this.buttonPanel );
      this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point( 0, 0 );
      this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
      this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size( 652, 285 );
      this.ultraGridBagLayoutPanel1.TabIndex = 0;
      // 
      // borderPanel
      // 
      this.borderPanel.BackColor = System.Drawing.SystemColors.ControlDark;
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
      gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Horizontal;
      gridBagConstraint1.Insets.Bottom = 8;
      gridBagConstraint1.Insets.Top = 5;
      gridBagConstraint1.OriginX = 0;
      gridBagConstraint1.OriginY = 1;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint( this.borderPanel, gridBagConstraint1 );
      this.borderPanel.Location = new System.Drawing.Point( 0, 242 );
      this.borderPanel.Name = "borderPanel";
      this.ultraGridBagLayoutPanel1.SetPreferredSize( this.borderPanel, new System.Drawing.Size( 200, 1 ) );
      this.borderPanel.Size = new System.Drawing.Size( 652, 1 );
      this.borderPanel.TabIndex = 5;
      // 
      // spacerLabel
      // 
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint2 = new Infragistics.Win.Layout.GridBagConstraint();
      gridBagConstraint2.Anchor = Infragistics.Win.Layout.AnchorType.Center;
      gridBagConstraint2.Fill = Infragistics.Win.Layout.FillType.Horizontal;
      gridBagConstraint2.OriginX = 0;
      gridBagConstraint2.OriginY = 1;
      gridBagConstraint2.WeightX = 100F;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint( this.spacerLabel, gridBagConstraint2 );
      this.spacerLabel.Location = new System.Drawing.Point( 0, 248 );
      this.spacerLabel.Name = "spacerLabel";
      this.ultraGridBagLayoutPanel1.SetPreferredSize( this.spacerLabel, new System.Drawing.Size( 100, 3 ) );
      this.spacerLabel.Size = new System.Drawing.Size( 652, 3 );
      this.spacerLabel.TabIndex = 3;
      // 
      // printJobGroupBox
      // 
      this.printJobGroupBox.Controls.Add( this.printJobControl );
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint3 = new Infragistics.Win.Layout.GridBagConstraint();
      gridBagConstraint3.Fill = Infragistics.Win.Layout.FillType.Both;
      gridBagConstraint3.Insets.Bottom = 10;
      gridBagConstraint3.Insets.Left = 10;
      gridBagConstraint3.Insets.Right = 10;
      gridBagConstraint3.Insets.Top = 10;
      gridBagConstraint3.OriginX = 0;
      gridBagConstraint3.OriginY = 0;
      gridBagConstraint3.SpanX = 4;
      gridBagConstraint3.WeightX = 100F;
      gridBagConstraint3.WeightY = 100F;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint( this.printJobGroupBox, gridBagConstraint3 );
      this.printJobGroupBox.Location = new System.Drawing.Point( 10, 10 );
      this.printJobGroupBox.Name = "printJobGroupBox";
      this.ultraGridBagLayoutPanel1.SetPreferredSize( this.printJobGroupBox, new System.Drawing.Size( 200, 90 ) );
      this.printJobGroupBox.Size = new System.Drawing.Size( 632, 217 );
      this.printJobGroupBox.TabIndex = 0;
      this.printJobGroupBox.Text = "Print Job Settings";
      // 
      // printJobControl
      // 
      this.printJobControl.AutoScroll = true;
      this.printJobControl.AutoScrollMinSize = new System.Drawing.Size( 350, 120 );
      this.printJobControl.BackColor = System.Drawing.Color.White;
      this.printJobControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.printJobControl.IsReloadAllowed = true;
      this.printJobControl.Location = new System.Drawing.Point( 3, 16 );
      this.printJobControl.Margin = new System.Windows.Forms.Padding( 4 );
      this.printJobControl.Name = "printJobControl";
      this.printJobControl.ServiceSettings = null;
      this.printJobControl.Size = new System.Drawing.Size( 626, 198 );
      this.printJobControl.TabIndex = 0;
      // 
      // buttonPanel
      // 
      // 
      // buttonPanel.ClientArea
      // 
      this.buttonPanel.ClientArea.Controls.Add( this.helpButton );
      this.buttonPanel.ClientArea.Controls.Add( this.okButton1 );
      this.buttonPanel.ClientArea.Controls.Add( this.cancelButton );
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint4 = new Infragistics.Win.Layout.GridBagConstraint();
      gridBagConstraint4.Fill = Infragistics.Win.Layout.FillType.Both;
      gridBagConstraint4.Insets.Bottom = 8;
      gridBagConstraint4.Insets.Left = 10;
      gridBagConstraint4.Insets.Right = 10;
      gridBagConstraint4.OriginX = 0;
      gridBagConstraint4.OriginY = 2;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint( this.buttonPanel, gridBagConstraint4 );
      this.buttonPanel.Location = new System.Drawing.Point( 10, 251 );
      this.buttonPanel.Name = "buttonPanel";
      this.ultraGridBagLayoutPanel1.SetPreferredSize( this.buttonPanel, new System.Drawing.Size( 200, 26 ) );
      this.buttonPanel.Size = new System.Drawing.Size( 632, 26 );
      this.buttonPanel.TabIndex = 4;
      // 
      // helpButton
      // 
      appearance3.Image = ( (object) ( resources.GetObject( "appearance3.Image" ) ) );
      this.helpButton.Appearance = appearance3;
      this.helpButton.Dock = System.Windows.Forms.DockStyle.Left;
      this.helpButton.Location = new System.Drawing.Point( 0, 0 );
      this.helpButton.Name = "helpButton";
      this.helpButton.Size = new System.Drawing.Size( 75, 26 );
      this.helpButton.TabIndex = 3;
      this.helpButton.Text = "Help";
      this.helpButton.Click += new System.EventHandler( this.ultraButton1_Click );
      // 
      // okButton1
      // 
      appearance2.Image = ( (object) ( resources.GetObject( "appearance2.Image" ) ) );
      this.okButton1.Appearance = appearance2;
      this.okButton1.AutoSize = true;
      this.okButton1.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton1.Dock = System.Windows.Forms.DockStyle.Right;
      this.okButton1.Location = new System.Drawing.Point( 477, 0 );
      this.okButton1.MinimumSize = new System.Drawing.Size( 70, 0 );
      this.okButton1.Name = "okButton1";
      this.okButton1.Size = new System.Drawing.Size( 70, 26 );
      this.okButton1.TabIndex = 1;
      this.okButton1.Text = "Ok";
      // 
      // cancelButton
      // 
      appearance1.Image = ( (object) ( resources.GetObject( "appearance1.Image" ) ) );
      this.cancelButton.Appearance = appearance1;
      this.cancelButton.AutoSize = true;
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Dock = System.Windows.Forms.DockStyle.Right;
      this.cancelButton.Location = new System.Drawing.Point( 547, 0 );
      this.cancelButton.MinimumSize = new System.Drawing.Size( 85, 0 );
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size( 85, 26 );
      this.cancelButton.TabIndex = 2;
      this.cancelButton.Text = "Cancel";
      // 
      // backgroundPanel
      // 
      appearance4.BackColor = System.Drawing.Color.White;
      appearance4.BackColor2 = System.Drawing.SystemColors.ControlLight;
      appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
      this.backgroundPanel.Appearance = appearance4;
      // 
      // backgroundPanel.ClientArea
      // 
      this.backgroundPanel.ClientArea.Controls.Add( this.ultraGridBagLayoutPanel1 );
      this.backgroundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.backgroundPanel.Location = new System.Drawing.Point( 0, 0 );
      this.backgroundPanel.Name = "backgroundPanel";
      this.backgroundPanel.Size = new System.Drawing.Size( 652, 285 );
      this.backgroundPanel.TabIndex = 1;
      // 
      // AutomaticPrintJobDialog
      // 
      this.AcceptButton = this.okButton1;
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new System.Drawing.Size( 652, 285 );
      this.Controls.Add( this.backgroundPanel );
      this.MinimumSize = new System.Drawing.Size( 400, 250 );
      this.Name = "AutomaticPrintJobDialog";
      this.Text = "Configure Automatic Print Job ";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.AutomaticPrintJobDialog_FormClosing );
      ( (System.ComponentModel.ISupportInitialize) ( this.ultraGridBagLayoutPanel1 ) ).EndInit();
      this.ultraGridBagLayoutPanel1.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize) ( this.printJobGroupBox ) ).EndInit();
      this.printJobGroupBox.ResumeLayout( false );
      this.buttonPanel.ClientArea.ResumeLayout( false );
      this.buttonPanel.ClientArea.PerformLayout();
      this.buttonPanel.ResumeLayout( false );
      this.backgroundPanel.ClientArea.ResumeLayout( false );
      this.backgroundPanel.ResumeLayout( false );
      this.ResumeLayout( false );
    }
    #endregion // #region Component Designer generated code

    private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
    private Infragistics.Win.Misc.UltraLabel spacerLabel;
    private Infragistics.Win.Misc.UltraButton cancelButton;
    private Infragistics.Win.Misc.UltraButton okButton1;
    private Infragistics.Win.Misc.UltraGroupBox printJobGroupBox;
    private Infragistics.Win.Misc.UltraPanel buttonPanel;
    private AutomaticPrintJobControl2 printJobControl;
    private System.Windows.Forms.Panel borderPanel;
    private Infragistics.Win.Misc.UltraButton helpButton;
    private Infragistics.Win.Misc.UltraPanel backgroundPanel;

  }

}
