using System.Windows.Forms;

namespace AccessControl.Classes
{
    /// <summary>
    /// A window that shows a copy of a hidden event mapping tree and keeps its geometry.
    /// </summary>
    public partial class EventMapTree : Form
    {
        private readonly string _geometryKey;

        public EventMapTree(string title, TreeView source, string geometryKey)
        {
            InitializeComponent();
            Text = title;
            _geometryKey = geometryKey;
            Util.GeometryFromString(Util.GetRegistryString(_geometryKey), this);
            DrawTree(source);
        }

        /// <summary>
        /// True once the user or the owner has closed the window.
        /// </summary>
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Replaces the shown tree with a copy of the source tree, fully expanded.
        /// </summary>
        public void DrawTree(TreeView source)
        {
            mapTreeView.BeginUpdate();
            mapTreeView.ImageList = source.ImageList;
            mapTreeView.Nodes.Clear();
            foreach (TreeNode node in source.Nodes)
            {
                mapTreeView.Nodes.Add((TreeNode)node.Clone());
            }
            mapTreeView.ExpandAll();
            mapTreeView.EndUpdate();
        }

        public void ExpandAll()
        {
            mapTreeView.ExpandAll();
        }

        public void CollapseAll()
        {
            mapTreeView.CollapseAll();
        }

        private void EventMapTree_FormClosing(object sender, FormClosingEventArgs e)
        {
            Util.PutRegistryString(_geometryKey, Util.GeometryToString(this));
        }

        private void EventMapTree_FormClosed(object sender, FormClosedEventArgs e)
        {
            IsClosed = true;
        }
    }
}
