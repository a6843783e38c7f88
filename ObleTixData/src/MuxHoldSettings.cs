/*
 * One step produced by ExperimentState: the electrode pair to select, a hold time in microseconds,
 * a delay in milliseconds and a pressure in hPa.
 */
namespace ObleTix.Data
{
    public class MuxHoldSettings
    {
        public ElectrodePair electrodePair;
        public int hold_us;
        public int propDelay_ms;
        public int pressure_hPa;

        public MuxHoldSettings(ElectrodePair e, int h, int del, int pres) {
            electrodePair = e;
            hold_us = h;
            propDelay_ms = del;
            pressure_hPa = pres;
        }
    }
}
