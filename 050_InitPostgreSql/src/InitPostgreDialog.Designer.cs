using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace InitPostgreSql
{
    public sealed partial class InitPostgreDialog 
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(InitPostgreDialog));
            m_panel = new Panel();
            m_buttonCreateSchema = new Button();
            SuspendLayout();
            // 
            // m_panel
            // 
            m_panel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            m_panel.Location = new Point(0, 0);
            m_panel.Name = "m_panel";
            m_panel.Size = new Size(565, 447);
            m_panel.TabIndex = 0;
            // 
            // m_buttonCreateSchema
            // 
            m_buttonCreateSchema.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            m_buttonCreateSchema.Location = new Point(398, 457);
            m_buttonCreateSchema.Name = "m_buttonCreateSchema";
            m_buttonCreateSchema.Size = new Size(154, 23);
            m_buttonCreateSchema.TabIndex = 1;
            m_buttonCreateSchema.Text = "&Create Schema";
            m_buttonCreateSchema.UseVisualStyleBackColor = true;
            m_buttonCreateSchema.Click += new EventHandler(OnButtonCreateSchemaClick);
            // 
            // InitPostgreDialog
            // 
            AcceptButton = m_buttonCreateSchema;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            ClientSize = new Size(564, 492);
            Controls.Add(m_buttonCreateSchema);
            Controls.Add(m_panel);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MinimumSize = new Size(400, 400);
            Name = "InitPostgreDialog";
            Text = "Init PostgreSql Database Server";
            ResumeLayout(false);
        }

        #endregion
    }
}
