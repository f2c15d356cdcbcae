namespace CodeBase.Helper
{
    using System;

    /// <summary>
    /// ParameterInformation values are split into values and ranges.
    /// </summary>
    public class Range
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Range" /> class.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <exception cref="System.ArgumentException">The ranges in OEM should be numeric, e.g. 0-10. </exception>
        internal Range(string range)
        {
            // A string without '-' yields one part, and reading rangeArray[1] then throws
            // IndexOutOfRangeException. SplittedOemValues only passes entries containing '-'.
            // Example: "0-10" gives MinimumValue 0 and MaximumValue 10.
            string[] rangeArray = range.Split(new char[] { '-' });

            string minimumValueString = rangeArray[0];
            string maximumValueString = rangeArray[1];

            long minimumValue;

            // long.TryParse allows whitespace around the number, so "0 - 10" also parses.
            if (long.TryParse(minimumValueString, out minimumValue))
            {
                this.MinimumValue = minimumValue;
            }
            else
            {
                throw new ArgumentException("The ranges in OEM should be numeric, e.g. 0-10. ");
            }

            long maximumValue;

            if (long.TryParse(maximumValueString, out maximumValue))
            {
                this.MaximumValue = maximumValue;
            }
            else
            {
                throw new ArgumentException("The ranges in OEM should be numeric, e.g. 0-10. ");
            }
        }

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public long MinimumValue { get; private set; }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public long MaximumValue { get; private set; }
    }
}
