namespace CodeBase.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    /// <summary>
    /// ParameterInformation values are split into values and ranges.
    /// </summary>
    internal class SplittedOemValues
    {
        private List<string> _values;
        private List<Range> _ranges;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplittedOemValues" /> class.
        /// </summary>
        /// <param name="oemValue">The oem value.</param>
        public SplittedOemValues(string oemValue)
        {
            _values = new List<string>();
            _ranges = new List<Range>();

            // Null or empty input leaves both lists empty, and IsReadOnly is then false.
            if (string.IsNullOrEmpty(oemValue) == false)
            {
                foreach (var splittedValue in oemValue.Split(new char[] { ';' }).ToArray())
                {
                    // Any entry containing '-' is taken as a "min-max" range, and Range throws
                    // ArgumentException when a side is not numeric. Example: "1;2;5-10" gives
                    // values 1 and 2 and one range from 5 to 10.
                    if (splittedValue.Contains('-'))
                    {
                        _ranges.Add(new Range(splittedValue));
                    }
                    else
                    {
                        _values.Add(splittedValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public string[] Values
        {
            // A new array is returned on each call, so callers cannot change the stored list.
            get { return _values.ToArray(); }
        }

        /// <summary>
        /// Gets the ranges.
        /// </summary>
        /// <value>
        /// The ranges.
        /// </value>
        public Range[] Ranges
        {
            get { return _ranges.ToArray(); }
        }

        /// <summary>
        /// Gets a value indicating whether the values are read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            // Exactly one fixed value and no range leaves nothing to choose. Example: "5" is read
            // only; "5;6" or "0-10" is not.
            get { return Values.Length == 1 && Ranges.Length == 0; }
        }
    }
}
