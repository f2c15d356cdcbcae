/*
 * Supplies the text editor settings. Each setting is read from the personal option root under the
 * SUB_KEY subkey, and a built-in default is used when no value of the requested type is stored.
 * Every getter reaches the option key anew through OptionKey, so values are read at the time of
 * access and nothing is cached in this class. Colours and font styles are kept as strings and
 * turned into values with invariant-culture type converters, while booleans, ints and floats are
 * read as their own types. Each syntax style combines three such reads into an immutable SHStyle
 * holding a foreground colour, a background colour and a font style.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.ComponentModel;
using System.Drawing;


namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Pairs a foreground and a background colour with a font style. All three are set only in the
    /// constructor and exposed read-only.
    /// </summary>
    internal class SHStyle
    {
        private Color m_foreground;
        private Color m_background;
        private FontStyle m_style;

        public SHStyle( Color fore, Color back, FontStyle style )
        {
            m_foreground = fore;
            m_background = back;
            m_style = style;
        }

        public Color Fore
        {
            get { return m_foreground; }
        }

        public Color Back
        {
            get { return m_background; }
        }

        public FontStyle Style
        {
            get { return m_style; }
        }
    }

    internal static class TextEditorOptions
    {
        #region Const
        /// <summary>
        /// These are value names inside the editor subkey. Renaming one makes any value already
        /// stored under the old name unreachable, so its default applies again.
        /// </summary>
        private const string UNDO_COUNT = "UndoCount";
        private const string FONT = "Font";
        private const string FONT_SIZE = "FontSize";
        private const string LINE_HIGHLIGHT = "LineHighlight";
        private const string LINE_HIGHLIGHT_COLOR = "LineHighlightColor";
        private const string BRACKET_HIGHLIGHT = "BracketHighlight";
        private const string BRACKET_HIGHLIGHT_COLOR = "BracketHighlightColor";
        private const string CARET_COLOR = "CaretColor";
        private const string SELECTION_COLOR = "SelectionColor";

        private const string MARGIN_BACKGROUND_COLOR = "MarginBackgroundColor";
        private const string MARGIN_FOREGROUND_COLOR = "MarginForegroundColor";
        private const string MARGIN_HIGHLIGHT_COLOR = "MarginHighlightColor";
        private const string MARGIN_BRACKET_HIGHLIGHT = "MarginBracketHighlight";
        private const string MARGIN_BRACKET_HIGHLIGHT_COLOR = "MarginBracketHighlightColor";
        private const string MARGIN_FOCUS_BORDER_COLOR = "MarginFocusBorderColor";
        private const string MARGIN_NO_FOCUS_BORDER_COLOR = "MarginNoFocusBorderColor";
        private const string MARGIN_FONT = "MarginFont";
        private const string MARGIN_FONT_SIZE = "MarginFontSize";
        private const string MARGIN_FONT_STYLE = "MarginFontStyle";
        private const string MARGIN_LINE_NUMBERS = "MarginLineNumbers";
        private const string MARGIN_HIGHLIGHT_CURRENT_LINE = "MarginHighlightCurrentLine";

        /// <summary>
        /// Each syntax category has three names, for foreground colour, background colour and font
        /// style, and ReadStyle reads the three together.
        /// </summary>
        private const string BOOLEAN_FOREGROUND_COLOR = "BooleanForegroundColor";
        private const string BOOLEAN_BACKGROUND_COLOR = "BooleanBackgroundColor";
        private const string BOOLEAN_FONT_STYLE = "BooleanFontStyle";
        private const string DATE_FOREGROUND_COLOR = "DateForegroundColor";
        private const string DATE_BACKGROUND_COLOR = "DateBackgroundColor";
        private const string DATE_FONT_STYLE = "DateFontStyle";
        private const string DATEANDTIME_FOREGROUND_COLOR = "DateAndTimeForegroundColor";
        private const string DATEANDTIME_BACKGROUND_COLOR = "DateAndTimeBackgroundColor";
        private const string DATEANDTIME_FONT_STYLE = "DateAndTimeFontStyle";
        private const string DURATION_FOREGROUND_COLOR = "DurationForegroundColor";
        private const string DURATION_BACKGROUND_COLOR = "DurationBackgroundColor";
        private const string DURATION_FONT_STYLE = "DurationFontStyle";
        private const string TIMEOFDAY_FOREGROUND_COLOR = "TimeOfDayForegroundColor";
        private const string TIMEOFDAY_BACKGROUND_COLOR = "TimeOfDayBackgroundColor";
        private const string TIMEOFDAY_FONT_STYLE = "TimeOfDayFontStyle";

        private const string DOUBLEBYTESTRING_FOREGROUND_COLOR = "DoubleByteStringForegroundColor";
        private const string DOUBLEBYTESTRING_BACKGROUND_COLOR = "DoubleByteStringBackgroundColor";
        private const string DOUBLEBYTESTRING_FONT_STYLE = "DoubleByteStringFontStyle";
        private const string SINGLEBYTESTRING_FOREGROUND_COLOR = "SingleByteStringForegroundColor";
        private const string SINGLEBYTESTRING_BACKGROUND_COLOR = "SingleByteStringBackgroundColor";
        private const string SINGLEBYTESTRING_FONT_STYLE = "SingleByteStringFontStyle";

        private const string INTEGER_FOREGROUND_COLOR = "IntegerForegroundColor";
        private const string INTEGER_BACKGROUND_COLOR = "IntegerBackgroundColor";
        private const string INTEGER_FONT_STYLE = "IntegerFontStyle";
        private const string REAL_FOREGROUND_COLOR = "RealForegroundColor";
        private const string REAL_BACKGROUND_COLOR = "RealBackgroundColor";
        private const string REAL_FONT_STYLE = "RealFontStyle";

        private const string COMMENT_FOREGROUND_COLOR = "CommentForegroundColor";
        private const string COMMENT_BACKGROUND_COLOR = "CommentBackgroundColor";
        private const string COMMENT_FONT_STYLE = "CommentFontStyle";
        private const string IDENTIFIER_FOREGROUND_COLOR = "IdentifierForegroundColor";
        private const string IDENTIFIER_BACKGROUND_COLOR = "IdentifierBackgroundColor";
        private const string IDENTIFIER_FONT_STYLE = "IdentifierFontStyle";
        private const string OPERATOR_FOREGROUND_COLOR = "OperatorForegroundColor";
        private const string OPERATOR_BACKGROUND_COLOR = "OperatorBackgroundColor";
        private const string OPERATOR_FONT_STYLE = "OperatorFontStyle";
        private const string KEYWORD_FOREGROUND_COLOR = "KeywordForegroundColor";
        private const string KEYWORD_BACKGROUND_COLOR = "KeywordBackgroundColor";
        private const string KEYWORD_FONT_STYLE = "KeywordFontStyle";
        private const string ERROR_FOREGROUND_COLOR = "ErrorForegroundColor";
        private const string ERROR_BACKGROUND_COLOR = "ErrorBackgroundColor";
        private const string ERROR_FONT_STYLE = "ErrorFontStyle";

        /// <summary>
        /// Name of the subkey under the personal root that holds all of these values. It is public,
        /// so other code can address the same subkey.
        /// </summary>
        public const string SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";
        #endregion

        // Definition for Converters
        private static readonly TypeConverter FONT_STYLE_CONVERTER = TypeDescriptor.GetConverter(typeof(FontStyle));
        /// <summary>
        /// Both converters are created once, at type initialization, and shared by ReadCol and
        /// ReadFontStyle. Their invariant-string conversion makes the stored text parse the same
        /// way whatever the user's culture.
        /// </summary>
        private static readonly TypeConverter COLOR_CONVERTER = TypeDescriptor.GetConverter(typeof(Color));


        /// <summary>
        /// Max number of undo-steps
        /// </summary>
        public static int UndoCount
        {
            get
            {
                // ReadInt asks for a value of typeof(int) under UndoCount. When none is reported,
                // 100 is returned.
                return ReadInt(UNDO_COUNT, 100);
            }
        }

        public static string Font
        {
            // A stored string is returned as given, with no check that such a font exists. Without
            // one, the name of the generic monospace family is used.
            get
            {
                if (OptionKey.HasValue(FONT, typeof(string)))
                    return (string)OptionKey[FONT];
                else
                    return FontFamily.GenericMonospace.Name;
            }
        }

        public static float FontSize
        {
            get
            {
                // Defaults to 9f when ReadFloat finds no float value under FontSize.
                return ReadFloat(FONT_SIZE, 9f);
            }
        }

        /// <summary>
        /// The highlight, caret and selection getters below each make one ReadBool or ReadCol call
        /// with its own default. For example, the current line defaults to LightYellow and the
        /// selection to LightSteelBlue.
        /// </summary>
        public static bool LineHighlight
        {
            get
            {
                return ReadBool(LINE_HIGHLIGHT, true);
            }
        }

        public static Color LineHighlightColor
        {
            get
            {
                return ReadCol(LINE_HIGHLIGHT_COLOR, Color.LightYellow);
            }
        }

        public static bool BracketHighlight
        {
            get
            {
                return ReadBool(BRACKET_HIGHLIGHT, true);
            }
        }

        public static Color BracketHighlightColor
        {
            get
            {
                return ReadCol(BRACKET_HIGHLIGHT_COLOR, Color.Black);
            }
        }

        public static Color CaretColor
        {
            get
            {
                return ReadCol(CARET_COLOR, Color.Black);
            }
        }

        public static Color SelectionColor
        {
            get
            {
                return ReadCol(SELECTION_COLOR, Color.LightSteelBlue);
            }
        }

        /// <summary>
        /// The margin colours default to a White background, SteelBlue text and a Firebrick
        /// highlight. Each is stored separately, so setting one leaves the others at their
        /// defaults.
        /// </summary>
        public static Color MarginBackgroundColor
        {
            get
            {
                return ReadCol(MARGIN_BACKGROUND_COLOR, Color.White);
            }
        }

        public static Color MarginForegroundColor
        {
            get
            {
                return ReadCol(MARGIN_FOREGROUND_COLOR, Color.SteelBlue);
            }
        }

        public static Color MarginHighlightColor
        {
            get
            {
                return ReadCol(MARGIN_HIGHLIGHT_COLOR, Color.Firebrick);
            }
        }


        public static bool MarginBracketHighlight
        {
            get
            {
                return ReadBool(MARGIN_BRACKET_HIGHLIGHT, true);
            }
        }

        public static Color MarginBracketHighlightColor
        {
            get
            {
                return ReadCol(MARGIN_BRACKET_HIGHLIGHT_COLOR, Color.SteelBlue);
            }
        }

        public static Color MarginFocusBorderColor
        {
            get
            {
                return ReadCol(MARGIN_FOCUS_BORDER_COLOR, Color.Teal);
            }
        }

        public static Color MarginNoFocusBorderColor
        {
            get
            {
                return ReadCol(MARGIN_NO_FOCUS_BORDER_COLOR, Color.LightGray);
            }
        }

        /// <summary>
        /// Follows the same rule as Font: a stored string is used as given, and otherwise the name
        /// of the generic monospace family is returned.
        /// </summary>
        public static string MarginFont
        {
            get
            {
                if (OptionKey.HasValue(MARGIN_FONT, typeof(string)))
                    return (string)OptionKey[MARGIN_FONT];
                else
                    return FontFamily.GenericMonospace.Name;
            }
        }

        public static float MarginFontSize
        {
            get
            {
                // Defaults to 8.25f, slightly smaller than the 9f editor font.
                return ReadFloat(MARGIN_FONT_SIZE, 8.25f);
            }
        }

        public static FontStyle MarginFontStyle
        {
            get
            {
                // Stored as text and parsed by ReadFontStyle. Regular is returned when nothing is
                // stored.
                return ReadFontStyle(MARGIN_FONT_STYLE, FontStyle.Regular);
            }
        }

        public static bool MarginLineNumbers
        {
            get
            {
                return ReadBool(MARGIN_LINE_NUMBERS, true);
            }
        }

        public static bool MarginHighlightCurrentLine
        {
            get
            {
                return ReadBool(MARGIN_HIGHLIGHT_CURRENT_LINE, true);
            }
        }

        /// <summary>
        /// The boolean, date, time, duration, string and number styles all default to Olive on
        /// White with the Regular style. Only comments, identifiers, operators, keywords and errors
        /// have defaults of their own.
        /// </summary>
        public static SHStyle BooleanStyle
        {
            get
            {
                return ReadStyle(BOOLEAN_FOREGROUND_COLOR, BOOLEAN_BACKGROUND_COLOR, BOOLEAN_FONT_STYLE, Style(Color.Olive, Color.White));
            }
        }
        public static SHStyle DateStyle
        {
            get
            {
                return ReadStyle(DATE_FOREGROUND_COLOR, DATE_BACKGROUND_COLOR, DATE_FONT_STYLE, Style(Color.Olive, Color.White));
            }
        }
        public static SHStyle DateAndTimeStyle
        {
            get
            {

                return ReadStyle(DATEANDTIME_FOREGROUND_COLOR, DATEANDTIME_BACKGROUND_COLOR, DATEANDTIME_FONT_STYLE, Style(Color.Olive, Color.White));
            }
        }
        public static SHStyle DurationStyle
        {
            get
            {

                return ReadStyle(DURATION_FOREGROUND_COLOR, DURATION_BACKGROUND_COLOR, DURATION_FONT_STYLE, Style(Color.Olive, Color.White));
            }
        }
        public static SHStyle TimeOfDayStyle
        {
            get
            {

                return ReadStyle(TIMEOFDAY_FOREGROUND_COLOR, TIMEOFDAY_BACKGROUND_COLOR, TIMEOFDAY_FONT_STYLE, Style(Color.Olive, Color.White));
            }
        }
        public static SHStyle SingleByteStringStyle
        {
            get
            {

                return ReadStyle(SINGLEBYTESTRING_FOREGROUND_COLOR, SINGLEBYTESTRING_BACKGROUND_COLOR, SINGLEBYTESTRING_FONT_STYLE, Style(Color.Olive, Color.White));
            }
        }
        public static SHStyle DoubleByteStringStyle
        {
            get
            {

                return ReadStyle(DOUBLEBYTESTRING_FOREGROUND_COLOR, DOUBLEBYTESTRING_BACKGROUND_COLOR, DOUBLEBYTESTRING_FONT_STYLE, Style(Color.Olive, Color.White));
            }
        }
        public static SHStyle IntegerStyle
        {
            get
            {

                return ReadStyle(INTEGER_FOREGROUND_COLOR, INTEGER_BACKGROUND_COLOR, INTEGER_FONT_STYLE, Style(Color.Olive, Color.White));
            }
        }
        public static SHStyle RealStyle
        {
            get
            {

                return ReadStyle(REAL_FOREGROUND_COLOR, REAL_BACKGROUND_COLOR, REAL_FONT_STYLE, Style(Color.Olive, Color.White));
            }
        }
        public static SHStyle CommentStyle
        {
            get
            {
                // Defaults to Teal italic. A stored CommentFontStyle replaces the italic entirely,
                // because the font style is read as one value rather than combined with the
                // default.
                return ReadStyle(COMMENT_FOREGROUND_COLOR, COMMENT_BACKGROUND_COLOR,
                    COMMENT_FONT_STYLE, Style(Color.Teal, Color.White, FontStyle.Italic));
            }
        }

        public static SHStyle IdentifierStyle
        {
            get
            {
                return ReadStyle(IDENTIFIER_FOREGROUND_COLOR, IDENTIFIER_BACKGROUND_COLOR,
                    IDENTIFIER_FONT_STYLE, Style(Color.Black, Color.White));
            }
        }

        public static SHStyle OperatorStyle
        {
            get
            {
                return ReadStyle(OPERATOR_FOREGROUND_COLOR, OPERATOR_BACKGROUND_COLOR,
                    OPERATOR_FONT_STYLE, Style(Color.MediumBlue, Color.White));
            }
        }

        public static SHStyle KeywordStyle
        {
            get
            {
                // By default, keywords share MediumBlue with operators and differ from them only
                // by the Bold style.
                return ReadStyle(KEYWORD_FOREGROUND_COLOR, KEYWORD_BACKGROUND_COLOR,
                    KEYWORD_FONT_STYLE, Style(Color.MediumBlue, Color.White, FontStyle.Bold));
            }
        }

        public static SHStyle ErrorStyle
        {
            get
            {
                // Errors default to red underlined text on a white background.
                return ReadStyle(ERROR_FOREGROUND_COLOR, ERROR_BACKGROUND_COLOR,
                    ERROR_FONT_STYLE, Style(Color.Red, Color.White, FontStyle.Underline));
            }
        }

        /// <summary>
        /// Fetched from the option storage each time it is read, so every reader makes its own
        /// CreateSubKey call on the personal root. The readers call it twice, once for the HasValue
        /// check and once for the value.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                IOptionStorage os = SystemInstances.OptionStorage;
                return os.GetRootKey(OptionRoot.Personal).CreateSubKey(SUB_KEY);
            }
        }

        private static SHStyle Style( Color fore, Color back, FontStyle style )
        {
            return new SHStyle( fore, back, style );
        }

        /// <summary>
        /// Fills in FontStyle.Regular for defaults that name only colours.
        /// </summary>
        private static SHStyle Style( Color fore, Color back )
        {
            return Style( fore, back, FontStyle.Regular );
        }

        /// <summary>
        /// Each reader returns the stored value only when HasValue reports a value of the requested
        /// type, and returns def otherwise. ReadBool, ReadFloat and ReadInt cast the stored object
        /// directly.
        /// </summary>
        private static bool ReadBool(string st, bool def)
        {
            if (OptionKey.HasValue(st, typeof(bool)))
                return (bool)OptionKey[st];
            else
                return def;

        }

        private static float ReadFloat(string st, float def)
        {
            if (OptionKey.HasValue(st, typeof(float)))
                return (float)OptionKey[st];
            else
                return def;
        }

        private static int ReadInt(string st, int def)
        {

            if (OptionKey.HasValue(st, typeof(int)))
                return (int)OptionKey[st];
            else
                return def;
        }

        /// <summary>
        /// Colours are stored as strings and parsed with the invariant culture, so a stored "Red"
        /// gives Color.Red. Text the converter cannot parse is not caught here, so its exception
        /// reaches the caller of the property instead of def being returned.
        /// </summary>
        private static Color ReadCol(string st, Color def)
        {
            if (OptionKey.HasValue(st, typeof(string)))
            {
                string colorAsString = (string)OptionKey[st];
                return (Color)COLOR_CONVERTER.ConvertFromInvariantString(colorAsString);
            }
            else
                return def;
        }

        /// <summary>
        /// Parses the stored text as a FontStyle with the invariant culture, so a stored "Bold,
        /// Italic" yields both flags. As in ReadCol, a parse failure propagates instead of falling
        /// back to def.
        /// </summary>
        private static FontStyle ReadFontStyle( string st, FontStyle def )
        {
            if( OptionKey.HasValue( st, typeof( string ) ) )
            {
                string styleAsString = ( string )OptionKey[ st ];
                return ( FontStyle )FONT_STYLE_CONVERTER.ConvertFromInvariantString( styleAsString );
            }
            else
                return def;
        }



        /// <summary>
        /// Each of the three parts falls back on its own. If only the keyword foreground is stored,
        /// as "Red", KeywordStyle is Red on White and Bold, because the background and the style
        /// still come from def.
        /// </summary>
        private static SHStyle ReadStyle( string stFore, string stBack, string stStyle, SHStyle def )
        {
            return Style( ReadCol( stFore, def.Fore ), ReadCol( stBack, def.Back ), ReadFontStyle( stStyle, def.Style ) );
        }
    }
}
