/*
 * Fills the option lists of the settings view's selectors with their allowed values when the view
 * is built, and lets the clear button zero three counters on the HGData that HGController exposes
 * through the DataContext it assigns to this view.
 */
using System.Windows;
using System.Windows.Controls;

namespace CymeLio.Modules.HG
{
    /// <summary>
    /// Interaction logic for HGContent.xaml
    /// </summary>
    public partial class HGContent : UserControl
    {
        public HGContent()
        {
            InitializeComponent();
            // The first entry is the text ASTABIL, followed by the numbers 1 to 30 as strings, so
            // this list holds strings while the other lists hold bytes.
            inditohuzasSzam.Items.Add("ASTABIL");
            for (int i = 1; i <= 30; i++) inditohuzasSzam.Items.Add(i.ToString());

            // The list starts at 180 and runs to 199, then continues from 0 through 50, so in
            // display order 199 is directly followed by 0.
            for (int i = 180; i <= 199; i++) inditohuzasKezdet.Items.Add((byte)i);
            for (int i = 0; i <= 50; i++) inditohuzasKezdet.Items.Add((byte)i);
            for (int i = 0; i <= 99; i++) inditohuzasVeg.Items.Add((byte)i);

            for (int i = 0; i <= 30; i++) gyorsitohuzasSzam.Items.Add((byte)i);
            for (int i = 0; i <= 50; i++) gyorsitohuzasKezdet.Items.Add((byte)i);
            for (int i = 0; i <= 99; i++) gyorsitohuzasVeg.Items.Add((byte)i);

            for (int i = 0; i <= 50; i++) uzemihuzasKezdet.Items.Add((byte)i);
            for (int i = 0; i <= 99; i++) uzemihuzasVeg.Items.Add((byte)i);



            for (int i = 0; i <= 200; i++) meresiErzekenyseg.Items.Add((byte)i);
            for (int i = 0; i <= 60; i++) lengetesiErzekenyseg.Items.Add((byte)i);
            for (int i = 0; i <= 250; i++) uzemiZavarelnyomas.Items.Add((byte)i);
            for (int i = 150; i <= 255; i++) lengesiFrekvencia.Items.Add((byte)i);
            for (int i = 0; i <= 255; i++) kulcs.Items.Add((byte)i);

            for (int i = 0; i <= 20; i++) fekezeshuzasSzam.Items.Add((byte)i);
            for (int i = 0; i <= 100; i++) fekezeshuzasHossz.Items.Add((byte)i);
            for (int i = 0; i <= 50; i++) fekezesErzekenyseg.Items.Add((byte)i);
            for (int i = 0; i <= 255; i++) fekezesEltolas.Items.Add((byte)i);
        }

        /// <summary>
        /// Sets the three counters on the current HGData back to zero; the cast expects the
        /// DataContext to be the HGController that set itself there.
        /// </summary>
        private void clearButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as HGController).HGData.Hibaszamlalo = 0;
            (DataContext as HGController).HGData.HarangozasokSzama = 0;
            (DataContext as HGController).HGData.LeallasokSzama = 0;
        }
    }
}
