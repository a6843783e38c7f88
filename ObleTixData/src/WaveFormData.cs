/*
 * Raw 16-bit samples for two channels, with their range in mV.
 */
using System;

namespace ObleTix.Data
{
    public class WaveFormData
    {
        public uint Range_mV;
        public Int16[] ChanA;
        public Int16[] ChanB;
        public WaveFormData() { }
    }
}
