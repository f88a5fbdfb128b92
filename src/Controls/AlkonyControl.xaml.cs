/*
 * Button and keyboard front end for the Alkony page that does no work itself. Clicks and shortcut
 * keys only raise the Connect, Read, Write or Reset event, with this control as sender and empty
 * EventArgs. Nothing happens when no handler is subscribed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CymeLio.Controls {
    /// <summary>
    /// Interaction logic for AlkonyControl.xaml
    /// </summary>
    public partial class AlkonyControl : UserControl, IModulControl {
        public AlkonyControl() {
            InitializeComponent();
        }
        public event EventHandler Connect;
        public event EventHandler Read;
        public event EventHandler Write;
        public event EventHandler Reset;

        private void resetButton_Click(object sender, RoutedEventArgs e) {
            if (Reset != null)
                Reset(this, new EventArgs());
        }

        private void connectButton_Click(object sender, RoutedEventArgs e) {
            if (Connect != null)
                Connect(this, new EventArgs());
        }

        private void readButton_Click(object sender, RoutedEventArgs e) {
            if (Read != null)
                Read(this, new EventArgs());
        }

        private void writeButton_Click(object sender, RoutedEventArgs e) {
            if (Write != null)
                Write(this, new EventArgs());
        }

        /// <summary>
        /// F1, F2 and F3 map to Connect, Read and Write, and R maps to Reset. Any other key is
        /// ignored, and each key matches at most one test.
        /// </summary>
        public void KeyPressed(Key key) {
            if (key == Key.F1 && Connect != null) Connect(this, new EventArgs());
            if (key == Key.F2 && Read != null) Read(this, new EventArgs());
            if (key == Key.F3 && Write != null) Write(this, new EventArgs());
            if (key == Key.R && Reset != null) Reset(this, new EventArgs());
        }
    }
}
