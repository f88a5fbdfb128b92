/*
 * Supplies the option lists for the Gongora page. The static constructor builds MsRange and
 * ValueRange once, before the type is first used. The instance constructor fills the page's combo
 * boxes after InitializeComponent creates them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CymeLio.Model;

namespace CymeLio.Controls {
    /// <summary>
    /// Interaction logic for GongoraContent.xaml
    /// </summary>
    public partial class GongoraContent : UserControl {
        public static List<KeyValuePair<byte, string>> MsRange;
        public static List<KeyValuePair<byte, string>> ValueRange;

        static GongoraContent() {
            MsRange = new List<KeyValuePair<byte, string>>();
            ValueRange = new List<KeyValuePair<byte, string>>();

            foreach (Tuple<string, byte, byte> t in GongoraData.CycleExtensions) {
                // Each entry keeps the tuple's byte Item2 as key and its Item1 text as label.
                ValueRange.Add(new KeyValuePair<byte, string>(t.Item2, t.Item1));
            }

            // Yields 1 to 254. With a byte counter the bound has to stay below 255, because i <=
            // 255 could never become false.
            for (byte i = 1; i < 255; i++) {
                MsRange.Add(new KeyValuePair<byte, string>(i, i + " ms"));
            }
        }

        public GongoraContent() {
            InitializeComponent();
            for (int i = 1; i <= 10; i++) {
                egyszerreLeuthetoComboBox.Items.Add(i);
            }

            for (int i = 1; i <= 50; i++) {
                // The key is i and the label is i * 20 ms: 1 gives "20 ms" and 50 gives "1000 ms".
                turelmiIdoComboBox.Items.Add(new KeyValuePair<int, string>(i, (i * 20) + " ms"));
            }

            foreach (Tuple<int, string, int, string> t in GongoraData.PinConfigExtensions) {
                alsoHangComboBox.Items.Add(new KeyValuePair<int, string>(t.Item3, t.Item4));
                felsoHangComboBox.Items.Add(new KeyValuePair<int, string>(t.Item3, t.Item4));
            }
        }

        private void modChanged(object sender, RoutedEventArgs e) {

        }
    }
}
