namespace AccessControl
{
    partial class HelpPage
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
            this.helpTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // helpTextBox
            // 
            this.helpTextBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.helpTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.helpTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.helpTextBox.Location = new System.Drawing.Point(0, 0);
            this.helpTextBox.Multiline = true;
            this.helpTextBox.Name = "helpTextBox";
            this.helpTextBox.ReadOnly = true;
            this.helpTextBox.Size = new System.Drawing.Size(403, 243);
            this.helpTextBox.TabIndex = 0;
            this.helpTextBox.Text = "Net2 access control integration\r\n\r\n" +
                "1. Add a Net2 server, enter its address and password and refresh its doors.\r\n" +
                "2. Map Net2 events to video events for the whole system and save.\r\n" +
                "3. Add a door under the server, choose its access control unit and add up to 15 related devices.\r\n" +
                "4. Click a device to map events to it or to remove it, and save.\r\n\r\n" +
                "Door events then raise alarms on the related devices and fire the mapped events. " +
                "Operators can open and close doors, silence alarms and start or end a lockdown from the map.";
            // 
            // HelpPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.helpTextBox);
            this.Name = "HelpPage";
            this.Size = new System.Drawing.Size(403, 243);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox helpTextBox;
    }
}
