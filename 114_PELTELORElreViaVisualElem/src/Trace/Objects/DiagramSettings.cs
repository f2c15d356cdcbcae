/*
 * Holds the background of a trace diagram and any extra Y axes drawn in it. The background is
 * described by a packed ARGB color, an optional named style color, a flag to use the color, and an
 * EDiagramBackground mode that selects among them. The mode starts as Undefined. After loading,
 * AfterDeserialize derives it from the use-color flag if it is still Undefined, while
 * CreateDefault sets it to StyleColor directly. Additional Y axes live in an untyped list that the
 * AdditionalYAxes property copies into and out of arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    /// <summary>
    /// settings for the diagram
    /// </summary>
    [TypeGuid("{AD62E4A1-2E50-4264-800D-096CB544B9D0}")]
    [StorageVersion("3.5.1.0")]
    public sealed class DiagramSettings : GenericObject2, IDiagramSettings4
    {
        #region DiagramSettings - Serializable Properties

        [DefaultSerialization("Color")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.1.0")]
        private int _iColor;	// DrawingColor only usable when UseBgColor is true
        [DefaultSerialization("StyleColor")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.3.0")]
        [StorageDefaultValue(null)]
        private INamedStyleColor _styleColor;
        /// <summary>
        /// Defaults to true, which matters in AfterDeserialize: an object whose flag stays true and
        /// whose mode is still Undefined ends up as HtmlColor.
        /// </summary>
        [DefaultSerialization("UseBgColor")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.2.0")]
        [StorageIgnorable]
        private bool _bUseBgColor = true;

        /// <summary>
        /// An untyped list meant for IAxisSettings objects; the getter casts each element back, so
        /// any other element type makes AdditionalYAxes throw InvalidCastException.
        /// </summary>
        [DefaultSerialization("AdditionalYAxes")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.7.0")]
        [StorageIgnorable]
        private System.Collections.ArrayList _additionalYAxes = new System.Collections.ArrayList();

        #endregion

        [DefaultSerialization("DrawBackground")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [StorageVersion("3.5.7.0")]
        [StorageDefaultValue(EDiagramBackground.Undefined)]
        private EDiagramBackground _eDiagramBackground = EDiagramBackground.Undefined;


        /// <summary>
        /// plain ctor (used by object manager)
        /// </summary>
        public DiagramSettings() : base() { }

        /// <summary>
        /// prepares object after deserialization
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();

            // handle possibly unitiliazed _eDiagramBackground (introduced with v3.5.7)
            if (EDiagramBackground.Undefined == _eDiagramBackground)
            {
                // True maps to HtmlColor and false to Invisible; StyleColor is never chosen here,
                // even when a style color is set, and a mode that is already defined is kept as it
                // is.
                _eDiagramBackground = _bUseBgColor ? EDiagramBackground.HtmlColor : EDiagramBackground.Invisible;
            }
        }


        /// <summary>
        /// Leaves the style color null and the mode Undefined; CreateDefault fills both afterwards.
        /// </summary>
        internal DiagramSettings(Color color, bool bUseBgColor)
            : base()
        {
            _iColor = color.ToArgb();
            _bUseBgColor = bUseBgColor;
        }

        #region Properties of interface IDiagramSettings

        /// <summary>
        /// property BgColor
        /// </summary>
        public Color BgColor
        {
            get { return Color.FromArgb(_iColor); }
            set { _iColor = value.ToArgb(); }
        }

        /// <summary>
        /// background of a selected diagram: the trace element shows one diagram and selects none,
        /// so it is kept for the interface only and not stored
        /// </summary>
        public Color BgColorSel { get; set; }

        /// <summary>
        /// property UseBgColor
        /// </summary>
        public bool UseBgColor
        {
            get { return _bUseBgColor; }
            set { _bUseBgColor = value; }
        }

        /// <summary>
        /// property BgStyleColor
        /// </summary>
        public INamedStyleColor BgStyleColor
        {
            get { return _styleColor; }
            set { _styleColor = value; }
        }

        /// <summary>
        /// gets or sets the additional Y-axes in the diagram
        /// </summary>
        public IAxisSettings[] AdditionalYAxes
        {
            get
            {
                // Each call builds a new array, so changing the returned array does not change the
                // diagram, though the axis objects in it are the same instances held in the list.
                IAxisSettings[] falAxesSettings =
                    new IAxisSettings[_additionalYAxes.Count];
                for (int i = 0; i < _additionalYAxes.Count; ++i)
                {
                    falAxesSettings[i] = (IAxisSettings)_additionalYAxes[i];
                }
                return falAxesSettings;
            }
            set
            {
                // Clears first, so assigning null or an empty array removes all additional axes;
                // otherwise the array's elements are added by reference, and later changes to that
                // array are not seen here.
                _additionalYAxes.Clear();
                if (value != null)
                {
                    _additionalYAxes.AddRange(value);
                }
            }
        }

        /// <summary>
        /// property DrawBackground
        /// </summary>
        public EDiagramBackground DrawBackground
        {
            get { return _eDiagramBackground; }
            set { _eDiagramBackground = value; }
        }

        #endregion

        #region Static Methods

        internal static DiagramSettings CreateDefault()
        {
            // Both the plain color and the style color start as white, the flag is on, and the
            // mode selects the style color.
            DiagramSettings diagramSettings = new DiagramSettings(Color.White, true);

            diagramSettings.BgStyleColor = new NamedStyleColor(Color.White, Color.White.Name);
            diagramSettings.DrawBackground = EDiagramBackground.StyleColor;

            return diagramSettings;
        }

        #endregion
    }		// class DiagramSettings
}		// namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
