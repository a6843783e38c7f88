/*
 * Checks the recipe's readiness tests and preconditioning bounds, the order in which
 * ExperimentState yields mux holds, the timing formulae with their integer results, FileHelpers
 * write and read round trips of the record types, and the two probe tip electrode layouts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BHProbeLib;
using FileHelpers;
using ObleTix.Data;
using ObleTix.FGU;
using ObleTix.Util;
using Xunit;

namespace ObleTix.Tests
{
    public class DataTests
    {
        static ConditioningConfig Precon(float pressure, int on, int off, int cycles)
        {
            return new ConditioningConfig { Pressure_kPa = pressure, TimeOn_ms = on, TimeOff_ms = off, CycleCount = cycles };
        }

        [Fact]
        public void RecipeChecksNeedBothListsAndPreconditioningInItsBounds()
        {
            ExperimentRecipe recipe = new ExperimentRecipe();
            // A new recipe has no lists, and both checks give false rather than throwing.
            Assert.False(recipe.hasElectrodePairs());
            Assert.False(recipe.canRunBioimpedance());
            recipe.ElectrodePairsList = new List<ElectrodePair>();
            recipe.SamplingParametersList = new List<SamplingParameters> { new SamplingParameters(1000, 2.5f, 500) };
            // An empty electrode list is still rejected, so at least one pair is needed.
            Assert.False(recipe.hasElectrodePairs());
            Assert.False(recipe.canRunBioimpedance());
            recipe.ElectrodePairsList.Add(new ElectrodePair(9, 14));
            Assert.True(recipe.hasElectrodePairs());
            Assert.True(recipe.canRunBioimpedance());

            Assert.False(recipe.canRunPreconditioning());
            Assert.False(recipe.canRunFull());
            // Together with the bad cases below, this pins the accepted ranges: pressure 5 to 45
            // kPa, time on 1 to 6000 ms, time off 0 to 6000 ms, cycles 0 to 6. This call and the
            // one below sit on the bounds.
            recipe.preConditioningConfiguration = Precon(5, 6000, 0, 0);
            Assert.True(recipe.canRunPreconditioning());
            // canRunFull needs both preconditioning and bioimpedance, so clearing the sampling
            // list below makes it false again.
            Assert.True(recipe.canRunFull());
            Assert.True(new ExperimentRecipe { preConditioningConfiguration = Precon(45, 1, 6000, 6) }.canRunPreconditioning());
            foreach (ConditioningConfig bad in new[] {
                Precon(4.9f, 100, 100, 1), Precon(45.1f, 100, 100, 1), Precon(10, 0, 100, 1), Precon(10, 6001, 100, 1),
                Precon(10, 100, -1, 1), Precon(10, 100, 6001, 1), Precon(10, 100, 100, -1), Precon(10, 100, 100, 7) })
            {
                Assert.False(new ExperimentRecipe { preConditioningConfiguration = bad }.canRunPreconditioning());
            }
            recipe.SamplingParametersList.Clear();
            Assert.False(recipe.canRunFull());
        }

        [Fact]
        public void ExperimentStateStepsElectrodeThenFrequencyThenPressure()
        {
            ExperimentRecipe recipe = new ExperimentRecipe
            {
                ElectrodePairsList = new List<ElectrodePair> { new ElectrodePair(9, 14), new ElectrodePair(8, 15) },
                FrequencyHzList = new List<int> { 1000, 50000 },
                PressuresHpaList = new List<int> { 100, 200 }
            };
            ExperimentState state = new ExperimentState(recipe);
            var steps = new List<MuxHoldSettings>();
            for (MuxHoldSettings next = state.getNextMuxHoldSetting(); next != null; next = state.getNextMuxHoldSetting())
                steps.Add(next);

            // 2 pairs × 2 frequencies × 2 pressures = 8 holds. The electrode pair changes fastest,
            // then frequency, then pressure: step 5 is pair 1, frequency 1000, pressure 200.
            Assert.Equal(8, steps.Count);
            for (int i = 0; i < 8; i++)
            {
                Assert.Same(recipe.ElectrodePairsList[i % 2], steps[i].electrodePair);
                // The hold times equal 100 periods: 100 / 1000 Hz = 100000 µs, and 100 / 50000 Hz
                // = 2000 µs.
                Assert.Equal(i / 2 % 2 == 0 ? 100000 : 2000, steps[i].hold_us);
                Assert.Equal(recipe.PressuresHpaList[i / 4], steps[i].pressure_hPa);
                // The 50 ms delay comes only on the first hold at each pressure, steps 0 and 4,
                // which lets the new pressure settle. Every other step has none.
                Assert.Equal(i % 4 == 0 ? 50 : 0, steps[i].propDelay_ms);
            }
            Assert.Null(state.getNextMuxHoldSetting());
            // A state built from a null recipe yields no holds instead of throwing.
            Assert.Null(new ExperimentState(null).getNextMuxHoldSetting());
        }

        [Fact]
        public void TimingFormulae()
        {
            // 1000 Hz with 100 gives 100 / 1000 s = 100000 µs, and 1e9 / (1000 × 100) = 10000 ns.
            Assert.Equal(100000, SamplingParameters.holdTimeRequired_us(1000, 100));
            Assert.Equal(10000, SamplingParameters.sampleIntervalRequired_ns(1000, 100));
            Formulae formulae = new Formulae();
            Assert.Equal(10000, formulae.getSampleTimeInMicroSecs(1000, 10));
            Assert.Equal(2000000, formulae.getSampleTimeInMicroSecs(5, 10));
            // 1000 × 1e6 / 1500 = 666666.67, and the result is 666666, so the division truncates.
            Assert.Equal(666666, formulae.getSampleTimeInMicroSecs(1500, 1000));
            // A zero frequency throws DivideByZeroException instead of giving infinity, which
            // shows integer division.
            Assert.Throws<DivideByZeroException>(() => formulae.getSampleTimeInMicroSecs(0, 10));
            Assert.Throws<DivideByZeroException>(() => SamplingParameters.sampleIntervalRequired_ns(1000, 0));
        }

        [Fact]
        public void DefaultEnginesWriteAndReadTheSameRecords()
        {
            // One temp file serves both engines and is deleted in finally even when an assertion
            // fails.
            string path = Path.GetTempFileName();
            try
            {
                var sampling = SamplingParameters.DefaultEngine;
                // Disposing the write scope closes the file, so the read below sees both records.
                using (sampling.BeginWriteFile(path))
                {
                    sampling.WriteNext(new SamplingParameters(1000, 2.5f, 500));
                    sampling.WriteNext(new SamplingParameters(50000, 4.5f, 300));
                }
                using (sampling.BeginReadFile(path))
                {
                    var rows = sampling.ToList();
                    Assert.Equal(new[] { 1000, 50000 }, rows.Select(r => r.Frequency_Hz));
                    Assert.Equal(new[] { 2.5f, 4.5f }, rows.Select(r => r.Pressure_kPa));
                    Assert.Equal(new[] { 500, 300 }, rows.Select(r => r.PairTime_us));
                }

                var points = BioImpedanceDataPoint.DefaultEngine;
                var point = new BioImpedanceDataPoint
                {
                    SetNumber = 1, Frequency_Hz = 1000, Pressure_kPa = 2.5f, HoldTime_us = 100000, SampleInterval_ns = 10000,
                    TriggerTimeOffset_ms = -3, PairNumber = 7, E1 = 14, E2 = 9, ChanA_raw = -120, ChanB_raw = 340,
                    ChanA_V = -0.125, ChanB_V = 0.5
                };
                // Writing again replaces the sampling rows, so the file then holds this single
                // point.
                using (points.BeginWriteFile(path)) points.WriteNext(point);
                using (points.BeginReadFile(path))
                {
                    BioImpedanceDataPoint read = points.Single();
                    // Reflection compares every instance field, so a field added to the record is
                    // checked without changing the test. Negative values and fractional voltages
                    // must survive the text round trip.
                    foreach (var field in typeof(BioImpedanceDataPoint).GetFields().Where(f => !f.IsStatic))
                        Assert.Equal(field.GetValue(point), field.GetValue(read));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void GeneratorAndElectrodeRecordsKeepTheirFields()
        {
            var generator = new FileHelperEngine<FunctionGeneratorSettings>();
            // WriteString and ReadString round-trip the record in memory, including the Function
            // enum field.
            string line = generator.WriteString(new[] { new FunctionGeneratorSettings(Function.Square, 1000, 250) });
            FunctionGeneratorSettings settings = generator.ReadString(line).Single();
            Assert.Equal(Function.Square, settings.Function);
            Assert.Equal(1000, settings.Frequency_Hz);
            Assert.Equal(250, settings.Amplitude_mV);

            var electrodes = new FileHelperEngine<ElectrodePair>();
            ElectrodePair pair = electrodes.ReadString(electrodes.WriteString(new[] { new ElectrodePair(9, 14) })).Single();
            Assert.Equal(9, pair.E1);
            Assert.Equal(14, pair.E2);
        }

        [Fact]
        public void ProbeTipLayouts()
        {
            List<ElectrodePair> linear = ProbeTipConfiguation.linearConfiguration().horizontalElectrodePairOrder;
            // In the linear layout, each pair uses the same electrode for E1 and E2, running 8 to
            // 15 in order.
            Assert.Equal(Enumerable.Range(8, 8), linear.Select(p => p.E1));
            Assert.Equal(Enumerable.Range(8, 8), linear.Select(p => p.E2));

            List<ElectrodePair> helical = ProbeTipConfiguation.helicalConfiguration().horizontalElectrodePairOrder;
            // The helical layout uses each of electrodes 8 to 15 once as E1 and starts with (9,
            // 14). Pair i is pair 7 − i reversed.
            Assert.Equal(Enumerable.Range(8, 8), helical.Select(p => p.E1).OrderBy(e => e));
            Assert.Equal(9, helical[0].E1);
            Assert.Equal(14, helical[0].E2);
            for (int i = 0; i < 8; i++)
            {
                Assert.Equal(helical[7 - i].E2, helical[i].E1);
                Assert.Equal(helical[7 - i].E1, helical[i].E2);
            }
            // Each call builds a new list, so a caller that changes its copy, such as a recipe,
            // leaves later layouts unchanged.
            Assert.NotSame(helical, ProbeTipConfiguation.helicalConfiguration().horizontalElectrodePairOrder);
            Assert.NotSame(linear, ProbeTipConfiguation.linearConfiguration().horizontalElectrodePairOrder);
        }
    }
}
