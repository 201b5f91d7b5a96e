namespace AccessControl.Classes
{
    partial class EventMapTree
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mapTreeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // mapTreeView
            // 
            this.mapTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mapTreeView.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mapTreeView.Location = new System.Drawing.Point(0, 0);
            this.mapTreeView.Name = "mapTreeView";
            this.mapTreeView.Size = new System.Drawing.Size(284, 361);
            this.mapTreeView.TabIndex = 0;
            // 
            // EventMapTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 361);
            this.Controls.Add(this.mapTreeView);
            this.MinimizeBox = false;
            this.Name = "EventMapTree";
            this.ShowInTaskbar = false;
            this.Text = "EventMapTree";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EventMapTree_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EventMapTree_FormClosed);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView mapTreeView;
    }
}
