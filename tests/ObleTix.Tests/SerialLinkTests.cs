/*
 * Exercises the serial link to a device on /dev/ttyUSB0 through the shared current device.
 * SendAndWait subscribes a short-lived listener, sends one command and takes the first line that
 * arrives within 5 s. Other tests check that a mux hold adds its pressure row to the CSV, and that
 * an unwritable CSV leaves the link answering. A missing port must stay NOT_CONNECTED without
 * raising a status change.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using ObleTix.ArduinoComm;
using Xunit;

namespace ObleTix.Tests
{
    /// <summary>
    /// Talks to stubs/arduino_nano.py on /dev/ttyUSB0, which run.sh starts. The tests share
    /// ArduinoNanoDeviceInterface.currentDevice, so they stay in this one class.
    /// </summary>
    public class SerialLinkTests
    {
        static IArduinoDeviceInterface Connect()
        {
            // SetDevice replaces the shared current device, and the test then waits up to 10 s for
            // it to report CONNECTED.
            ArduinoNanoDeviceInterface.SetDevice("/dev/ttyUSB0");
            IArduinoDeviceInterface device = ArduinoNanoDeviceInterface.currentDevice;
            Assert.True(SpinWait.SpinUntil(() => device.Status == ArduinoStatus.CONNECTED, 10000));
            return device;
        }

        static string SendAndWait(IArduinoDeviceInterface device, string command, bool error = false)
        {
            // The receive thread adds lines and the test thread takes them, so the collection
            // hands lines safely between the two.
            var lines = new BlockingCollection<string>();
            MessageListener onMessage = (d, line) => lines.Add(line);
            ErrorMessageListener onError = (d, line) => lines.Add(line);
            // Only one listener is attached, so an error reply does not satisfy a wait for a
            // normal reply, and the reverse.
            if (error) device.OnReceiveErrorMessage += onError; else device.OnReceiveMessage += onMessage;
            try
            {
                device.sendString(command);
                string line;
                Assert.True(lines.TryTake(out line, 5000), "no answer to " + command);
                return line;
            }
            finally
            {
                // Both are removed, and removing the listener that was never added does nothing.
                device.OnReceiveMessage -= onMessage;
                device.OnReceiveErrorMessage -= onError;
            }
        }

        static bool CsvHolds(string row)
        {
            // The IO loop rewrites the file on every idle pass; a read may meet it being written.
            try { return File.ReadAllText(@"D:\probPressures.csv").Contains(row); }
            catch (IOException) { return false; }
        }

        [Fact]
        public void PCReadyIsAnsweredByArduinoReady()
        {
            IArduinoDeviceInterface device = Connect();
            string line = SendAndWait(device, PCMessage.PCReady());
            Assert.Equal(MessageType.ARDUINO_NOTIFY_READY, ArduinoMessage.Parse(line).Type);
        }

        [Fact]
        public void UnknownCommandComesBackAsError()
        {
            string line = SendAndWait(Connect(), "noSuchCommand", error: true);
            Assert.StartsWith("ERROR:", line);
            Assert.Contains("noSuchCommand", line);
        }

        [Fact]
        public void MuxHoldWritesItsPressureRow()
        {
            IArduinoDeviceInterface device = Connect();
            string line = SendAndWait(device, PCMessage.MUX_HOLD_HECTO_PASCALS(2000, 321, 50, 9, 14));
            Assert.Equal(MessageType.ARDUINO_NOTIFY_MUX_HOLD_COMPLETE, ArduinoMessage.Parse(line).Type);
            // 321 hPa appears twice, then 321 / 10 = 32.1 kPa, and the row ends with a comma and a
            // newline.
            Assert.True(SpinWait.SpinUntil(() => CsvHolds("321, 321, 32.1," + Environment.NewLine), 5000));
        }

        [Fact]
        public void UnwritableCsvLeavesTheLinkRunning()
        {
            IArduinoDeviceInterface device = Connect();
            // A folder in the CSV file's place makes each idle pass's write fail.
            const string csv = @"D:\probPressures.csv";
            Assert.True(SpinWait.SpinUntil(() =>
            {
                // Delete and create are retried for up to 5 s because the IO loop may hold the
                // file open at that moment.
                try { File.Delete(csv); Directory.CreateDirectory(csv); return true; }
                catch (IOException) { return false; }
            }, 5000));
            try
            {
                // Gives at least one idle pass the chance to fail on the folder before the link is
                // tested.
                Thread.Sleep(200);
                string line = SendAndWait(device, PCMessage.PCReady());
                Assert.Equal(MessageType.ARDUINO_NOTIFY_READY, ArduinoMessage.Parse(line).Type);
            }
            finally
            {
                // Removes the folder so later idle passes can write the file again.
                Directory.Delete(csv);
            }
        }

        [Fact]
        public void MissingPortStaysNotConnected()
        {
            // Built directly rather than through SetDevice, so the shared current device is left
            // untouched.
            var device = new ArduinoNanoDeviceInterface("/dev/ttyUSB9", ArduinoNanoDeviceInterface.DEFAULT_BAUD_RATE);
            int changes = 0;
            device.OnArduinoStatusChange += (d, oldStatus, newStatus) => changes++;
            Thread.Sleep(600);
            device.close();
            Assert.Same(ArduinoStatus.NOT_CONNECTED, device.Status);
            // Over 600 ms on a port that does not exist, the status never changes, so no listener
            // call is made.
            Assert.Equal(0, changes);
        }
    }
}
