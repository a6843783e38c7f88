using System.Collections.Generic;
using System.Threading;
using ObleTix.Device;
using Xunit;

namespace ObleTix.Tests
{
    /// <summary>
    /// Runs on the PicoScope driver's stand-in.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public void OscilloscopeTurnsReadyOnItsWorker()
        {
            PicoscopeDeviceManager manager = PicoscopeDeviceManager.GetDeviceManager();
            var changed = new List<string>();
            manager.PropertyChanged += (sender, e) => { lock (changed) changed.Add(e.PropertyName); };
            // The constructor's worker may be done before the handler is added; a second
            // deviceInit opens the unit again on a new worker.
            manager.deviceInit();
            Assert.True(SpinWait.SpinUntil(() => PicoscopeDeviceManager.scopeready, 5000));
            Assert.True(SpinWait.SpinUntil(() => { lock (changed) return changed.Contains("OscilloscopeStatus"); }, 5000));
            Assert.Equal(DeviceStatus.READY, manager.OscilloscopeStatus);
        }
    }
}
