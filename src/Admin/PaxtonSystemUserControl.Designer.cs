namespace AccessControl.Admin
{
    partial class PaxtonSystemUserControl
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
            this.serverLabel = new System.Windows.Forms.Label();
            this.serverTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.refreshButton = new System.Windows.Forms.Button();
            this.doorsLabel = new System.Windows.Forms.Label();
            this.doorListBox = new System.Windows.Forms.ListBox();
            this.licenseLabel = new System.Windows.Forms.Label();
            this.eventMapping = new AccessControl.Panels.EventMapping();
            this.SuspendLayout();
            // 
            // serverLabel
            // 
            this.serverLabel.AutoSize = true;
            this.serverLabel.Location = new System.Drawing.Point(13, 17);
            this.serverLabel.Name = "serverLabel";
            this.serverLabel.Size = new System.Drawing.Size(70, 13);
            this.serverLabel.TabIndex = 0;
            this.serverLabel.Text = "Net2 server:";
            // 
            // serverTextBox
            // 
            this.serverTextBox.Location = new System.Drawing.Point(110, 14);
            this.serverTextBox.Name = "serverTextBox";
            this.serverTextBox.Size = new System.Drawing.Size(200, 20);
            this.serverTextBox.TabIndex = 1;
            this.serverTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(13, 43);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(56, 13);
            this.passwordLabel.TabIndex = 2;
            this.passwordLabel.Text = "Password:";
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(110, 40);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Size = new System.Drawing.Size(200, 20);
            this.passwordTextBox.TabIndex = 3;
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // refreshButton
            // 
            this.refreshButton.Location = new System.Drawing.Point(320, 38);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(100, 23);
            this.refreshButton.TabIndex = 4;
            this.refreshButton.Text = "Refresh doors";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // doorsLabel
            // 
            this.doorsLabel.AutoSize = true;
            this.doorsLabel.Location = new System.Drawing.Point(13, 70);
            this.doorsLabel.Name = "doorsLabel";
            this.doorsLabel.Size = new System.Drawing.Size(38, 13);
            this.doorsLabel.TabIndex = 5;
            this.doorsLabel.Text = "Doors:";
            // 
            // doorListBox
            // 
            this.doorListBox.FormattingEnabled = true;
            this.doorListBox.Location = new System.Drawing.Point(110, 67);
            this.doorListBox.Name = "doorListBox";
            this.doorListBox.Size = new System.Drawing.Size(310, 69);
            this.doorListBox.TabIndex = 6;
            // 
            // licenseLabel
            // 
            this.licenseLabel.AutoSize = true;
            this.licenseLabel.Location = new System.Drawing.Point(13, 145);
            this.licenseLabel.Name = "licenseLabel";
            this.licenseLabel.Size = new System.Drawing.Size(0, 13);
            this.licenseLabel.TabIndex = 7;
            // 
            // eventMapping
            // 
            this.eventMapping.Location = new System.Drawing.Point(3, 168);
            this.eventMapping.Name = "eventMapping";
            this.eventMapping.Size = new System.Drawing.Size(688, 407);
            this.eventMapping.TabIndex = 8;
            // 
            // PaxtonSystemUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.eventMapping);
            this.Controls.Add(this.licenseLabel);
            this.Controls.Add(this.doorListBox);
            this.Controls.Add(this.doorsLabel);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.serverTextBox);
            this.Controls.Add(this.serverLabel);
            this.Name = "PaxtonSystemUserControl";
            this.Size = new System.Drawing.Size(694, 578);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label serverLabel;
        private System.Windows.Forms.TextBox serverTextBox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.Label doorsLabel;
        private System.Windows.Forms.ListBox doorListBox;
        private System.Windows.Forms.Label licenseLabel;
        private AccessControl.Panels.EventMapping eventMapping;
    }
}
