/*
 * Holds one experiment run's settings as public fields, plus checks for which phases those
 * settings allow. ExperimentState steps through the electrode pair, frequency and pressure lists
 * to build mux hold settings. The checks here cover sampling parameters, electrode pairs and the
 * preconditioning bounds.
 */
using System.Collections.Generic;

namespace ObleTix.Data
{
    public class ExperimentRecipe
    {
        /// <summary>
        /// When null, both the preconditioning check and the full-run check report false.
        /// </summary>
        public ConditioningConfig preConditioningConfiguration;
        public List<SamplingParameters> SamplingParametersList;
        public List<ElectrodePair> ElectrodePairsList;
        public List<int> PressuresHpaList;
        public List<int> PressureControlHpaList;
        public List<int> FrequencyHzList;

        /// <summary>
        /// ExperimentState calls this before indexing the pair list, so a null or empty list makes
        /// it return null.
        /// </summary>
        public bool hasElectrodePairs() { return ElectrodePairsList != null && ElectrodePairsList.Count > 0; }
        /// <summary>
        /// Frequency and pressure lists are not checked here; ExperimentState itself returns null
        /// when either is null or empty.
        /// </summary>
        public bool canRunBioimpedance() {
            return SamplingParametersList != null && SamplingParametersList.Count > 0 &&
                ElectrodePairsList != null && ElectrodePairsList.Count > 0;
        }
        public bool canRunPreconditioning()
        {
            // Pressure 5 to 45 kPa, off time 0 to 6000 ms, on time above 0 up to 6000 ms, and 0 to
            // 6 cycles, matching the BH_CONSTANTS limits.
            return preConditioningConfiguration != null &&
                preConditioningConfiguration.Pressure_kPa >= BH_CONSTANTS.MIN_PRESSURE && preConditioningConfiguration.Pressure_kPa <= BH_CONSTANTS.MAX_PRESSURE &&
                preConditioningConfiguration.TimeOff_ms >= BH_CONSTANTS.MIN_PRECON_HOLD_TIME && preConditioningConfiguration.TimeOff_ms <= BH_CONSTANTS.MAX_PRECON_HOLD_TIME &&
                preConditioningConfiguration.TimeOn_ms > BH_CONSTANTS.MIN_PRECON_HOLD_TIME && preConditioningConfiguration.TimeOn_ms <= BH_CONSTANTS.MAX_PRECON_HOLD_TIME &&
                preConditioningConfiguration.CycleCount >= BH_CONSTANTS.MIN_PRECON_CYCLE_COUNT && preConditioningConfiguration.CycleCount <= BH_CONSTANTS.MAX_PRECON_CYCLE_COUNT;
        }
        /// <summary>
        /// Both bioimpedance lists must be non-empty and preconditioning valid.
        /// </summary>
        public bool canRunFull() { return canRunBioimpedance() && canRunPreconditioning() ; }
    }
}
