/*
 * Talks to an Arduino over a serial port through one background thread that owns the port. Each
 * pass of that thread reopens the port if needed, reads at most one line and writes at most one
 * queued message. Incoming lines are routed by prefix to error, debug or plain message events, or
 * parsed as pressure values that are appended to text files on D: and gathered into CSV rows.
 * Callers queue output with sendString and stop the thread with close. Every event except port
 * errors fires on the IO thread, and the static currentDevice holds the device chosen through
 * SetDevice.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using ObleTix.Util;

namespace ObleTix.ArduinoComm
{
    public delegate void SerialStringListener(IArduinoDeviceInterface device, string data);
    public delegate void SerialPortWriteListener(IArduinoDeviceInterface device, string data);
    public delegate void SerialPortFoundListener(IArduinoDeviceInterface device, string portName);
    public delegate void DebugMessageListener(IArduinoDeviceInterface device, string data);
    public delegate void ErrorMessageListener(IArduinoDeviceInterface device, string data);
    public delegate void MessageListener(IArduinoDeviceInterface device, string data);
    public delegate void ArduinoStatusChangeListener(IArduinoDeviceInterface device, ArduinoStatus oldStatus, ArduinoStatus newStatus);

    /// <summary>
    /// ArduinoNanoDeviceInterface implements this and raises its events from its own IO thread, so
    /// subscribers must not assume they run on the caller's thread.
    /// </summary>
    public interface IArduinoDeviceInterface
    {
        event SerialStringListener OnReceiveSerialData;
        event SerialPortWriteListener OnSerialPortWrite;
        event DebugMessageListener OnReceiveDebugMessage;
        event ErrorMessageListener OnReceiveErrorMessage;
        event MessageListener OnReceiveMessage;
        event ArduinoStatusChangeListener OnArduinoStatusChange;
        SerialPort Port { get; }
        ArduinoStatus Status { get; }
        void sendString(string msg);
        void close();
    }

    public class ArduinoNanoDeviceInterface : IArduinoDeviceInterface
    {
        public event SerialStringListener OnReceiveSerialData;
        public event SerialPortWriteListener OnSerialPortWrite;
        public event DebugMessageListener OnReceiveDebugMessage;
        public event ErrorMessageListener OnReceiveErrorMessage;
        public event MessageListener OnReceiveMessage;
        public event ArduinoStatusChangeListener OnArduinoStatusChange;

        public const int DEFAULT_BAUD_RATE = 57600;

        /// <summary>
        /// Replaced by SetDevice, which closes the previous device only when a different port name
        /// is chosen.
        /// </summary>
        public static ArduinoNanoDeviceInterface currentDevice = null;

        private ArduinoStatus _status;
        /// <summary>
        /// The setter compares with != by reference, which works because ArduinoStatus only has its
        /// four static instances. The change event fires only on a real change, on whichever thread
        /// sets the value, which is mostly the IO thread.
        /// </summary>
        public ArduinoStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (value != _status)
                {
                    ArduinoStatus oldStatus = _status;
                    _status = value;
                    if (OnArduinoStatusChange != null) OnArduinoStatusChange(this, oldStatus, _status);
                }
            }
        }

        /// <summary>
        /// Either keeps the running device or swaps it for one on the new port, then clears
        /// Global_Varible.StopFlagBoolean.
        /// </summary>
        public static void SetDevice(string portname)
        {
            if (currentDevice != null)
            {
                // Same port: the existing device and its thread keep running, and StopFlagBoolean
                // is left untouched.
                if (portname == currentDevice.port.PortName) return;
                // close only raises a flag, so the old thread releases its port some time after
                // the new device has started.
                currentDevice.close();
            }
            currentDevice = new ArduinoNanoDeviceInterface(portname, DEFAULT_BAUD_RATE);
            Global_Varible.StopFlagBoolean = false;

        }
        /// <summary>
        /// Returns the first port whose HardwareID begins with "FTDIBUS", or null if none does.
        /// getCOMPortNames applies the same filter but returns all matches.
        /// </summary>
        public static string getFirstCOMPortName(){

            foreach (var port in COMUtils.GetComPorts())
            {
                if (port.HardwareID.StartsWith("FTDIBUS"))
                {
                    return port.PortName;
                }
            }
            return null;
        }
        public static IEnumerable<string> getCOMPortNames()
        {
            return COMUtils.GetComPorts().Where(port => port.HardwareID.StartsWith("FTDIBUS")).Select(port => port.PortName);
        }

        private SerialPort port;
        public SerialPort Port
        {
            get { return port; }
            private set { port = value; }
        }

        /// <summary>
        /// The read queue is used only by the IO thread. The write queue is filled by sendString
        /// from any thread and drained by the IO thread, and ConcurrentQueue makes that handoff
        /// safe across threads.
        /// </summary>
        private ConcurrentQueue<string> portReadLines;
        private ConcurrentQueue<string> portWriteLines;

        private Thread ioThread;
        private bool closeThread = false;

        /// <summary>
        /// The port is not opened here: the IO thread opens it on its first pass. No subscriber can
        /// exist yet, so the initial NOT_CONNECTED change raises no event.
        /// </summary>
        public ArduinoNanoDeviceInterface(string ComPortName, int baudRate)
        {
            port = new SerialPort(ComPortName);
            port.Encoding = Encoding.ASCII;
            port.BaudRate = baudRate;
            portReadLines = new ConcurrentQueue<string>();
            portWriteLines = new ConcurrentQueue<string>();
            Status = ArduinoStatus.NOT_CONNECTED;
            ioThread = new Thread(port_IOLoop);
            // As a background thread it does not keep the process alive if close is never called.
            ioThread.IsBackground = true;
            ioThread.Priority = ThreadPriority.BelowNormal;
            ioThread.Start();
        }

        /// <summary>
        /// The thread sees the flag only at the top of its next pass, which can be delayed by a
        /// blocking ReadLine. The port is closed by that thread, and this method does not wait for
        /// it.
        /// </summary>
        public void close()
        {
            closeThread = true;
        }

        /// <summary>
        /// SerialPort raises ErrorReceived on its own secondary thread, so this event can fire
        /// concurrently with the IO loop's events.
        /// </summary>
        private void port_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            if (OnReceiveErrorMessage != null)
            {
                OnReceiveErrorMessage(this, "SerialPort Error Received: " + e.EventType.ToString());
            }
        }

        private void port_IOLoop()
        {
            port.ErrorReceived += port_ErrorReceived;

            StringBuilder csv_rows = new StringBuilder();
            // Last-seen values survive across lines, so each CSV row pairs the newest probe
            // readings with the prop reading that triggers it.
            string current_probe_pressure = string.Empty;
            string later_probe_pressure = string.Empty;
            string current_pressure_value = string.Empty;
            string later_prop_pressure = string.Empty;
            while (true)
            {
                if (closeThread)
                {
                    if (port.IsOpen) port.Close();
                    ioThread = null;
                    return;
                }

                try
                {
                    if (!port.IsOpen)
                    {
                        // When the port name is absent from the system list, Open is not
                        // attempted. The loop rechecks every 200 ms, with status NOT_CONNECTED.
                        if (!SerialPort.GetPortNames().Contains(port.PortName))
                        {
                            Status = ArduinoStatus.NOT_CONNECTED;
                            Thread.Sleep(200);
                            continue;
                        }
                        port.Open();
                        if(port.IsOpen) Status = ArduinoStatus.CONNECTED;
                    }
                }
                catch (Exception e)
                {
                    // An Open that throws, for example because the port is busy, gets the same 200
                    // ms back-off.
                    Status = ArduinoStatus.NOT_CONNECTED;
                    Thread.Sleep(200);
                    continue;
                }
                bool readFlag = false;
                bool writeFlag = false;
                try
                {
                    if (port.IsOpen && port.BytesToRead > 0)
                    {
                        string line = null;
                        // ReadLine blocks until a full line arrives. The BytesToRead check only
                        // avoids blocking when nothing at all is waiting, so a partial line holds
                        // the loop, and close, until it completes.
                        portReadLines.Enqueue(port.ReadLine());
                        // Only this thread touches portReadLines, so the dequeued line is the one
                        // just read.
                        portReadLines.TryDequeue(out line);
                        if (line != null)
                        {
                            readFlag = true;
                            if (OnReceiveSerialData != null) OnReceiveSerialData(this, line);
                            // Prefixes are tested in order and the first match wins. Every line
                            // has already gone to OnReceiveSerialData.
                            if (line.StartsWith("ERROR:"))
                            {
                                if (OnReceiveErrorMessage != null) OnReceiveErrorMessage(this, line);
                            }
                            else if (line.StartsWith("DEBUG:"))
                            {
                                if (OnReceiveDebugMessage != null) OnReceiveDebugMessage(this, line);
                            }
                            else if (line.StartsWith("currentprobepressure:"))
                            {
                                current_probe_pressure = string.Empty;
                                // Keeps digits only, for example "currentprobepressure: 12.5"
                                // gives "125". A line with no digits leaves an empty value.
                                for (int i = 0; i < line.Length; i++)
                                {
                                    if (char.IsDigit(line[i])) current_probe_pressure += line[i];
                                }
                            }
                            else if (line.StartsWith("laterprobepressure:"))
                            {
                                later_probe_pressure = string.Empty;
                                current_pressure_value = string.Empty;
                                // later_probe_pressure is kept for the CSV row, while
                                // current_pressure_value is appended to the text log.
                                for (int i = 0; i < line.Length; i++)
                                {
                                    if (char.IsDigit(line[i]))
                                    {
                                        later_probe_pressure += line[i];
                                        current_pressure_value += line[i];
                                    }
                                }

                                current_pressure_value += "\r\n";
                                // An exception from this append lands in the outer catch, skipping
                                // any queued write for this pass.
                                File.AppendAllText(@"D:\laterprobepressure.txt", current_pressure_value);
                                
                            }


                            else if (line.StartsWith("propsetpressure:"))
                            {
                                current_pressure_value = string.Empty;
                                for (int i = 0; i < line.Length; i++)
                                {
                                    if (char.IsDigit(line[i])) current_pressure_value += line[i];
                                }

                                current_pressure_value += "\r\n";
                                File.AppendAllText(@"D:\propsetpressure.txt", current_pressure_value);

                            }
                            else if (line.StartsWith("desiredprobepressure:"))
                            {
                                current_pressure_value = string.Empty;
                                for (int i = 0; i < line.Length; i++)
                                {
                                    if (char.IsDigit(line[i])) current_pressure_value += line[i];
                                }

                                current_pressure_value += "\r\n";
                                File.AppendAllText(@"D:\desiredprobepressure.txt", current_pressure_value);

                            }
                            else if (line.StartsWith("desiredproppressure:"))
                            {
                                current_pressure_value = string.Empty;
                                for (int i = 0; i < line.Length; i++)
                                {
                                    if (char.IsDigit(line[i])) current_pressure_value += line[i];
                                }

                                current_pressure_value += "\r\n";
                                File.AppendAllText(@"D:\desiredproppressure.txt", current_pressure_value);

                            }
                            else if (line.StartsWith("laterproppressure:"))
                            {
                                later_prop_pressure = string.Empty;
                                for (int i = 0; i < line.Length; i++)
                                {
                                    // Unlike the other prefixes, dots are kept, for example
                                    // "laterproppressure: 1.25" gives "1.25".
                                    if (char.IsDigit(line[i]) ||line[i]=='.') later_prop_pressure += line[i];
                                }
                                // Rows are added only here. Given probe values 120 and 118, the
                                // row reads "120, 118, 1.25," followed by a newline.
                                csv_rows.Append(string.Format("{0}, {1}, {2},{3}", current_probe_pressure, later_probe_pressure, later_prop_pressure, Environment.NewLine));
                            }

                            else
                            {
                                if (OnReceiveMessage != null) OnReceiveMessage(this, line);
                            }
                        }
                    }

                    // At most one queued message is sent per pass. While the port is closed,
                    // messages stay queued.
                    if (portWriteLines.Count > 0 && port.IsOpen)
                    {
                        string line = null;
                        if (portWriteLines.TryDequeue(out line))
                        {
                            writeFlag = true;
                            // The message is sent trimmed as ASCII bytes, with no line terminator
                            // appended.
                            line = line.Trim();
                            byte[] data = Encoding.ASCII.GetBytes(line);
                            port.Write(data, 0, data.Length);
                            if (OnSerialPortWrite != null) OnSerialPortWrite(this, line);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Read and write failures are swallowed and the loop carries on with its next
                    // pass.
                    System.Diagnostics.Debug.WriteLine("Encountered error during Arduino IO operatinos");
                }

                // Only a pass that neither read nor wrote sleeps, so a busy port is polled without
                // delay.
                if (!readFlag && !writeFlag)
                {

                    // Rewrites the whole CSV from the in-memory buffer on every idle pass, so the
                    // file always holds every row since the thread started and the buffer grows
                    // without bound. A failed write, such as a missing drive or a locked file, is
                    // skipped and the next idle pass tries again.
                    try
                    {
                        File.WriteAllText(@"D:\probPressures.csv", csv_rows.ToString());
                    }
                    catch (Exception)
                    {
                    }
                    Thread.Sleep(50);
                }
            }
           
        }


        /// <summary>
        /// Returns at once. The IO thread sends the message later, once the port is open.
        /// </summary>
        public void sendString(string msg)
        {
            portWriteLines.Enqueue(msg);
        }
    }
}
