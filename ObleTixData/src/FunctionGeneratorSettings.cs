/*
 * A comma-delimited record of waveform shape, frequency in Hz and amplitude in mV. The
 * parameterless constructor leaves every field at its default value.
 */
using ObleTix.FGU;
using FileHelpers;

namespace ObleTix.Data
{
    [DelimitedRecord(",")]
    public class FunctionGeneratorSettings
    {
        public int Frequency_Hz;
        public int Amplitude_mV;
        public Function Function;
        public FunctionGeneratorSettings() { }
        public FunctionGeneratorSettings(Function func, int freq_hz, int ampl_mV) {
            this.Function = func;
            this.Frequency_Hz = freq_hz;
            this.Amplitude_mV = ampl_mV;
        }
    }
}
