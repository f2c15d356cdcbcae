/*
 * Exposes the text editor's user settings as static typed properties, all stored as named values
 * in one sub key under the current-user root of the option storage. Every property goes through
 * the private OptionKey accessor, which opens that sub key again on each use. Each getter asks
 * HasValue whether a value of the expected type is stored and returns a fixed default when it is
 * not. Integers, floats, booleans and font names are stored as they are. Wrap, Folding,
 * AutoIndent, ClickAction, FontStyle and Color values are written as invariant strings by shared
 * TypeConverter instances and parsed back on read. The class keeps no state besides these
 * constants and converters, so its properties can be read or written in any order.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ControlsContrib.Common;
using System.ComponentModel;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Declared abstract so it cannot be instantiated, and it has no instance members. With no
	/// access modifier at namespace level it is internal, so only code in the same assembly can
	/// reach these settings.
	/// </summary>
	abstract class OptionsHelper
	{

		#region Fields
		
		/// <summary>
		/// Each constant names the value under which one property is stored. Renaming a constant
		/// leaves any saved value under the old name, and the getter then falls back to its
		/// default. Only the constant decides where a value lives; the property's own name plays no
		/// part in it.
		/// </summary>
		static readonly string TAB_SIZE = "TabSize";
		static readonly string INDENT_SIZE = "IndentSize";
		static readonly string NO_TABS = "NoTabs";
		static readonly string UNDO_COUNT = "UndoCount";
		static readonly string WRAP = "Wrap";
		static readonly string MAX_LINE_LENGTH = "MaxLineLength";
		static readonly string FOLDING = "Folding";
		static readonly string AUTO_INDENT = "AutoIndent";
		static readonly string FONT = "Font";
		static readonly string FONT_SIZE = "FontSize";
		static readonly string LINE_HIGHLIGHT = "LineHighlight";
		static readonly string LINE_HIGHLIGHT_COLOR = "LineHighlightColor";
		static readonly string BRACKET_HIGHLIGHT = "BracketHighlight";
		static readonly string BRACKET_HIGHLIGHT_COLOR = "BracketHighlightColor";
		static readonly string EOL_MARKERS = "EolMarkers";
		static readonly string EOL_MARKER_COLOR = "EolMarkerColor";
		static readonly string WRAP_GUIDE = "WrapGuide";
		static readonly string WRAP_GUIDE_COLOR = "WrapGuideColor";
		static readonly string CARET_COLOR = "CaretColor";
		static readonly string SELECTION_COLOR = "SelectionColor";
		static readonly string INACTIVE_SELECTION_COLOR = "InactiveSelectionColor";
		static readonly string MARGIN_BACKGROUND_COLOR = "MarginBackgroundColor";
		static readonly string MARGIN_FOREGROUND_COLOR = "MarginForegroundColor";
		static readonly string MARGIN_HIGHLIGHT_COLOR = "MarginHighlightColor";
		static readonly string MARGIN_BRACKET_HIGHLIGHT = "MarginBracketHighlight";
		static readonly string MARGIN_BRACKET_HIGHLIGHT_COLOR = "MarginBracketHighlightColor";
		static readonly string MARGIN_FOCUS_BORDER_COLOR = "MarginFocusBorderColor";
		static readonly string MARGIN_NO_FOCUS_BORDER_COLOR = "MarginNoFocusBorderColor";
		static readonly string MARGIN_FONT = "MarginFont";
		static readonly string MARGIN_FONT_SIZE = "MarginFontSize";
		static readonly string MARGIN_FONT_STYLE = "MarginFontStyle";
		static readonly string MARGIN_LINE_NUMBERS = "MarginLineNumbers";
		static readonly string MARGIN_HIGHLIGHT_CURRENT_LINE = "MarginHighlightCurrentLine";
		static readonly string MARGIN_CLICK_ACTION = "MarginClickAction";
		static readonly string MARGIN_SHIFT_CLICK_ACTION = "MarginShiftClickAction";
		static readonly string MARGIN_CONTROL_CLICK_ACTION = "MarginControlClickAction";
		static readonly string MARGIN_ALT_CLICK_ACTION = "MarginAltClickAction";
		static readonly string FOLD_LINE_FOREGROUND_COLOR = "FoldLineForegroundColor";
		static readonly string FOLD_LINE_BACKGROUND_COLOR = "FoldLineBackgroundColor";
		static readonly string FOLD_LINE_FONT_STYLE = "FoldLineFontStyle";
		static readonly string BOOLEAN_FOREGROUND_COLOR = "BooleanForegroundColor";
		static readonly string BOOLEAN_BACKGROUND_COLOR = "BooleanBackgroundColor";
		static readonly string BOOLEAN_FONT_STYLE = "BooleanFontStyle";
		static readonly string DATE_FOREGROUND_COLOR = "DateForegroundColor";
		static readonly string DATE_BACKGROUND_COLOR = "DateBackgroundColor";
		static readonly string DATE_FONT_STYLE = "DateFontStyle";
		static readonly string DATEANDTIME_FOREGROUND_COLOR = "DateAndTimeForegroundColor";
		static readonly string DATEANDTIME_BACKGROUND_COLOR = "DateAndTimeBackgroundColor";
		static readonly string DATEANDTIME_FONT_STYLE = "DateAndTimeFontStyle";
		static readonly string DURATION_FOREGROUND_COLOR = "DurationForegroundColor";
		static readonly string DURATION_BACKGROUND_COLOR = "DurationBackgroundColor";
		static readonly string DURATION_FONT_STYLE = "DurationFontStyle";
		static readonly string TIMEOFDAY_FOREGROUND_COLOR = "TimeOfDayForegroundColor";
		static readonly string TIMEOFDAY_BACKGROUND_COLOR = "TimeOfDayBackgroundColor";
		static readonly string TIMEOFDAY_FONT_STYLE = "TimeOfDayFontStyle";
		static readonly string DOUBLEBYTESTRING_FOREGROUND_COLOR = "DoubleByteStringForegroundColor";
		static readonly string DOUBLEBYTESTRING_BACKGROUND_COLOR = "DoubleByteStringBackgroundColor";
		static readonly string DOUBLEBYTESTRING_FONT_STYLE = "DoubleByteStringFontStyle";
		static readonly string SINGLEBYTESTRING_FOREGROUND_COLOR = "SingleByteStringForegroundColor";
		static readonly string SINGLEBYTESTRING_BACKGROUND_COLOR = "SingleByteStringBackgroundColor";
		static readonly string SINGLEBYTESTRING_FONT_STYLE = "SingleByteStringFontStyle";
		static readonly string INTEGER_FOREGROUND_COLOR = "IntegerForegroundColor";
		static readonly string INTEGER_BACKGROUND_COLOR = "IntegerBackgroundColor";
		static readonly string INTEGER_FONT_STYLE = "IntegerFontStyle";
		static readonly string REAL_FOREGROUND_COLOR = "RealForegroundColor";
		static readonly string REAL_BACKGROUND_COLOR = "RealBackgroundColor";
		static readonly string REAL_FONT_STYLE = "RealFontStyle";
		static readonly string COMMENT_FOREGROUND_COLOR = "CommentForegroundColor";
		static readonly string COMMENT_BACKGROUND_COLOR = "CommentBackgroundColor";
		static readonly string COMMENT_FONT_STYLE = "CommentFontStyle";
		static readonly string DOC_COMMENT_FOREGROUND_COLOR = "DocCommentForegroundColor";
		static readonly string DOC_COMMENT_BACKGROUND_COLOR = "DocCommentBackgroundColor";
		static readonly string DOC_COMMENT_FONT_STYLE = "DocCommentFontStyle";
		static readonly string PRAGMA_FOREGROUND_COLOR = "PragmaForegroundColor";
		static readonly string PRAGMA_BACKGROUND_COLOR = "PragmaBackgroundColor";
		static readonly string PRAGMA_FONT_STYLE = "PragmaFontStyle";
		static readonly string REGION_PRAGMA_FOREGROUND_COLOR = "RegionPragmaForegroundColor";
		static readonly string REGION_PRAGMA_BACKGROUND_COLOR = "RegionPragmaBackgroundColor";
		static readonly string REGION_PRAGMA_FONT_STYLE = "RegionPragmaFontStyle";
		static readonly string DIRECTVARIABLE_FOREGROUND_COLOR = "DirectVariableForegroundColor";
		static readonly string DIRECTVARIABLE_BACKGROUND_COLOR = "DirectVariableBackgroundColor";
		static readonly string DIRECTVARIABLE_FONT_STYLE = "DirectVariableFontStyle";
		static readonly string IDENTIFIER_FOREGROUND_COLOR = "IdentifierForegroundColor";
		static readonly string IDENTIFIER_BACKGROUND_COLOR = "IdentifierBackgroundColor";
		static readonly string IDENTIFIER_FONT_STYLE = "IdentifierFontStyle";
		static readonly string OPERATOR_FOREGROUND_COLOR = "OperatorForegroundColor";
		static readonly string OPERATOR_BACKGROUND_COLOR = "OperatorBackgroundColor";
		static readonly string OPERATOR_FONT_STYLE = "OperatorFontStyle";
		static readonly string KEYWORD_FOREGROUND_COLOR = "KeywordForegroundColor";
		static readonly string KEYWORD_BACKGROUND_COLOR = "KeywordBackgroundColor";
		static readonly string KEYWORD_FONT_STYLE = "KeywordFontStyle";
		static readonly string ERROR_FOREGROUND_COLOR = "ErrorForegroundColor";
		static readonly string ERROR_BACKGROUND_COLOR = "ErrorBackgroundColor";
		static readonly string ERROR_FONT_STYLE = "ErrorFontStyle";
		/// <summary>
		/// Only this one of the monitoring settings is a bool. The colour and length settings after
		/// it use the same string and int patterns as the editor settings above.
		/// </summary>
		static readonly string ENABLE_INLINE_MONITORING = "EnableInlineMonitoring";
		static readonly string MONITORING_FOREGROUND_COLOR = "MonitoringForegroundColor";
		static readonly string MONITORING_BACKGROUND_COLOR = "MonitoringBackgroundColor";
		static readonly string FLOW_CONTROL_FOREGROUND_COLOR = "FlowControlForegroundColor";
		static readonly string FLOW_CONTROL_BACKGROUND_COLOR = "FlowControlBackgroundColor";
		static readonly string MONITORING_FLOAT_PRECISION = "MonitoringFloatPrecision";
		static readonly string MONITORING_STRING_LENGTH = "MonitoringStringLength";
        /// <summary>
        /// These two view flags are stored as native bools like the other switches. Both default to
        /// off.
        /// </summary>
        static readonly string VIEW_WHITESPACE = "ViewWhitespace";
        static readonly string VIEW_INDENTATION_GUIDES = "ViewIndentationGuides";
		/// <summary>
		/// The only public member besides the properties, so other code can open the same sub key
		/// by name. OptionKey passes this string to CreateSubKey below the current-user root.
		/// Changing it moves every setting at once, and previously saved values are no longer
		/// found.
		/// </summary>
		public static readonly string SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";
		/// <summary>
		/// Converters are fetched once, when the type is initialised, and shared by every property
		/// of the matching type. Wrap, Folding and AutoIndent each have a single property that uses
		/// their converter.
		/// </summary>
		static readonly TypeConverter WRAP_CONVERTER = TypeDescriptor.GetConverter(typeof(Wrap));
		static readonly TypeConverter FOLDING_CONVERTER = TypeDescriptor.GetConverter(typeof(Folding));
		static readonly TypeConverter AUTO_INDENT_CONVERTER = TypeDescriptor.GetConverter(typeof(AutoIndent));
		/// <summary>
		/// Shared by every FontStyle property. FontStyle is a flags enumeration, so a combined
		/// style such as Bold with Italic is written as one comma-separated list of member names
		/// and parsed back into the combined value.
		/// </summary>
		static readonly TypeConverter FONT_STYLE_CONVERTER = TypeDescriptor.GetConverter(typeof(FontStyle));
		/// <summary>
		/// Shared by every Color property. The invariant-string calls keep the stored text
		/// independent of the user's culture, so a value saved under one locale still parses under
		/// another.
		/// </summary>
		static readonly TypeConverter COLOR_CONVERTER = TypeDescriptor.GetConverter(typeof(Color));
		/// <summary>
		/// Used by the four margin click-action properties, which store their enum values as text
		/// under separate names.
		/// </summary>
		static readonly TypeConverter CLICK_ACTION_CONVERTER = TypeDescriptor.GetConverter(typeof(ClickAction));

		#endregion Fields

		#region Properties

		/// <summary>
		/// Stored as a native int, with a default of 4 when no int is stored.
		/// </summary>
		public static int TabSize
		{
			 // HasValue is checked with the expected type before the unboxing cast, so the cast
			 // only runs after that check reports true. Otherwise the literal default is returned.
			 // A stored value of another type counts as absent here.
			 get { return OptionKey.HasValue(TAB_SIZE, typeof(int)) ? (int)OptionKey[TAB_SIZE] : 4; }
			 // The value is stored unchanged, and nothing here limits its range. A zero or
			 // negative size is saved and later returned as is.
			 set { OptionKey[TAB_SIZE] = value; }
		}

		/// <summary>
		/// Kept under its own name, apart from TabSize. Both default to 4, but changing one never
		/// changes the other.
		/// </summary>
		public static int IndentSize
		{
			 get { return OptionKey.HasValue(INDENT_SIZE, typeof(int)) ? (int)OptionKey[INDENT_SIZE] : 4; }
			 set { OptionKey[INDENT_SIZE] = value; }
		}

		/// <summary>
		/// Defaults to false.
		/// </summary>
		public static bool NoTabs
		{
			 // When no bool is stored, && short-circuits and the indexer is never read. For
			 // example, with nothing saved the result is false; with true saved the result is
			 // true.
			 get { return OptionKey.HasValue(NO_TABS, typeof(bool)) && (bool)OptionKey[NO_TABS]; }
			 set { OptionKey[NO_TABS] = value; }
		}

		/// <summary>
		/// Defaults to 100 when no int is stored. Like the other ints, the setter saves whatever it
		/// is given.
		/// </summary>
		public static int UndoCount
		{
			 get { return OptionKey.HasValue(UNDO_COUNT, typeof(int)) ? (int)OptionKey[UNDO_COUNT] : 100; }
			 set { OptionKey[UNDO_COUNT] = value; }
		}

		/// <summary>
		/// Enum settings are stored as text rather than as numbers. For example, setting Wrap.Off
		/// writes the member name "Off", and the getter parses "Off" back into Wrap.Off. This keeps
		/// the stored value tied to the member name instead of its numeric value.
		/// </summary>
		public static Wrap Wrap
		{
			 // The conversion is not wrapped in a try block. If the stored text names no Wrap
			 // member, the converter's exception reaches the caller instead of producing the
			 // Wrap.Off default.
			 get { return OptionKey.HasValue(WRAP, typeof(string)) ? (Wrap)WRAP_CONVERTER.ConvertFromInvariantString((string)OptionKey[WRAP]) : Wrap.Off; }
			 // ConvertToInvariantString turns the enum into its name before storing it. This
			 // matches the typeof(string) check the getter makes.
			 set { OptionKey[WRAP] = WRAP_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to 0 when no int is stored.
		/// </summary>
		public static int MaxLineLength
		{
			 get { return OptionKey.HasValue(MAX_LINE_LENGTH, typeof(int)) ? (int)OptionKey[MAX_LINE_LENGTH] : 0; }
			 set { OptionKey[MAX_LINE_LENGTH] = value; }
		}

		/// <summary>
		/// Uses the same string round trip as Wrap, with Folding.On as the default.
		/// </summary>
		public static Folding Folding
		{
			 get { return OptionKey.HasValue(FOLDING, typeof(string)) ? (Folding)FOLDING_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLDING]) : Folding.On; }
			 set { OptionKey[FOLDING] = FOLDING_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Uses the same string round trip, with a default of AutoIndent.SmartWithCodeCompletion.
		/// </summary>
		public static AutoIndent AutoIndent
		{
			 get { return OptionKey.HasValue(AUTO_INDENT, typeof(string)) ? (AutoIndent)AUTO_INDENT_CONVERTER.ConvertFromInvariantString((string)OptionKey[AUTO_INDENT]) : AutoIndent.SmartWithCodeCompletion; }
			 set { OptionKey[AUTO_INDENT] = AUTO_INDENT_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// The font is kept as a family name string. No converter is involved, and the getter
		/// returns exactly the text that was stored.
		/// </summary>
		public static string Font
		{
			 // FontFamily.GenericMonospace.Name is evaluated on each read that finds no stored
			 // name. The default is therefore whatever monospace family name the machine reports
			 // at that moment; it is never written back.
			 get { return OptionKey.HasValue(FONT, typeof(string)) ? (string)OptionKey[FONT] : FontFamily.GenericMonospace.Name; }
			 set { OptionKey[FONT] = value; }
		}

		/// <summary>
		/// Stored as a native float, and HasValue is asked for typeof(float). A size saved under
		/// another numeric type is treated as missing.
		/// </summary>
		public static float FontSize
		{
			 // The int literal 9 is converted to 9f, because the other branch of the conditional
			 // is float.
			 get { return OptionKey.HasValue(FONT_SIZE, typeof(float)) ? (float)OptionKey[FONT_SIZE] : 9; }
			 set { OptionKey[FONT_SIZE] = value; }
		}

		/// <summary>
		/// Defaults to true.
		/// </summary>
		public static bool LineHighlight
		{
			 // The opposite pattern to NoTabs. With no bool stored, !HasValue is true and ||
			 // short-circuits to true without reading the indexer. With false stored, it evaluates
			 // to false || false, which is false.
			 get { return !OptionKey.HasValue(LINE_HIGHLIGHT, typeof(bool)) || (bool)OptionKey[LINE_HIGHLIGHT]; }
			 set { OptionKey[LINE_HIGHLIGHT] = value; }
		}

		/// <summary>
		/// Colours follow the enum pattern: they are stored as invariant strings and checked with
		/// typeof(string). This one defaults to Color.LightYellow.
		/// </summary>
		public static Color LineHighlightColor
		{
			 // An unparseable stored string makes ConvertFromInvariantString throw here rather
			 // than fall back to LightYellow. The cast to Color unboxes the converter's object
			 // result.
			 get { return OptionKey.HasValue(LINE_HIGHLIGHT_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[LINE_HIGHLIGHT_COLOR]) : Color.LightYellow; }
			 // Writing turns the colour into text first. Color.LightYellow, for instance, is saved
			 // under its known-colour name rather than as separate components.
			 set { OptionKey[LINE_HIGHLIGHT_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to true, like LineHighlight. Its colour is a separate setting that defaults to
		/// Color.Black.
		/// </summary>
		public static bool BracketHighlight
		{
			 get { return !OptionKey.HasValue(BRACKET_HIGHLIGHT, typeof(bool)) || (bool)OptionKey[BRACKET_HIGHLIGHT]; }
			 set { OptionKey[BRACKET_HIGHLIGHT] = value; }
		}

		public static Color BracketHighlightColor
		{
			 get { return OptionKey.HasValue(BRACKET_HIGHLIGHT_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[BRACKET_HIGHLIGHT_COLOR]) : Color.Black; }
			 set { OptionKey[BRACKET_HIGHLIGHT_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to false through the &amp;&amp; pattern. Its colour setting below defaults to
		/// Color.Teal.
		/// </summary>
		public static bool EolMarkers
		{
			 // Short-circuits to false when nothing is stored, so the indexer is never read in
			 // that case.
			 get { return OptionKey.HasValue(EOL_MARKERS, typeof(bool)) && (bool)OptionKey[EOL_MARKERS]; }
			 set { OptionKey[EOL_MARKERS] = value; }
		}

		public static Color EolMarkerColor
		{
			 get { return OptionKey.HasValue(EOL_MARKER_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[EOL_MARKER_COLOR]) : Color.Teal; }
			 set { OptionKey[EOL_MARKER_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to false. The guide's colour is stored separately and defaults to
		/// Color.SteelBlue.
		/// </summary>
		public static bool WrapGuide
		{
			 get { return OptionKey.HasValue(WRAP_GUIDE, typeof(bool)) && (bool)OptionKey[WRAP_GUIDE]; }
			 set { OptionKey[WRAP_GUIDE] = value; }
		}

		public static Color WrapGuideColor
		{
			 get { return OptionKey.HasValue(WRAP_GUIDE_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[WRAP_GUIDE_COLOR]) : Color.SteelBlue; }
			 set { OptionKey[WRAP_GUIDE_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to Color.Black. The two selection colours that follow use the same string round
		/// trip.
		/// </summary>
		public static Color CaretColor
		{
			 get { return OptionKey.HasValue(CARET_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[CARET_COLOR]) : Color.Black; }
			 set { OptionKey[CARET_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color SelectionColor
		{
			 get { return OptionKey.HasValue(SELECTION_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[SELECTION_COLOR]) : Color.LightSteelBlue; }
			 set { OptionKey[SELECTION_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// The only colour here whose default is computed rather than being a fixed Color member.
		/// </summary>
		public static Color InactiveSelectionColor
		{
			 // ColorHelper.CalculateColor is called with the current SystemColors.Control and
			 // SystemColors.Window on every read that finds no stored string. The default follows
			 // the system colours in effect at that moment, unlike a value once saved, which stays
			 // fixed.
			 get { return OptionKey.HasValue(INACTIVE_SELECTION_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[INACTIVE_SELECTION_COLOR]) : ColorHelper.CalculateColor(SystemColors.Control, SystemColors.Window, 255); }
			 set { OptionKey[INACTIVE_SELECTION_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Margin colours default to white background, SteelBlue foreground and Firebrick
		/// highlight. Each is stored under its own name, so changing one leaves the others at their
		/// saved values or defaults.
		/// </summary>
		public static Color MarginBackgroundColor
		{
			 get { return OptionKey.HasValue(MARGIN_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[MARGIN_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color MarginForegroundColor
		{
			 get { return OptionKey.HasValue(MARGIN_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_FOREGROUND_COLOR]) : Color.SteelBlue; }
			 set { OptionKey[MARGIN_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color MarginHighlightColor
		{
			 get { return OptionKey.HasValue(MARGIN_HIGHLIGHT_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_HIGHLIGHT_COLOR]) : Color.Firebrick; }
			 set { OptionKey[MARGIN_HIGHLIGHT_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static bool MarginBracketHighlight
		{
			 get { return !OptionKey.HasValue(MARGIN_BRACKET_HIGHLIGHT, typeof(bool)) || (bool)OptionKey[MARGIN_BRACKET_HIGHLIGHT]; }
			 set { OptionKey[MARGIN_BRACKET_HIGHLIGHT] = value; }
		}

		public static Color MarginBracketHighlightColor
		{
			 get { return OptionKey.HasValue(MARGIN_BRACKET_HIGHLIGHT_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_BRACKET_HIGHLIGHT_COLOR]) : Color.SteelBlue; }
			 set { OptionKey[MARGIN_BRACKET_HIGHLIGHT_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color MarginFocusBorderColor
		{
			 get { return OptionKey.HasValue(MARGIN_FOCUS_BORDER_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_FOCUS_BORDER_COLOR]) : Color.Teal; }
			 set { OptionKey[MARGIN_FOCUS_BORDER_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color MarginNoFocusBorderColor
		{
			 get { return OptionKey.HasValue(MARGIN_NO_FOCUS_BORDER_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_NO_FOCUS_BORDER_COLOR]) : Color.LightGray; }
			 set { OptionKey[MARGIN_NO_FOCUS_BORDER_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Independent of Font even though both default to the generic monospace family name.
		/// Setting the editor font does not change the margin font.
		/// </summary>
		public static string MarginFont
		{
			 get { return OptionKey.HasValue(MARGIN_FONT, typeof(string)) ? (string)OptionKey[MARGIN_FONT] : FontFamily.GenericMonospace.Name; }
			 set { OptionKey[MARGIN_FONT] = value; }
		}

		/// <summary>
		/// Uses the same float storage as FontSize, but with its own value name.
		/// </summary>
		public static float MarginFontSize
		{
			 // The default is written as a float literal, 8.25F, so no conversion is needed.
			 get { return OptionKey.HasValue(MARGIN_FONT_SIZE, typeof(float)) ? (float)OptionKey[MARGIN_FONT_SIZE] : 8.25F; }
			 set { OptionKey[MARGIN_FONT_SIZE] = value; }
		}

		/// <summary>
		/// Defaults to FontStyle.Regular.
		/// </summary>
		public static FontStyle MarginFontStyle
		{
			 // Stored through FONT_STYLE_CONVERTER. A combined style saved as a comma-separated
			 // name list parses back into the same flag combination.
			 get { return OptionKey.HasValue(MARGIN_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[MARGIN_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to true through the !HasValue || pattern. MarginHighlightCurrentLine below
		/// behaves the same way.
		/// </summary>
		public static bool MarginLineNumbers
		{
			 get { return !OptionKey.HasValue(MARGIN_LINE_NUMBERS, typeof(bool)) || (bool)OptionKey[MARGIN_LINE_NUMBERS]; }
			 set { OptionKey[MARGIN_LINE_NUMBERS] = value; }
		}

		public static bool MarginHighlightCurrentLine
		{
			 get { return !OptionKey.HasValue(MARGIN_HIGHLIGHT_CURRENT_LINE, typeof(bool)) || (bool)OptionKey[MARGIN_HIGHLIGHT_CURRENT_LINE]; }
			 set { OptionKey[MARGIN_HIGHLIGHT_CURRENT_LINE] = value; }
		}

		/// <summary>
		/// The four click-action settings share one converter but have different defaults: Select
		/// here, ExtendSelection for Shift, Fold for Control and Nothing for Alt. Each is stored
		/// under its own name, so the same action may be assigned to more than one modifier.
		/// </summary>
		public static ClickAction MarginClickAction
		{
			 // Text that names no ClickAction member throws from the converter instead of yielding
			 // ClickAction.Select.
			 get { return OptionKey.HasValue(MARGIN_CLICK_ACTION, typeof(string)) ? (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_CLICK_ACTION]) : ClickAction.Select; }
			 set { OptionKey[MARGIN_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to ClickAction.ExtendSelection when no string is stored.
		/// </summary>
		public static ClickAction MarginShiftClickAction
		{
			 get { return OptionKey.HasValue(MARGIN_SHIFT_CLICK_ACTION, typeof(string)) ? (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_SHIFT_CLICK_ACTION]) : ClickAction.ExtendSelection; }
			 set { OptionKey[MARGIN_SHIFT_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value); }
		}

		public static ClickAction MarginControlClickAction
		{
			 get { return OptionKey.HasValue(MARGIN_CONTROL_CLICK_ACTION, typeof(string)) ? (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_CONTROL_CLICK_ACTION]) : ClickAction.Fold; }
			 set { OptionKey[MARGIN_CONTROL_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to ClickAction.Nothing and uses the same string round trip as the other three
		/// click actions.
		/// </summary>
		public static ClickAction MarginAltClickAction
		{
			 get { return OptionKey.HasValue(MARGIN_ALT_CLICK_ACTION, typeof(string)) ? (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_ALT_CLICK_ACTION]) : ClickAction.Nothing; }
			 set { OptionKey[MARGIN_ALT_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// The fold-line trio defaults to Teal foreground, LightGray background and Italic style.
		/// Unlike the token groups below, its background is not white.
		/// </summary>
		public static Color FoldLineForegroundColor
		{
			 get { return OptionKey.HasValue(FOLD_LINE_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLD_LINE_FOREGROUND_COLOR]) : Color.Teal; }
			 set { OptionKey[FOLD_LINE_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color FoldLineBackgroundColor
		{
			 get { return OptionKey.HasValue(FOLD_LINE_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLD_LINE_BACKGROUND_COLOR]) : Color.LightGray; }
			 set { OptionKey[FOLD_LINE_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle FoldLineFontStyle
		{
			 // Defaults to FontStyle.Italic, whereas the margin font style defaults to Regular.
			 get { return OptionKey.HasValue(FOLD_LINE_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLD_LINE_FONT_STYLE]) : FontStyle.Italic; }
			 set { OptionKey[FOLD_LINE_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// From here on, each highlighted token kind has three independent entries: foreground,
		/// background and font style. This group and the Date, DateAndTime, Duration, TimeOfDay,
		/// DoubleByteString, SingleByteString, Integer and Real groups all default to Olive on
		/// White in Regular style.
		/// </summary>
		public static Color BooleanForegroundColor
		{
			 get { return OptionKey.HasValue(BOOLEAN_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[BOOLEAN_FOREGROUND_COLOR]) : Color.Olive; }
			 set { OptionKey[BOOLEAN_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color BooleanBackgroundColor
		{
			 get { return OptionKey.HasValue(BOOLEAN_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[BOOLEAN_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[BOOLEAN_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle BooleanFontStyle
		{
			 get { return OptionKey.HasValue(BOOLEAN_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[BOOLEAN_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[BOOLEAN_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Same Olive, White and Regular defaults as the Boolean group, but stored under its own
		/// names. Changing one group's colour leaves the others at their own values.
		/// </summary>
		public static Color DateForegroundColor
		{
			 get { return OptionKey.HasValue(DATE_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATE_FOREGROUND_COLOR]) : Color.Olive; }
			 set { OptionKey[DATE_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color DateBackgroundColor
		{
			 get { return OptionKey.HasValue(DATE_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATE_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[DATE_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle DateFontStyle
		{
			 get { return OptionKey.HasValue(DATE_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATE_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[DATE_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color DateAndTimeForegroundColor
		{
			 get { return OptionKey.HasValue(DATEANDTIME_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATEANDTIME_FOREGROUND_COLOR]) : Color.Olive; }
			 set { OptionKey[DATEANDTIME_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color DateAndTimeBackgroundColor
		{
			 get { return OptionKey.HasValue(DATEANDTIME_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATEANDTIME_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[DATEANDTIME_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle DateAndTimeFontStyle
		{
			 get { return OptionKey.HasValue(DATEANDTIME_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DATEANDTIME_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[DATEANDTIME_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color DurationForegroundColor
		{
			 get { return OptionKey.HasValue(DURATION_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DURATION_FOREGROUND_COLOR]) : Color.Olive; }
			 set { OptionKey[DURATION_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color DurationBackgroundColor
		{
			 get { return OptionKey.HasValue(DURATION_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DURATION_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[DURATION_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle DurationFontStyle
		{
			 get { return OptionKey.HasValue(DURATION_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DURATION_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[DURATION_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color TimeOfDayForegroundColor
		{
			 get { return OptionKey.HasValue(TIMEOFDAY_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[TIMEOFDAY_FOREGROUND_COLOR]) : Color.Olive; }
			 set { OptionKey[TIMEOFDAY_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color TimeOfDayBackgroundColor
		{
			 get { return OptionKey.HasValue(TIMEOFDAY_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[TIMEOFDAY_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[TIMEOFDAY_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle TimeOfDayFontStyle
		{
			 get { return OptionKey.HasValue(TIMEOFDAY_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[TIMEOFDAY_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[TIMEOFDAY_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// The two string groups are stored separately from each other and from the numeric and
		/// time groups, despite sharing the same defaults.
		/// </summary>
		public static Color DoubleByteStringForegroundColor
		{
			 get { return OptionKey.HasValue(DOUBLEBYTESTRING_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOUBLEBYTESTRING_FOREGROUND_COLOR]) : Color.Olive; }
			 set { OptionKey[DOUBLEBYTESTRING_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color DoubleByteStringBackgroundColor
		{
			 get { return OptionKey.HasValue(DOUBLEBYTESTRING_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOUBLEBYTESTRING_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[DOUBLEBYTESTRING_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle DoubleByteStringFontStyle
		{
			 get { return OptionKey.HasValue(DOUBLEBYTESTRING_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOUBLEBYTESTRING_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[DOUBLEBYTESTRING_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color SingleByteStringForegroundColor
		{
			 get { return OptionKey.HasValue(SINGLEBYTESTRING_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[SINGLEBYTESTRING_FOREGROUND_COLOR]) : Color.Olive; }
			 set { OptionKey[SINGLEBYTESTRING_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color SingleByteStringBackgroundColor
		{
			 get { return OptionKey.HasValue(SINGLEBYTESTRING_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[SINGLEBYTESTRING_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[SINGLEBYTESTRING_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle SingleByteStringFontStyle
		{
			 get { return OptionKey.HasValue(SINGLEBYTESTRING_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[SINGLEBYTESTRING_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[SINGLEBYTESTRING_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Integer and Real follow the same Olive, White and Regular defaults. Each setting can
		/// still be changed on its own.
		/// </summary>
		public static Color IntegerForegroundColor
		{
			 get { return OptionKey.HasValue(INTEGER_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[INTEGER_FOREGROUND_COLOR]) : Color.Olive; }
			 set { OptionKey[INTEGER_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color IntegerBackgroundColor
		{
			 get { return OptionKey.HasValue(INTEGER_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[INTEGER_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[INTEGER_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle IntegerFontStyle
		{
			 get { return OptionKey.HasValue(INTEGER_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[INTEGER_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[INTEGER_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color RealForegroundColor
		{
			 get { return OptionKey.HasValue(REAL_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[REAL_FOREGROUND_COLOR]) : Color.Olive; }
			 set { OptionKey[REAL_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color RealBackgroundColor
		{
			 get { return OptionKey.HasValue(REAL_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[REAL_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[REAL_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle RealFontStyle
		{
			 get { return OptionKey.HasValue(REAL_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[REAL_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[REAL_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// The comment groups default to a Teal foreground.
		/// </summary>
		public static Color CommentForegroundColor
		{
			 get { return OptionKey.HasValue(COMMENT_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[COMMENT_FOREGROUND_COLOR]) : Color.Teal; }
			 set { OptionKey[COMMENT_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color CommentBackgroundColor
		{
			 get { return OptionKey.HasValue(COMMENT_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[COMMENT_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[COMMENT_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle CommentFontStyle
		{
			 // Defaults to Italic, which sets comments apart from the Regular literal groups.
			 get { return OptionKey.HasValue(COMMENT_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[COMMENT_FONT_STYLE]) : FontStyle.Italic; }
			 set { OptionKey[COMMENT_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color DocCommentForegroundColor
		{
			 get { return OptionKey.HasValue(DOC_COMMENT_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOC_COMMENT_FOREGROUND_COLOR]) : Color.Teal; }
			 set { OptionKey[DOC_COMMENT_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color DocCommentBackgroundColor
		{
			 get { return OptionKey.HasValue(DOC_COMMENT_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOC_COMMENT_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[DOC_COMMENT_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle DocCommentFontStyle
		{
			 get { return OptionKey.HasValue(DOC_COMMENT_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DOC_COMMENT_FONT_STYLE]) : FontStyle.Italic; }
			 set { OptionKey[DOC_COMMENT_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color PragmaForegroundColor
		{
			 get { return OptionKey.HasValue(PRAGMA_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[PRAGMA_FOREGROUND_COLOR]) : Color.DarkGray; }
			 set { OptionKey[PRAGMA_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color PragmaBackgroundColor
		{
			 get { return OptionKey.HasValue(PRAGMA_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[PRAGMA_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[PRAGMA_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle PragmaFontStyle
		{
			 get { return OptionKey.HasValue(PRAGMA_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[PRAGMA_FONT_STYLE]) : FontStyle.Bold; }
			 set { OptionKey[PRAGMA_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color RegionPragmaForegroundColor
		{
			 get { return OptionKey.HasValue(REGION_PRAGMA_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[REGION_PRAGMA_FOREGROUND_COLOR]) : Color.DarkGray; }
			 set { OptionKey[REGION_PRAGMA_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color RegionPragmaBackgroundColor
		{
			 get { return OptionKey.HasValue(REGION_PRAGMA_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[REGION_PRAGMA_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[REGION_PRAGMA_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle RegionPragmaFontStyle
		{
			 get { return OptionKey.HasValue(REGION_PRAGMA_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[REGION_PRAGMA_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[REGION_PRAGMA_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to DarkMagenta, a foreground no other token group uses.
		/// </summary>
		public static Color DirectVariableForegroundColor
		{
			 get { return OptionKey.HasValue(DIRECTVARIABLE_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DIRECTVARIABLE_FOREGROUND_COLOR]) : Color.DarkMagenta; }
			 set { OptionKey[DIRECTVARIABLE_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color DirectVariableBackgroundColor
		{
			 get { return OptionKey.HasValue(DIRECTVARIABLE_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[DIRECTVARIABLE_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[DIRECTVARIABLE_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle DirectVariableFontStyle
		{
			 get { return OptionKey.HasValue(DIRECTVARIABLE_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DIRECTVARIABLE_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[DIRECTVARIABLE_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Identifiers default to Black on White in Regular style.
		/// </summary>
		public static Color IdentifierForegroundColor
		{
			 get { return OptionKey.HasValue(IDENTIFIER_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[IDENTIFIER_FOREGROUND_COLOR]) : Color.Black; }
			 set { OptionKey[IDENTIFIER_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color IdentifierBackgroundColor
		{
			 get { return OptionKey.HasValue(IDENTIFIER_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[IDENTIFIER_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[IDENTIFIER_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle IdentifierFontStyle
		{
			 get { return OptionKey.HasValue(IDENTIFIER_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[IDENTIFIER_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[IDENTIFIER_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Operators and keywords share a MediumBlue foreground by default.
		/// </summary>
		public static Color OperatorForegroundColor
		{
			 get { return OptionKey.HasValue(OPERATOR_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[OPERATOR_FOREGROUND_COLOR]) : Color.MediumBlue; }
			 set { OptionKey[OPERATOR_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color OperatorBackgroundColor
		{
			 get { return OptionKey.HasValue(OPERATOR_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[OPERATOR_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[OPERATOR_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle OperatorFontStyle
		{
			 get { return OptionKey.HasValue(OPERATOR_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[OPERATOR_FONT_STYLE]) : FontStyle.Regular; }
			 set { OptionKey[OPERATOR_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Same default foreground as OperatorForegroundColor, but stored under a separate name.
		/// </summary>
		public static Color KeywordForegroundColor
		{
			 get { return OptionKey.HasValue(KEYWORD_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[KEYWORD_FOREGROUND_COLOR]) : Color.MediumBlue; }
			 set { OptionKey[KEYWORD_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color KeywordBackgroundColor
		{
			 get { return OptionKey.HasValue(KEYWORD_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[KEYWORD_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[KEYWORD_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle KeywordFontStyle
		{
			 // Defaults to Bold. With the shared MediumBlue colour, this is the only default that
			 // tells keywords from operators.
			 get { return OptionKey.HasValue(KEYWORD_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[KEYWORD_FONT_STYLE]) : FontStyle.Bold; }
			 set { OptionKey[KEYWORD_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// The error trio defaults to Red on White.
		/// </summary>
		public static Color ErrorForegroundColor
		{
			 get { return OptionKey.HasValue(ERROR_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[ERROR_FOREGROUND_COLOR]) : Color.Red; }
			 set { OptionKey[ERROR_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color ErrorBackgroundColor
		{
			 get { return OptionKey.HasValue(ERROR_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[ERROR_BACKGROUND_COLOR]) : Color.White; }
			 set { OptionKey[ERROR_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static FontStyle ErrorFontStyle
		{
			 // Defaults to FontStyle.Underline, the only Underline default in this class.
			 get { return OptionKey.HasValue(ERROR_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[ERROR_FONT_STYLE]) : FontStyle.Underline; }
			 set { OptionKey[ERROR_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to true through the !HasValue || pattern, so it is on until false is saved.
		/// </summary>
		public static bool EnableInlineMonitoring
		{
			 // Returns true without reading the indexer when no bool is stored. It only returns
			 // false after false has been saved.
			 get { return !OptionKey.HasValue(ENABLE_INLINE_MONITORING, typeof(bool)) || (bool)OptionKey[ENABLE_INLINE_MONITORING]; }
			 set { OptionKey[ENABLE_INLINE_MONITORING] = value; }
		}

		/// <summary>
		/// The monitoring colours default to Black on PeachPuff. Unlike the token groups,
		/// monitoring and flow control have no font-style setting.
		/// </summary>
		public static Color MonitoringForegroundColor
		{
			 get { return OptionKey.HasValue(MONITORING_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MONITORING_FOREGROUND_COLOR]) : Color.Black; }
			 set { OptionKey[MONITORING_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color MonitoringBackgroundColor
		{
			 // Defaults to Color.PeachPuff.
			 get { return OptionKey.HasValue(MONITORING_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MONITORING_BACKGROUND_COLOR]) : Color.PeachPuff; }
			 set { OptionKey[MONITORING_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// The flow-control colours default to Black on PaleGreen.
		/// </summary>
		public static Color FlowControlForegroundColor
		{
			 get { return OptionKey.HasValue(FLOW_CONTROL_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[FLOW_CONTROL_FOREGROUND_COLOR]) : Color.Black; }
			 set { OptionKey[FLOW_CONTROL_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color FlowControlBackgroundColor
		{
			 get { return OptionKey.HasValue(FLOW_CONTROL_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[FLOW_CONTROL_BACKGROUND_COLOR]) : Color.PaleGreen; }
			 set { OptionKey[FLOW_CONTROL_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		/// <summary>
		/// Defaults to 3 when no int is stored. Nothing here limits the range, so any int that is
		/// set is returned unchanged.
		/// </summary>
		public static int MonitoringFloatPrecision
		{
			 get { return OptionKey.HasValue(MONITORING_FLOAT_PRECISION, typeof(int)) ? (int)OptionKey[MONITORING_FLOAT_PRECISION] : 3; }
			 set { OptionKey[MONITORING_FLOAT_PRECISION] = value; }
		}

		/// <summary>
		/// Defaults to 10. As with the other ints, zero or negative values are stored as given.
		/// </summary>
		public static int MonitoringStringLength
		{
			 get { return OptionKey.HasValue(MONITORING_STRING_LENGTH, typeof(int)) ? (int)OptionKey[MONITORING_STRING_LENGTH] : 10; }
			 set { OptionKey[MONITORING_STRING_LENGTH] = value; }
		}

        /// <summary>
        /// Defaults to false through the &amp;&amp; pattern.
        /// </summary>
        public static bool ViewWhitespace
        {
            // With nothing stored, && short-circuits to false.
            get { return OptionKey.HasValue(VIEW_WHITESPACE, typeof(bool)) && (bool)OptionKey[VIEW_WHITESPACE]; }
            set { OptionKey[VIEW_WHITESPACE] = value; }
        }

        /// <summary>
        /// Defaults to false, like ViewWhitespace, and is stored as a native bool under its own
        /// name.
        /// </summary>
        public static bool ViewIndentationGuides
        {
            get { return OptionKey.HasValue(VIEW_INDENTATION_GUIDES, typeof(bool)) && (bool)OptionKey[VIEW_INDENTATION_GUIDES]; }
            set { OptionKey[VIEW_INDENTATION_GUIDES] = value; }
        }
		
		/// <summary>
		/// The single route from every property to the option store. It is private, so all reads
		/// and writes in this class go through SUB_KEY under the current-user root.
		/// </summary>
		static IOptionKey OptionKey
		{
			// No key is cached in a field, so every use calls GetRootKey and CreateSubKey again. A
			// getter that finds its value makes this call twice, once for HasValue and once for
			// the indexer, while a setter or a getter that falls back to its default makes it
			// once.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY); }
		}

		#endregion Properties

	}
}
