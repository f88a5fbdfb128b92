using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CymeLio.Modules.GPS
{
    /// <summary>
    /// Button panel for the GPS L86 tab. The receiver has no settings to read, so Connect and Read
    /// are never raised; the two connects pick the baud rate instead.
    /// </summary>
    public partial class GpsControl : UserControl, Controls.IModulControl
    {
        public GpsControl()
        {
            InitializeComponent();
        }

        public event EventHandler Connect;
        public event EventHandler Read;
        public event EventHandler Write;
        public event EventHandler Reset;
        public event EventHandler Connect9600;
        public event EventHandler Connect4800;

        private void connect9600Button_Click(object sender, RoutedEventArgs e)
        {
            if (Connect9600 != null)
                Connect9600(this, new EventArgs());
        }

        private void connect4800Button_Click(object sender, RoutedEventArgs e)
        {
            if (Connect4800 != null)
                Connect4800(this, new EventArgs());
        }

        private void writeButton_Click(object sender, RoutedEventArgs e)
        {
            if (Write != null)
                Write(this, new EventArgs());
        }

        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            if (Reset != null)
                Reset(this, new EventArgs());
        }

        /// <summary>
        /// F1 and F2 connect at 9600 and 4800 baud, F3 writes, R resets.
        /// </summary>
        public void KeyPressed(Key key)
        {
            if (key == Key.F1 && Connect9600 != null)
                Connect9600(this, new EventArgs());
            if (key == Key.F2 && Connect4800 != null)
                Connect4800(this, new EventArgs());
            if (key == Key.F3 && Write != null)
                Write(this, new EventArgs());
            if (key == Key.R && Reset != null)
                Reset(this, new EventArgs());
        }
    }
}
