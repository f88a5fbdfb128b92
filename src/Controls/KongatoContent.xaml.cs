/*
 * Fills the Kongato page's combo boxes with their allowed values once InitializeComponent has
 * created them. Most lists are steps of 50 built from i * 50. For example, i from 2 to 200 gives
 * 100 to 10000, and i from 0 to 40 gives 0 to 2000.
 */
using System.Windows;
using System.Windows.Controls;

namespace CymeLio.Controls {
    /// <summary>
    /// Interaction logic for KongatoContent.xaml
    /// </summary>
    public partial class KongatoContent : UserControl {
        public KongatoContent() {
            InitializeComponent();

            // These two boxes hold byte items, unlike the int items elsewhere, so their selected
            // values compare as bytes.
            for (int i = 18; i <= 23; i++)
                comboEjszakaElso.Items.Add((byte)i);

            for (int i = 4; i <= 10; i++)
                comboNappalElso.Items.Add((byte)i);

            for (int i = 0; i <= 40; i++)
                comboEltolasiIdo.Items.Add(i * 50);

            for (int i = 2; i <= 100; i++)
                comboKalapacsMeghuzasiIdo.Items.Add(i * 50);

            for (int i = 0; i <= 40; i++)
                comboDuplazasiIdo.Items.Add(i * 50);

            for (int i = 2; i <= 200; i++)
                comboNegyedKongatasiSzunet.Items.Add(i * 50);

            for (int i = 2; i <= 200; i++)
                comboEgeszKongatasiSzunet.Items.Add(i * 50);


            for (int i = 1; i <= 180; i++)
                comboHarangUtolengesiIdo.Items.Add(i);

            for (int i = 2; i <= 200; i++)
                comboHarangFelreveresiKIIdo.Items.Add(i * 50);

        }

        private void modChanged(object sender, RoutedEventArgs e) {

        }
    }
}
