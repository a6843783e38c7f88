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
            RegistryKey serialComm = localMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum");

            foreach (string subKeyName in serialComm.GetSubKeyNames())
            {
                RegistryKey sub1 = serialComm.OpenSubKey(subKeyName);

                foreach (string subKeyName1 in sub1.GetSubKeyNames())
                {
                    // Any exception here, such as a key that can't be opened, silently drops every
                    // remaining instance under that device. Other devices are still scanned.
                    try
                    {
                        RegistryKey sub2 = sub1.OpenSubKey(subKeyName1);

                        foreach (string subKeyName2 in sub2.GetSubKeyNames())
                        {
                            RegistryKey sub3 = sub2.OpenSubKey(subKeyName2);

                            RegistryKey sub4 = sub3.OpenSubKey("Device Parameters");

                            // An instance without a HardwareID is skipped like one without
                            // parameters.
                            if (sub4 == null || sub3.GetValue("HardwareID") == null)
                            {
                                continue;    
                            }

                            string portName = (string)sub4.GetValue("PortName");

                            // Only the first entry of the multi-string HardwareID is kept.
                            string hardwareID =((string[])sub3.GetValue("HardwareID"))[0];

                            // Instances whose PortName is missing or doesn't start with "COM" are
                            // ignored.
                            if ((portName != null) && portName.StartsWith("COM"))
                            {
                                COMPort port = new COMPort();
                                port.PortName = portName;
                                port.HardwareID = hardwareID;
                                port.FriendlyName = (string)sub3.GetValue("FriendlyName");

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
