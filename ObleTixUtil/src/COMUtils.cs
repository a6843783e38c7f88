namespace ObleTix.Util
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;

    /// <summary>
    /// Utility methods for finding/enumerating available COM/Serial ports.
    /// </summary>
    public static class COMUtils
    {
        /// <summary>
        /// Returns a list of COM ports on the system.
        /// </summary>
        public static List<COMPort> GetComPorts()
        {
            List<COMPort> comPorts = new List<COMPort>();

            RegistryKey localMachine = Registry.LocalMachine;

            // The walk goes Enum, then bus, then device, then instance. Port details sit in each
            // instance's "Device Parameters" subkey.
            RegistryKey enumKey = localMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum");

            foreach (string busName in enumKey.GetSubKeyNames())
            {
                RegistryKey busKey = enumKey.OpenSubKey(busName);

                foreach (string deviceName in busKey.GetSubKeyNames())
                {
                    // Any exception here, such as a key that can't be opened, silently drops every
                    // remaining instance under that device. Other devices are still scanned.
                    try
                    {
                        RegistryKey deviceKey = busKey.OpenSubKey(deviceName);

                        foreach (string instanceName in deviceKey.GetSubKeyNames())
                        {
                            RegistryKey instanceKey = deviceKey.OpenSubKey(instanceName);

                            RegistryKey deviceParameters = instanceKey.OpenSubKey("Device Parameters");

                            // An instance without a HardwareID is skipped like one without
                            // parameters.
                            if (deviceParameters == null || instanceKey.GetValue("HardwareID") == null)
                            {
                                continue;    
                            }

                            string portName = (string)deviceParameters.GetValue("PortName");

                            // Only the first entry of the multi-string HardwareID is kept.
                            string hardwareID =((string[])instanceKey.GetValue("HardwareID"))[0];

                            // Instances whose PortName is missing or doesn't start with "COM" are
                            // ignored.
                            if ((portName != null) && portName.StartsWith("COM"))
                            {
                                COMPort port = new COMPort();
                                port.PortName = portName;
                                port.HardwareID = hardwareID;
                                port.FriendlyName = (string)instanceKey.GetValue("FriendlyName");

                                comPorts.Add(port);
                            }
                        }
                    }
                    catch (Exception)
                    {                        
                    }
                }
            }

            return comPorts;
        }
    }
}
