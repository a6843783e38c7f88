/*
 * One comma-delimited record per measured sample, read or written with FileHelpers, which maps the
 * public fields to columns in declaration order.
 */
using FileHelpers;
using System;

namespace ObleTix.Data
{
    [DelimitedRecord(",")]
    public class BioImpedanceDataPoint
    {
        public int SetNumber;
        public uint Frequency_Hz;
        public float Pressure_kPa;
        public UInt64 HoldTime_us;
        public uint SampleInterval_ns;
        public int TriggerTimeOffset_ms;
        public int PairNumber;
        public Byte E1; public Byte E2;
        public Int16 ChanA_raw; public Int16 ChanB_raw;
        public Double ChanA_V; public Double ChanB_V;


        /// <summary>
        /// A single static engine that every caller shares.
        /// </summary>
        public static FileHelperAsyncEngine<BioImpedanceDataPoint> DefaultEngine = new FileHelperAsyncEngine<BioImpedanceDataPoint>();
    }
}
