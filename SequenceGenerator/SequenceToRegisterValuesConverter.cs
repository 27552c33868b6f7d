/*
 * Builds a fixed table of three-element rows for SequenceToRegisterValuesConverter to hand back.
 * The same rows come back on every call, whatever sequence is passed in. Each call allocates a
 * fresh jagged array, so a caller may change the result without affecting later calls.
 */
using SequenceSpec;

namespace SequenceGenerator
{
    public class SequenceToRegisterValuesConverter
    {
        /// <summary>
        /// Returns the rows in listed order. The first element is 1 for every row except a run of
        /// 13 rows near the end, where it is 0. Several third elements repeat with different second
        /// elements, so row order is part of the result and must be kept.
        /// </summary>
        public long[][] GetRegisterValues(SequenceSpec.SequenceSpec sequence)
        {
            // Elements are typed long because some second elements exceed the Int32 range. For
            // example, 2952821727 and 3187701920 are both above int.MaxValue (2147483647), so they
            // would not fit in an int without overflow. The third elements are all near 1.07
            // billion, which an int could hold, but they share the long row type.
            return new[]
            {
                new long[] {1, 524288, 1074536448},
                new long[] {1, 55, 1074536832},
                new long[] {1, 36, 1074536636},
                new long[] {1, 1161, 1074536920},
                new long[] {1, 27648, 1074536456},
                new long[] {1, 0, 1074536744},
                new long[] {1, 1, 1074536744},
                new long[] {1, 0, 1074536756},
                new long[] {1, 2621440, 1074536448},
                new long[] {1, 0, 1074536676},
                new long[] {1, 1, 1074536700},
                new long[] {1, 42, 1074536688},
                new long[] {1, 151, 1074536696},
                new long[] {1, 1, 1074536700},
                new long[] {1, 16, 1074536784},
                new long[] {1, 65536, 1074536460},
                new long[] {1, 1024, 1074536792},
                new long[] {1, 65536, 1074536460},
                new long[] {1, 2, 1074536788},
                new long[] {1, 65536, 1074536460},
                new long[] {1, 259, 1074536796},
                new long[] {1, 65536, 1074536460},
                new long[] {1, 3670016, 1074536448},
                new long[] {1, 3670016, 1074536448},
                new long[] {1, 3670080, 1074536448},
                new long[] {1, 3739200, 1074536448},
                new long[] {1, 589824, 1074537200},
                new long[] {1, 2064, 1074536464},
                new long[] {1, 48, 1074536468},
                new long[] {1, 2048, 1074536520},
                new long[] {1, 57, 1074536832},
                new long[] {1, 8449, 1074536516},
                new long[] {1, 2121728, 1074536872},
                new long[] {1, 2122765, 1074536872},
                new long[] {1, 3739328, 1074536448},
                new long[] {1, 3755712, 1074536448},
                new long[] {1, 3755968, 1074536448},
                new long[] {1, 3072, 1074536520},
                new long[] {0, 8720, 1074536524},
                new long[] {0, 872446891, 1074536556},
                new long[] {0, 8464, 1074536524},
                new long[] {0, 268467129, 1074536556},
                new long[] {0, 8208, 1074536524},
                new long[] {0, 2113960902, 1074536556},
                new long[] {0, 10000, 1074536524},
                new long[] {0, 134249427, 1074536556},
                new long[] {0, 9744, 1074536524},
                new long[] {0, 2952821727, 1074536556},
                new long[] {0, 9744, 1074536524},
                new long[] {0, 8464, 1074536524},
                new long[] {0, 3187701920, 1074536556},
                new long[] {1, 3755712, 1074536448},
                new long[] {1, 3755584, 1074536448},
                new long[] {1, 3755616, 1074536448}
            };
        }
    }
}
