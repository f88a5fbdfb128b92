/*
 * Dialog whose cancel button sets DialogResult to false, which closes a window shown with
 * ShowDialog and makes that call return false.
 */
using System.Windows;
using System.Windows.Controls;

namespace CymeLio.Controls {
    /// <summary>
    /// Interaction logic for WindowConnect.xaml
    /// </summary>
    public partial class WindowConnect : Window {
        public WindowConnect() {
            InitializeComponent();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
        }
    }
}
