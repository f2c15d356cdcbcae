/*
 * Holds one attribute of a visual element as an id plus an untyped value, and adapts that value
 * for archives and for callers. The string constants name member paths used elsewhere, while the
 * id property used for persistence translates a few stored ids into replacement ids. Before
 * saving, the value is reshaped according to the archive's target version. After loading,
 * placeholder text of the tooltip and text ids is emptied. Reading Value may patch alpha channels
 * in stored color and font lists, and writing it notifies the owner set through SetOwner so that
 * the owner rebuilds its description tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// VisualElem member.
    /// </summary>
	[DebuggerDisplay("{DebugInfo}")]
	[TypeGuid("{C694E3A2-5C0B-4177-AB35-CB06BD5A6A02}")]
    [StorageVersion("3.3.0.0")]
    public class VisualElemMember : GenericObject2, IVisualElemMember 
    {
		#region Path

		// StaticText
		public const string TEXT = "m_StaticTexts.pstText";
		public const string TOOLTIP = "m_StaticTexts.pstToolTip";

		// StaticPosition
		public const string POSITION_X = "m_StaticPosition.iX";
		public const string POSITION_Y = "m_StaticPosition.iY";
		public const string WIDTH = "m_StaticPosition.iWidth";
		public const string HEIGHT = "m_StaticPosition.iHeight";
		public const string ANGLE = "m_StaticPosition.m_iAngle";

		// StaticElementLook
		public const string LINE_WIDTH = "m_StaticElementLook.iLineWidth";

		// StaticColors (in Normal colors)
		public const string FILL_COLOR = "m_StaticColors.NormalColors.dwFillColor";
		public const string FRAME_COLOR = "m_StaticColors.NormalColors.dwFrameColor";

		// StaticColors (in Alarm colors)
		public const string FILL_COLOR_ALARM = "m_StaticColors.AlarmColors.dwFillColor";
		public const string FRAME_COLOR_ALARM = "m_StaticColors.AlarmColors.dwFrameColor";

		// StaticCenter
		public const string CENTER_X = "m_StaticCenter.iX";
		public const string CENTER_Y = "m_StaticCenter.iY";

        // StaticColors (in Alarm or Normal colors)
        public const string FRAME_COLOR_SINGLE = "m_StaticColors.dwNormalColor";
        public const string FRAME_COLOR_ALARM_SINGLE = "m_StaticColors.dwAlarmColor";

		// TextProperties
		public const string FONT = "m_pStaticTextProperties..Font";
		public const string HORIZONTAL_ALIGNMENT = "m_pStaticTextProperties..HorizontalAlignment";
		public const string VERTICAL_ALIGNMENT = "m_pStaticTextProperties..VerticalAlignment";

		// SwitchConfiguration: types defined in VisualStyleDialogs.VisualElement.SwitchConfiguration
        public const string ELEMENT_TYPE = "m_StaticType";

		// FrameReferences
		public const string FRAME_REFERENCES = "m_References";

		// Tabs
		public const string TAB_REFERENCES = "Tabs";

		// Polygon
		// Nicht mehr verwendet, wird nur bis 2.2 verwendet
		public const string POLYGON_POINTS = "m_StaticPosition";
		// wird ab 2.3 verwendet
		public const string POLYGON_POINTS_2 = "m_StaticPositionPolygon";
		public const string LINE_DIRECTION = "m_StaticElementLook._bLineFromTopLeft";
		public const string POLYGON_ANGLE = "m_iAngle";

		// Bitmap
		public const string BITMAP_SHOW_FRAME = "m_bShowFrame";
		public const string ISOTROPIC_TYPE = "m_nIsotropicType";

		// Frame
		public const string FRAME_DRAW_FRAME = "m_bDrawFrame";
		public const string FRAME_SHOW_FRAME_TYPE = "m_nShowFrameType";

		// GradientReferences
		public const string USE_GRADIENT = "m_bUseGradient";
		public const string GRADIENT_DATA = "m_GradientData";

		// Switch
		public const string SWITCH_OR_LAMP_VARIABLE = "m_pVariable..pVariable";
		public const string SWITCH_OR_LAMP_BACKGROUND_IMAGE = "m_Background.m_stBitmapID";
		public const string PATH_INVISIBLE = "m_pStateVariables..State.bInvisible";

		// Switch
        public const string SWITCH_BEHAVIOUR = "m_ElemType";
		public const string SWITCH_DEACTIVATE_INPUTS = "m_pStateVariables..State.bInputDeactivated";

		// Bitmap
		public const string BITMAP_ISOTROPIC_TYPE = "m_BitmapInfo.m_nIsotropicType";

		// Rotary Switch
		public const string ROTARY_SWITCH_COLOR_CHANGE = "m_bColorChange";
		public const string ROTARY_SWITCH_DIRECTION = "m_ElemDirection";

		// ComboBoxInteger and DynamicBitmap
		public const string COMBOBOX_INTEGER_VARIABLE = "m_pVariable..pVarNumber";
		public const string COMBOBOX_INTEGER_IMAGEPOOL = "m_pDynamicImagePool..m_stImagePool";
		
        public const string COMBOBOX_INTEGER_MAX_VALUE = "m_iMaxValue";
		public const string COMBOBOX_INTEGER_SUBRANGE_ENDINDEX = "m_SubRange.iEndIndex";
		public const string COMBOBOX_INTEGER_SUBRANGE_STARTINDEX = "m_SubRange.iStartIndex";

		// ComboBox
		public const string DYNAMIC_TEXT_TEXTLIST = "m_pDynamicText..stTextList";
		public const string COMBOBOX_INTEGER_USE_SUBRANGE = "m_SubRange.bSubRange";
		public const string DYNAMIC_TEXT_TEXTINDEX = "m_pDynamicText..stTextIndex";

		// Table
		public const string TABLE_COLUMNS = "Columns";
		public const string ROW_HEIGHT = "RowHeight";
		public const string SCROLLBAR_SIZE = "ScrollbarSize";
		public const string SHOW_ROW_HEADER = "ShowRowHeader";
		public const string SHOW_COLUMN_HEADER = "ShowColumnHeader";

        public const string FIRST_ROW_INDEX = "FirstRowIndex";
        public const string ROW_HEADER_CELLS = "RowHeaderCells";
        public const string ROW_HEADER_LABELS = "RowHeaderLabels";

		public const string IVISUAL_ELEM_DELEGATE = "@@IVisualElemDelegate";

		// ComboBoxSubRange
		public const string ARRAY_VAR_TYPE_MEMBER = "m_DataArrayType.dwVarType";
		public const string ARRAY_START_INDEX_MEMBER = "m_DataArrayType.iStartIndex";
		public const string ARRAY_END_INDEX_MEMBER = "m_DataArrayType.iEndIndex";

		// TagRotary
		public const string ARRAY_VAR_TYPE_AS_STRING_MEMBER = "m_DataArrayTypeAsString";
		public const string ARRAY_VAR_AS_STRING = "m_DataArrayVarName";

		#endregion

		#region Ids
		/// <summary>
		/// Id for new tooltip. It is a copy of <see cref="VisuElems.IdTooltip"/> 
		/// but realized as IObjectType.
		/// </summary>
		public const long IdTooltipId = 3438453433;

		/// <summary>
		/// Id for new text property. It is a copy of <see cref="VisuElems.IdIext"/> 
		/// but realized as IObjectType.
		/// </summary>
		public const long IdIextId = 823443203;
		#endregion


        #region Angle representation for Arc and Pie (Plugin VisualElementsPie and VisualElementsArc)

        public const string ANGLE_BEGIN = "m_AngleBegin";
        public const string ANGLE_END = "m_AngleEnd";
        public const string SHOW_ONLY_LINE = "m_ShowOnlyLine";

        #endregion
        #region Fields

		/// <summary>
		/// Untyped storage; the getter, the serialization hooks and DebugInfo all branch on its
		/// runtime type, such as ArrayList, TypeNode, string or IVariableWithConversion.
		/// </summary>
		[DefaultSerialization("Value")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private object _Value;

		/// <summary>
		/// A reference to the owning visual element, may be <c>null</c>.
		/// </summary>
		private GenericVisualElem _owner = null;

		/// <summary>
		/// Id
		/// </summary>
		[DefaultSerialization("Id")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected long IdForSave
        {
            // Returns the id as held, so after a load that remapped an id, the next save writes
            // the replacement id.
            get { return _Id; }
            set 
            {
                // Four specific stored ids are translated to other ids, two of them to IdIextId
                // and IdTooltipId; every other value is stored unchanged.
                if  (value == 3096537052L)
                      _Id = 390574330L;
                else if (value == 3206511478)
                     _Id = 571893170;
                else if (value == 3750217316)
                     _Id = IdIextId;
                else if (value == 2953584269)
                     _Id = IdTooltipId;
                else
                    _Id = value;
            }
        }


        /// <summary>
        /// Zero until set by the constructor or IdForSave; the public Id property has no setter.
        /// </summary>
        protected long _Id = 0;

		/// <summary>
		/// Path is only for debugging purpose.
		/// </summary>
		protected string _stPathForDebugOutputOnly = string.Empty;

        /// <summary>
        /// Parent Visual Element Object (optional, maximum 1)
        /// </summary>
        private IVisualElem _parentElement = null;
        #endregion


        #region Constructors (Standard)
        /// <summary>
        /// Standard (empty) constructor.
        /// </summary>
        public VisualElemMember() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		public VisualElemMember(long Id, string stPathForDebuggingOnly, object Value)
		{
			// Assigns the field directly, so the remapping in IdForSave does not apply to ids
			// passed here.
			_Id = Id;
			_stPathForDebugOutputOnly = stPathForDebuggingOnly;
			_Value = Value;
		}

		#endregion

		#region DebugInfo

		/// <summary>
		/// Shown by the DebuggerDisplay attribute; for an ArrayList value only its first element is
		/// printed.
		/// </summary>
		private string DebugInfo
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Path: ");
				if (string.IsNullOrEmpty(_stPathForDebugOutputOnly))
				{
					sb.Append("(null)");
				}
				else
				{
					sb.Append(_stPathForDebugOutputOnly);
				}
				sb.Append(", ID: ").Append(_Id);
                sb.Append(", Value: ");
                if (_Value is ArrayList)
                    sb.Append("(ArrayList) ").Append(((ArrayList) _Value)[0]);
                else
				    sb.Append(_Value);
				return sb.ToString();
			}
		}

		#endregion

		#region implements IVisualElemMember

		/// <summary>
		/// Parent VisualElement that is always there.
		/// </summary>
		public IVisualElem ParentElement
		{
			get
			{
				return this._parentElement;
			}
			set
			{
				this._parentElement = value;
			}
		}

		public long Id
		{
			get { return _Id; }
		}
		#endregion

		/// <summary>
		/// Remembers the owner so the Value setter can ask it to rebuild its description tree. If
		/// the current value is a TypeNode, the owner is passed on to it; a TypeNode assigned later
		/// through Value is not handed the owner by this method.
		/// </summary>
		internal void SetOwner(GenericVisualElem genericVisualElem)
		{
			this._owner = genericVisualElem;

			TypeNode typeNode = this._Value as TypeNode;
			if (typeNode != null)
				typeNode.SetOwner(genericVisualElem);
		}

        public override void BeforeSerialize()
        {
            // With no archive info, every version-gated step below is skipped, so only the
            // structured-node cleanup can run.
            BeforeSerialize(null);
        }

        public override void BeforeSerialize(IArchiveVersionInfo info)
        {
            if (this._Value is IStructuredTypeNode)
            {

                // Fix NamedStylesInfo Errors:
                // Delete dynamic items if TypeNode has exactly two children, a
                // DynamicArrayNode and a BasicTypeNode. This is because of a bug when copying styles
                // from prio versions.
                TypeNode tNode = (TypeNode)this._Value;

                // Only the exact shape of a dynamic array first and a basic node second qualifies;
                // any other child layout is saved untouched.
                if (tNode.ChildCount == 2 &&
                    tNode.GetChild(0) is DynamicArrayNode &&
                    tNode.GetChild(1) is BasicTypeNode)
                {
                    DynamicArrayNode dArrayNode = (DynamicArrayNode)tNode.GetChild(0);

                    BasicTypeNode bNode = (BasicTypeNode)tNode.GetChild(1);
                    // The basic node's value is captured here and written back after the array is
                    // emptied, but only when it is not null.
                    object value = bNode.Value;

                    int maxDynamicCount = 0;
                    foreach (ITypeNode typeNodes in dArrayNode)
                        maxDynamicCount = Math.Max(typeNodes.ChildCount, maxDynamicCount);

                    // The array is emptied and its template set to null only when some node below
                    // it carries the SubElement attribute; otherwise it stays as it is.
                    ITypeNode[] typeNodesSub = Utilities.FindTypeNodesByAttribute(dArrayNode, "SubElement");
                    if (typeNodesSub != null && typeNodesSub.Length > 0)
                    {
                        dArrayNode.RemoveAllChilds();
                        dArrayNode.ChildTemplate = null;
                        if (value != null)
                            bNode.Value = value;
                    }
                    
                }
                
            }

            // Eliminating the bug that RGB Colors are fully transparent (Alpha = 0x00)
            if (info != null && info.GetTargetVersion(this) < new Version(3, 4, 4, 00))
            {
                // Runs only for an archive target below 3.4.4 and only on a list with at least one
                // element, of which only the first is examined.
                if (this._Value is ArrayList && ((ArrayList)this._Value).Count >= 1)
                {
                    ArrayList tempList = (ArrayList)this._Value;
                    object firstElementInList = tempList[0];

                    if (firstElementInList is NamedStyleColor)
                    {
                        tempList.Clear();
                        // The list is reduced to one entry, the original color as a uint ARGB
                        // value; opaque red, for instance, becomes 0xFFFF0000.
                        tempList.Add((uint)((NamedStyleColor)firstElementInList).OriginalColor.ToArgb());
                    }
                    else if (firstElementInList is IFontDescription)
                    {
                        // Here the whole list is replaced by a new one from the helper instead of
                        // being edited in place.
                        this._Value = FontArrayListHelper.CreateArrayListFont((IFontDescription)firstElementInList);
                    }
                }
            }

			if (this._Value is IVariableWithConversion)
			{
				if(info != null &&
					info.GetTargetVersion(this) < new Version(3, 5, 4, 0))
				{
					// For targets below 3.5.4 the conversion is dropped, and the member's own
					// value becomes the variable name string, so it stays a string after saving.
					IVariableWithConversion tempObj = (IVariableWithConversion)this._Value;
					this._Value = tempObj.Variable;
				}
			}

			// Remove variable input if it is a toggle/tap
			if (this._Value is String)
			{
				// This check runs before the next one and can feed it. For a target below 3.5.7,
				// the negated marker first becomes the plain marker and is then cleared to null.
				// For targets from 3.5.7 up to below 3.5.9, it only becomes the plain marker.
				if(
					"<NOT toggle/tap variable>".Equals(this._Value))
				{
					if(info != null &&
						info.GetTargetVersion(this) < new Version(3, 5, 9, 0))
					{
						this._Value = "<toggle/tap variable>";
					}
				}

				if("<toggle/tap variable>".Equals(this._Value))
				{
					if(info != null &&
						info.GetTargetVersion(this) < new Version(3, 5, 7, 0))
					{
						// A plain marker aimed at a target below 3.5.7 is saved as null, removing
						// the variable input.
						this._Value = null;
					}
				}
			}

            if (info != null && info.GetTargetVersion(this) < new Version(3, 5, 9, 30))
            { 
                IFontSizeObject font;

                if ((font = _Value as IFontSizeObject) != null)
                    _Value = font.Expression;
            }
        }
		public object Value
		{
			get
			{
                // For one specific id holding an ArrayList, reading may repair the stored list in
                // place before returning it; every other value is returned as stored.
                if (_Id == 3729828405L && _Value is ArrayList)
                {
                    // Colorlookup list´have the wrong alpha value (0x00) 
                    if (((ArrayList)_Value).Count == 5)
                    {
                        if (CompilerVersions.GE_V35_6_60)
                        {
                            ArrayList tempList = _Value as ArrayList;
                            // Five-element lists: element 4 is read as an integer and gets a full
                            // alpha byte when its alpha is zero, so 0x00FF8000 becomes 0xFFFF8000.
                            TypeSafeInteger tsi = new TypeSafeInteger(tempList[4]);
                            uint tempUint = tsi.AsUInt;
                            if ((tempUint & 0xff000000) == 0)
                                tempUint |= 0xff000000;
                            // Written back as a uint even when unchanged, so after the first read
                            // this element is always a uint.
                            tempList[4] = tempUint;
                        }
                    }
                    else if (((ArrayList)_Value).Count == 1)
                    {
                        if (CompilerVersions.GE_V35_8)
                        {
                            ArrayList resultListOfFontStyles = _Value as ArrayList;
                            object tempElement = resultListOfFontStyles[0];
                            // Single-element lists: a font whose color has alpha 0 gets the same
                            // RGB with alpha 255; any other first element is left alone.
                            INamedStyleFont2 font = resultListOfFontStyles[0] as INamedStyleFont2;
                            if (font != null)
                            {
                                object tempColor = font.FontColor;
                                if (tempColor is Color)
                                {
                                    Color fontColor = (Color)tempColor;
                                    if (fontColor.A == 0)
                                        font.SetFontColor(Color.FromArgb(255, fontColor));
                                }
                            }
                        }
                    }
                    return _Value;
                }
                else
                    return _Value;
			}
			set // Set
			{
				// NOTE: Das darf nicht zugelassen werden, vor allem bei Tables. 
				// Wenn sich der Owner in diesem Member ersetzt hat, gibt es Duplikate auf dem Stack.
				// Es bleibt nur _Value = value...
				if (!(_Id == 1223594359L && value is StructuredTypeNode))
				{
					// For the one id checked above, assigning a StructuredTypeNode is ignored and
					// the owner is not notified; any other assignment replaces the value.
					this._Value = value;

					// Without an owner set through SetOwner, the new value is stored but nothing
					// is rebuilt.
					if (_owner != null)
						this._owner.InvalidateDescriptionTree();
				}
			}
		}
        public override void AfterDeserialize()
        {
            // Runs once the member has been read back from an archive.
            CheckAndRemoveOldTextGuids();
        }

        private void CheckAndRemoveOldTextGuids()
        {
            // For the tooltip and text ids, a string equal to the text form of Guid.Empty becomes
            // an empty string; other ids and non-string values are left alone.
            if (_Id == IdTooltipId && _Value is string && (string)_Value == Guid.Empty.ToString())
                _Value = String.Empty;

            if (_Id == IdIextId && _Value is string && (string)_Value == Guid.Empty.ToString())
                _Value = String.Empty;
        }
    }
}
