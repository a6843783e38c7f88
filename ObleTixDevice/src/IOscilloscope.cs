/*
 * Declares the two connection states, the listener delegates that report a device's old and new
 * state for the oscilloscope, its function generator and the driver, and the interface through
 * which a scope raises those events, reports its oscilloscope state and opens the unit.
 */
namespace ObleTix.Device
{
    public enum DeviceStatus
    {
        NOT_CONNECTED,
        READY
    }

    public delegate void OscilloscopeStatusListener(IOscilloscope device, DeviceStatus oldStatus, DeviceStatus newStatus);
    public delegate void FunctionGeneratorStatusListener(IOscilloscope device, DeviceStatus oldStatus, DeviceStatus newStatus);
    public delegate void PicoScopeDriverStatusListener(IOscilloscope device, PicoScope.PicoStatus oldStatus, PicoScope.PicoStatus newStatus);

    /// <summary>
    /// Contract for the oscilloscope with its function generator. deviceInit opens the unit.
    /// </summary>
    public interface IOscilloscope
    {
        event OscilloscopeStatusListener OnOscilloscopeStatusChange;
        event FunctionGeneratorStatusListener OnFunctionGeneratorStatusChange;
        event PicoScopeDriverStatusListener OnPicoScopeDriverStatusChange;
        DeviceStatus OscilloscopeStatus { get; }
        void deviceInit();
    }
}
