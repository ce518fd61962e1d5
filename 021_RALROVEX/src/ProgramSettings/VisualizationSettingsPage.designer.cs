namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    partial class VisualizationSettingsPage
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this._enableBunkeringCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(this._enableBunkeringCheckEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // _enableBunkeringCheckEditor
            // 
            this._enableBunkeringCheckEditor.AutoSize = true;
            this._enableBunkeringCheckEditor.Location = new System.Drawing.Point(16, 18);
            this._enableBunkeringCheckEditor.Name = "_enableBunkeringCheckEditor";
            this._enableBunkeringCheckEditor.Size = new System.Drawing.Size(139, 17);
            this._enableBunkeringCheckEditor.TabIndex = 0;
            this._enableBunkeringCheckEditor.Text = "Bunker Metering Profile";
            // 
            // VisualizationSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(240, 80);
            this.Controls.Add(this._enableBunkeringCheckEditor);
            this.Name = "VisualizationSettingsPage";
            this.Size = new System.Drawing.Size(250, 100);
            ((System.ComponentModel.ISupportInitialize)(this._enableBunkeringCheckEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _enableBunkeringCheckEditor;
    }
}
