/*
 * Drives the Alkony page. The constructor binds AlkonyContent and AlkonyControl to this
 * controller, sets the state to Disconnected and prepares a 300 ms timer that runs only between
 * Selected and Deselected. While the timer runs, each tick reads from the device and passes
 * qualifying text to AlkonyData.SetDateTime, so incoming data updates the model that both views
 * show.
 */
using System;
using CymeLio.Model;
using CymeLio.Controls;
using System.Timers;

namespace CymeLio.Controllers
{
    class AlkonyController : ControllerBase, IController
    {
        System.Timers.Timer communicationTimer;

        public AlkonyControl Control { get; set; }
        public AlkonyContent Content { get; set; }
        public AlkonyData AlkonyData
        {
            get { return (AlkonyData)Data; }
        }

        public AlkonyController(DeviceManager device, AlkonyContent content, AlkonyControl control,string connectionStartChar)
            : base(device, control, connectionStartChar)
        {
            this.Content = content;
            this.Control = control;

            this.Data = new AlkonyData();
            content.DataContext = this;
            control.DataContext = this;
            this.State = EnumState.Disconnected;

            communicationTimer = new System.Timers.Timer();
            communicationTimer.Interval = 300;
            communicationTimer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
        }

        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                string singleRead = device.Read(100);
                // Only text of at least 10 characters that starts with "a" reaches SetDateTime.
                // Read errors and any other text are dropped silently, so a bad tick just waits
                // for the next one.
                if (singleRead.Length >= 10 && singleRead.StartsWith("a"))
                {
                    AlkonyData.SetDateTime(singleRead);
                }
            }
            catch  { }
        }

        public void OpenFile(string s)
        {
            Data = AlkonyData.DeSerialize(s);
        }




        public override void Selected()
        {
            communicationTimer.Start();
            device.SetBaudRate(4800);
        }

        public override void Deselected()
        {
            communicationTimer.Stop();
        }
    }
}
