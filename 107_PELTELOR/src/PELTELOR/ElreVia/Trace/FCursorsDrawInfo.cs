using PELTELOR.ElreVia.Utilities;





namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// This holds the display text for a pair of cursors and for the difference between them.
    /// </summary>
    class FCursorsDrawInfo
    {
        /// <summary>Initializes a new instance of the <see cref="FCursorsDrawInfo"/> class.</summary>
        /// <param name="cursors">The cursors<see cref="Pair{FCursorDrawInfo, FCursorDrawInfo}?"/>.</param>
        /// <param name="stDiff">The stDiff<see cref="string"/>.</param>
        public FCursorsDrawInfo(Pair<FCursorDrawInfo, FCursorDrawInfo>? cursors, string stDiff)
        {
            if (cursors != null)
            {
                // A missing first cursor is replaced by the second, so with a single cursor both
                // properties can refer to the same info. With no pair both stay null.
                FirstCursor = cursors.Value.first ?? cursors.Value.second;
                SecondCursor = cursors.Value.second;
            }
            DiffString = stDiff;
        }




        public FCursorDrawInfo FirstCursor { get; private set; }
        public FCursorDrawInfo SecondCursor { get; private set; }
        public string DiffString { get; private set; }
    }

    /// <summary>
    /// This holds the value text of one cursor and whether that cursor is selected, fixed at
    /// construction.
    /// </summary>
    class FCursorDrawInfo
    {
        /// <summary>Initializes a new instance of the <see cref="FCursorDrawInfo"/> class.</summary>
        /// <param name="stValue">The stValue<see cref="string"/>.</param>
        /// <param name="bSelected">The bSelected<see cref="bool"/>.</param>
        public FCursorDrawInfo(string stValue, bool bSelected)
        {
            Value = stValue;
            Selected = bSelected;
        }

        public string Value { get; private set; }
        public bool Selected { get; private set; }
    }
}
