using System.Collections.Generic;
using System.Data.SqlTypes;
using ObleTix.Data;

namespace BHProbeLib
{
    /// <summary>
    /// Defines the probe's electrode configuration, including the order-to-channel mapping.
    /// </summary>
    public class ProbeTipConfiguation
    {
        //electrodes are given in channels
        public List<ElectrodePair> horizontalElectrodePairOrder { get; private set; }

        /// <summary>
        /// Creates a new electrode configuration "object" for a probe.
        /// </summary>
        /// <param name="horizontalPairs">Horizontal arrangement of electrode pairs.</param>
        private ProbeTipConfiguation(List<ElectrodePair> horizontalPairs)
        {
            // The list is stored as given, not copied, so changes made through the property alter
            // this configuration.
            this.horizontalElectrodePairOrder = horizontalPairs;
        }

        /// <summary>
        /// Every call builds a new list, so callers never share one layout instance.
        /// </summary>
        public static ProbeTipConfiguation linearConfiguration()
        {
            //Eight electrodes in a linear order
            List<ElectrodePair> pairs = new List<ElectrodePair>(8);
            // Each position pairs a channel with itself, and positions 0-7 map to channels 8-15 in
            // rising order.
            pairs.Add(new ElectrodePair(8, 8));
            pairs.Add(new ElectrodePair(9, 9));
            pairs.Add(new ElectrodePair(10, 10));
            pairs.Add(new ElectrodePair(11, 11));
            pairs.Add(new ElectrodePair(12, 12));
            pairs.Add(new ElectrodePair(13, 13));
            pairs.Add(new ElectrodePair(14, 14));
            pairs.Add(new ElectrodePair(15, 15));

            return new ProbeTipConfiguation(pairs);
        }

        public static ProbeTipConfiguation helicalConfiguration()
        {
            //A weird order - trust that it is accurate.
            List<ElectrodePair> pairs = new List<ElectrodePair>(8);
            // Positions 0-3 and 4-7 mirror each other: position i is position 7-i with the two
            // channels swapped, e.g. (9,14) at 0 and (14,9) at 7.
            pairs.Add(new ElectrodePair(9, 14));
            pairs.Add(new ElectrodePair(8, 15));
            pairs.Add(new ElectrodePair(11, 12));
            pairs.Add(new ElectrodePair(10, 13));
            pairs.Add(new ElectrodePair(13, 10));
            pairs.Add(new ElectrodePair(12, 11));
            pairs.Add(new ElectrodePair(15, 8));
            pairs.Add(new ElectrodePair(14, 9));

            return new ProbeTipConfiguation(pairs);
        }
    }
}
