using System.Collections.Generic;

namespace ObleTix.Data
{
    public class ExperimentRecipe
    {
        public ConditioningConfig preConditioningConfiguration;
        public List<SamplingParameters> SamplingParametersList;
        public List<ElectrodePair> ElectrodePairsList;
        public List<int> PressuresHpaList;
        public List<int> PressureControlHpaList;
        public List<int> FrequencyHzList;

        public bool hasElectrodePairs() { return ElectrodePairsList != null && ElectrodePairsList.Count > 0; }
        public bool canRunBioimpedance() {
            return SamplingParametersList != null && SamplingParametersList.Count > 0 &&
                ElectrodePairsList != null && ElectrodePairsList.Count > 0;
        }
        public bool canRunPreconditioning()
        {
            // Pressure 5 to 45 kPa, off time 0 to 6000 ms, on time above 0 up to 6000 ms, and 0 to
            // 6 cycles, matching the BH_CONSTANTS limits.
            return preConditioningConfiguration != null &&
                preConditioningConfiguration.Pressure_kPa >= 5 && preConditioningConfiguration.Pressure_kPa <= 45 &&
                preConditioningConfiguration.TimeOff_ms >= 0 && preConditioningConfiguration.TimeOff_ms <= 6000 &&
                preConditioningConfiguration.TimeOn_ms > 0 && preConditioningConfiguration.TimeOn_ms <= 6000 &&
                preConditioningConfiguration.CycleCount >= 0 && preConditioningConfiguration.CycleCount <= 6;
        }
        /// <summary>
        /// Both bioimpedance lists must be non-empty and preconditioning valid.
        /// </summary>
        public bool canRunFull() { return canRunBioimpedance() && canRunPreconditioning() ; }
    }
}
