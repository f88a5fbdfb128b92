/*
 * Adapts ControllerBase to a device that is polled. While the controller is selected, a 300 ms
 * timer reads from the port; any reply of at least 10 characters that starts with "k" is passed to
 * the model's SetDateTime. Selected sets 4800 baud and starts the timer, and Deselected stops it.
 * Connect, read and write come from the base class.
 */
using CymeLio;
using CymeLio.Controls;
using CymeLio.Helpers;
using CymeLio.Model;
using System;
using System.IO.Ports;
using System.Timers;
using System.Windows;

namespace CymeLio.Controllers
{
    class KongatoController : ControllerBase, IController
    {
        public KongatoControl Control { get; set; }
        public KongatoContent Content { get; set; }
        /// <summary>
        /// A System.Timers.Timer with no synchronizing object raises Elapsed on thread-pool
        /// threads, not on the UI thread.
        /// </summary>
        Timer communicationTimer;

        public KongatoData KongatoData
        {
            get { return (KongatoData)Data; }
        }

        public KongatoController(DeviceManager device, KongatoContent content, KongatoControl control, string connectionStartChar)
            : base(device, control, connectionStartChar)
        {
            this.Content = content;
            this.Control = control;
            Data = new KongatoData();

            content.DataContext = this;
            control.DataContext = this;

            State = EnumState.Disconnected;

            communicationTimer = new Timer();
            communicationTimer.Interval = 300;
            communicationTimer.Elapsed += timer_Elapsed;

            enableRtsAfterReset = true;
        }

        /// <summary>
        /// Passes 100 to device.Read. Every exception is swallowed, so a failed or short poll is
        /// simply skipped until the next tick.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                string data = device.Read(100);

                if (data.Length >= 10 && data.StartsWith("k"))
                {
                    KongatoData.SetDateTime(data);
                }
            }
            catch { }
        }

        public void OpenFile(string file)
        {
            Data = KongatoData.DeSerialize(file);
        }

        protected override void dataReceived(string data)
        {
            base.dataReceived(data);

            if (data.StartsWith("kH"))
            {

            }
        }

        public override void Selected()
        {
            device.SetBaudRate(4800);

            communicationTimer.Start();
        }

        public override void Deselected()
        {
            base.Deselected();

            communicationTimer.Stop();
        }
    }
}
