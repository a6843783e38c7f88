namespace ObleTix.Util
{
    /// <summary>
    /// One COM port as the registry lists it; COMUtils.GetComPorts fills it.
    /// </summary>
    public class COMPort
    {
        public string PortName { get; set; }
        public string FriendlyName { get; set; }
        public string HardwareID { get; set; }
    }
}
