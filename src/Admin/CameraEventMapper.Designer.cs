using System.Windows.Forms;

namespace AccessControl.Admin
{
    partial class CameraEventMapper
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TreeView treeViewMilestoneEvents;
        private ImageList imageList;
        private ListView eventListView;
        private ListBox net2ListBox;
        private ToolTip toolTip1;
        private Button copyLeftButton;
        private Button copyRightButton;
        private TreeView eventTreeView;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraEventMapper));
            this.treeViewMilestoneEvents = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.eventListView = new System.Windows.Forms.ListView();
            this.net2ListBox = new System.Windows.Forms.ListBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.copyLeftButton = new System.Windows.Forms.Button();
            this.copyRightButton = new System.Windows.Forms.Button();
            this.eventTreeView = new System.Windows.Forms.TreeView();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.showAllButton = new System.Windows.Forms.Button();
            this.hideAllButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // treeViewMilestoneEvents
            // 
            this.treeViewMilestoneEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewMilestoneEvents.BackColor = System.Drawing.Color.WhiteSmoke;
            this.treeViewMilestoneEvents.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeViewMilestoneEvents.ForeColor = System.Drawing.Color.Black;
            this.treeViewMilestoneEvents.ImageIndex = 0;
            this.treeViewMilestoneEvents.ImageList = this.imageList;
            this.treeViewMilestoneEvents.Location = new System.Drawing.Point(214, 17);
            this.treeViewMilestoneEvents.Name = "treeViewMilestoneEvents";
            this.treeViewMilestoneEvents.SelectedImageIndex = 0;
            this.treeViewMilestoneEvents.Size = new System.Drawing.Size(166, 264);
            this.treeViewMilestoneEvents.TabIndex = 3;
            this.toolTip1.SetToolTip(this.treeViewMilestoneEvents, "Event tree");
            this.treeViewMilestoneEvents.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnEventNodeClicked);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "PaxtonEvent.ico");
            this.imageList.Images.SetKeyName(1, "event.ico");
            this.imageList.Images.SetKeyName(2, "Door.ico");
            this.imageList.Images.SetKeyName(3, "milestone-logo-plain-32x32.ico");
            this.imageList.Images.SetKeyName(4, "RecordingServer.gif");
            this.imageList.Images.SetKeyName(5, "Recorder.gif");
            this.imageList.Images.SetKeyName(6, "Event.gif");
            this.imageList.Images.SetKeyName(7, "Camera_png.png");
            this.imageList.Images.SetKeyName(8, "Panel.ico");
            // 
            // eventListView
            // 
            this.eventListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.eventListView.GridLines = true;
            this.eventListView.HideSelection = false;
            this.eventListView.LabelWrap = false;
            this.eventListView.LargeImageList = this.imageList;
            this.eventListView.Location = new System.Drawing.Point(473, 17);
            this.eventListView.MultiSelect = false;
            this.eventListView.Name = "eventListView";
            this.eventListView.Size = new System.Drawing.Size(157, 220);
            this.eventListView.TabIndex = 6;
            this.toolTip1.SetToolTip(this.eventListView, "Events in the map");
            this.eventListView.UseCompatibleStateImageBehavior = false;
            this.eventListView.View = System.Windows.Forms.View.Tile;
            this.eventListView.SelectedIndexChanged += new System.EventHandler(this.eventListView_SelectedIndexChanged);
            // 
            // net2ListBox
            // 
            this.net2ListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.net2ListBox.FormattingEnabled = true;
            this.net2ListBox.Location = new System.Drawing.Point(5, 17);
            this.net2ListBox.Name = "net2ListBox";
            this.net2ListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.net2ListBox.Size = new System.Drawing.Size(203, 264);
            this.net2ListBox.Sorted = true;
            this.net2ListBox.TabIndex = 1;
            this.toolTip1.SetToolTip(this.net2ListBox, "Net2 events");
            this.net2ListBox.SelectedIndexChanged += new System.EventHandler(this.net2ListBox_SelectedIndexChanged);
            this.net2ListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.net2ListBox_MouseMove);
            // 
            // copyLeftButton
            // 
            this.copyLeftButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.copyLeftButton.Enabled = false;
            this.copyLeftButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyLeftButton.Location = new System.Drawing.Point(401, 121);
            this.copyLeftButton.Name = "copyLeftButton";
            this.copyLeftButton.Size = new System.Drawing.Size(51, 23);
            this.copyLeftButton.TabIndex = 7;
            this.copyLeftButton.Text = "<";
            this.toolTip1.SetToolTip(this.copyLeftButton, "Delete from map");
            this.copyLeftButton.UseVisualStyleBackColor = true;
            this.copyLeftButton.Click += new System.EventHandler(this.copyLeftButton_Click);
            // 
            // copyRightButton
            // 
            this.copyRightButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.copyRightButton.Enabled = false;
            this.copyRightButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyRightButton.Location = new System.Drawing.Point(401, 92);
            this.copyRightButton.Name = "copyRightButton";
            this.copyRightButton.Size = new System.Drawing.Size(51, 23);
            this.copyRightButton.TabIndex = 8;
            this.copyRightButton.Text = ">";
            this.toolTip1.SetToolTip(this.copyRightButton, "Create map");
            this.copyRightButton.UseVisualStyleBackColor = true;
            this.copyRightButton.Click += new System.EventHandler(this.copyRightButton_Click);
            // 
            // eventTreeView
            // 
            this.eventTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.eventTreeView.ImageIndex = 0;
            this.eventTreeView.ImageList = this.imageList;
            this.eventTreeView.Location = new System.Drawing.Point(386, 30);
            this.eventTreeView.Name = "eventTreeView";
            this.eventTreeView.SelectedImageIndex = 0;
            this.eventTreeView.Size = new System.Drawing.Size(86, 56);
            this.eventTreeView.TabIndex = 4;
            this.eventTreeView.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Net2 events";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(217, 1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Milestone events";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(476, 1);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Event map";
            // 
            // showAllButton
            // 
            this.showAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.showAllButton.Location = new System.Drawing.Point(386, 185);
            this.showAllButton.Name = "showAllButton";
            this.showAllButton.Size = new System.Drawing.Size(81, 23);
            this.showAllButton.TabIndex = 9;
            this.showAllButton.Text = "Show all";
            this.showAllButton.UseVisualStyleBackColor = true;
            this.showAllButton.Click += new System.EventHandler(this.showAllButton_Click);
            // 
            // hideAllButton
            // 
            this.hideAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.hideAllButton.Enabled = false;
            this.hideAllButton.Location = new System.Drawing.Point(386, 214);
            this.hideAllButton.Name = "hideAllButton";
            this.hideAllButton.Size = new System.Drawing.Size(81, 23);
            this.hideAllButton.TabIndex = 10;
            this.hideAllButton.Text = "Hide all";
            this.hideAllButton.UseVisualStyleBackColor = true;
            this.hideAllButton.Click += new System.EventHandler(this.hideAllButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(554, 256);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 12;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(479, 256);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(69, 23);
            this.OKButton.TabIndex = 11;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // CameraEventMapper
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(642, 291);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.hideAllButton);
            this.Controls.Add(this.showAllButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.eventTreeView);
            this.Controls.Add(this.copyRightButton);
            this.Controls.Add(this.copyLeftButton);
            this.Controls.Add(this.treeViewMilestoneEvents);
            this.Controls.Add(this.eventListView);
            this.Controls.Add(this.net2ListBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(658, 329);
            this.Name = "CameraEventMapper";
            this.Text = "CameraEventMapper";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CameraEventMapper_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CameraEventMapper_FormClosed);
            this.Load += new System.EventHandler(this.CameraEventMapper_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label label1;
        private Label label2;
        private Label label3;
        private Button showAllButton;
        private Button hideAllButton;
        private Button cancelButton;
        private Button OKButton;
    }
}
