/*
 * Drives a serial device for this module. It sets itself as the DataContext of both views and
 * subscribes to four control events. Each device command runs on a new background thread and
 * reports through State, Comment, IsBusy and IsInProgress. On, off and the observe commands each
 * send one command character and then return to Connected; write sends the data string and checks
 * a read-back, and measure polls for a reply that it stores in HGData. Trial starts a 300 ms timer
 * that keeps reading and grading replies until reset stops it, while pull and observe are toggles
 * tracked in pullState and observeState.
 */
using System;
using System.IO;
using System.Windows.Threading;
using CymeLio.Controllers;
using CymeLio.Model;
using CymeLio.Helpers;
using System.Threading;
using System.Timers;

namespace CymeLio.Modules.HG
{
    public class HGController : Controllers.ControllerBase, IController
    {
        /// <summary>
        /// Created in the constructor and started only by Trial; reset is the only shown place that
        /// stops it, so trial polling continues through other commands until then.
        /// </summary>
        private System.Timers.Timer communicationTimer;
        public HGControl Control { get; set; }
        public HGContent Content { get; set; }

        /// <summary>
        /// Backing fields for PullState and ObserveState; the toggle handlers read these to choose
        /// which command to send next.
        /// </summary>
        private bool pullState;
        private bool observeState;

        public HGController(DeviceManager device, HGContent content, HGControl control, string connectionStartChar)
            : base(device, control, connectionStartChar)
        {
            Content = content;
            Control = control;
            Data = new HGData();
            // Both views bind to this controller, which is what lets HGContent's clear button cast
            // its DataContext back to HGController.
            content.DataContext = this;
            control.DataContext = this;
            State = EnumState.Disconnected;

            Control.Pull += new EventHandler(Control_Pull);
            Control.Trial += new EventHandler(Control_Trial);
            Control.Observe += new EventHandler(Control_Observe);
            Control.Measure += new EventHandler(Control_Measure);
            // Once started, Elapsed runs every 300 ms on a thread-pool thread, not on the UI
            // thread.
            communicationTimer = new System.Timers.Timer();
            communicationTimer.Interval = 300;
            communicationTimer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
        }

        /// <summary>
        /// Toggles pulling: the first press sends the on command and marks PullState true, and the
        /// next press sends the off command and marks it false.
        /// </summary>
        void Control_Pull(object sender, EventArgs e)
        {
            if (!pullState)
            {
                On();
                PullState = true;
            }
            else
            {
                Off();
                PullState = false;
            }
        }

        /// <summary>
        /// Uses the same toggle pattern as pulling, with ObserveOn, ObserveOff and the observeState
        /// flag.
        /// </summary>
        void Control_Observe(object sender, EventArgs e)
        {
            if (!observeState)
            {
                ObserveOn();
                ObserveState = true;
            }
            else
            {
                ObserveOff();
                ObserveState = false;
            }
        }

        /// <summary>
        /// Combines the base connection and busy check with the pull flag; PullState raises a
        /// change for this name too, so bindings refresh when pulling starts or stops.
        /// </summary>
        public bool IsConnectedAndNotBusyAndPullNotActive
        {
            get
            {
                return IsConnectedAndNotBusy && !pullState;
            }
        }
        void Control_Measure(object sender, EventArgs e)
        {
            Measure();
        }

        void Control_Trial(object sender, EventArgs e)
        {
            Trial();
        }

        void Control_Off(object sender, EventArgs e)
        {
            Off();
        }

        void Control_On(object sender, EventArgs e)
        {
            On();
        }

        /// <summary>
        /// Grades each trial reply by its second character: 196 to 204 gives TrialGood, any other
        /// value from 191 to 209 gives TrialOk, and anything else gives TrialWrong. For example,
        /// 200 is good, 192 is ok and 210 is wrong. All three characters are passed to HGData
        /// first, and replies shorter than three characters leave both the data and the state
        /// unchanged.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            String response = device.Read(100);
            if (response.Length >= 3)
            {
                HGData.SetCommunication((byte)response[0], (byte)response[1], (byte)response[2]);
                if ((byte)response[1] < 205 && (byte)response[1] > 195)
                    State = EnumState.TrialGood;
                else if ((byte)response[1] < 210 && (byte)response[1] > 190)
                    State = EnumState.TrialOk;
                else
                    State = EnumState.TrialWrong;
            }
        }

        /// <summary>
        /// Typed view of the base Data object; because it casts on every access, it always refers
        /// to the current Data, including after OpenFile replaces it.
        /// </summary>
        public HGData HGData
        {
            get
            {
                return (HGData)Data;
            }
        }

        /// <summary>
        /// A single character with code 24, which write sends to obtain the read-back that it
        /// compares with the data it just sent.
        /// </summary>
        public override string ReadChar
        {
            get { return ((char)24).ToString(); }
        }

