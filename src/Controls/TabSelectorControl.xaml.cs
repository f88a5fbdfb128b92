/*
 * Tab strip that switches between modules. setModules adds one tab per Modul, showing its Control
 * and keeping the Modul in the tab's Tag. When the tab control's selection changes, whether by a
 * click or through setModule, the handler stores that Modul in SelectedModul and raises
 * SelectionChanged with it. DataContext is set to the control itself so its XAML can bind to
 * SelectedModul.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CymeLio.Controls;
using CymeLio.Model;

namespace CymeLio.Controls {
    /// <summary>
    /// Interaction logic for TabSelectorControl.xaml
    /// </summary>
    public partial class TabSelectorControl : UserControl, INotifyPropertyChanged {
        Modul selectedModul;
        public Modul SelectedModul {
            get { return selectedModul; }
            set {
                // Assigning the same module again raises no PropertyChanged.
                if (selectedModul != value) {
                    selectedModul = value;
                    if (PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("SelectedModul"));
                    }
                }
            }
        }

        public void setModule(int i) {
            tabControl.SelectedIndex = i;
        }


        public TabSelectorControl() {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Tabs are appended in list order, so a module's index in the list is the index setModule
        /// uses. Calling this again adds further tabs.
        /// </summary>
        public void setModules(List<Modul> modules) {
            foreach (Modul m in modules) {
                TabItem t = new TabItem();
                t.Header = m.Name;
                t.Tag = m;
                t.Content = m.Control;
                tabControl.Items.Add(t);
            }
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Selection changes of lists inside a tab bubble up to here too; only the tab control's
            // own change picks a module. Every tab holds a Modul in its Tag.
            if (e.OriginalSource != tabControl) return;
            Modul m = (Modul)(e.AddedItems[0] as TabItem).Tag;
            SelectedModul = m;
            if (SelectionChanged != null) SelectionChanged(this, new TabSelectionEventArgs() { Modul = m });
        }
        public event EventHandler<TabSelectionEventArgs> SelectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;
    }


    public class TabSelectionEventArgs : EventArgs {
        public Modul Modul { get; set; }
    }
}
