/*
 * Stores the scale, labels, colors, font and tick marks of one axis as plain values. Colors are
 * kept as ARGB integers and converted on every get and set. CreateDefault supplies the starting
 * axes used by TraceRecord for the time axis and by TraceDiagramAppearance for the Y axis. No
 * setter checks ranges or keeps the fields consistent with each other.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// How an axis of a trace diagram is scaled and drawn.
    /// </summary>
    [TypeGuid("{6ACE1446-1A6B-4117-97C0-65C2081A8054}")]
    [StorageVersion("3.3.0.0")]
    public class AxisSettings : GenericObject2, IAxisSettings2
    {
        [DefaultSerialization("Mode")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private EAxisScaleMode _mode;
        [DefaultSerialization("MinVal")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private double _dMinVal;
        [DefaultSerialization("MaxVal")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private double _dMaxVal;
        /// <summary>
        /// Stored on its own: setting MinVal or MaxVal does not update it, so only CreateDefault
        /// keeps Range equal to MaxVal minus MinVal.
        /// </summary>
        [DefaultSerialization("Range")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private double _dRange;
        [DefaultSerialization("Description")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stDescription = string.Empty;
        [DefaultSerialization("DrawDescription")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bDrawDescription;
        [DefaultSerialization("DrawGrid")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bDrawGrid;
        [DefaultSerialization("Color")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nColor = Color.Black.ToArgb();
        [DefaultSerialization("GridColor")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nGridColor = Color.Gray.ToArgb();
        [DefaultSerialization("Font")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private IFontDesc _font = new FontDesc("Arial", 8.0f);
        [DefaultSerialization("TickMarkFixedSpacing")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bTickMarkFixedSpacing;
        [DefaultSerialization("TickMarkFixedDistance")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private double _dTickMarkFixedDistance;
        [DefaultSerialization("TickMarkFixedSubdivisions")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _nTickMarkFixedSubdivisions;

        public EAxisScaleMode Mode { get { return _mode; } set { _mode = value; } }
        public double MinVal { get { return _dMinVal; } set { _dMinVal = value; } }
        public double MaxVal { get { return _dMaxVal; } set { _dMaxVal = value; } }
        public double Range { get { return _dRange; } set { _dRange = value; } }
        public string Description { get { return _stDescription; } set { _stDescription = value; } }
        public bool DrawDescription { get { return _bDrawDescription; } set { _bDrawDescription = value; } }
        public bool DrawGrid { get { return _bDrawGrid; } set { _bDrawGrid = value; } }
        /// <summary>
        /// The getter returns an unnamed color built from the stored ARGB. So Color.Black set here
        /// comes back equal in value, but not equal to Color.Black under ==, which also compares
        /// the name.
        /// </summary>
        public Color Color { get { return Color.FromArgb(_nColor); } set { _nColor = value.ToArgb(); } }
        public Color GridColor { get { return Color.FromArgb(_nGridColor); } set { _nGridColor = value.ToArgb(); } }
        public IFontDesc Font { get { return _font; } set { _font = value; } }
        public bool TickMarkFixedSpacing { get { return _bTickMarkFixedSpacing; } set { _bTickMarkFixedSpacing = value; } }
        public double TickMarkFixedDistance { get { return _dTickMarkFixedDistance; } set { _dTickMarkFixedDistance = value; } }
        public int TickMarkFixedSubdivisions { get { return _nTickMarkFixedSubdivisions; } set { _nTickMarkFixedSubdivisions = value; } }

        /// <summary>
        /// The time axis runs from 0 to 10000, any other axis from -12 to 12; both scale
        /// dynamically and draw their grid.
        /// </summary>
        internal static AxisSettings CreateDefault(bool bTimeAxis)
        {
            // Each call returns a new instance, so records and diagrams never share a default
            // axis.
            AxisSettings a = new AxisSettings();
            a.Mode = EAxisScaleMode.Dynamic;
            a.MinVal = bTimeAxis ? 0.0 : -12.0;
            a.MaxVal = bTimeAxis ? 10000.0 : 12.0;
            // For the time axis this gives 10000 - 0 = 10000; for any other axis, 12 - (-12) = 24.
            a.Range = a.MaxVal - a.MinVal;
            a.DrawGrid = true;
            return a;
        }
    }
}
