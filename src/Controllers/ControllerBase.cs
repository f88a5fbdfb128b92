/*
 * Serves as the base view-model for a device controller. It listens to a device manager's
 * received-data event and to a control's Connect, Read, Write and Reset events, and runs each
 * request on a new thread that talks to the device. Results are reported through observable
 * properties. Every setter raises change events for its own property and for the computed
 * properties that read it, so bindings on those properties refresh too. Data holds the payload
 * model: read parses the device reply into it, and write sends it back out. The derived
 * controllers override connect, write, dataReceived, the reply strings and Selected/Deselected to
 * fit their device.
 */
using CymeLio;
using CymeLio.Controls;
using CymeLio.Helpers;
using CymeLio.Model;
using System;
using System.Linq;
using System.Timers;
using System.ComponentModel;
using System.Windows.Media;
using System.Threading;

namespace CymeLio.Controllers
{
    public class ControllerBase  : INotifyPropertyChanged
    {
        /// <summary>
        /// Set true only after connect succeeds, and cleared by reset; read and write return at
        /// once while it is false.
        /// </summary>
        private bool isConnected = false;
        private bool isBusy = false;
        /// <summary>
        /// Protected so that derived controllers can configure the port and read from it directly;
        /// every worker thread in this class sends on this same instance.
        /// </summary>
        protected DeviceManager device;
        /// <summary>
        /// The handshake in connect succeeds only if the reply contains "@" followed by this
        /// string.
        /// </summary>
        protected string connectionStartChar;
        private IData data;
        private string comment;
        /// <summary>
        /// Starts as Disconnected, so a constructor that assigns Disconnected again does not raise
        /// any change event.
        /// </summary>
        private EnumState state = EnumState.Disconnected;
        private bool isInProgress;

        #region common

        /// <summary>
        /// Command string that read sends to request the device's data; a derived controller may
        /// override it.
        /// </summary>
        public virtual string ReadChar
        {
            get { return "R"; }
        }

        /// <summary>
        /// write counts a device reply as success when the reply contains this string anywhere.
        /// </summary>
        public virtual string WriteSuccessChar
        {
            get { return "O"; }
        }

        #endregion

