/*
 * Holds how one trace axis is scaled and drawn: scale mode, value bounds and visible range,
 * caption, colors, fonts, grid and fixed tick-mark spacing. Enum and color values are kept as int
 * fields and converted in the property accessors. MinVal and MaxVal each recompute Range as max
 * minus min from the current fields, but setting Range directly leaves the bounds alone, so
 * whichever is set last wins. The two tick-mark numeric setters reject non-positive input, while
 * the other setters accept any value, null included. CreateDefault builds defaults for the time
 * axis and for every other axis kind.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    /// <summary>
    /// Structure to hold settings for the axis' appearance
    /// </summary>
    [TypeGuid("{D04B0416-BB4A-4B04-BA29-A3EB4D359FF9}")]
    [StorageVersion("3.5.1.0")]
    public sealed class AxisSettings :
        GenericObject2, IAxisSettings3
    {
        #region AxisSettings - Serializable Fields

        /// <summary>
        /// Holds an EAxisScaleMode as its integer value; Mode casts it back without a range check,
        /// so an unknown stored number reads back as an undefined enum value.
        /// </summary>
        [DefaultSerialization("Mode")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private int _mode;              //EAxisScaleMode
        [DefaultSerialization("Min")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private double _dMin;
        [DefaultSerialization("Max")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private double _dMax;
        /// <summary>
        /// Kept as its own field rather than computed on read, so a Range set directly stays in
        /// effect until MinVal or MaxVal is set again.
        /// </summary>
        [DefaultSerialization("Range")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private double _dRange;
        [DefaultSerialization("DrawDesc")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private bool _bDrawDesc;
        [DefaultSerialization("Desc")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private string _stDesc;
        [DefaultSerialization("Col")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private int _iCol;
        [DefaultSerialization("Font")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private IFontDesc _fnt;
        /// <summary>
        /// Has a null storage default, so it can be null on an object that was never given a style
        /// font; CreateDefault sets one.
        /// </summary>
        [DefaultSerialization("StyleFont")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.3.0")]
        [StorageDefaultValue(null)]
        private INamedFontDescription _styleFont;
        [DefaultSerialization("Grid")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private bool _bGrid;
        [DefaultSerialization("GridCol")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private int _iColGrid;
        [DefaultSerialization("StyleGridColor")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.3.0")]
        [StorageDefaultValue(null)]
        private INamedStyleColor _styleGridColor;
        /// <summary>
        /// The field initializers for the three tick-mark fields match their StorageDefaultValue
        /// attributes: no fixed spacing, distance 1.0, one subdivision.
        /// </summary>
        [DefaultSerialization("TickMarkFixedSpacing")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.2.0")]
        [StorageDefaultValue(false)]
        private bool m_bTickMarkFixedSpacing = false;
        [DefaultSerialization("TickMarkFixedDistance")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.2.0")]
        [StorageDefaultValue(1.0)]
        private double m_dTickMarkFixedDistance = 1.0;
        [DefaultSerialization("TickMarkFixedSubdivisions")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.2.0")]
        [StorageDefaultValue(1)]
        private int m_iTickMarkFixedSubdivisions = 1;

        #endregion


        /// <summary>
        /// plain ctor (used by object manager)
        /// </summary>
        public AxisSettings() : base() { }


        #region Properties of IAxisSettings

        /// <summary>
        /// property scaling mode 
        /// </summary>
        public EAxisScaleMode Mode
        {
            get { return (EAxisScaleMode)_mode; }
            set { _mode = (int)value; }
        }

        /// <summary>
        /// property minimum value
        /// </summary>
        public double MinVal
        {
            get { return _dMin; }
            set
            {
                _dMin = value;
                // Uses the current maximum, so setting the minimum first gives an interim range
                // against the old maximum. On a fresh object, MinVal = -12 yields 0 - (-12) = 12,
                // and the following MaxVal = 12 brings it to 24.
                _dRange = this._dMax - this._dMin;
            }
        }

        /// <summary>
        /// property maximum value
        /// </summary>
        public double MaxVal
        {
            get { return _dMax; }
            set
            {
                _dMax = value;
                // With minimum 0, setting the maximum to 10000 makes the range 10000.
                _dRange = this._dMax - this._dMin;
            }
        }

        /// <summary>
        /// property moving range
        /// </summary>
        public double Range
        {
            get { return _dRange; }
            set
            {
                // Only the range changes and the bounds stay, so Range can differ from MaxVal -
                // MinVal until either bound is set again.
                _dRange = value;
            }
        }

        /// <summary>
        /// draw description
        /// </summary>
        public bool DrawDescription
        {
            get { return _bDrawDesc; }
            set { _bDrawDesc = value; }
        }

        /// <summary>
        /// description for this axis
        /// </summary>
        public string Description
        {
            get { return _stDesc; }
            set { _stDesc = value; }
        }

        /// <summary>
        /// color of this axis
        /// </summary>
        public Color Color
        {
            // Color.FromArgb yields an unnamed color, so a value set as Color.Black reads back
            // with the same ARGB but is not == Color.Black; compare the ToArgb() results instead.
            get { return Color.FromArgb(_iCol); }
            set { _iCol = value.ToArgb(); }
        }

        /// <summary>
        /// font
        /// </summary>
        public IFontDesc Font
        {
            get { return _fnt; }
            set { _fnt = value; }
        }

        /// <summary>
        /// draw grid
        /// </summary>
        public bool DrawGrid
        {
            get { return _bGrid; }
            set { _bGrid = value; }
        }

        /// <summary>
        /// color of grid
        /// </summary>
        public Color GridColor
        {
            // Same int round trip as Color; GridStyleColor is a separate named style color and is
            // not kept in step with this value.
            get { return Color.FromArgb(_iColGrid); }
            set { _iColGrid = value.ToArgb(); }
        }

        /// <summary>
        /// property tick mark fixed spacing
        /// </summary>
        public bool TickMarkFixedSpacing
        {
            get { return m_bTickMarkFixedSpacing; }
            set { m_bTickMarkFixedSpacing = value; }
        }

        /// <summary>
        /// property tick mark fixed distance
        /// </summary>
        public double TickMarkFixedDistance
        {
            get { return m_dTickMarkFixedDistance; }
            set
            {
                // Zero or a negative distance throws ArgumentException and keeps the old value;
                // for example, 0.0 throws and 0.5 is stored.
                if (value <= 0.0)
                {
                    throw new ArgumentException("TickMarkFixedDistance");
                }
                m_dTickMarkFixedDistance = value;
            }
        }

        /// <summary>
        /// property tick mark fixed subdivisions
        /// </summary>
        public int TickMarkFixedSubdivisions
        {
            get { return m_iTickMarkFixedSubdivisions; }
            set
            {
                // At least one subdivision is required; 0 or a negative count throws
                // ArgumentException and leaves the old value.
                if (value <= 0)
                {
                    throw new ArgumentException("TickMarkFixedSubdivisions");
                }
                m_iTickMarkFixedSubdivisions = value;
            }
        }
        
        /// <summary>
        /// property GridStyleColor
        /// </summary>
        public INamedStyleColor GridStyleColor
        {
            get { return _styleGridColor; }
            set { _styleGridColor = value; }
        }

        /// <summary>
        /// property StyleFont
        /// </summary>
        public INamedFontDescription StyleFont
        {
            get { return _styleFont; }
            set { _styleFont = value; }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Only EAxis.TimeAxis is tested for, so every other axis kind gets the Y-style defaults.
        /// </summary>
        internal static AxisSettings CreateDefault(EAxis eForWhichAxis)
        {
            AxisSettings a = new AxisSettings();

            a.Mode = EAxisScaleMode.Dynamic;
            if (eForWhichAxis == EAxis.TimeAxis)
            {
                a.MinVal = 0.0;
                a.MaxVal = 10000.0;
            }
            else
            {
                a.MinVal = -12.0;
                a.MaxVal = 12.0;
            }
            // Sets the same value the bound setters already produced: 10000 for the time axis and
            // 24 otherwise.
            a.Range = a.MaxVal - a.MinVal;

            a.DrawGrid = true;
            
            // A plain font description and a named style font are both set, each Arial at size 12,
            // as two independent objects.
            a.Font = new FontDesc("Arial", 12.0f);
            a.StyleFont = new NamedStyleFont("Font-Standard", 
                "Arial", 
                12, FontStyle.Regular, 
                Color.Black);

            a.Color = Color.Black;
            
            a.GridColor = Color.Gray;
            // The style color takes its name from Color.Gray.Name, so the plain grid color and the
            // named style color start out equal.
            a.GridStyleColor = new NamedStyleColor(Color.Gray, Color.Gray.Name);
            
            a.DrawDescription = false;
            a.Description = String.Empty;

            a.TickMarkFixedSpacing = false;
            // Distance starts at 1.0 for all axes and is raised to 1000.0 for the time axis; each
            // value here is positive, so the checking setters cannot throw.
            a.TickMarkFixedDistance = 1.0;
            if (eForWhichAxis == EAxis.TimeAxis)
            {
                a.TickMarkFixedDistance = 1000.0;
            }
            a.TickMarkFixedSubdivisions = 1;

            return a;
        }

        #endregion
    }		// class AxisSettings
}		// namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
