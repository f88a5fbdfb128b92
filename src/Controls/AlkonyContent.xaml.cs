/*
 * Fills the four time combo boxes after InitializeComponent creates them: both Ora boxes get 0 to
 * 19, and both Perc boxes get 0, 15, 30 and 45 (i * 15 for i from 0 to 3).
 */
using System.Windows;
using System.Windows.Controls;
namespace CymeLio.Controls {
    /// <summary>
    /// Interaction logic for AlkonyContent.xaml
    /// </summary>
    public partial class AlkonyContent : UserControl {

        public AlkonyContent() {
            InitializeComponent();

            for (int i = 0; i < 20; i++)
                bekapcsolasOra.Items.Add(i);

            for (int i = 0; i < 4; i++)
                bekapcsolasPerc.Items.Add(i * 15);

            for (int i = 0; i < 20; i++)
                kikapcsolasOra.Items.Add(i);

            for (int i = 0; i < 4; i++)
                kikapcsolasPerc.Items.Add(i * 15);

        }
    }
}
