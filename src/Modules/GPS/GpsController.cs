/*
 * Talks to a GPS receiver over the serial device. A Connect9600 or Connect4800 event from the
 * control sets the baud rate and, on a worker thread, makes a first exchange with the device
 * before starting a 300 ms timer. Each tick of that timer appends what it reads to SerialPortText.
 * write stops the timer, sends a fixed series of sentences at 9600 baud and restarts the timer
 * only on a matching reply. Selected and Deselected start and stop polling as the page changes.
 */
using System;
using System.Linq;
using CymeLio.Controllers;
using CymeLio.Model;

namespace CymeLio.Modules.GPS
{
    using System.Timers;

    using CymeLio.Helpers;

    public class GpsController : ControllerBase, IController
    {
        System.Timers.Timer communicationTimer;

        /// <summary>
        /// Stays 0 until connect runs; the timer uses it to recognise a 9600 baud connection.
        /// </summary>
        int baudrate = 0;

        private string serialPortText;
        public string SerialPortText
        {
            get { return serialPortText; }
            set
            {
                serialPortText = value;
                RaisePropertyChanged("SerialPortText");
            }
        }

        public GpsController(DeviceManager device, GpsContent content, GpsControl control)
            : base(device,control,"")
        {
            this.Content = content;
            this.Control = control;
            content.DataContext = this;
            control.DataContext = this;
            this.State = EnumState.Disconnected;

            communicationTimer = new System.Timers.Timer();
            communicationTimer.Interval = 300;
            communicationTimer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);

            control.Connect9600 += new System.EventHandler(Control_Connect9600);
            control.Connect4800 += new System.EventHandler(Control_Connect4800);
        }

        public GpsContent Content { get; set; }

        public GpsControl Control { get; set; }

        void Control_Connect9600(object sender, System.EventArgs e)
        {
            connect(9600);
        }

        void Control_Connect4800(object sender, System.EventArgs e)
        {
            connect(4800);
        }

        private void connect(int rate)
        {
            // Sets the field, not the property, so no change notification is raised. The view
            // keeps the old text until the next tick appends through SerialPortText.
            serialPortText = "";
            device.SetBaudRate(rate);
            baudrate = rate;
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                try
                {
                    Comment = "";
                    State = EnumState.Connecting;
                    // An IOException means the port failed; it leaves the state Disconnected with
                    // a message. A CymeLioException gives ReadError with its text. Any other
                    // failure gives Disconnected and leaves Comment empty. Only success starts the
                    // timer.
                    device.SendBytesAndWaitForContent("", 10);
                    State = EnumState.Connected;
                    communicationTimer.Start();
                }
                catch (System.IO.IOException)
                {
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException ex)
                {
                    State = EnumState.ReadError;
                    Comment = ex.Message;
                }
                catch (Exception ex)
                {
                    State = EnumState.Disconnected;
                }
            });
            t.Start();
        }

        protected override void write()
        {
            // Stopping the timer first keeps its reads from taking the replies this write waits
            // for.
            communicationTimer.Stop();
            IsInProgress = true;

            // betöltést egy külön szálon hajtjuk végre, hogy ne blokkolja a UI szálát
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                State = EnumState.Write;

                try
                {
                    Comment = "";
                    device.SetBaudRate(9600);
                    string reply = device.SendBytesAndWaitForContent("$PMTK161,0*28\r\n", 200);
                    reply = device.SendBytesAndWaitForContent("$PMTK353,1,0,0,0,0*2A\r\n", 200);
                    reply = device.SendBytesAndWaitForContent("$PMTK353,1,0,0,0,0*2A\r\n", 200);
                    reply = device.SendBytesAndWaitForContent("$PMTK161,0*28\r\n", 200);
                    // The first three replies are overwritten, so the test below sees only the
                    // last three: the reply to the fourth sentence plus both PQBAUD replies.
                    reply += device.SendBytesAndWaitForContent("$PQBAUD,W,4800*48\r\n", 200);
                    reply += device.SendBytesAndWaitForContent("$PQBAUD,W,4800*48\r\n", 200);

                    // On failure the timer stays stopped, so SerialPortText stops growing until a
                    // new connect succeeds.
                    if (reply.Contains("PMTK"))
                    {
                        State = EnumState.Connected;
                        communicationTimer.Start();
                    }
                    else
                        State = EnumState.WriteError;
                }
                catch (System.IO.IOException)
                {
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException ex)
                {
                    State = EnumState.WriteError;
                    Comment = ex.Message;
                }
                catch (Exception ex)
                {
                    State = EnumState.WriteError;
                    Comment = ex.Message;
                }
            });
            t.Start();
        }
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                string singleRead = device.Read(100);
                SerialPortText += singleRead;
                // IsConnected is set only at 9600 and only when the read contains "GPTXT"; at 4800
                // this tick never sets it. Read failures are swallowed, so polling continues.
                if (baudrate == 9600 && singleRead.Contains("GPTXT"))
                {
                    IsConnected = true;
                }
            }
            catch { }
        }

        public void Deselected()
        {
            base.Deselected();
            communicationTimer.Stop();
        }


        public void OpenFile(string s)
        {
        }




        /// <summary>
        /// Polling resumes only when the state is Connected. Returning to the page before
        /// connecting, or after an error, leaves the timer off.
        /// </summary>
        public void Selected()
        {
            if (this.State == EnumState.Connected)
                communicationTimer.Start();
        }
    }
}
