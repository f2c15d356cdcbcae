/*
 * Holds creators for three trend control elements: a date range selector, a time selector and a
 * legend displayer, each given its type name by the caller. Every property setter keeps the value
 * for its getter and also forwards it to SetMember under the property's name, so a getter reports
 * what was last sent. SetFont sends the font and color without keeping them. The INTERFACE
 * constants name the interface each element type implements.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Trend
{
    /// <summary>
    /// Creates an element that implements IDateRangeSelector: the range of a trend element it is
    /// attached to, in a resolution and a font.
    /// </summary>
    internal class DateRangeSelectorCreator : ElementCreator, IDateRangeSelectorCreator
    {
        internal const string INTERFACE = "IDateRangeSelector";

        private string _stAttachedElementInstanceName;
        /// <summary>
        /// Resolution and Orientation are typed as object and passed to SetMember unchanged;
        /// nothing here checks their type.
        /// </summary>
        private object _resolution;

        internal DateRangeSelectorCreator(string stTypeName) : base(stTypeName)
        {
        }

        public string AttachedElementInstanceName
        {
            get { return _stAttachedElementInstanceName; }
            set { _stAttachedElementInstanceName = value; SetMember("AttachedElementInstanceName", value); }
        }

        public object Resolution
        {
            get { return _resolution; }
            set { _resolution = value; SetMember("Resolution", value); }
        }

        /// <summary>
        /// The font and color go out as two members, Font and FontColor, and no field keeps them,
        /// so there is no getter for either.
        /// </summary>
        public void SetFont(Font font, Color color)
        {
            SetMember("Font", font);
            SetMember("FontColor", color);
        }
    }

    /// <summary>
    /// Creates an element that implements ITimeSelector: the zoom spans offered for a trend element
    /// it is attached to.
    /// </summary>
    internal class TimeSelectorCreator : ElementCreator, ITimeSelectorCreator2
    {
        internal const string INTERFACE = "ITimeSelector";

        private string _stAttachedElementInstanceName;
        /// <summary>
        /// The array is stored and forwarded as the same reference, so later changes to the
        /// caller's array also show in what Times returns.
        /// </summary>
        private long[] _times;
        private object _resolution;
        private string _stText;
        private object _orientation;

        internal TimeSelectorCreator(string stTypeName) : base(stTypeName)
        {
        }

        public string AttachedElementInstanceName
        {
            get { return _stAttachedElementInstanceName; }
            set { _stAttachedElementInstanceName = value; SetMember("AttachedElementInstanceName", value); }
        }

        public long[] Times
        {
            get { return _times; }
            set { _times = value; SetMember("Times", value); }
        }

        public object Resolution
        {
            get { return _resolution; }
            set { _resolution = value; SetMember("Resolution", value); }
        }

        public string Text
        {
            get { return _stText; }
            set { _stText = value; SetMember("Text", value); }
        }

        public object Orientation
        {
            get { return _orientation; }
            set { _orientation = value; SetMember("Orientation", value); }
        }
    }

    /// <summary>Creates an element that implements ILegendDisplayer: its rows and columns of legend boxes.</summary>
    internal class LegendDisplayerCreator : ElementCreator, ILegendDisplayerCreator
    {
        internal const string INTERFACE = "ILegendDisplayer";

        /// <summary>
        /// The row and column limits are ushort, so they range from 0 to 65535; the setters pass
        /// any value through.
        /// </summary>
        private ushort _nMaxRows;
        private ushort _nMaxColumns;

        internal LegendDisplayerCreator(string stTypeName) : base(stTypeName)
        {
        }

        public ushort MaxNumberOfRows
        {
            get { return _nMaxRows; }
            set { _nMaxRows = value; SetMember("MaxNumberOfRows", value); }
        }

        public ushort MaxNumberOfColumns
        {
            get { return _nMaxColumns; }
            set { _nMaxColumns = value; SetMember("MaxNumberOfColumns", value); }
        }
    }
}
