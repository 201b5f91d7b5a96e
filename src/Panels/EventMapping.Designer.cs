namespace AccessControl.Panels
{
	partial class EventMapping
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventMapping));
            this.eventTreeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.treeViewMilestoneEvents = new System.Windows.Forms.TreeView();
            this.label1 = new System.Windows.Forms.Label();
            this.net2ListBox = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.hideAllButton = new System.Windows.Forms.Button();
            this.showAllButton = new System.Windows.Forms.Button();
            this.copyRightButton = new System.Windows.Forms.Button();
            this.copyLeftButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.eventListView = new System.Windows.Forms.ListView();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // eventTreeView
            // 
            this.eventTreeView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.eventTreeView.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.eventTreeView.ForeColor = System.Drawing.Color.Black;
            this.eventTreeView.ImageIndex = 0;
            this.eventTreeView.ImageList = this.imageList;
            this.eventTreeView.Location = new System.Drawing.Point(419, 16);
            this.eventTreeView.Name = "eventTreeView";
            this.eventTreeView.SelectedImageIndex = 0;
            this.eventTreeView.Size = new System.Drawing.Size(81, 49);
            this.eventTreeView.TabIndex = 5;
            this.eventTreeView.Visible = false;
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
            this.treeViewMilestoneEvents.Location = new System.Drawing.Point(226, 16);
            this.treeViewMilestoneEvents.Name = "treeViewMilestoneEvents";
            this.treeViewMilestoneEvents.SelectedImageIndex = 0;
            this.treeViewMilestoneEvents.Size = new System.Drawing.Size(187, 381);
            this.treeViewMilestoneEvents.TabIndex = 6;
            this.treeViewMilestoneEvents.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnEventNodeClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Net2 events";
            // 
            // net2ListBox
            // 
            this.net2ListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.net2ListBox.FormattingEnabled = true;
            this.net2ListBox.Location = new System.Drawing.Point(6, 16);
            this.net2ListBox.Name = "net2ListBox";
            this.net2ListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.net2ListBox.Size = new System.Drawing.Size(214, 381);
            this.net2ListBox.Sorted = true;
            this.net2ListBox.TabIndex = 7;
            this.net2ListBox.SelectedIndexChanged += new System.EventHandler(this.net2ListBox_SelectedIndexChanged);
            this.net2ListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.net2ListBox_MouseMove);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(221, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Milestone events";
            // 
            // hideAllButton
            // 
            this.hideAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.hideAllButton.Enabled = false;
            this.hideAllButton.Location = new System.Drawing.Point(419, 193);
            this.hideAllButton.Name = "hideAllButton";
            this.hideAllButton.Size = new System.Drawing.Size(81, 23);
            this.hideAllButton.TabIndex = 12;
            this.hideAllButton.Text = "Hide all";
            this.hideAllButton.UseVisualStyleBackColor = true;
            this.hideAllButton.Click += new System.EventHandler(this.hideAllButton_Click);
            // 
            // showAllButton
            // 
            this.showAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.showAllButton.Location = new System.Drawing.Point(419, 164);
            this.showAllButton.Name = "showAllButton";
            this.showAllButton.Size = new System.Drawing.Size(81, 23);
            this.showAllButton.TabIndex = 13;
            this.showAllButton.Text = "Show all";
            this.showAllButton.UseVisualStyleBackColor = true;
            this.showAllButton.Click += new System.EventHandler(this.showAllButton_Click);
            // 
            // copyRightButton
            // 
            this.copyRightButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.copyRightButton.Enabled = false;
            this.copyRightButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyRightButton.Location = new System.Drawing.Point(434, 71);
            this.copyRightButton.Name = "copyRightButton";
            this.copyRightButton.Size = new System.Drawing.Size(51, 23);
            this.copyRightButton.TabIndex = 10;
            this.copyRightButton.Text = ">";
            this.copyRightButton.UseVisualStyleBackColor = true;
            this.copyRightButton.Click += new System.EventHandler(this.copyRightButton_Click);
            // 
            // copyLeftButton
            // 
            this.copyLeftButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.copyLeftButton.Enabled = false;
            this.copyLeftButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyLeftButton.Location = new System.Drawing.Point(434, 100);
            this.copyLeftButton.Name = "copyLeftButton";
            this.copyLeftButton.Size = new System.Drawing.Size(51, 23);
            this.copyLeftButton.TabIndex = 11;
            this.copyLeftButton.Text = "<";
            this.copyLeftButton.UseVisualStyleBackColor = true;
            this.copyLeftButton.Click += new System.EventHandler(this.copyLeftButton_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(503, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "Event map";
            // 
            // eventListView
            // 
            this.eventListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.eventListView.GridLines = true;
            this.eventListView.HideSelection = false;
            this.eventListView.LabelWrap = false;
            this.eventListView.LargeImageList = this.imageList;
            this.eventListView.Location = new System.Drawing.Point(506, 16);
            this.eventListView.MultiSelect = false;
            this.eventListView.Name = "eventListView";
            this.eventListView.Size = new System.Drawing.Size(179, 381);
            this.eventListView.TabIndex = 14;
            this.eventListView.UseCompatibleStateImageBehavior = false;
            this.eventListView.View = System.Windows.Forms.View.Tile;
            this.eventListView.SelectedIndexChanged += new System.EventHandler(this.eventListView_SelectedIndexChanged);
            // 
            // EventMapping
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.eventListView);
            this.Controls.Add(this.hideAllButton);
            this.Controls.Add(this.showAllButton);
            this.Controls.Add(this.copyRightButton);
            this.Controls.Add(this.copyLeftButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.net2ListBox);
            this.Controls.Add(this.treeViewMilestoneEvents);
            this.Controls.Add(this.eventTreeView);
            this.Name = "EventMapping";
            this.Size = new System.Drawing.Size(688, 407);
            this.Leave += new System.EventHandler(this.OnLeave);
            this.Enter += new System.EventHandler(this.OnEnter);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

	    #endregion
        private System.Windows.Forms.TreeView eventTreeView;
        private System.Windows.Forms.TreeView treeViewMilestoneEvents;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox net2ListBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button hideAllButton;
        private System.Windows.Forms.Button showAllButton;
        private System.Windows.Forms.Button copyRightButton;
        private System.Windows.Forms.Button copyLeftButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListView eventListView;
        private System.Windows.Forms.ToolTip toolTip1;
	}
}
