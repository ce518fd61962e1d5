namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView
{
    partial class ChannelBarGraphSetUpPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private Infragistics.Win.UltraWinEditors.UltraColorPicker m_colorPicker;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_minNumericEditor;
        private System.Windows.Forms.Label m_minimumUnit;
        private System.Windows.Forms.Label label7;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_maxNumericEditor;
        private System.Windows.Forms.Label m_maximumUnit;
        private System.Windows.Forms.CheckBox m_automaticScalingCheckbox;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelBarGraphSetUpPage));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_minNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_minimumUnit = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.m_maxNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_maximumUnit = new System.Windows.Forms.Label();
            this.m_colorPicker = new Infragistics.Win.UltraWinEditors.UltraColorPicker();
            this.label3 = new System.Windows.Forms.Label();
            this.m_automaticScalingCheckbox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_minNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_colorPicker)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_automaticScalingCheckbox);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.m_minNumericEditor);
            this.groupBox1.Controls.Add(this.m_minimumUnit);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.m_maxNumericEditor);
            this.groupBox1.Controls.Add(this.m_maximumUnit);
            this.groupBox1.Controls.Add(this.m_colorPicker);
            this.groupBox1.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_minNumericEditor
            // 
            this.m_minNumericEditor.MaskInput = "{double:-9.2}";
            resources.ApplyResources(this.m_minNumericEditor, "m_minNumericEditor");
            this.m_minNumericEditor.Name = "m_minNumericEditor";
            this.m_minNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.m_minNumericEditor.PromptChar = ' ';
            // 
            // m_minimumUnit
            // 
            resources.ApplyResources(this.m_minimumUnit, "m_minimumUnit");
            this.m_minimumUnit.Name = "m_minimumUnit";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_maxNumericEditor
            // 
            this.m_maxNumericEditor.MaskInput = "{double:-9.2}";
            resources.ApplyResources(this.m_maxNumericEditor, "m_maxNumericEditor");
            this.m_maxNumericEditor.Name = "m_maxNumericEditor";
            this.m_maxNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.m_maxNumericEditor.PromptChar = ' ';
            // 
            // m_maximumUnit
            // 
            resources.ApplyResources(this.m_maximumUnit, "m_maximumUnit");
            this.m_maximumUnit.Name = "m_maximumUnit";
            // 
            // m_colorPicker
            // 
            this.m_colorPicker.Color = System.Drawing.SystemColors.Control;
            this.m_colorPicker.DefaultColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.m_colorPicker, "m_colorPicker");
            this.m_colorPicker.Name = "m_colorPicker";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_automaticScalingCheckbox
            // 
            resources.ApplyResources(this.m_automaticScalingCheckbox, "m_automaticScalingCheckbox");
            this.m_automaticScalingCheckbox.Name = "m_automaticScalingCheckbox";
            this.m_automaticScalingCheckbox.UseVisualStyleBackColor = true;
            this.m_automaticScalingCheckbox.CheckedChanged += new System.EventHandler(this.m_automaticScalingCheckbox_CheckedChanged);
            // 
            // ChannelBarGraphSetUpPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            resources.ApplyResources(this, "$this");
            this.Name = "ChannelBarGraphSetUpPage";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_minNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_colorPicker)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
