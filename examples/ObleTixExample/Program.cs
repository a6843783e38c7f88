/*
 * Reads sampling rows from a CSV file into a recipe, waits for the oscilloscope to report ready,
 * then drives the Arduino one mux hold at a time. Each ready or mux-hold-complete message from the
 * Arduino makes the receive handler send the next hold that ExperimentState yields. When no holds
 * are left, the handler signals the main thread, which then closes the port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BHProbeLib;
using ObleTix.ArduinoComm;
using ObleTix.Data;
using ObleTix.Device;


namespace ObleTixExample
{
    class Program
    {
        // Arguments: [port] [sampling CSV]. Runs one mux hold for every electrode pair,
        // frequency and pressure of the CSV's rows.
        static void Main(string[] args)
        {
            // The default path is relative, so it resolves against the working directory.
            string csvFile = args.Length > 1 ? args[1] : "examples/ObleTixExample/sampling.csv";
            List<SamplingParameters> rows = new List<SamplingParameters>();
            using (SamplingParameters.DefaultEngine.BeginReadFile(csvFile))
            {
                // The engine yields records only while the file it opened is open, so the rows are
                // copied inside the using block.
                rows.AddRange(SamplingParameters.DefaultEngine);
            }

            ExperimentRecipe recipe = new ExperimentRecipe();
            recipe.ElectrodePairsList = ProbeTipConfiguation.helicalConfiguration().horizontalElectrodePairOrder;
            recipe.FrequencyHzList = rows.Select(row => row.Frequency_Hz).Distinct().ToList();
            // kPa becomes hPa by multiplying by 10: 2.5 kPa gives 25 hPa. Rounding before the cast
            // keeps a product such as 24.9999 from truncating to 24, and Distinct drops repeated
            // pressures.
            recipe.PressuresHpaList = rows.Select(row => (int)Math.Round(row.Pressure_kPa * 10)).Distinct().ToList();
            recipe.SamplingParametersList = rows;
            if (!recipe.canRunBioimpedance())
            {
                Console.WriteLine("The recipe can't run bioimpedance: " + csvFile + " holds no sampling parameters.");
                return;
            }

            PicoscopeDeviceManager scope = PicoscopeDeviceManager.GetDeviceManager();
            // Polls every 50 ms with no timeout, so the program waits here for as long as the
            // scope stays not ready.
            while (scope.OscilloscopeStatus != DeviceStatus.READY)
            {
                Thread.Sleep(50);
            }

            ExperimentState state = new ExperimentState(recipe);
            ManualResetEvent done = new ManualResetEvent(false);
            ArduinoNanoDeviceInterface.SetDevice(args.Length > 0 ? args[0] : ArduinoNanoDeviceInterface.getFirstCOMPortName());
            IArduinoDeviceInterface arduino = ArduinoNanoDeviceInterface.currentDevice;
            arduino.OnReceiveMessage += (device, line) =>
            {
                MessageType type = ArduinoMessage.Parse(line).Type;
                // Only these two types advance the run, so replies such as errors or debug lines
                // send nothing.
                if (type != MessageType.ARDUINO_NOTIFY_READY && type != MessageType.ARDUINO_NOTIFY_MUX_HOLD_COMPLETE) return;

                MuxHoldSettings hold = state.getNextMuxHoldSetting();
                // A null setting means every hold has been sent, and it releases the wait in Main.
                if (hold == null)
                {
                    done.Set();
                    return;
                }
                PCMessage msg = PCMessage.MUX_HOLD_HECTO_PASCALS(hold.hold_us, hold.pressure_hPa, hold.propDelay_ms,
                    hold.electrodePair.E1, hold.electrodePair.E2);
                Console.WriteLine("Hold: " + msg);
                device.sendString(msg);
            };
            // The handler is attached before PCReady goes out, so the Arduino's ready reply starts
            // the first hold.
            arduino.sendString(PCMessage.PCReady());
            done.WaitOne();

            // The IO loop writes D:\probPressures.csv only on an idle pass, so give it one before
            // closing.
            Thread.Sleep(200);
            arduino.close();
        }
    }
}
