using System.Drawing;
using System.Windows.Forms;

namespace Jalvirio.Diagramer.Application.View
{
    partial class NodeTreeView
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
            this.headerPanel = new System.Windows.Forms.Panel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.nodeNTreeView = new System.Windows.Forms.TreeView();
            this.headerPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(253)))));
            this.headerPanel.Controls.Add(this.titleLabel);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(542, 32);
            this.headerPanel.TabIndex = 0;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(3, 9);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(67, 13);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "Node Tree";
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.nodeNTreeView);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 32);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(542, 323);
            this.mainPanel.TabIndex = 1;
            // 
            // nodeNTreeView
            // 
            this.nodeNTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nodeNTreeView.HideSelection = false;
            this.nodeNTreeView.Location = new System.Drawing.Point(0, 0);
            this.nodeNTreeView.Name = "nodeNTreeView";
            this.nodeNTreeView.Size = new System.Drawing.Size(542, 323);
            this.nodeNTreeView.TabIndex = 0;
            this.nodeNTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.nodeNTreeView_BeforeSelect);
            this.nodeNTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.nodeNTreeView_NodeMouseClick);
            this.nodeNTreeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nodeNTreeView_KeyUp);
            // 
            // NodeTreeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.headerPanel);
            this.Name = "NodeTreeView";
            this.Size = new System.Drawing.Size(542, 355);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Panel headerPanel;
        private Label titleLabel;
        private Panel mainPanel;
        private TreeView nodeNTreeView;
    }
}
