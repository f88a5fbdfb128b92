/*
 * Holds what describes one module as plain settable properties with no logic: its type, file
 * extension, current and help files, name, control, content and controller.
 */
using System.Windows.Controls;
using CymeLio.Controls;
using CymeLio.Model;

namespace CymeLio.Model
{
    public class Modul
    {
        public EnumModulType ModuleType { get; set; }

        public string Extension { get; set; }

        public string CurrentFile { get; set; }

        public string HelpFile { get; set; }
        
        public string Name { get; set; }
     
        public IModulControl Control {get; set;}
       
        public UserControl Content { get; set; }
     
        public IController Controller { get; set; }
    }
}
