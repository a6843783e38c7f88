/*
 * Plain settings for conditioning: pressure, on and off times, and a cycle count.
 */
namespace ObleTix.Data
{
    public class ConditioningConfig
    {
        public float Pressure_kPa;
        public int TimeOn_ms;
        public int TimeOff_ms;
        public int CycleCount;
        public ConditioningConfig() { }
    }
}
