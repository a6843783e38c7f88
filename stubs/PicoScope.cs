// STAND-IN: not the PicoScope driver. The oscilloscope is a device that can't be attached here;
// this plain replacement answers as one attached unit so that PicoscopeDeviceManager can run.
using System.Text;

namespace ObleTix.Device
{
    public static class PicoScope
    {
        public enum PicoStatus
        {
            PICO_OK
        }

        // Driver version, USB version, hardware version, variant, serial, calibration date, kernel.
        static readonly string[] unitInfo = { "2.1.0.0", "2.0", "1", "2204A", "STANDIN-0001", "01Jan26", "1.0" };

        public static PicoStatus OpenUnit(out short handle)
        {
            handle = 1;
            return PicoStatus.PICO_OK;
        }

        public static PicoStatus GetUnitInfo(short handle, StringBuilder info, short infoLength, out short requiredSize, int index)
        {
            requiredSize = (short)(unitInfo[index].Length + 1);
            info.Clear().Append(unitInfo[index]);
            return PicoStatus.PICO_OK;
        }

        public static PicoStatus FlashLed(short handle, short start)
        {
            return PicoStatus.PICO_OK;
        }
    }
}
