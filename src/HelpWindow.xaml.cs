/*
 * Shows a plain-text help file from the program's folder in an editable text box and, on close,
 * offers to write any edits back to the same file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Reflection;
using CymeLio.Helpers;

namespace CymeLio
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        private String file;
        private bool dirty = false;

        public HelpWindow(String file)
        {
            InitializeComponent();

            try
            {
                FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);

                this.file = file;
                // The path is the executable's folder plus the given name; a read failure is
                // ignored and the box keeps whatever it had.
                tb.Text = File.ReadAllText(fi.Directory + "\\" + file);
            }
            catch
            {
            }
            finally
            {
                // Attached only after loading, so setting the text above does not mark the window
                // dirty.
                tb.TextChanged += new TextChangedEventHandler(tb_TextChanged);
            }
        }

        void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            dirty = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (dirty)
            {
                MessageBoxResult result = MessageBox.Show("Szeretné menteni a beállításokat?","Biztosan?", MessageBoxButton.YesNoCancel);

                // Cancel keeps the window open, Yes saves over the file, and No closes and
                // discards the edits.
                if (result == MessageBoxResult.Cancel) e.Cancel = true;
                else if (result == MessageBoxResult.Yes)
                {
                    FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    File.WriteAllText(fi.Directory + "\\" + file, tb.Text);
                }
            }
        }
    }
}
