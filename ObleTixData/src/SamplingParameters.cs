/*
 * A comma-delimited record of frequency, pressure and per-pair time. It also has static helpers
 * that turn a frequency into a hold time or a sample interval.
 */
using FileHelpers;
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace ObleTix.Data
{
    //This data structure is read from CSV files
    [DelimitedRecord(",")]
    public class SamplingParameters
    {
        /// <summary>
        /// This limit is checked only by a DataAnnotations validator.
        /// </summary>
        [Range(100, 1000000, ErrorMessage = "Valid frequencies are between 100hz and 1Mhz")]
        public int Frequency_Hz;
        public float  Pressure_kPa;
        private int pairTime_us;
        public int PairTime_us
        {
            get { return this.pairTime_us; }
            set { pairTime_us = value; }
        
        }
        public SamplingParameters() { }
        public SamplingParameters(int freq_hz, float pressure_kPa, int pairTime_us) {
            Frequency_Hz = freq_hz;
            Pressure_kPa = pressure_kPa;
            PairTime_us = pairTime_us;
        }
        /// <summary>
        /// Integer division truncates the result. For example, 100 periods at 3000 Hz give 33333
        /// us. A frequency of zero throws DivideByZeroException.
        /// </summary>
        public static long holdTimeRequired_us(long freq_hz, int periodCount) => (periodCount * 1000000) / freq_hz;

        /// <summary>
        /// For example, 50 kHz with 20 samples per period gives 1e9 / 1e6 = 1000 ns.
        /// </summary>
        public static long sampleIntervalRequired_ns(long freq_hz, int samplesPerPeriod) => (1000000000) / (freq_hz * samplesPerPeriod);
        public static FileHelperAsyncEngine<SamplingParameters> DefaultEngine = new FileHelperAsyncEngine<SamplingParameters>();
    }
}
