namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    partial class DeviceInfoPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DeviceInfoPage ) );
            this.m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_ultraLabelTag = new Infragistics.Win.Misc.UltraLabel();
            this.m_ultraLabelFirmwareVersion = new Infragistics.Win.Misc.UltraLabel();
            this.m_ultraLabelOrderCode = new Infragistics.Win.Misc.UltraLabel();
            this.m_ultraLabelOrderIdent = new Infragistics.Win.Misc.UltraLabel();
            this.m_ultraLabelDatabaseSize = new Infragistics.Win.Misc.UltraLabel();
            this.m_name = new Infragistics.Win.Misc.UltraLabel();
            this.m_firmwareVersion = new Infragistics.Win.Misc.UltraLabel();
            this.m_orderCode = new Infragistics.Win.Misc.UltraLabel();
            this.m_orderIdentifier = new Infragistics.Win.Misc.UltraLabel();
            this.m_databaseSize = new Infragistics.Win.Misc.UltraLabel();
            this.m_ultraGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.m_tableLayoutPanel.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.m_ultraGroupBox ) ).BeginInit();
            this.m_ultraGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tableLayoutPanel
            // 
            resources.ApplyResources( this.m_tableLayoutPanel, "m_tableLayoutPanel" );
            this.m_tableLayoutPanel.Controls.Add( this.m_ultraLabelTag, 0, 0 );
            this.m_tableLayoutPanel.Controls.Add( this.m_ultraLabelFirmwareVersion, 0, 1 );
            this.m_tableLayoutPanel.Controls.Add( this.m_ultraLabelOrderCode, 0, 2 );
            this.m_tableLayoutPanel.Controls.Add( this.m_ultraLabelOrderIdent, 0, 3 );
            this.m_tableLayoutPanel.Controls.Add( this.m_ultraLabelDatabaseSize, 0, 4 );
            this.m_tableLayoutPanel.Controls.Add( this.m_name, 1, 0 );
            this.m_tableLayoutPanel.Controls.Add( this.m_firmwareVersion, 1, 1 );
            this.m_tableLayoutPanel.Controls.Add( this.m_orderCode, 1, 2 );
            this.m_tableLayoutPanel.Controls.Add( this.m_orderIdentifier, 1, 3 );
            this.m_tableLayoutPanel.Controls.Add( this.m_databaseSize, 1, 4 );
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            // 
            // m_ultraLabelTag
            // 
            resources.ApplyResources( this.m_ultraLabelTag, "m_ultraLabelTag" );
            this.m_ultraLabelTag.Name = "m_ultraLabelTag";
            // 
            // m_ultraLabelFirmwareVersion
            // 
            resources.ApplyResources( this.m_ultraLabelFirmwareVersion, "m_ultraLabelFirmwareVersion" );
            this.m_ultraLabelFirmwareVersion.Name = "m_ultraLabelFirmwareVersion";
            // 
            // m_ultraLabelOrderCode
            // 
            resources.ApplyResources( this.m_ultraLabelOrderCode, "m_ultraLabelOrderCode" );
            this.m_ultraLabelOrderCode.Name = "m_ultraLabelOrderCode";
            // 
            // m_ultraLabelOrderIdent
            // 
            resources.ApplyResources( this.m_ultraLabelOrderIdent, "m_ultraLabelOrderIdent" );
            this.m_ultraLabelOrderIdent.Name = "m_ultraLabelOrderIdent";
            // 
            // m_ultraLabelDatabaseSize
            // 
            resources.ApplyResources( this.m_ultraLabelDatabaseSize, "m_ultraLabelDatabaseSize" );
            this.m_ultraLabelDatabaseSize.Name = "m_ultraLabelDatabaseSize";
            // 
            // m_name
            // 
            resources.ApplyResources( this.m_name, "m_name" );
            this.m_name.Name = "m_name";
            // 
            // m_firmwareVersion
            // 
            resources.ApplyResources( this.m_firmwareVersion, "m_firmwareVersion" );
            this.m_firmwareVersion.Name = "m_firmwareVersion";
            // 
            // m_orderCode
            // 
            resources.ApplyResources( this.m_orderCode, "m_orderCode" );
            this.m_orderCode.Name = "m_orderCode";
            // 
            // m_orderIdentifier
            // 
            resources.ApplyResources( this.m_orderIdentifier, "m_orderIdentifier" );
            this.m_orderIdentifier.Name = "m_orderIdentifier";
            // 
            // m_databaseSize
            // 
            resources.ApplyResources( this.m_databaseSize, "m_databaseSize" );
            this.m_databaseSize.Name = "m_databaseSize";
            // 
            // m_ultraGroupBox
            // 
            resources.ApplyResources( this.m_ultraGroupBox, "m_ultraGroupBox" );
            this.m_ultraGroupBox.Controls.Add( this.m_tableLayoutPanel );
            this.m_ultraGroupBox.Name = "m_ultraGroupBox";
            // 
            // DeviceInfoPage
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.m_ultraGroupBox );
            this.MinimumSize = new System.Drawing.Size( 300, 140 );
            this.Name = "DeviceInfoPage";
            this.m_tableLayoutPanel.ResumeLayout( false );
            this.m_tableLayoutPanel.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.m_ultraGroupBox ) ).EndInit();
            this.m_ultraGroupBox.ResumeLayout( false );
            this.ResumeLayout( false );
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanel;
        private Infragistics.Win.Misc.UltraLabel m_ultraLabelTag;
        private Infragistics.Win.Misc.UltraLabel m_ultraLabelFirmwareVersion;
        private Infragistics.Win.Misc.UltraLabel m_ultraLabelOrderCode;
        private Infragistics.Win.Misc.UltraLabel m_ultraLabelOrderIdent;
        private Infragistics.Win.Misc.UltraLabel m_ultraLabelDatabaseSize;
        private Infragistics.Win.Misc.UltraLabel m_name;
        private Infragistics.Win.Misc.UltraLabel m_firmwareVersion;
        private Infragistics.Win.Misc.UltraLabel m_orderCode;
        private Infragistics.Win.Misc.UltraLabel m_orderIdentifier;
        private Infragistics.Win.Misc.UltraLabel m_databaseSize;
        private Infragistics.Win.Misc.UltraGroupBox m_ultraGroupBox;
    }
}
