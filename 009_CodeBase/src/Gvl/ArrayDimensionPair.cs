using System.Globalization;

namespace CodeBase.Gvl
{
    /// <summary>
    /// Utility class for relating the first and second indexes to indexed GVL variables.
    /// </summary>
    public class ArrayDimensionPair
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayDimensionPair"/> class.
        /// </summary>
        /// <param name="firstIndex">Lower index range.</param>
        /// <param name="secondIndex">Upper index range.</param>
        public ArrayDimensionPair(int firstIndex, int secondIndex)
        {
            // The two indexes are not checked, so the first may be larger than the second.
            FirstIndex = firstIndex;
            SecondIndex = secondIndex;
        }

        /// <summary>
        /// Gets or sets the index range first value.
        /// </summary>
        public int FirstIndex { get; set; }

        /// <summary>
        /// Gets or sets the index range second value.
        /// </summary>
        public int SecondIndex { get; set; }

        /// <summary>
        /// Returns a string that represents the current index range.
        /// </summary>
        /// <returns>A string that represents the current index range.</returns>
        public override string ToString()
        {
            // Writes the declaration range form, e.g. FirstIndex 1 and SecondIndex 8 give "1..8".
            // Invariant culture keeps a negative sign from changing with the locale.
            return string.Format(CultureInfo.InvariantCulture, @"{0}..{1}", FirstIndex, SecondIndex);
        }
    }
}
