/*
 * Builds the main window around five device modules, each made of a controller plus its content
 * and control views. All modules share one DeviceManager and therefore one serial port. At startup
 * it restores the last selected module and serial port number from the application settings, and
 * falls back to a port scan when the saved port will not open. Tab selection swaps the content
 * panel, tells the old and new controllers, and saves the index; the file menu passes whole file
 * text to and from the current controller. The Com1 to Com8 properties behave as a radio group
 * that switches and stores the port.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO.Ports;
using CymeLio.Helpers;
using CymeLio.Controls;
using CymeLio.Model;
using CymeLio.Modules.HG;
using Microsoft.Win32;
using System.IO;
using System.ComponentModel;
using CymeLio.Controllers;
using CymeLio.Modules.GPS;
using System.Configuration;
using System.Collections.Specialized;

using System.Media;


namespace CymeLio
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Created once and handed to every controller, so all modules use the same port, settings
        /// and lock; switching the port here affects every module.
        /// </summary>
        private DeviceManager deviceManager;

        /// <summary>
        /// List order is the index saved as the "modul" setting: HG is 0, GPS alkony 1, Kongató 2,
        /// Gongora 3 and GPS L86 4. Reordering the additions changes what a saved value opens.
        /// </summary>
        List<Modul> modules;

        /// <summary>
        /// Set only by tabControl_SelectionChanged. The key, file and help handlers use it
        /// directly, so they require a selected module.
        /// </summary>
        public Modul CurrentModule { get; set; }

        public string AppVersion = "V0.7";

        public MainWindow()
        {
            InitializeComponent();

            deviceManager = new DeviceManager();

            modules = new List<Modul>();

            // Each module follows the same pattern: a controller is built with the shared device
            // manager and fresh views, and the module takes its Control and Content from the
            // controller. HelpFile is a name that HelpWindow resolves against the executable's
            // folder. Extension is a dialog filter of the form description|pattern, used for both
            // the filter and the default save extension.
            Modul hg = new Modul { ModuleType=EnumModulType.Hg, Name="HG" };
            HGController hgController = new HGController(deviceManager, new HGContent(), new HGControl(),"HG");
            hg.Control = hgController.Control;
            hg.Content = hgController.Content;
            hg.Controller = hgController;
            hg.HelpFile = "hghelp.txt";
            hg.Extension = "HG fájlok (HGD)|*.HGD";
            modules.Add(hg);

            Modul alkony = new Modul { ModuleType = EnumModulType.GpsAlkony, Name = "GPS alkony" };
            AlkonyController alkonyController = new AlkonyController(deviceManager, new AlkonyContent(), new AlkonyControl(), "a");
            alkony.Control = alkonyController.Control;
            alkony.Content = alkonyController.Content;
            alkony.Controller = alkonyController;
            alkony.HelpFile = "alkonyhelp.txt";
            alkony.Extension = "GPS Alkony fájlok (ALK)|*.ALK";
            modules.Add(alkony);

            Modul kongato = new Modul { ModuleType = EnumModulType.Kongato, Name = "Kongató" };
            KongatoController kongatoController = new KongatoController(deviceManager, new KongatoContent(), new KongatoControl(), "k");
            kongato.Control = kongatoController.Control;
            kongato.Content = kongatoController.Content;
            kongato.Controller = kongatoController;
            kongato.HelpFile = "kongatohelp.txt";
            kongato.Extension = "Kongató fájlok (KON)|*.KON";
            modules.Add(kongato);

            Modul gongora = new Modul { ModuleType = EnumModulType.Gongora, Name = "Gongora" };
            GongoraController gongoraController = new GongoraController(deviceManager, new GongoraContent(), new GongoraControl(), "k");
            gongora.Control = gongoraController.Control;
            gongora.Content = gongoraController.Content;
            gongora.Controller = gongoraController;
            gongora.HelpFile = "gongorahelp.txt";
            gongora.Extension = "Gongora fájlok (GON)|*.GON";
            modules.Add(gongora);

            // The GPS module sets no Extension, so its open and save dialogs get a null filter and
            // no default extension.
            Modul gps = new Modul { ModuleType = EnumModulType.Gps, Name = "GPS L86" };
            GpsController gpsController = new GpsController(deviceManager, new GpsContent(), new GpsControl());
            gps.Control = gpsController.Control;
            gps.Content = gpsController.Content;
            gps.Controller = gpsController;
            gps.HelpFile = "gpshelp.txt";
            modules.Add(gps);

            NameValueCollection settings = ConfigurationManager.AppSettings;
            // A missing "modul" setting means module 0 (HG). A value that is not an integer makes
            // int.Parse throw, and the window fails to construct.
            int startup = int.Parse(settings["modul"] ?? "0");

            // The list is handed over first so that the saved index refers to these modules.
            tabControl.setModules(modules);
            tabControl.setModule(startup);

            // Defaults to COM1 when no port number has been saved.
            int sp = int.Parse(settings["serialport"] ?? "1");


            // A saved number outside 1 to 8 that does open leaves every Com flag false, and the
            // setting is not rewritten.
            if (!deviceManager.selectAndTestPort(sp))
            {
                // Example: saved 5 fails, COM1 fails and COM2 opens, so sp becomes 2 and Com2 is
                // set below. If all three fail, sp is 1 even though nothing is open.
                sp = deviceManager.findAndSelectPort();
            }

            // Setting the property rather than the field runs its setter, so the port is closed
            // and reopened and the 'serialport' setting is rewritten with this number.
            if (sp == 1) Com1 = true;
            else if (sp == 2) Com2 = true;
            else if (sp == 3) Com3 = true;
            else if (sp == 4) Com4 = true;
            else if (sp == 5) Com5 = true;
            else if (sp == 6) Com6 = true;
            else if (sp == 7) Com7 = true;
            else if (sp == 8) Com8 = true;
        }

        /// <summary>
        /// Recomputed on each read. The selection and open/save-as handlers raise PropertyChanged
        /// for it; plain Save does not, because the path is unchanged.
        /// </summary>
        public string TitleData
        {
            get
            {
                if(CurrentModule!=null&& CurrentModule.CurrentFile!=null)
                {
                    
                    // FileInfo turns a relative path into a full one for the title.
                    FileInfo fi = new FileInfo(CurrentModule.CurrentFile);
                    // Example: CymeLio V0.7 - C:\x\a.HGD
                    return String.Format("CymeLio {0} - {1}", AppVersion,fi.FullName);
                }
                else
                    return String.Format("CymeLio {0}", AppVersion);
            }
        }

        /// <summary>
        /// Deselected goes to the outgoing controller before CurrentModule changes, and Selected
        /// goes to the incoming one last, after its content is shown and the index saved. On the
        /// first selection there is no previous module, hence the null checks.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, TabSelectionEventArgs e)
        {
            if (CurrentModule!=null && CurrentModule.Controller!=null) CurrentModule.Controller.Deselected();
            CurrentModule = e.Modul;
            contentPanel.Content = e.Modul.Content;
            // Disabling the vertical scroll bar makes the scroll viewer measure the Gongora
            // content to the visible height instead of letting it grow and scroll; other modules
            // get automatic scroll bars.
            contentPanel.VerticalScrollBarVisibility = CurrentModule.ModuleType == EnumModulType.Gongora ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto;

            // Persists the position in modules; the constructor reads it back on the next start.
            CymeLio.Helpers.SettingsHelper.AddUpdateAppSettings("modul", modules.IndexOf(e.Modul).ToString());

            // The title depends on CurrentModule, which has just changed.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("TitleData"));
            if (CurrentModule.Controller != null) CurrentModule.Controller.Selected();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Only F1 to F12 and R reach the current module's control. Key.F1 to Key.F12 are
            // consecutive values in the Key enumeration, so the range test covers all twelve;
            // other keys are ignored here.
            if((e.Key>=Key.F1 && e.Key<=Key.F12)||e.Key==Key.R) CurrentModule.Control.KeyPressed(e.Key);
        }

        /// <summary>
        /// The whole file is read as text and parsed by the controller. CurrentFile and the title
        /// change only after OpenFile returns, so a read or parse error leaves the previous path,
        /// and the error is shown with its full exception text.
        /// </summary>
        private void openMenuItem_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();

            open.Filter = CurrentModule.Extension;
            if (open.ShowDialog() == true)
            {
                try
                {
                    String data = File.ReadAllText(open.FileName);

                    CurrentModule.Controller.OpenFile(data);
                    CurrentModule.CurrentFile = open.FileName;

                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("TitleData"));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "Hiba a megnyitás közben");
                }
            }
        }

        private void saveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Without a path yet, Save behaves as Save As. Otherwise it overwrites the current
            // file, and errors are shown without changing any state.
            if (CurrentModule.CurrentFile == null)
                saveAsMenuItem_Click(this, null);
            else
            {
                try
                {
                    String data= CurrentModule.Controller.SaveFile();
                    File.WriteAllText(CurrentModule.CurrentFile,data);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "Hiba mentés közben");
                }
            }
        }

        private void saveAsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog save = new SaveFileDialog();
            
            save.Filter = CurrentModule.Extension;
            // DefaultExt is the text from the last dot of the filter. Example: "HG fájlok
            // (HGD)|*.HGD" gives ".HGD", and a null Extension gives null. AddExtension then
            // appends it when the typed name has none.
            save.DefaultExt = CurrentModule.Extension == null ? null : CurrentModule.Extension.Substring(CurrentModule.Extension.LastIndexOf('.'));
            save.AddExtension = true;
            
            if (save.ShowDialog() == true)
            {
                try
                {
                    // CurrentFile changes only after the file is written, so an exception from
                    // SaveFile or the write leaves the previous path in place.
                    String data = CurrentModule.Controller.SaveFile();
                    File.WriteAllText(save.FileName, data);
                    CurrentModule.CurrentFile = save.FileName;

                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("TitleData"));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "Hiba mentés közben");
                }
            }
        }

        /// <summary>
        /// Backing flags for the port radio group; com1 to com4 are declared beside their
        /// properties. The setters keep at most one of the eight true.
        /// </summary>
        private bool com5;
        private bool com6;
        private bool com7;
        private bool com8;

        /// <summary>
        /// The setter acts only when the value changes. Setting true clears the other seven fields
        /// directly, not through their setters, so no other port is opened; it then switches the
        /// device to COM5 and stores "5". Setting false only clears this flag: the port stays on
        /// COM5 and the stored number is unchanged, leaving no flag set.
        /// </summary>
        public bool Com5
        {
            get { return com5; }
            set
            {
                if (com5 != value)
                {
                    com5 = value;
                    if (com5)
                    {
                        com1 = false;
                        com2 = false;
                        com3 = false;
                        com4 = false;
                        com6 = false;
                        com7 = false;
                        com8 = false;

                        // SetPort swallows open errors, so the flag and the stored "5" are kept
                        // even when COM5 does not open. On the next start the saved 5 then fails
                        // and the constructor falls back to the COM1 to COM3 scan.
                        deviceManager.SetPort(5);
                        CymeLio.Helpers.SettingsHelper.AddUpdateAppSettings("serialport", "5");
                    }

                    // All eight names are raised because the other flags were changed through
                    // their fields, which raise nothing themselves.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Com1"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com2"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com3"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com4"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com5"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com6"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com7"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com8"));
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as Com5, for COM6 and storing "6".
        /// </summary>
        public bool Com6
        {
            get { return com6; }
            set
            {
                if (com6 != value)
                {
                    com6 = value;
                    if (com6)
                    {
                        com1 = false;
                        com2 = false;
                        com3 = false;
                        com4 = false;
                        com5 = false;
                        com7 = false;
                        com8 = false;
                        deviceManager.SetPort(6);
                        CymeLio.Helpers.SettingsHelper.AddUpdateAppSettings("serialport", "6");
                    }

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Com1"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com2"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com3"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com4"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com5"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com6"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com7"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com8"));
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern, for COM7 and storing "7".
        /// </summary>
        public bool Com7
        {
            get { return com7; }
            set
            {
                if (com7 != value)
                {
                    com7 = value;
                    if (com7)
                    {
                        com1 = false;
                        com2 = false;
                        com3 = false;
                        com4 = false;
                        com5 = false;
                        com6 = false;
                        com8 = false;
                        deviceManager.SetPort(7);
                        CymeLio.Helpers.SettingsHelper.AddUpdateAppSettings("serialport", "7");
                    }

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Com1"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com2"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com3"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com4"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com5"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com6"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com7"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com8"));
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern, for COM8 and storing "8".
        /// </summary>
        public bool Com8
        {
            get { return com8; }
            set
            {
                if (com8 != value)
                {
                    com8 = value;
                    if (com8)
                    {
                        com1 = false;
                        com2 = false;
                        com3 = false;
                        com4 = false;
                        com5 = false;
                        com6 = false;
                        com7 = false;
                        deviceManager.SetPort(8);
                        CymeLio.Helpers.SettingsHelper.AddUpdateAppSettings("serialport", "8");
                    }

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Com1"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com2"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com3"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com4"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com5"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com6"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com7"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com8"));
                    }
                }
            }
        }

        /// <summary>
        /// Backing flag for Com1; like the others, it is written directly by the other setters.
        /// </summary>
        private bool com1;

        /// <summary>
        /// The constructor sets this and Com2 to Com8 from the startup port. Port numbers and
        /// setting values match the property names; for example, Com3 opens COM3 and stores "3".
        /// </summary>
        public bool Com1
        {
            get { return com1; }
            set
            {
                if (com1 != value)
                {
                    com1 = value;
                    if (com1)
                    {
                        com2 = false;
                        com3 = false;
                        com4 = false;
                        com5 = false;
                        com6 = false;
                        com7 = false;
                        com8 = false;
                        // COM1 is also the fallback number returned by findAndSelectPort. After a
                        // failed scan the constructor takes this branch and tries to open COM1
                        // once more here.
                        deviceManager.SetPort(1);
                        CymeLio.Helpers.SettingsHelper.AddUpdateAppSettings("serialport", "1");
                    }

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Com1"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com2"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com3"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com4"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com5"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com6"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com7"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com8"));
                    }
                }
            }
        }

        private bool com2;

        /// <summary>
        /// Same pattern, for COM2 and storing "2".
        /// </summary>
        public bool Com2
        {
            get { return com2; }
            set
            {
                if (com2 != value)
                {
                    com2 = value;
                    if (com2)
                    {
                        com1 = false;
                        com3 = false;
                        com4 = false;
                        com5 = false;
                        com6 = false;
                        com7 = false;
                        com8 = false;
                        deviceManager.SetPort(2);
                        CymeLio.Helpers.SettingsHelper.AddUpdateAppSettings("serialport", "2");
                    }
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Com1"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com2"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com3"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com4"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com5"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com6"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com7"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com8"));
                    }
                }
            }
        }

        private bool com3;

        /// <summary>
        /// Same pattern, for COM3 and storing "3".
        /// </summary>
        public bool Com3
        {
            get { return com3; }
            set
            {
                if (com3 != value)
                {
                    com3 = value;
                    if (com3)
                    {
                        com2 = false;
                        com1 = false;
                        com4 = false;
                        com5 = false;
                        com6 = false;
                        com7 = false;
                        com8 = false;
                        deviceManager.SetPort(3);
                        CymeLio.Helpers.SettingsHelper.AddUpdateAppSettings("serialport", "3");
                    }

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Com1"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com2"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com3"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com4"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com5"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com6"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com7"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com8"));
                    }
                }
            }
        }

        private bool com4;

        /// <summary>
        /// Same pattern, for COM4 and storing "4".
        /// </summary>
        public bool Com4
        {
            get { return com4; }
            set
            {
                if (com4 != value)
                {
                    com4 = value;
                    if (com4)
                    {
                        com2 = false;
                        com3 = false;
                        com1 = false;
                        com5 = false;
                        com6 = false;
                        com7 = false;
                        com8 = false;
                        deviceManager.SetPort(4);
                        CymeLio.Helpers.SettingsHelper.AddUpdateAppSettings("serialport", "4");
                    }

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Com1"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com2"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com3"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com4"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com5"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com6"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com7"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Com8"));
                    }
                }
            }
        }

        /// <summary>
        /// Raised for TitleData and for Com1 to Com8; the names must match the property names
        /// exactly for bindings to update.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void helpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Opens the current module's help file modally; HelpWindow itself saves any edits when
            // it closes.
            HelpWindow help = new HelpWindow(CurrentModule.HelpFile);
            help.ShowDialog();
        }
    }
}
