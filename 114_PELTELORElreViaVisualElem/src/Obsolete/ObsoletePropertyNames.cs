/*
 * Translates member names of old visual element property structures into the property names used
 * now, through one case-insensitive lookup table filled once in the private constructor. Callers
 * go through the shared Singleton instance and its indexer: a name found in the table comes back
 * translated, and anything else comes back unchanged. The table is flat, so an old name maps to
 * one new name whatever structure or element it came from, and several old names may share one new
 * name.
 */
#pragma warning disable 618
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem.Obsolete
{
	/// <summary>
	/// This class is an auxiliary and should be overworked, it maps property names of version &lt;3.5.1 to the new properties in 3.5.1, in later versions
	/// all property names should be switched to the new names (with underlining _), but that is very complicated as lot of places must be change accordingly.
	/// </summary>
	class ObsoletePropertyNames
	{
		/// <summary>
		/// Created during type initialization, so the whole table is built before first use, and
		/// nothing in this class changes it afterwards; the private constructor keeps this the only
		/// instance.
		/// </summary>
		public static readonly ObsoletePropertyNames Singleton = new ObsoletePropertyNames();

		/// <summary>
		/// Keys are compared with OrdinalIgnoreCase, so 'IWIDTH', 'iwidth' and 'iWidth' all hit the
		/// same entry and return 'Width'. Add rejects a key already present under this comparer, so
		/// two keys differing only in letter case would make the constructor throw.
		/// </summary>
		Dictionary<string, string> _dicPropertyNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// returns the new name of a property for a possibly obsolete (not underlined with _) name, 
		/// if st is an existing property of standard elements it is just returned
		/// </summary>
		public string this[string st]
		{
			get
			{
				// Null or empty input is passed straight back; without this check TryGetValue
				// would throw ArgumentNullException for a null key.
				if(String.IsNullOrEmpty(st)) return st;
				
				string newname;
				// A hit returns the mapped name, for example 'dwFillFlags' gives 'Fillattributes'.
				// A miss falls through and returns the input, so a current name such as
				// 'Linewidth' passes unchanged. The lookup is not idempotent: 'iWidth' gives
				// 'Width', and feeding 'Width' back in gives 'Column width'.
				if(_dicPropertyNames.TryGetValue(st, out newname))
					return newname;
				return st;
			}
		}

		/// <summary>
		/// Entries are grouped by the element or structure they come from, but the grouping is only
		/// visual because all keys land in one table. Each Add needs a key not yet present,
		/// ignoring case. Otherwise building Singleton throws, and this surfaces as a
		/// TypeInitializationException on first use of the class.
		/// </summary>
		private ObsoletePropertyNames()
		{
			//Base properties
			_dicPropertyNames.Add("m_StaticPosition", "Position");	

			// Members of point and size structures are mapped by their bare names, so any member
			// called 'iX' or 'iPointCount' translates the same way wherever it appears.
			_dicPropertyNames.Add("pPoints", "Points");
			_dicPropertyNames.Add("iX", "X");
			_dicPropertyNames.Add("iY", "Y");
			_dicPropertyNames.Add("iPointCount", "Count");

			// 'm_Position' gives the same 'Position' as 'm_StaticPosition' above.
			_dicPropertyNames.Add("m_Position", "Position");	
			_dicPropertyNames.Add("m_Dimension", "Dimension");	
			_dicPropertyNames.Add("iWidth", "Width");
			_dicPropertyNames.Add("iHeight", "Height");

			//Position
			_dicPropertyNames.Add("m_iAngle", "Angle");

			////Animation
			_dicPropertyNames.Add("MoveTopLeftBy", "Movement topleft");
			// Translated names may contain spaces, as in 'Movement bottomright', so a result is
			// not guaranteed to be a valid identifier.
			_dicPropertyNames.Add("MoveBottomRightBy", "Movement bottomright");

			////Dimension
			_dicPropertyNames.Add("m_StaticCenter", "Center");

 			//Activate input parameters
			_dicPropertyNames.Add("m_pInputHandler", "Inputfunctionblock");	
		
			//Colors
			_dicPropertyNames.Add("m_StaticColors", "Colors");
			_dicPropertyNames.Add("NormalColors", "Normalstate");
			_dicPropertyNames.Add("AlarmColors", "Alarmstate");
			_dicPropertyNames.Add("dwFrameColor", "Framecolor");
			_dicPropertyNames.Add("dwFillColor", "Fillcolor");

			//Static look
			_dicPropertyNames.Add("m_StaticElementLook", "Elementlook");
			_dicPropertyNames.Add("iLineWidth", "Linewidth");
			_dicPropertyNames.Add("dwFillFlags", "Fillattributes");
			_dicPropertyNames.Add("dwFrameFlags", "Frameattributes");

			////Texts
			_dicPropertyNames.Add("m_stTextID", "TextID");
			_dicPropertyNames.Add("m_StaticTexts", "Texts");
			_dicPropertyNames.Add("stText", "Text");
			_dicPropertyNames.Add("stToolTip", "Tooltip");
			// The pointer-style names 'pstText' and 'pstToolTip' give the same results as 'stText'
			// and 'stToolTip'.
			_dicPropertyNames.Add("pstText", "Text");
			_dicPropertyNames.Add("pstToolTip", "Tooltip");

			////Text properties
			_dicPropertyNames.Add("m_pStaticTextProperties", "Text properties");
			// Some entries here and below map a name to itself, such as 'Font', 'Flags', 'Height'
			// and 'Color'. The indexer would return these unchanged anyway, so they only occupy
			// the key, and a later Add of the same key in any letter case would throw.
			_dicPropertyNames.Add("Alignment", "Text alignment");
			_dicPropertyNames.Add("Font", "Font");
			// 'Name' becomes 'Fontname' for every caller, not only inside text properties.
			_dicPropertyNames.Add("Name", "Fontname");
			_dicPropertyNames.Add("Flags", "Flags");
			_dicPropertyNames.Add("Height", "Height");
			_dicPropertyNames.Add("Color", "Color");

			////State
			_dicPropertyNames.Add("m_StaticState", "State");
			_dicPropertyNames.Add("bInvisible", "Invisible");
			_dicPropertyNames.Add("bInputDeactivated", "Deactivate inputs");

			//Type
			_dicPropertyNames.Add("m_StaticType", "Type of element");

			//Security
			_dicPropertyNames.Add("m_SecurityProperties", "Security");
			_dicPropertyNames.Add("AccessRights", "Access rights");

			//Animation
			_dicPropertyNames.Add("m_pAbsoluteAnimation", "Absolute movement");
			_dicPropertyNames.Add("m_pRelativeAnimation", "Relative movement");

			//////Absolute movement
			_dicPropertyNames.Add("Data", "Data");
			_dicPropertyNames.Add("MoveBy", "Movement");
			_dicPropertyNames.Add("RotateBy", "Rotation");
			_dicPropertyNames.Add("ScaleBy", "Scaling");

			//////Relative movement
			_dicPropertyNames.Add("RotateInteriorBy", "Interior rotation");

			//Animation
			////Animationsitem Polygon inner rotation
			_dicPropertyNames.Add("m_pDynamicPolygonVariable", "Dynamic values");	

			////Changes of text properties
			_dicPropertyNames.Add("m_pTextPropChanges", "Font variables");
			
			////Changes to font properties
			_dicPropertyNames.Add("FontProperties", "Font properties");

			////Text changes
			_dicPropertyNames.Add("m_pTextChanges", "Text variables");

			////Color Variables
			_dicPropertyNames.Add("m_pColorVariables", "Color variables");
			_dicPropertyNames.Add("ColorVars", "Color variables");

			////Look Variables
			_dicPropertyNames.Add("m_pLookVariables", "Look variables");

			////State Variables
			_dicPropertyNames.Add("m_pStateVariables", "State variables");
			_dicPropertyNames.Add("State", "State");

			////Static bitmap properties
			////Switchbuttontext / Animationtext
			_dicPropertyNames.Add("pVarAdr", "Output variable");
			_dicPropertyNames.Add("dwVarType", "Type of variable");

			////Dynamic Texts
			_dicPropertyNames.Add("m_pDynamicText", "Dynamic texts");
			_dicPropertyNames.Add("stTextList", "Textlist");
			_dicPropertyNames.Add("stTextIndex", "Textindex");
			_dicPropertyNames.Add("stTooltipIndex", "Tooltipindex");
			_dicPropertyNames.Add("m_stTextGuid", "Text Guid");
			_dicPropertyNames.Add("m_stTooltipGuid", "Tooltip Guid");
			_dicPropertyNames.Add("pVarText", "Text Variable");
			_dicPropertyNames.Add("pVarTooltip", "Tooltip Variable");

			////Static bitmaps
			_dicPropertyNames.Add("pVariable", "Variable");

			////Button
			_dicPropertyNames.Add("bToggleOnCapturedUp", "Toggle on up if captured");
			_dicPropertyNames.Add("bTapFalse", "Tap False");
			_dicPropertyNames.Add("bTapOnEnterIfCaptured", "Tap on enter if captured");

			////Animationsitem Animationtext
			_dicPropertyNames.Add("m_iButtonheight", "Buttonheight");
			_dicPropertyNames.Add("m_BitmapInfo", "BitmapInfo");

			////Dynamic Bitmaps
			_dicPropertyNames.Add("m_stStaticID", "Static ID");
			_dicPropertyNames.Add("m_pButtonStateVariable", "Buttonstate variable");
			_dicPropertyNames.Add("m_pBitmapID", "Bitmap ID variable");
			// 'stBitmapID' and 'm_pBitmapID' differ only by prefix yet get distinct results,
			// 'Bitmap ID' and 'Bitmap ID variable'.
			_dicPropertyNames.Add("stBitmapID", "Bitmap ID");

			////Animationscitem static bitmap
			_dicPropertyNames.Add("m_bIsotropic", "Isotropic");
			_dicPropertyNames.Add("m_bClip", "Clipping");

		
			////////////////////////////// Frames ////////////////////////////////		
			
			////Static frame Container
			_dicPropertyNames.Add("m_References", "References");
			// 'm_References' and 'pReferences' both give 'References', and 'm_bShowFrame' and
			// 'm_bDrawFrame' both give 'Show frame'. 'm_bClipFrame' shares 'Clipping' with
			// 'm_bClip' above.
			_dicPropertyNames.Add("pReferences", "References");
			_dicPropertyNames.Add("m_bShowFrame", "Show frame");
			_dicPropertyNames.Add("m_bDrawFrame", "Show frame");
			_dicPropertyNames.Add("m_bClipFrame", "Clipping");
			_dicPropertyNames.Add("m_bTransparent", "Transparent");
			_dicPropertyNames.Add("m_dwTransparentColor", "Transparent color");
			_dicPropertyNames.Add("m_nIsotropicType", "Scaletype");
			
			
			////////////////////////////// Rectangle ////////////////////////////////		
			
			////Static ellipse
			_dicPropertyNames.Add("dwNormalcolor", "Color");
			_dicPropertyNames.Add("dwAlarmcolor", "Alarmcolor");

			
			////////////////////////////// Line ////////////////////////////////		

			////Line in general
			_dicPropertyNames.Add("_StaticColors", "Colors");
			_dicPropertyNames.Add("_StaticLineWidth", "Linewidth");
			_dicPropertyNames.Add("_bLineFromTopLeft", "FromTopLeft");
			_dicPropertyNames.Add("_pAbsoluteAnimation", "Absolute movement");
			_dicPropertyNames.Add("_pRelativeAnimation", "Relative movement");
			_dicPropertyNames.Add("_pTextChanges", "Text variables");
			_dicPropertyNames.Add("_pDynamicText", "Dynamic texts");
			_dicPropertyNames.Add("_pTextPropChanges", "Font variables");
			
			////Dynamic line
			_dicPropertyNames.Add("_pColorVariables", "Color variables");
			_dicPropertyNames.Add("_pStateVariables", "State variables");
			_dicPropertyNames.Add("_pLineWidthVariable", "Linewidth Variable");
			_dicPropertyNames.Add("_pLineDirectionVariable", "Linedirection Variable");
			
			////Static line
			_dicPropertyNames.Add("_pPenStyleVariable", "Linestyle variable");
			_dicPropertyNames.Add("_StaticPenStyle", "Linestyle");

			////Container
			_dicPropertyNames.Add("m_pSwitchFrameVariable", "Switch frame variable");

		
			////////////////////////////// Table ////////////////////////////////		

			////Column Headers
			_dicPropertyNames.Add("DataArray", "Data array");
			_dicPropertyNames.Add("TextAlignment", "Text in headline");

			////Properties
			_dicPropertyNames.Add("pstColumnTitle", "Column header");
			// The bare name 'Width' maps to 'Column width', although 'iWidth' maps to 'Width'. Any
			// 'Width' looked up here, whether from a table or not, gets the column name.
			_dicPropertyNames.Add("Width", "Column width");
			_dicPropertyNames.Add("UseTemplate", "Use template");
			_dicPropertyNames.Add("UseTextAlignmentInTitle", "Use text alignment in headline");

			////Container
			_dicPropertyNames.Add("ShowRowHeader", "Row header");
			// 'ShowColumnHeader' and 'pstColumnTitle' both resolve to 'Column header'.
			_dicPropertyNames.Add("ShowColumnHeader", "Column header");
			_dicPropertyNames.Add("RowHeight", "Row height");
			_dicPropertyNames.Add("RowHeaderWidth", "Row header width");
			_dicPropertyNames.Add("ScrollbarSize", "Scrollbar size");
			_dicPropertyNames.Add("m_SelectionConfiguration", "Selection");
			_dicPropertyNames.Add("dwSelectionColor", "Selection color");
			_dicPropertyNames.Add("bApplyColorToTemplates", "Apply to columns");
			_dicPropertyNames.Add("SelectionType", "Selection type");
			_dicPropertyNames.Add("bHighlightCells", "Frame around selected cells");
			_dicPropertyNames.Add("pSelXVariable", "Variable for selection X");
			_dicPropertyNames.Add("pSelYVariable", "Variable for selection Y");
			_dicPropertyNames.Add("pSelXValidVariable", "Variable for valid selection X");
			_dicPropertyNames.Add("pSelYValidVariable", "Variable for valid selection Y");

		
			////////////////////////////// Diagrams ////////////////////////////////		

			////Settings for arrows
			_dicPropertyNames.Add("m_Arrow", "Arrow");
			_dicPropertyNames.Add("ArrowType", "Arrowtype");
			_dicPropertyNames.Add("dwArrowColor", "Arrowcolor");
			_dicPropertyNames.Add("iArrowStart", "Arrow start");
			_dicPropertyNames.Add("iArrowEnd", "Arrow end");

			//Settings for the label
			_dicPropertyNames.Add("m_Labels", "Label");
			// 'm_Labels' and 'm_LabelPosition' both collapse to 'Label', so the original name
			// cannot be recovered from the result.
			_dicPropertyNames.Add("m_LabelPosition", "Label");
			_dicPropertyNames.Add("pstUnit", "Unit");
			_dicPropertyNames.Add("pstUnitLabelFormat", "Scale format (C-Syntax)");
			_dicPropertyNames.Add("iXTextSize", "max. text width of labels");
			_dicPropertyNames.Add("iYTextSize", "Text height of labels");
		
			//Scale
			_dicPropertyNames.Add("m_Scale", "Scale");
			_dicPropertyNames.Add("rScaleStart", "Scale start");
			_dicPropertyNames.Add("rScaleEnd", "Scale end");
			_dicPropertyNames.Add("rMainScale", "Main scale");
			_dicPropertyNames.Add("rSubScale", "Sub scale");

			////Additional settings
			_dicPropertyNames.Add("m_AdditionalSettings", "Additional settings");
			_dicPropertyNames.Add("bFrameInside", "Frame inside");
			_dicPropertyNames.Add("bFrameOutside", "Frame outside");
			_dicPropertyNames.Add("bAdditionalArrow", "Additional arrow");

			
			//Static Bar
			_dicPropertyNames.Add("RealValue", "Variable");
			
			//Color ranges
			_dicPropertyNames.Add("ColorAreas", "Color areas");
			// 'ColorAreas' and 'm_ColorAreasConf' both give 'Color areas'.
			_dicPropertyNames.Add("m_ColorAreasConf", "Color areas");
			_dicPropertyNames.Add("bDurableColorAreas", "Durable color areas");
			_dicPropertyNames.Add("byInsertNewColorArea", "Insert new color area");
			_dicPropertyNames.Add("rBegin", "Begin of area");
			_dicPropertyNames.Add("rEnd", "End of area");
			_dicPropertyNames.Add("dwColor", "Color");


			//Dynamic Bar
			_dicPropertyNames.Add("m_Bar", "Bar");
			_dicPropertyNames.Add("DiagramType", "Diagram type");
			_dicPropertyNames.Add("BarOrientation", "Orientation");
			_dicPropertyNames.Add("RunningDirectionHorizontal", "Running direction");
			// Horizontal and vertical running directions share the result 'Running direction'.
			_dicPropertyNames.Add("RunningDirectionVertical", "Running direction");
			_dicPropertyNames.Add("bElementFrame", "Element frame");
			_dicPropertyNames.Add("m_Colors", "Colors");
			_dicPropertyNames.Add("dwBarColor", "Bar color");
			_dicPropertyNames.Add("bBarBackground", "Bar background");
		
			//Alarm settings
			_dicPropertyNames.Add("AlarmColorConf", "Alarm color");
			_dicPropertyNames.Add("rAlarmValue", "Alarm value");
			_dicPropertyNames.Add("AlarmCondition", "Condition");
			_dicPropertyNames.Add("bUseColorAreas", "Use color areas");
		}
	}
}
#pragma warning restore 618