        /// <summary>
        /// Replaces Data with the object that HGData.DeSerialize builds from s.
        /// </summary>
        public void OpenFile(String s)
        {
            Data = HGData.DeSerialize(s);
        }

        protected override void dataReceived(string data)
        {
            base.dataReceived(data);
        }

        /// <summary>
        /// Returns at once if already connected. Otherwise, on a new thread, it raises DTR, waits
        /// 100 ms and sends the key byte from HGData.Kulcs as one character. Any non-empty reply
        /// means connected, and the code of the reply's first character becomes the version, so a
        /// reply starting with code 7 gives v1.7; an empty reply leaves the state Disconnected.
        /// </summary>
        protected override void connect()
        {
            if (IsConnected)
                return;

            Thread connectThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Comment = "";
                    State = EnumState.Connecting;

                    device.SetDTR(true);
                    Thread.Sleep(100);
                    String valasz = device.SendBytesAndWaitForContent(((char)HGData.Kulcs).ToString(), 500);

                    if (valasz.Length > 0)
                    {
                        State = EnumState.Connected;
                        Data.setVersion("v1." + (byte)valasz[0]);
                        IsConnected = true;
                    }
                    else
                        State = EnumState.Disconnected;

                }
                catch (IOException)
                {
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException bex)
                {
                    State = EnumState.ReadError;
                    Comment = bex.Message;
                }
                catch (Exception)
                {
                    State = EnumState.Disconnected;
                }
            }));
            connectThread.Start();
        }
        /// <summary>
        /// Stops trial polling after the base reset, so the timer no longer reads replies and
        /// overwrites State.
        /// </summary>
        protected override void reset()
        {
            base.reset();
            communicationTimer.Stop();
        }


        /// <summary>
        /// Requires a connection and sets IsInProgress before starting the thread. The thread sends
        /// the 0x88 command character, then the full data string from CreateDataString, then
        /// ReadChar, each through SendBytesAndWaitForContent.
        /// </summary>
        protected override void write()
        {
            if (!IsConnected)
                return;
            IsInProgress = true;
            Thread writeThread = new Thread(new ThreadStart(() =>
            {
                State = EnumState.Write;
                try
                {
                    Comment = "";
                    device.SendBytesAndWaitForContent(((char)0x88).ToString(), 100);
                    string outData = Data.CreateDataString();
                    device.SendBytesAndWaitForContent(outData, 500);
                    String veracity = device.SendBytesAndWaitForContent(ReadChar, 500);
                    // Only the first 25 characters of the sent and read-back strings are compared.
                    // Any difference, or a shorter read-back, means WriteError.
                    if (veracity.Length >= 25 && outData.Substring(0, 25) == veracity.Substring(0, 25))
                    {
                        State = EnumState.Connected;
                    }
                    else
                        State = EnumState.WriteError;
                }
                catch (IOException)
                {
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException bex)
                {
                    State = EnumState.WriteError;
                    Comment = bex.Message;
                }
                catch (Exception ex)
                {
                    Control.showError(ex.ToString());
                }
            }));
            writeThread.Start();
        }


        /// <summary>
        /// Starts trial mode: it marks the controller busy and in progress, sends the 0xf0 command
        /// character once, and starts the timer whose Elapsed handler sets the trial states from
        /// then on.
        /// </summary>
        public void Trial()
        {
            if (!IsConnected)
                return;
            Thread trialThread = new Thread(new ThreadStart(() =>
            {
                State = EnumState.Trial;
                IsBusy = true;
                IsInProgress = true;
                try
                {
                    Comment = "";
                    device.SendBytes(((char)0xf0).ToString());
                    communicationTimer.Start();
                }
                catch (IOException)
                {
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException bex)
                {
                    State = EnumState.ReadError;
                    Comment = bex.Message;
                }
                catch (Exception ex)
                {
                    Control.showError(ex.ToString());
                }
            }));
            trialThread.Start();
        }

        /// <summary>
        /// Raises change notifications only when the value actually changes, for both PullState and
        /// the derived IsConnectedAndNotBusyAndPullNotActive.
        /// </summary>
        public bool PullState
        {
            get { return pullState; }
            set
            {
                if (pullState != value)
                {
                    pullState = value;
                    RaisePropertyChanged("PullState");
                    RaisePropertyChanged("IsConnectedAndNotBusyAndPullNotActive");
                }
            }
        }
        public bool ObserveState
        {
            get { return observeState; }
            set
            {
                if (observeState != value)
                {
                    observeState = value;
                    RaisePropertyChanged("ObserveState");
                }
            }
        }

        /// <summary>
        /// On sets State inside the thread, while Off sets it before starting the thread. Both wait
        /// 200 ms, send one command character (0x63 here, 0x60 for Off) and then return to
        /// Connected.
        /// </summary>
        public void On()
        {
            if (!IsConnected)
                return;
            Thread onThread = new Thread(new ThreadStart(() =>
            {
                State = EnumState.On;
                try
                {
                    Thread.Sleep(200);
                    Comment = "";
                    device.SendBytes(((char)0x63).ToString());
                    State = EnumState.Connected;
                }
                catch (IOException)
                {
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException bex)
                {
                    State = EnumState.ReadError;
                    Comment = bex.Message;
                }
                catch (Exception ex)
                {
                    Control.showError(ex.ToString());
                }
            }));
            onThread.Start();
        }
        public void Off()
        {
            if (!IsConnected)
                return;
            State = EnumState.Off;
            Thread offThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Thread.Sleep(200);
                    Comment = "";
                    device.SendBytes(((char)0x60).ToString());
                    State = EnumState.Connected;
                }
                catch (IOException)
                {
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException bex)
                {
                    State = EnumState.ReadError;
                    Comment = bex.Message;
                }
                catch (Exception ex)
                {
                    Control.showError(ex.ToString());
                }
            }));
            offThread.Start();
        }
        /// <summary>
        /// ObserveOn and ObserveOff follow the same pattern with the 0x0C and 0x09 command
        /// characters; like Off, ObserveOff sets its state before the thread starts.
        /// </summary>
        public void ObserveOn()
        {
            if (!IsConnected)
                return;
            Thread observeOnThread = new Thread(new ThreadStart(() =>
            {
                State = EnumState.ObserveOn;
                try
                {
                    Thread.Sleep(200);
                    Comment = "";
                    device.SendBytes(((char)0x0C).ToString());
                    State = EnumState.Connected;
                }
                catch (IOException)
                {
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException bex)
                {
                    State = EnumState.ReadError;
                    Comment = bex.Message;
                }
                catch (Exception ex)
                {
                    Control.showError(ex.ToString());
                }
            }));
            observeOnThread.Start();
        }
        public void ObserveOff()
        {
            if (!IsConnected)
                return;
            State = EnumState.ObserveOff;
            Thread observeOffThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Thread.Sleep(200);
                    Comment = "";
                    device.SendBytes(((char)0x09).ToString());
                    State = EnumState.Connected;
                }
                catch (IOException)
                {
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException bex)
                {
                    State = EnumState.ReadError;
                    Comment = bex.Message;
                }
                catch (Exception ex)
                {
                    Control.showError(ex.ToString());
                }
            }));
            observeOffThread.Start();
        }
        /// <summary>
        /// Sets Measure and IsInProgress before the thread starts. If observing is on, the 0x0C
        /// command character is sent again and followed by a 100 ms pause before the measure
        /// command character 15.
        /// </summary>
        public void Measure()
        {
            if (!IsConnected)
                return;
            State = EnumState.Measure;
            IsInProgress = true;
            Thread measureThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Comment = "";
                    if (ObserveState)
                    {
                        device.SendBytes(((char)0x0C).ToString());
                        Thread.Sleep(100);
                        ObserveState = true;
                    }
                    device.SendBytes(((char)15).ToString());
                    IsBusy = true;
                    string response = "";
                    int i = 0;
                    // Appends reads until the reply has at least 2 characters, 15 reads have been
                    // made, or the connection is dropped; if the reads keep returning nothing
                    // while connected, the loop ends after exactly 15 reads.
                    do
                    {
                        response += device.Read(1000);
                        i++;
                    }
                    while (response.Length < 2 && i < 15 && IsConnected);
                    IsBusy = false;
                    // A reply shorter than two characters or a lost connection counts as failure
                    // and also clears IsConnected.
                    if (response.Length >= 2 && IsConnected)
                    {
                        State = EnumState.Connected;
                        HGData.SetMeasure(response);
                        // Values below 141 are raised to 141 after the message is shown, so a
                        // measured 120 is stored as 141, while 141 and above are kept.
                        if (HGData.MeresiFeszMax < 141)
                        {
                            System.Windows.MessageBox.Show("Mérési fesz. maximum értéke alacsony, ezért lengesse meg jobban a harangot. Az érték autómatikusan 141-re módosult!");
                            HGData.MeresiFeszMax = 141;
                        }
                    }
                    else
                    {
                        State = EnumState.Disconnected;
                        IsConnected = false;
                        Comment = "Lengetés mérés sikertelen";
                    }
                }
                catch (IOException)
                {
                    IsBusy = false;
                    State = EnumState.Disconnected;
                    Comment = "Hiba a COM port megnyitásakor";
                }
                catch (CymeLioException bex)
                {
                    IsBusy = false;
                    State = EnumState.ReadError;
                    Comment = bex.Message;
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    Control.showError(ex.ToString());
                }
            }));
            measureThread.Start();
        }

        /// <summary>
        /// Switches the shared device to 9600 baud whenever this is called.
        /// </summary>
        public override void Selected()
        {
            device.SetBaudRate(9600);
        }
    }
}
