namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    partial class SelectTimeSlotPage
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
            this.m_selectTimeSlotPage = new Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.SelectTimeSlots();
            this.SuspendLayout();
            // 
            // m_selectTimeSlotPage
            // 
            this.m_selectTimeSlotPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_selectTimeSlotPage.Location = new System.Drawing.Point(0, 0);
            this.m_selectTimeSlotPage.Margin = new System.Windows.Forms.Padding(4);
            this.m_selectTimeSlotPage.Name = "m_selectTimeSlotPage";
            this.m_selectTimeSlotPage.Size = new System.Drawing.Size(600, 300);
            this.m_selectTimeSlotPage.TabIndex = 0;
            this.m_selectTimeSlotPage.IsValidChanged += new System.EventHandler<System.EventArgs>(this.SelectTimeSlotPageOnIsValidChanged);
            // 
            // SelectTimeSlotPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_selectTimeSlotPage);
            this.Name = "SelectTimeSlotPage";
            this.Size = new System.Drawing.Size(600, 300);
            this.ResumeLayout(false);
        }
        #endregion

        private Common.SharedUserInterfaces.CommonSelections.SelectTimeSlots m_selectTimeSlotPage;
    }
}
