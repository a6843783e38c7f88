/*
 * A cursor that walks every combination in an ExperimentRecipe. Electrodes change fastest, then
 * frequencies, then pressures. Each call to getNextMuxHoldSetting returns one step and moves the
 * cursor forward. After the last pressure it returns null, and the indices are never reset.
 */
using System;
using System.Linq;

namespace ObleTix.Data
{
    public class ExperimentState
    {
       public ExperimentRecipe recipe;
       public int currentPressureIdx;
       public int currentElectrodeIdx;
       public int currentFrequencyIdx;


        public ExperimentState(ExperimentRecipe rec) {
            recipe = rec;
            currentPressureIdx = 0;
            currentElectrodeIdx = 0;
            currentFrequencyIdx = 0;
        }
        public MuxHoldSettings getNextMuxHoldSetting() {
            // A missing or empty list ends the sequence. The index check makes every call after
            // the last pressure return null.
            if (recipe == null ||
                !recipe.hasElectrodePairs() ||
                recipe.PressuresHpaList == null ||
                recipe.FrequencyHzList == null ||
                recipe.FrequencyHzList.Count == 0 ||
                currentPressureIdx >= recipe.PressuresHpaList.Count)
                return null;
            // A 50 ms delay is added only when both inner indices are zero, which is the first
            // step at each pressure.
            int propDelayInSettings = (currentFrequencyIdx == 0 && currentElectrodeIdx == 0) ? 50 : 0;

            // Hold time covers 100 periods, e.g. 2000 us at 50 kHz.
            MuxHoldSettings nextMux = new MuxHoldSettings(recipe.ElectrodePairsList[currentElectrodeIdx],
             (int)SamplingParameters.holdTimeRequired_us(recipe.FrequencyHzList[currentFrequencyIdx], 100),
                    propDelayInSettings, recipe.PressuresHpaList[currentPressureIdx]);

            //increment indicies
            currentElectrodeIdx++;
            // Rollover example: with 2 pairs and 3 frequencies, every 2 calls move to the next
            // frequency, and every 6 calls move to the next pressure.
            if(currentElectrodeIdx >= recipe.ElectrodePairsList.Count) {
                currentElectrodeIdx = 0;
                currentFrequencyIdx++;
            }
            if(currentFrequencyIdx >= recipe.FrequencyHzList.Count)
            {
                currentFrequencyIdx = 0;
                currentPressureIdx++;
            }
            return nextMux;
        }
    }
}
