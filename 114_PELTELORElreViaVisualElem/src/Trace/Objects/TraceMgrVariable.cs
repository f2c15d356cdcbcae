/*
 * Holds the display settings of one traced variable: its name, graph color and type, min and max
 * warning thresholds with their flags and colors, optional named style colors, visibility
 * variable, description text ID, attached Y axis, and line width and style. Every property reads
 * or writes its private field directly, with no validation or change notification. Field
 * initializers give a fresh instance its defaults, and the attributes on each field name its
 * serialization key, storage version and duplication method. Duplicate builds an independent copy
 * field by field, creating new style color objects instead of sharing the original's.
 */
#region Usings
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
#endregion

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    /// <summary>
    /// Persistable per-variable trace settings; an instance starts fully usable from the field
    /// initializers, so the empty constructor needs no setup.
    /// </summary>
    [TypeGuid("{0EB41098-5220-4127-8787-FE04D49C366B}")]
    [StorageVersion("3.5.1.0")]
    public sealed class TraceMgrVariable : GenericObject2, ITraceMgrVariable5
    {
        #region Public-Properties
        
        public string VariableName
        {
            get { return _stVariableName; }
            set { _stVariableName = value; }
        }

        public Int32 GraphColor
        {
            get { return _nGraphColor; }
            set { _nGraphColor = value; }
        }

        public EGraphType GraphType
        {
            get { return _eGraphType; }
            set { _eGraphType = value; }
        }

        public Single MaxWarningArea
        {
            get { return _fMaxWarningArea; }
            set { _fMaxWarningArea = value; }
        }

        public Boolean ActivateMaxWarning
        {
            get { return _bActivateMaxWarning; }
            set { _bActivateMaxWarning = value; }
        }

        public Int32 MaxColor
        {
            get { return _nMaxColor; }
            set { _nMaxColor = value; }
        }

        public Single MinWarningArea
        {
            get { return _fMinWarningArea; }
            set { _fMinWarningArea = value; }
        }

        public Boolean ActivateMinWarning
        {
            get { return _bActivateMinWarning; }
            set { _bActivateMinWarning = value; }
        }

        public Int32 MinColor
        {
            get { return _nMinColor; }
            set { _nMinColor = value; }
        }

        /// <summary>
        /// Null until assigned, and Duplicate keeps it null in that case; unlike the older fields
        /// it also declares a storage default.
        /// </summary>
        [StorageVersion("3.5.3.0")]
        [StorageDefaultValue(null)]
        [DefaultSerialization("GraphStyleColor")]
        [DefaultDuplication(DuplicationMethod.CloneProperty)]
        private INamedStyleColor _graphStyleColor;
        
        /// <summary>
        /// No conversion between this and the Int32 GraphColor happens here; the two are stored
        /// independently.
        /// </summary>
        public INamedStyleColor GraphStyleColor
        {
            get { return _graphStyleColor; }
            set { _graphStyleColor = value; }
        }

        [StorageVersion("3.5.3.0")]
        [StorageDefaultValue(null)]
        [DefaultSerialization("MaxStyleColor")]
        [DefaultDuplication(DuplicationMethod.CloneProperty)]
        private INamedStyleColor _maxStyleColor;

        /// <summary>
        /// Same pattern as the graph style color: null by default, replaced by a new instance on
        /// duplication.
        /// </summary>
        public INamedStyleColor MaxStyleColor
        {
            get { return _maxStyleColor; }
            set { _maxStyleColor = value; }
        }

        [StorageVersion("3.5.3.0")]
        [StorageDefaultValue(null)]
        [DefaultSerialization("MinStyleColor")]
        [DefaultDuplication(DuplicationMethod.CloneProperty)]
        private INamedStyleColor _minStyleColor;

        public INamedStyleColor MinStyleColor
        {
            get { return _minStyleColor; }
            set { _minStyleColor = value; }
        }

        public String VisibilityVariableName
        {
            get { return _stVisibilityVariableName; }
            set { _stVisibilityVariableName = value; }
        }

        public Boolean DisplayVariableName
        {
            get { return _bDisplayVariableName; }
            set { _bDisplayVariableName = value; }
        }

        public String DescriptionTextID
        {
            get { return _stDescriptionTextID; }
            set { _stDescriptionTextID = value; }
        }

        /// <summary>
        /// Every string and style-color field is marked CloneProperty, while every value-type field
        /// is marked SharedProperty.
        /// </summary>
        [StorageVersion("3.5.7.0")]
        [StorageDefaultValue(null)]
        [DefaultSerialization("AttachedYAxis")]
        [DefaultDuplication(DuplicationMethod.CloneProperty)]
        private String _stAttachedYAxis;

        /// <summary>
        /// Null by default, since its field has no initializer, and copied as is by Duplicate.
        /// </summary>
        public String AttachedYAxis
        {
            get { return _stAttachedYAxis; }
            set { _stAttachedYAxis = value; }
        }

        public byte LineWidth
        {
            get { return _byLineWidth; }
            set { _byLineWidth = value; }
        }

        public EPenStyle LineStyle
        {
            get { return _eLineStyle; }
            set { _eLineStyle = value; }
        }

        #endregion

        #region Private-Felder

        /// <summary>
        /// Starts empty rather than null, so readers of VariableName get a string on a fresh
        /// instance.
        /// </summary>
        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("VariableName")]
        [DefaultDuplication(DuplicationMethod.CloneProperty)]
        private String _stVariableName = String.Empty;

        /// <summary>
        /// ToArgb packs alpha, red, green and blue into one Int32; opaque blue 0xFF0000FF becomes
        /// -16776961 as a signed value.
        /// </summary>
        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("GraphColor")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private Int32 _nGraphColor = Color.Blue.ToArgb();

        /// <summary>
        /// Defaults to Unchanged, the same value Convert in the copy controller forces onto every
        /// converted variable.
        /// </summary>
        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("GraphType")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private EGraphType _eGraphType = EGraphType.Unchanged;

        /// <summary>
        /// Threshold defaults to 0 with its warning switched off, so an unset variable shows no max
        /// warning.
        /// </summary>
        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("MaxWarningArea")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private Single _fMaxWarningArea = 0;

        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("ActivateMaxWarning")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private Boolean _bActivateMaxWarning = false;

        /// <summary>
        /// Opaque red, distinct from the blue graph and black min defaults.
        /// </summary>
        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("MaxColor")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private Int32 _nMaxColor = Color.Red.ToArgb();

        /// <summary>
        /// Like the max threshold, 0 and inactive until explicitly enabled.
        /// </summary>
        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("MinWarningArea")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private Single _fMinWarningArea = 0;

        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("ActivateMinWarning")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private Boolean _bActivateMinWarning = false;

        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("MinColor")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private Int32 _nMinColor = Color.Black.ToArgb();

        /// <summary>
        /// Carries both a storage default and an initializer, each an empty string.
        /// </summary>
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue("")]
        [DefaultSerialization("VisibilityVariableName")]
        [DefaultDuplication(DuplicationMethod.CloneProperty)]
        private String _stVisibilityVariableName = String.Empty;

        /// <summary>
        /// Defaults to true through both the initializer and the storage default, so the name is
        /// shown unless turned off.
        /// </summary>
        [StorageVersion("3.5.7.0")]
        [StorageDefaultValue(true)]
        [DefaultSerialization("DisplayVariableName")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private Boolean _bDisplayVariableName = true;

        [StorageVersion("3.5.7.0")]
        [StorageDefaultValue("")]
        [DefaultSerialization("DescriptionTextID")]
        [DefaultDuplication(DuplicationMethod.CloneProperty)]
        private String _stDescriptionTextID = String.Empty;

        /// <summary>
        /// Default width is 1; like the line style it is also marked StorageIgnorableAttribute.
        /// </summary>
        [StorageVersion("3.5.8.0")]
        [StorageIgnorableAttribute]
        [DefaultSerialization("LineWidth")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private Byte _byLineWidth = 1;

        [StorageVersion("3.5.8.0")]
        [StorageIgnorableAttribute]
        [DefaultSerialization("LineStyle")]
        [DefaultDuplication(DuplicationMethod.SharedProperty)]
        private EPenStyle _eLineStyle = EPenStyle.Solid;
        
        #endregion

        #region Konstruktoren

        /// <summary>
        /// Intentionally empty: all defaults come from the field initializers above.
        /// </summary>
        public TraceMgrVariable()
        {
        }


        #endregion

        #region Methoden

        /// <summary>
        /// Copies private fields directly rather than through properties, for use inside this
        /// assembly only.
        /// </summary>
        internal TraceMgrVariable Duplicate()
        {
            TraceMgrVariable traceMgrVariable = new TraceMgrVariable();
            // Strings, enums and numbers are assigned as they are; strings are immutable, so
            // sharing them between copy and original is harmless.
            traceMgrVariable._stVariableName = this._stVariableName;
            traceMgrVariable._stVisibilityVariableName = this._stVisibilityVariableName;
            traceMgrVariable._nGraphColor = this._nGraphColor;
            traceMgrVariable._eGraphType = this._eGraphType;
            traceMgrVariable._fMaxWarningArea = this._fMaxWarningArea;
            traceMgrVariable._bActivateMaxWarning = this._bActivateMaxWarning;
            traceMgrVariable._nMaxColor = this._nMaxColor;
            traceMgrVariable._fMinWarningArea = this._fMinWarningArea;
            traceMgrVariable._bActivateMinWarning = this._bActivateMinWarning;
            traceMgrVariable._nMinColor = this._nMinColor;
            traceMgrVariable._bDisplayVariableName = this._bDisplayVariableName;
            traceMgrVariable._stDescriptionTextID = this._stDescriptionTextID;
            traceMgrVariable._stAttachedYAxis = this._stAttachedYAxis;
            traceMgrVariable._byLineWidth = this._byLineWidth;
            traceMgrVariable._eLineStyle = this._eLineStyle;

            // A new NamedStyleColor is built from the original color and canonical name, so later
            // changes to one object's style color do not reach the other.
            if (_graphStyleColor != null)
                traceMgrVariable._graphStyleColor = new NamedStyleColor(_graphStyleColor.OriginalColor, _graphStyleColor.CanonicalName);

            if (_maxStyleColor != null)
                traceMgrVariable._maxStyleColor = new NamedStyleColor(_maxStyleColor.OriginalColor, _maxStyleColor.CanonicalName);

            if (_minStyleColor != null)
                traceMgrVariable._minStyleColor = new NamedStyleColor(_minStyleColor.OriginalColor, _minStyleColor.CanonicalName);
            // The returned copy is a new object that shares no style color instance with this one.
            return traceMgrVariable;
        }

        #endregion
    }
}