        #region properties

        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
            set
            {
                // Events are raised only on a real change, and they also name the computed
                // properties that depend on IsConnected so that their bindings re-evaluate.
                if (isConnected != value)
                {
                    isConnected = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsConnected"));
                        PropertyChanged(this, new PropertyChangedEventArgs("IsConnectedAndNotBusy"));
                        PropertyChanged(this, new PropertyChangedEventArgs("IsNotConnectedAndNotBusy"));
                        PropertyChanged(this, new PropertyChangedEventArgs("IsConnectedAndNotBusyAndPullNotActive"));
                    }
                }
            }
        }

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                // Like IsConnected, a change here also announces the computed properties that read
                // IsBusy.
                if (isBusy != value)
                {
                    isBusy = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsBusy"));
                        PropertyChanged(this, new PropertyChangedEventArgs("IsConnectedAndNotBusy"));
                        PropertyChanged(this, new PropertyChangedEventArgs("IsNotBusy"));
                        PropertyChanged(this, new PropertyChangedEventArgs("IsNotConnectedAndNotBusy"));
                    }
                }
            }
        }
        /// <summary>
        /// Has no backing field, so it is refreshed only through the events that the IsConnected
        /// and IsBusy setters raise.
        /// </summary>
        public bool IsConnectedAndNotBusy
        {
            get
            {
                return IsConnected && IsBusy == false;
            }
        }
        public bool IsNotBusy
        {
            get
            {
                return IsBusy == false;
            }
        }
        public bool IsNotConnectedAndNotBusy
        {
            get
            {
                return IsConnected == false && IsBusy == false;
            }
        }

        /// <summary>
        /// The derived controllers assign a concrete model in their constructors; connect, read,
        /// write and SaveFile all dereference it, so it must be set before any control event fires.
        /// </summary>
        public IData Data
        {
            get { return data; }
            set
            {
                if (data != value)
                {
                    data = value;
                    RaisePropertyChanged("Data");
                }
            }
        }

        #endregion

        #region device control

        /// <summary>
        /// Routes the control's events to overridable methods, so the control triggers device work
        /// without holding the device itself.
        /// </summary>
        public ControllerBase(DeviceManager device, IModulControl control, string connectionStartChar)
        {
            this.connectionStartChar = connectionStartChar;

            this.device = device;
            this.device.DataReceived += device_DataReceived;

            control.Connect += Control_Connect;
            control.Read += Control_Read;
            control.Write += Control_Write;
            control.Reset += Control_Reset;
        }

        /// <summary>
        /// Passed to device.Reset by reset; both derived controllers set it to true.
        /// </summary>
        protected bool enableRtsAfterReset = false;

        private void Control_Reset(object sender, EventArgs e)
        {
            reset();
        }

        /// <summary>
        /// Forwards only the payload string to the overridable hook, which does nothing in this
        /// class.
        /// </summary>
        void device_DataReceived(object sender, DataReceivedEventArgs e)
        {
            dataReceived(e.Data);
        }

        protected virtual void dataReceived(string data)
        {
        }

        #endregion

        #region event

        /// <summary>
        /// Holds the message shown to the user. Each operation clears it when it starts; on failure
        /// it gets either the exception text or the fixed COM-port error text.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set
            {
                if (comment != value)
                {
                    comment = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Comment"));
                    }
                }
            }
        }

        /// <summary>
        /// Setting State also rewrites IsInProgress. For example, changing to Read sets it true,
        /// while changing to Connected or ReadError sets it false.
        /// </summary>
        public EnumState State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;

                    // a CymeLio ikont statisztikailag akkor pörgetjük,
                    // ha Read, Write, Connect akciót végez
                    if (state == EnumState.Read ||
                        state == EnumState.Write ||
                        state == EnumState.Connecting ||
                        state == EnumState.Trial ||
                        state == EnumState.TrialDataReceived ||
                        state == EnumState.TrialOk || state == EnumState.TrialGood || state == EnumState.TrialWrong)
                    {
                        IsInProgress = true;
                    }
                    else
                    {
                        IsInProgress = false;
                    }

                    // StateFormatted and both header brushes are computed from State, so their
                    // change events are raised here with it.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("State"));
                        PropertyChanged(this, new PropertyChangedEventArgs("StateFormatted"));
                        PropertyChanged(this, new PropertyChangedEventArgs("HeaderColor"));
                        PropertyChanged(this, new PropertyChangedEventArgs("HeaderColor2"));
                    }
                }
            }
        }


        /// <summary>
        /// Set either through State or directly by write and reset.
        /// </summary>
        public bool IsInProgress
        {
            get { return isInProgress; }
            set
            {
                if (isInProgress != value)
                {
                    isInProgress = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsInProgress"));
                    }
                }
            }
        }

        /// <summary>
        /// Gives the Description attribute text of the current state, or the enum member name when
        /// it has none.
        /// </summary>
        public string StateFormatted
        {
            get { return State.DescriptionAttr(); }
        }

        /// <summary>
        /// Uses three tiers: green for Connected, Trial and TrialGood; orange-red for operations in
        /// progress and for On, Off, Measure and TrialOk; red for everything else, such as
        /// Disconnected, the error states and TrialWrong. A new brush is created on each read.
        /// </summary>
        public SolidColorBrush HeaderColor
        {
            get
            {
                if (State == EnumState.Connected || State == EnumState.Trial || State == EnumState.TrialGood)
                    return new SolidColorBrush(Colors.Green);
                else
                    if (State == EnumState.Connecting || State == EnumState.Write || State == EnumState.Read || State == EnumState.On
                        || State == EnumState.Off || State == EnumState.Measure || State == EnumState.TrialOk)
                    return new SolidColorBrush(Colors.OrangeRed);
                else
                    return new SolidColorBrush(Colors.Red);
            }
        }

        /// <summary>
        /// Groups the states exactly as HeaderColor does, but uses lighter shades: light green,
        /// orange and coral.
        /// </summary>
        public SolidColorBrush HeaderColor2
        {
            get
            {
                if (State == EnumState.Connected || State == EnumState.Trial || State == EnumState.TrialGood)
                    return new SolidColorBrush(Colors.LightGreen);
                else
                    if (State == EnumState.Connecting || State == EnumState.Write || State == EnumState.Read || State == EnumState.On
                        || State == EnumState.Off || State == EnumState.Measure || State == EnumState.TrialOk)
                    return new SolidColorBrush(Colors.Orange);
                else
                    return new SolidColorBrush(Colors.Coral);
            }
        }

        private void Control_Write(object sender, EventArgs e)
        {
            write();
        }

        private void Control_Connect(object sender, EventArgs e)
        {
            connect();
        }

        /// <summary>
        /// Does nothing while already connected; otherwise it runs the handshake on a new thread so
        /// the caller is not blocked.
        /// </summary>
        protected virtual void connect()
        {
            if (IsConnected)
                return;

            Thread thread = new Thread(() =>
            {
                try
                {
                    Comment = "";
                    State = EnumState.Connecting;

                    // Sends "f" and waits for a reply, passing 1500 as the timeout argument.
                    string data = device.SendBytesAndWaitForContent("f", 1500);

                    // The length check guarantees that data[2] exists before the version is read.
                    if (data.Contains("@" + connectionStartChar) && data.Length >= 5)
                    {
                        State = EnumState.Connected;
                        IsConnected = true;

                        // Turns the character code of the third reply character into decimal text;
                        // for example, a code of 12 gives "v12".
                        Data.setVersion("v" + ((byte)data[2]).ToString());
                    }
                    else
                        State = EnumState.Disconnected;
                }
                catch (System.IO.IOException ex)
                {
                    // IOException sets Disconnected with the COM-port error text, CymeLioException
                    // sets ReadError with its own message, and any other exception sets
                    // Disconnected and leaves the comment empty.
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

            // IsBackground is not set, unlike in read, so this foreground thread keeps the process
            // running until it ends.
            thread.Start();
        }

        private void Control_Read(object sender, EventArgs e)
        {
            read();
        }

        /// <summary>
        /// Has no IsConnected guard, so a reset is attempted even while disconnected.
        /// </summary>
        protected virtual void reset()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    // wait for last command comletion 
                    IsInProgress = true;
                    Thread.Sleep(200);

                    // After the device reset, all flags are cleared; because connect returns early
                    // while IsConnected is true, this lets the next Connect event perform a full
                    // handshake.
                    device.Reset(enableRtsAfterReset);

                    IsConnected = false;
                    IsBusy = false;
                    IsInProgress = false;
                    State = EnumState.Disconnected;
                }
                catch (System.IO.IOException ex)
                {
                    // On failure the flags are left as they were. State still recomputes
                    // IsInProgress, but only if Disconnected differs from the current state.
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
        /// Runs only while connected. It sends ReadChar with a timeout argument of 500, parses the
        /// reply into Data, and then returns to Connected.
        /// </summary>
        private void read()
        {
            if (!IsConnected)
                return;

            Thread thread = new Thread(() =>
            {
                try
                {
                    Comment = "";
                    State = EnumState.Read;

                    string receivedData = device.SendBytesAndWaitForContent(ReadChar, 500);

                    Data.UpdateFromDataString(receivedData);

                    State = EnumState.Connected;

                    // BeginInvoke queues the change notifications on the UI dispatcher without
                    // waiting, so bound controls update on the UI thread while this worker ends.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Data.RaiseChangesFromDispatcherThread();
                    }));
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
                catch
                {
                    // Any other exception sets ReadError and clears the comment.
                    State = EnumState.ReadError;
                    Comment = "";
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Sets IsInProgress on the calling thread before the worker starts. The worker sends "W",
        /// ignores that reply, then sends the data string and checks the reply for
        /// WriteSuccessChar.
        /// </summary>
        protected virtual void write()
        {
            if (!IsConnected)
                return;

            IsInProgress = true;

            Thread thread = new Thread(() =>
            {
                // State is set outside the try block, before any device call.
                State = EnumState.Write;

                try
                {
                    Comment = "";

                    device.SendBytesAndWaitForContent("W", 100);

                    string outData = Data.CreateDataString();

                    string error = device.SendBytesAndWaitForContent(outData, 500);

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

        /// <summary>
        /// Returns the serialized text; writing it to storage is left to the caller.
        /// </summary>
        public string SaveFile()
        {
            return Data.Serialize();
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// The Data setter uses this helper, while the other setters raise their events inline.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Empty hooks here; both derived controllers override them to configure the port, and one
        /// also starts and stops its polling timer.
        /// </summary>
        public virtual void Selected()
        {

        }

        public virtual void Deselected()
        {

        }
    }
}
