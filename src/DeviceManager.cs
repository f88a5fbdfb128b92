/*
 * Wraps one SerialPort for all device traffic. The constructor sets COM4, 4800 baud, one stop bit,
 * RTS on and Latin-1 (code page 28591, one char per byte), but it does not open the port; the send
 * and read methods open it on demand. A timer polls every 5 seconds and raises DataReceived with
 * any buffered text, on a thread-pool thread. The timer and every method that opens, reads or
 * writes the port share one lock, so a send-and-wait call keeps the poll from taking its reply.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Timers;

namespace CymeLio
{
    public class DeviceManager
    {
        private SerialPort port;
        private System.Timers.Timer timer;
        private Object monitor = new Object();

        public DeviceManager()
        {
            port = new System.IO.Ports.SerialPort();
            port.PortName = "COM4";
            port.RtsEnable = true;
            port.Encoding = Encoding.GetEncoding(28591);
            port.BaudRate = 4800;
            port.StopBits = System.IO.Ports.StopBits.One;

            timer = new System.Timers.Timer();
            timer.Interval = 5000;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Start();
        }

        /// <summary>
        /// Handlers run while the lock is held. Read errors are swallowed, so only non-empty text
        /// is ever reported.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (monitor)
            {
                String recData = "";
                try
                {
                    if (port.IsOpen) recData = port.ReadExisting();
                }
                catch { }

                if (!string.IsNullOrEmpty(recData))
                {
                    if (DataReceived != null) DataReceived(this, new DataReceivedEventArgs { Data=recData });
                }
            }
        }

        /// <summary>
        /// Close and Open errors are swallowed, so the caller cannot tell whether COM{i} opened.
        /// After a failed Open the port is closed under the new name, and the next send or read
        /// throws when it retries Open.
        /// </summary>
        public void SetPort(int i)
        {
            lock (monitor)
            {
                try
                {
                    if (port.IsOpen)
                        port.Close();
                    port.PortName = "COM" + i;
                    port.Open();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Küldés és a válasz visszaadása
        /// </summary>
        /// <param name="send"></param>
        /// <param name="timeout">várakozási idő a válaszra, ms-ben</param>
        /// <returns>a válasz karakterlánca</returns>
        public string SendBytesAndWaitForContent(string send, int timeout)
        {
            lock (monitor)
            {
                if (!port.IsOpen) port.Open();
                // Drops earlier input so the result holds only what arrived during the timeout ms
                // wait; an empty string means no reply.
                port.ReadExisting();
                port.Write(send);

                Thread.Sleep(timeout);

                return port.ReadExisting();
            }
        }

        public string SendBytesAndWaitForContent(byte[] send,int offset, int count, int timeout)
        {
            lock (monitor)
            {
                if (!port.IsOpen) port.Open();
                port.ReadExisting();
                port.Write(send, offset, count);

                Thread.Sleep(timeout);

                return port.ReadExisting();
            }
        }

        public void SetDTR(bool value)
        {
            port.DtrEnable = value;
        }

        /// <summary>
        /// Pulses RTS high for 100 ms, then low; with enableRts it goes high again after another
        /// 100 ms.
        /// </summary>
        public void Reset(Boolean enableRts)
        {
            lock (monitor)
            {
                if (!port.IsOpen) port.Open();
                port.RtsEnable = true;

                Thread.Sleep(100);

                port.RtsEnable = false;

                if (enableRts)
                {
                    Thread.Sleep(100);
                    port.RtsEnable = true;
                }
            }
        }

        /// <summary>
        /// Any reply stays buffered for Read or for the next timer poll.
        /// </summary>
        public void SendBytes(string send)
        {
            lock (monitor)
            {
                if (!port.IsOpen) port.Open();
                port.ReadExisting();
                port.Write(send);
            }
        }

        /// <summary>
        /// Does not drain first, so after waiting timeout ms it returns everything buffered since
        /// the last read.
        /// </summary>
        public string Read(int timeout)
        {
            lock (monitor)
            {
                if (!port.IsOpen) port.Open();
                Thread.Sleep(timeout);

                return port.ReadExisting();
            }
        }

        /// <summary>
        /// Returns whether COM{i} opened; when Open fails the name stays COM{i} and the port stays
        /// closed.
        /// </summary>
        public Boolean selectAndTestPort(int i)
        {
            lock (monitor)
            {
                try
                {
                    if (port.IsOpen)
                        port.Close();
                }
                catch { }

                try
                {
                    port.PortName = "COM" + i;
                    port.Open();

                    return true;
                }
                catch {
                    return false;
                }
            }
        }

        public void SetBaudRate(int rate)
        {
            port.BaudRate = rate;
        }

        public void SetParity(Parity parity)
        {
            port.Parity = parity;
        }

        public void SetBits(bool dtr, bool rts)
        {
            port.DtrEnable = dtr;
            port.RtsEnable = rts;
        }

        /// <summary>
        /// Tries COM1 to COM3 in order and returns the first that opens. If none opens it renames
        /// back to COM1, leaves it closed and still returns 1.
        /// </summary>
        public int findAndSelectPort()
        {
            lock (monitor)
            {
                for (int i = 1; i < 4; i++)
                {
                    try
                    {
                        if (port.IsOpen)
                            port.Close();
                    }
                    catch { }

                    try
                    {
                        port.PortName = "COM" + i;
                        port.Open();

                        return i;
                    }
                    catch
                    {
                    }
                }

                port.PortName = "COM1";

                return 1;
            }
        }

        public event EventHandler<DataReceivedEventArgs> DataReceived;
    }

    /// <summary>
    /// Carries the text that one timer poll read.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public string Data { get; set; }
    }
}
