/*
 * Checks the device side: the tester program's listing of the registry's COM ports, the choice of
 * Arduino ports among them, and the oscilloscope manager reaching READY on its worker thread and
 * raising PropertyChanged for OscilloscopeStatus.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ObleTix.ArduinoComm;
using ObleTix.Device;
using Xunit;

namespace ObleTix.Tests
{
    /// <summary>
    /// Runs on the stand-ins: the registry in stubs/registry (run.sh sets MONO_REGISTRY_PATH) and
    /// the PicoScope driver.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public void TesterPrintsTheRegistryPorts()
        {
            // Runs the tester under mono from the test's output folder, with input and output
            // redirected so the test can read what it prints.
            var start = new ProcessStartInfo("mono", "ObleTixTester.exe")
            {
                WorkingDirectory = System.AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (Process tester = Process.Start(start))
            {
                // Closing input means that a read from the console meets end of stream instead of
                // waiting.
                tester.StandardInput.Close();
                // Output is read to the end before WaitForExit, so a full pipe cannot stall the
                // child while the test waits for it.
                string output = tester.StandardOutput.ReadToEnd();
                Assert.True(tester.WaitForExit(20000));
                Assert.Equal(0, tester.ExitCode);
                // The fields are separated by "\n", and this exact order and wording is asserted.
                Assert.Contains("COM Port: COM3\nName: USB Serial Port (COM3)\nHardwareID: FTDIBUS\\COMPORT&VID_0403&PID_6001", output);
                Assert.Contains("COM Port: COM1\nName: Communications Port (COM1)\nHardwareID: ACPI\\PNP0501", output);
            }
        }

        [Fact]
        public void ArduinoPortsAreTheFtdiOnes()
        {
            // Of the two listed ports, only COM3 is returned, both as the first name and as the
            // whole list.
            Assert.Equal("COM3", ArduinoNanoDeviceInterface.getFirstCOMPortName());
            Assert.Equal(new[] { "COM3" }, ArduinoNanoDeviceInterface.getCOMPortNames());
        }

        [Fact]
        public void OscilloscopeTurnsReadyOnItsWorker()
        {
            PicoscopeDeviceManager manager = PicoscopeDeviceManager.GetDeviceManager();
            var changed = new List<string>();
            manager.PropertyChanged += (sender, e) => { lock (changed) changed.Add(e.PropertyName); };
            // The constructor's worker may be done before the handler is added; a second
            // deviceInit opens the unit again on a new worker.
            manager.deviceInit();
            // scopeready is static, so it may already be true from an earlier manager; the event
            // check below is the one that needs this run.
            Assert.True(SpinWait.SpinUntil(() => PicoscopeDeviceManager.scopeready, 5000));
            Assert.True(SpinWait.SpinUntil(() => { lock (changed) return changed.Contains("OscilloscopeStatus"); }, 5000));
            Assert.Equal(DeviceStatus.READY, manager.OscilloscopeStatus);
        }
    }
}
