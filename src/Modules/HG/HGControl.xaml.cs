/*
 * Turns button clicks and function keys into plain events for the controller to subscribe to, and
 * shows error text in a message box. Each button handler and each key check in KeyPressed raises
 * its event only when the event has at least one subscriber. Every event is raised with this
 * control as the sender and empty event arguments, so a button and its key reach the controller
 * through the same event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CymeLio.Modules.HG
{
    /// <summary>
    /// Interaction logic for HGControl.xaml
    /// </summary>
    public partial class HGControl : UserControl, INotifyPropertyChanged, Controls.IModulControl
    {

        public HGControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// HGController's own constructor subscribes to Pull, Trial, Observe and Measure; Connect,
        /// Read, Write and Reset are not subscribed there.
        /// </summary>
        public event EventHandler Connect;
        public event EventHandler Read;
        public event EventHandler Write;
        public event EventHandler Reset;
        public event EventHandler Pull;
        public event EventHandler Trial;
        public event EventHandler Observe;
        public event EventHandler Measure;
        private void connectButton_Click(object sender, RoutedEventArgs e)
        {
            if (Connect != null)
                Connect(this, new EventArgs());
        }

        private void readButton_Click(object sender, RoutedEventArgs e)
        {
            if (Read != null)
                Read(this, new EventArgs());
        }

        private void writeButton_Click(object sender, RoutedEventArgs e)
        {
            if (Write != null)
                Write(this, new EventArgs());
        }

        /// <summary>
        /// HGController calls this from the catch blocks of its worker threads, passing the full
        /// exception text.
        /// </summary>
        public void showError(String s)
        {
            MessageBox.Show(s);
        }

        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            if (Reset != null)
                Reset(this, new EventArgs());
        }

        private void trialButton_Click(object sender, RoutedEventArgs e)
        {
            if (Trial != null)
                Trial(this, new EventArgs());
        }

        private void pullButton_Click(object sender, RoutedEventArgs e)
        {
            if (Pull != null)
                Pull(this, new EventArgs());
        }

        private void observeButton_Click(object sender, RoutedEventArgs e)
        {
            if (Observe != null)
                Observe(this, new EventArgs());
        }

        private void measureButton_Click(object sender, RoutedEventArgs e)
        {
            if (Measure != null)
                Measure(this, new EventArgs());
        }

        /// <summary>
        /// Maps F1 to Connect, F2 to Read, F3 to Write, F4 to Trial, F5 to Pull, F6 to Observe, F7
        /// to Measure and R to Reset; any other key does nothing, and because every check compares
        /// against a different key, at most one event fires per call.
        /// </summary>
        public void KeyPressed(Key key)
        {
            if (key == Key.F1 && Connect != null)
                Connect(this, new EventArgs());
            if (key == Key.F2 && Read != null)
                Read(this, new EventArgs());
            if (key == Key.F3 && Write != null)
                Write(this, new EventArgs());
            if (key == Key.F4 && Trial != null)
                Trial(this, new EventArgs());
            if (key == Key.F5 && Pull != null)
                Pull(this, new EventArgs());
            if (key == Key.F6 && Observe != null)
                Observe(this, new EventArgs());
            if (key == Key.F7 && Measure != null)
                Measure(this, new EventArgs());
            if (key == Key.R && Reset != null)
                Reset(this, new EventArgs());
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
