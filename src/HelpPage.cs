using System.Windows.Forms;

namespace AccessControl
{
    /// <summary>
    /// The page shown for the plug-in's own node, telling the administrator how to set it up.
    /// </summary>
    public partial class HelpPage : UserControl
    {
        public HelpPage()
        {
            InitializeComponent();
        }
    }
}
