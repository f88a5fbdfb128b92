/*
 * Adapts ControllerBase to one device. It owns a GongoraData model, makes itself the DataContext
 * of its content and control views, and sets the serial port when selected. Writes are sent as a
 * raw byte array rather than a string. Connect marks the controller connected without any exchange
 * with the device, so read and write are allowed as soon as the Connect event fires. The device
 * manager is asked to re-enable RTS after a reset.
 */
using CymeLio;
using CymeLio.Controls;
using CymeLio.Helpers;
using CymeLio.Model;
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;

namespace CymeLio.Controllers
{
    class GongoraController : ControllerBase, IController
    {
        public GongoraControl Control { get; set; }
        public GongoraContent Content { get; set; }

        /// <summary>
        /// Casts Data, so Data must hold a GongoraData; both the constructor and OpenFile keep that
        /// true.
        /// </summary>
        public GongoraData GongoraData
        {
            get { return (GongoraData)Data; }
        }

        public GongoraController(DeviceManager device, GongoraContent content, GongoraControl control, string connectionStartChar)
            : base(device, control, connectionStartChar)
        {
            this.Content = content;
            this.Control = control;
            Data = new GongoraData();

            // Data is assigned before the views get this controller as DataContext, so their first
            // bindings already see a model.
            content.DataContext = this;
            control.DataContext = this;

            State = EnumState.Disconnected;

            enableRtsAfterReset = true;
        }

        /// <summary>
        /// Only moves through the states Connecting and Connected and sets IsConnected; no bytes
        /// are sent, so the catch blocks only mirror the base layout.
        /// </summary>
        protected override void connect()
        {
            if (IsConnected)
                return;

            Thread thread = new Thread(() =>
            {
                try
                {
                    Comment = "";
                    State = EnumState.Connecting;
                    
                    State = EnumState.Connected;
                    IsConnected = true;
                }
                catch (System.IO.IOException ex)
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

            thread.Start();
        }


        /// <summary>
        /// This device confirms a write with a lowercase "o", where the base class expects "O".
        /// </summary>
        public override string WriteSuccessChar
        {
            get
            {
                return "o";
            }
        }

        /// <summary>
        /// Replaces the whole model; the Data setter raises a change event, so bound views switch
        /// to the new object.
        /// </summary>
        public void OpenFile(string file)
        {
            Data = GongoraData.DeSerialize(file);
        }

        protected override void dataReceived(string data)
        {
            base.dataReceived(data);

            if(data.StartsWith("kH"))
            {

            }
        }

        /// <summary>
        /// Sets 9600 baud and no parity each time the controller is selected, then passes two flags
        /// to SetBits.
        /// </summary>
        public override void Selected()
        {
            device.SetBaudRate(9600);
            device.SetParity(Parity.None);
            device.SetBits(true, true);
        }

        public override void Deselected()
        {
            base.Deselected();
        }

        /// <summary>
        /// Matches the base write, except that the payload comes from CreateData as bytes, is sent
        /// from offset 0 for its full length, and uses a timeout argument of 5000.
        /// </summary>
        protected override void write()
        {
            if (!IsConnected)
                return;

            IsInProgress = true;

            Thread thread = new Thread(() =>
            {
                State = EnumState.Write;

                try
                {
                    Comment = "";

                    device.SendBytesAndWaitForContent("W", 100);

                    byte[] outData = GongoraData.CreateData();

                    string error = device.SendBytesAndWaitForContent(outData, 0, outData.Length, 5000);

                    if (error.Contains(WriteSuccessChar))
                        State = EnumState.Connected;
                    else
                        State = EnumState.WriteError;
                }
                catch (System.IO.IOException ex)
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

            thread.Start();
        }
        
    }
}
