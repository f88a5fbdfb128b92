using System.Windows.Controls;

namespace CymeLio.Modules.GPS
{
    /// <summary>
    /// Shows the text the receiver sends.
    /// </summary>
    public partial class GpsContent : UserControl
    {
        public GpsContent()
        {
            InitializeComponent();
        }
    }
}
