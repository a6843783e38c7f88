/*
 * Opens a PicoScope unit on a background thread and publishes the result through two status
 * properties that raise PropertyChanged. The constructor marks the scope NOT_CONNECTED and calls
 * deviceInit, which re-runs itself on a new thread. On that thread it opens the unit, prints each
 * unit-info string to the console, sets the shared scopeready flag and asks the device to flash
 * its LED.
 */
using System;
using System.Text;
using System.Threading;
namespace ObleTix.Device
{
    public class PicoscopeDeviceManager : IOscilloscope, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void InvokePropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The handler is copied to a local so that a subscriber removed between the null check
            // and the call cannot leave a null delegate to invoke.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, e);
        }
        public void InvokePropertyChanged(string property)
        {
            InvokePropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(property));
        }
        public event OscilloscopeStatusListener OnOscilloscopeStatusChange;
        public event FunctionGeneratorStatusListener OnFunctionGeneratorStatusChange;
        public event PicoScopeDriverStatusListener OnPicoScopeDriverStatusChange;
        DeviceStatus _deviceStatus;
        public DeviceStatus OscilloscopeStatus
        {
            get { return _deviceStatus; }
            private set
            {
                _deviceStatus = value;
                InvokePropertyChanged("OscilloscopeStatus");
            }
        }

        PicoScope.PicoStatus _picoDriverStatus;
        PicoScope.PicoStatus PicoDriverStatus 
        { 
            get
            {
                return _picoDriverStatus;
            }
            set
            {
                _picoDriverStatus = value;
                InvokePropertyChanged("PicoDriverStatus");
            }
        }

        /// <summary>
        /// Static, so it is shared by every manager instance and becomes true once any of them has
        /// read its unit info.
        /// </summary>
        public static bool scopeready=false;
        Thread _deviceManagerThread;
        short _picoScopeDriverHandle;

        /// <summary>
        /// Each call builds a new manager, and each one starts its own initialization thread.
        /// </summary>
        public static PicoscopeDeviceManager GetDeviceManager ()
        {
            return new PicoscopeDeviceManager();
        }

        PicoscopeDeviceManager ()
        {
            OscilloscopeStatus = DeviceStatus.NOT_CONNECTED;
            _picoScopeDriverHandle = 0;
            this.deviceInit();
        }

        /// <summary>
        ///  Oscilloscope initialization
        /// </summary>
        public void deviceInit()
        {
            // On the first call the field is still null, so the caller's thread always takes this
            // branch; the new thread then finds itself in the field and falls through to the
            // driver work.
            if(Thread.CurrentThread != _deviceManagerThread)
            {
                // additional thread to lower button response lag
                _deviceManagerThread = new Thread(deviceInit);
                _deviceManagerThread.IsBackground = true;
                _deviceManagerThread.Start();
                return;
            }
            PicoScope.PicoStatus result;
            // Readout the device identifiers - Serial, Var

            result = PicoScope.OpenUnit(out _picoScopeDriverHandle);

            // Success is judged only by a positive handle; otherwise both statuses keep their
            // earlier values, which after construction is NOT_CONNECTED.
            if (_picoScopeDriverHandle > 0)
            {
                PicoDriverStatus = PicoScope.PicoStatus.PICO_OK;
                OscilloscopeStatus = DeviceStatus.READY;


                short variantNumber;
                string[] IdStrings = { "Driver Version    ", "USB Version       ", "Hardware Version  ", "Variant Info      ", "Serial            ", "Cal Date          ", "Kernel Ver        " };      
                StringBuilder description = new StringBuilder (80);
                short stringLength;
                for (int i = 0; i < IdStrings.Length; i++)
                {
                    // The loop index is passed as the info selector, so the order of IdStrings has
                    // to match the driver's info numbering.
                    PicoScope.GetUnitInfo(this._picoScopeDriverHandle, description, 80, out stringLength, i);
                    if (i == 3) // = Variant Info 
                    {
                        // Only the first four characters are kept; for example, "1234A" becomes
                        // "1234", which parses to 1234, and a non-numeric prefix makes
                        // Convert.ToInt16 throw.
                        description.Length = 4;                   
                        variantNumber = Convert.ToInt16(description.ToString());                    
                    
                    }
                    
                    Console.WriteLine("{0}: {1}", IdStrings[i], description);
                }
                scopeready = true;



                // - try to blink LED on device (just for fun)

                Thread.Sleep (100);
                result = PicoScope.FlashLed (_picoScopeDriverHandle, -15);
            }

            if (Thread.CurrentThread.IsBackground) Thread.CurrentThread.Join();
        }
    }
}
