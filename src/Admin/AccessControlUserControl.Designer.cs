namespace AccessControl.Admin
{
    partial class AccessControlUserControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessControlUserControl));
            this.label1 = new System.Windows.Forms.Label();
            this.devicesLabel = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonCameraSelect = new System.Windows.Forms.Button();
            this.cameraListBox = new System.Windows.Forms.ListBox();
            this.buttonMicrophoneSelect = new System.Windows.Forms.Button();
            this.cameraListView = new System.Windows.Forms.ListView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mapEventsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.doorComboBox = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Door:";
            this.toolTip1.SetToolTip(this.label1, "The friendly name of the Access Control Unit");
            // 
            // devicesLabel
            // 
            this.devicesLabel.AutoSize = true;
            this.devicesLabel.Location = new System.Drawing.Point(11, 89);
            this.devicesLabel.Name = "devicesLabel";
            this.devicesLabel.Size = new System.Drawing.Size(87, 13);
            this.devicesLabel.TabIndex = 5;
            this.devicesLabel.Text = "Related devices:";
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(109, 187);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(279, 46);
            this.textBox1.TabIndex = 8;
            this.textBox1.Text = "Associate up to 15 Milestone devices to a Net2 Access Control Unit (informally: door). \r\nClick on the device to map events to it or to delete it.\r\n\r\n";
            // 
            // buttonCameraSelect
            // 
            this.buttonCameraSelect.Location = new System.Drawing.Point(109, 43);
            this.buttonCameraSelect.Name = "buttonCameraSelect";
            this.buttonCameraSelect.Size = new System.Drawing.Size(90, 23);
            this.buttonCameraSelect.TabIndex = 3;
            this.buttonCameraSelect.Text = "Camera...";
            this.buttonCameraSelect.UseVisualStyleBackColor = true;
            this.buttonCameraSelect.Click += new System.EventHandler(this.OnCameraSelect);
            // 
            // cameraListBox
            // 
            this.cameraListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cameraListBox.DisplayMember = "Name";
            this.cameraListBox.FormattingEnabled = true;
            this.cameraListBox.Location = new System.Drawing.Point(6, 115);
            this.cameraListBox.Name = "cameraListBox";
            this.cameraListBox.Size = new System.Drawing.Size(90, 95);
            this.cameraListBox.TabIndex = 7;
            this.cameraListBox.Visible = false;
            // 
            // buttonMicrophoneSelect
            // 
            this.buttonMicrophoneSelect.Location = new System.Drawing.Point(205, 43);
            this.buttonMicrophoneSelect.Name = "buttonMicrophoneSelect";
            this.buttonMicrophoneSelect.Size = new System.Drawing.Size(90, 23);
            this.buttonMicrophoneSelect.TabIndex = 4;
            this.buttonMicrophoneSelect.Text = "Microphone...";
            this.buttonMicrophoneSelect.UseVisualStyleBackColor = true;
            this.buttonMicrophoneSelect.Click += new System.EventHandler(this.OnMicrophoneSelect);
            // 
            // cameraListView
            // 
            this.cameraListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cameraListView.GridLines = true;
            this.cameraListView.HideSelection = false;
            this.cameraListView.LabelWrap = false;
            this.cameraListView.LargeImageList = this.imageList1;
            this.cameraListView.Location = new System.Drawing.Point(109, 73);
            this.cameraListView.MultiSelect = false;
            this.cameraListView.Name = "cameraListView";
            this.cameraListView.Size = new System.Drawing.Size(279, 109);
            this.cameraListView.TabIndex = 6;
            this.cameraListView.UseCompatibleStateImageBehavior = false;
            this.cameraListView.View = System.Windows.Forms.View.Tile;
            this.cameraListView.SelectedIndexChanged += new System.EventHandler(this.cameraListView_SelectedIndexChanged);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "camera.ico");
            this.imageList1.Images.SetKeyName(1, "microphone.ico");
            this.imageList1.Images.SetKeyName(2, "output.ico");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mapEventsToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(145, 48);
            // 
            // mapEventsToolStripMenuItem
            // 
            this.mapEventsToolStripMenuItem.Name = "mapEventsToolStripMenuItem";
            this.mapEventsToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.mapEventsToolStripMenuItem.Text = "Map events...";
            this.mapEventsToolStripMenuItem.Click += new System.EventHandler(this.mapEventsToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("deleteToolStripMenuItem.Image")));
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Select:";
            // 
            // doorComboBox
            // 
            this.doorComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.doorComboBox.DisplayMember = "Name";
            this.doorComboBox.DropDownWidth = 300;
            this.doorComboBox.Location = new System.Drawing.Point(110, 14);
            this.doorComboBox.Name = "doorComboBox";
            this.doorComboBox.Size = new System.Drawing.Size(278, 21);
            this.doorComboBox.TabIndex = 1;
            this.doorComboBox.ValueMember = "Tag";
            this.doorComboBox.SelectedIndexChanged += new System.EventHandler(this.doorComboBox_SelectedIndexChanged);
            // 
            // AccessControlUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.doorComboBox);
            this.Controls.Add(this.cameraListView);
            this.Controls.Add(this.cameraListBox);
            this.Controls.Add(this.buttonMicrophoneSelect);
            this.Controls.Add(this.buttonCameraSelect);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.devicesLabel);
            this.Controls.Add(this.label1);
            this.Name = "AccessControlUserControl";
            this.Size = new System.Drawing.Size(403, 243);
            this.Load += new System.EventHandler(this.AccessControlUserControl_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label devicesLabel;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonCameraSelect;
        private System.Windows.Forms.ListBox cameraListBox;
        private System.Windows.Forms.Button buttonMicrophoneSelect;
        private System.Windows.Forms.ListView cameraListView;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mapEventsToolStripMenuItem;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox doorComboBox;
    }
}
