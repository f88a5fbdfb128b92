/*
 * Button bar for the Gongora page that turns clicks and shortcut keys into Connect, Read, Write
 * and Reset events. Each event is raised with this control as sender and skipped when nobody has
 * subscribed. showError lets a caller put a message in front of the user.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CymeLio.Controls {
    /// <summary>
    /// Interaction logic for GongoraControl.xaml
    /// </summary>
    public partial class GongoraControl : UserControl, IModulControl {
        public GongoraControl() {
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
        /// Opens a modal message box with the text and returns once the user closes it.
        /// </summary>
        public void showError(string s) {
            MessageBox.Show(s);
        }

        /// <summary>
        /// F1 connects, F2 reads, F3 writes and R resets; other keys do nothing.
        /// </summary>
        public void KeyPressed(Key key) {
            if (key == Key.F1 && Connect != null) Connect(this, new EventArgs());
            if (key == Key.F2 && Read != null) Read(this, new EventArgs());
            if (key == Key.F3 && Write != null) Write(this, new EventArgs());
            if (key == Key.R && Reset != null) Reset(this, new EventArgs());
        }
    }
}
