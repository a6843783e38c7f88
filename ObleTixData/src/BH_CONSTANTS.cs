/*
 * Lower and upper limits for pressure, frequency, sample time, preconditioning hold time and
 * preconditioning cycle count, kept as compile-time constants.
 */
namespace ObleTix.Data {
    public static class BH_CONSTANTS {

        public const int MIN_PRESSURE = 5;
        public const int MAX_PRESSURE = 45;
        public const int MIN_FREQ = 100;
        public const int MAX_FREQ = 1000000;
        public const int MIN_SAMPLE_TIME = 10;
        /// <summary>
        /// This upper bound equals int.MaxValue.
        /// </summary>
        public const int MAX_SAMPLE_TIME = 2147483647;
        public const int MIN_PRECON_HOLD_TIME = 0;
        public const int MAX_PRECON_HOLD_TIME = 6000;
        public const int MIN_PRECON_CYCLE_COUNT = 0;
        public const int MAX_PRECON_CYCLE_COUNT = 6;

    }
}
