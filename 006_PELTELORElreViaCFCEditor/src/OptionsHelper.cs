/*
 * Reads and writes editor settings through option keys taken from APEnvironment.OptionStorage.
 * Each property fetches its key again on every access instead of holding one. Most settings live
 * under a user-level subkey. The advanced-routing hint sits under the same subkey name in the
 * user-project root, and the monitoring and flow-control settings sit under a second user-level
 * subkey. Each getter first checks that a value exists with the expected type before casting, and
 * otherwise returns a fixed default, so absent or differently typed entries never reach a cast.
 * The Font and FontSize setters set static flags when the value differs, and FontChanged reports
 * those flags; nothing in this class clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region OptionsHelper
	/// <summary>
	/// This class helps to get and set the Values of the CFCEditorOptions in a way which is independend of
	/// the XML-structure of the saved Options
	/// </summary>
	internal static class OptionsHelper
	{
		//Keys
		private static readonly string AUTO_CONNECT = "AutoConnect";
		private static readonly string DEFAULT_PAGE_WIDTH = "DefaultPageWidth";
		private static readonly string DEFAULT_PAGE_HEIGHT = "DefaultPageHeight";
		private static readonly string DEFAULT_MARGIN_WIDTH = "DefaultMarginWidth";
		private static readonly string ADVISE_ADVANCEDROUTING = "AdviseAdvancedRouting";
        private static readonly string DISPLAY_GRID = "DisplayGrid";
        private static readonly string PREPARE_VALUES_ONLINE = "PrepareValuesOnline";
        private static readonly string LINE_COLORS = "LineColors";
        private static readonly string PRINT_FIT_METHOD = "PrintFitMethod";
        private static readonly string PRINT_SCALE = "PrintScale";
        private static readonly string FONT = "Font";
        private static readonly string FONT_SIZE = "FontSize";
        private static readonly string SHOW_BOX_ICON = "ShowBoxIcon";
        private static readonly string MONITORING_FOREGROUND_COLOR = "MonitoringForegroundColor";
        private static readonly string MONITORING_BACKGROUND_COLOR = "MonitoringBackgroundColor";
        private static readonly string MONITORING_FLOAT_PRECISION = "MonitoringFloatPrecision";
        private static readonly string MONITORING_STRING_LENGTH = "MonitoringStringLength";
        private static readonly string FLOW_CONTROL_FOREGROUND_COLOR = "FlowControlForegroundColor";
        private static readonly string FLOW_CONTROL_BACKGROUND_COLOR = "FlowControlBackgroundColor";

		//Associated Constants
		public const int AUTOCONNECT_FIRSTTIME = 0;
		/// <summary>
		/// AutoConnect returns AUTOCONNECT_FIRSTTIME (0) when nothing is stored, and its setter
		/// stores any int without checking it against these three values.
		/// </summary>
		public const int AUTOCONNECT_ENABLED = 1;
		public const int AUTOCONNECT_DISABLED = 2;

		#region Storage definitions
	
        /// <summary>
        /// The same subkey name is opened under both the User root (OptionKey) and the UserProject
        /// root (UserProjectOptionKey), so the two hold separate values.
        /// </summary>
        private static readonly string SUB_KEY = "{43AE06BC-C226-4d9e-B428-430794D7E20E}";
        private static readonly string IEC_TEXTEDIT_SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";
		
		public static IOptionKey OptionKey
		{
			// A key is requested on every read or write, so a getter that calls OptionKey twice,
			// once for HasValue and once for the indexer, fetches it twice.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}
        private static IOptionKey UserProjectOptionKey
        {
            // AdviseAdvancedRouting is the only setting read from or written to this user-project
            // key.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserProject).CreateSubKey(SUB_KEY); }
        }

        private static IOptionKey IECTextEditOptionKey
		{
			// The monitoring colours, float precision, string length and flow-control colours are
			// kept under this separate subkey, not under SUB_KEY.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(IEC_TEXTEDIT_SUB_KEY); }
		}

		#endregion

		/// <summary>
		/// gets a value indicates whether the font was changed
		/// </summary>
		private static bool _bFontChanged = false;

		/// <summary>
		/// gets a value indicates whether the FontSize was changed
		/// </summary>
		private static bool _bFontSizeChanged = false;
		
		public static bool FontChanged
		{
			// True once either setter has been given a value different from the one its getter
			// returned; it stays true for the rest of the process.
			get { return _bFontChanged || _bFontSizeChanged; }
		}

        public static bool ShowBoxIcon
        {
            // Missing or non-bool values read as false.
            get { return OptionKey.HasValue(SHOW_BOX_ICON, typeof(bool)) && ((bool)OptionKey[SHOW_BOX_ICON]) == true; }
            set { OptionKey[SHOW_BOX_ICON] = value; }
        }
        public static LDictionary<TypeClass, Color> LineColors
        {
            get 
            {
                // Colours are stored as an ArrayList of LineColorStorage items. The getter builds
                // a fresh dictionary on each call and skips items of any other type, so callers
                // can modify the result without touching storage.
                if (OptionKey.HasValue(LINE_COLORS, typeof(ArrayList)))
                {
                    LDictionary <TypeClass, Color> result = new LDictionary<TypeClass, Color>();
                    foreach (object obj in (ArrayList)OptionKey[LINE_COLORS])
                    { 
                        if (obj is LineColorStorage)
                            result[((LineColorStorage)obj).Type] = ((LineColorStorage)obj).Color;
                    }
                    return result;
                }
                else
                    return new LDictionary<TypeClass,Color>(); 
            }
            set 
            {
                // Replaces the whole stored list, so any TypeClass left out of the given
                // dictionary is dropped from storage.
                ArrayList list = new ArrayList();
                foreach (KeyValuePair<TypeClass, Color> kvp in value)
                    list.Add(new LineColorStorage(kvp.Key, kvp.Value));
                OptionKey[LINE_COLORS] = list; 
            }
        }

        public static string Font
        {
            get
            {
                if (OptionKey.HasValue(FONT, typeof(string)))
                    return (string)OptionKey[FONT];
                else
                    return FontFamily.GenericSansSerif.Name;
            }
            set
            {
                // Compares against the getter, which returns the stored font name or the
                // GenericSansSerif name. Setting that default name when nothing is stored
                // therefore does not mark a change.
                if (Font != value)
                    _bFontChanged = true;
                OptionKey[FONT] = value;
            }
        }

        public static float FontSize
        {
            get
            {
                if (OptionKey.HasValue(FONT_SIZE, typeof(float)))
                    return (float)OptionKey[FONT_SIZE];
                else
                    return 8.25f;
            }
            set
            {
                // Compares against the getter's result, which is 8.25 when nothing is stored.
                // Setting 8.25 then leaves the flag unchanged, while setting 9 sets it.
                if(FontSize != value)
                    _bFontSizeChanged = true;
                OptionKey[FONT_SIZE] = value;
            }
        }

        public static int PrintFitMethod
        {
            get 
            {
                // Any stored value above 1 reads back as 0; negative values pass through. For
                // example, 2 reads as 0, 1 reads as 1 and -1 reads as -1.
                if (OptionKey.HasValue(PRINT_FIT_METHOD, typeof(int)))
                    return (int)OptionKey[PRINT_FIT_METHOD] > 1 ? 0 : (int)OptionKey[PRINT_FIT_METHOD];
                else
                    return 0;
            }
            set
            {
                // Applies the same clamp on write, so assigning 3 stores 0.
                OptionKey[PRINT_FIT_METHOD] = value > 1 ? 0 : value;
            }
        }

        public static float PrintScale
        {
            get
            {
                // Defaults to 1.0 and applies no range check on read or write.
                if (OptionKey.HasValue(PRINT_SCALE, typeof(float)))
                    return (float)OptionKey[PRINT_SCALE];
                else
                    return 1.0f;
            }
            set
            {
                OptionKey[PRINT_SCALE] = value;
            }
        }

        public static bool AdviseAdvancedRouting
		{
			// Unlike ShowBoxIcon, PrepareValuesOnline and DisplayGrid, this reads as true when
			// nothing is stored, and is false only when false was stored explicitly.
			get { return (!UserProjectOptionKey.HasValue(ADVISE_ADVANCEDROUTING, typeof(bool)) || (bool)UserProjectOptionKey[ADVISE_ADVANCEDROUTING] == true); }
			set { UserProjectOptionKey[ADVISE_ADVANCEDROUTING] = value; }
		}

		public static bool PrepareValuesOnline
		{
			get { return OptionKey.HasValue(PREPARE_VALUES_ONLINE, typeof(bool)) && ((bool)OptionKey[PREPARE_VALUES_ONLINE]) == true; }
			set { OptionKey[PREPARE_VALUES_ONLINE] = value; }
		}

		public static bool DisplayGrid
		{
            get { return OptionKey.HasValue(DISPLAY_GRID, typeof(bool)) && ((bool)OptionKey[DISPLAY_GRID]) == true; }
			set { OptionKey[DISPLAY_GRID] = value; }
		}
		
		public static int AutoConnect
		{
			get
			{
				if (OptionKey.HasValue(AUTO_CONNECT, typeof(int)))
					return (int)OptionKey[AUTO_CONNECT];
				else
					return AUTOCONNECT_FIRSTTIME;
			}
			set { OptionKey[AUTO_CONNECT] = value; }
		}

		public static int DefaultPageWidth
		{
			get
			{
				// Defaults are 72 for width, 96 for height and 12 for the margin. None of the
				// three setters checks its value.
				if (OptionKey.HasValue(DEFAULT_PAGE_WIDTH, typeof(int)))
					return (int)OptionKey[DEFAULT_PAGE_WIDTH];
				else
					return 72;
			}
			set { OptionKey[DEFAULT_PAGE_WIDTH] = value; }
		}
		public static int DefaultPageHeight
		{
			get
			{
				if (OptionKey.HasValue(DEFAULT_PAGE_HEIGHT, typeof(int)))
					return (int)OptionKey[DEFAULT_PAGE_HEIGHT];
				else
					return 96;
			}
			set { OptionKey[DEFAULT_PAGE_HEIGHT] = value; }
		}

		public static int DefaultMarginWidth
	    {
			get
			{
				if (OptionKey.HasValue(DEFAULT_MARGIN_WIDTH, typeof(int)))
					return (int)OptionKey[DEFAULT_MARGIN_WIDTH];
				else
					return 12;
			}
			set { OptionKey[DEFAULT_MARGIN_WIDTH] = value; }
		}


        #region Hilfsfunktionen
        
        /// <summary>
        /// COLOR_CONVERTER is declared further down, but as a static field it is initialised before
        /// any of these property bodies run.
        /// </summary>
        public static Color FlowControlForegroundColor
		{
			get
			{
				// Colours are stored as strings and parsed back with the shared Color converter.
				// Black is the default when no string is stored.
				if (IECTextEditOptionKey.HasValue(FLOW_CONTROL_FOREGROUND_COLOR, typeof(string)))
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)IECTextEditOptionKey[FLOW_CONTROL_FOREGROUND_COLOR]);
				else
					return Color.Black;
			}
			set
			{
                // Writes the invariant-culture string form so that ConvertFromInvariantString in
                // the getter reads it back the same way whatever the current culture.
                IECTextEditOptionKey[FLOW_CONTROL_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value);
			}
		}

        public static Color FlowControlBackgroundColor
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(FLOW_CONTROL_BACKGROUND_COLOR, typeof(string)))
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)IECTextEditOptionKey[FLOW_CONTROL_BACKGROUND_COLOR]);
                else
                    return Color.PaleGreen;
            }
            set
            {
                IECTextEditOptionKey[FLOW_CONTROL_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        public static Color MonitoringForegroundColor
		{
			get
			{
				if (IECTextEditOptionKey.HasValue(MONITORING_FOREGROUND_COLOR, typeof(string)))
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)IECTextEditOptionKey[MONITORING_FOREGROUND_COLOR]);
				else
					return Color.Black;
			}
			set
			{
				IECTextEditOptionKey[MONITORING_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static Color MonitoringBackgroundColor
		{
			get
			{
				if (IECTextEditOptionKey.HasValue(MONITORING_BACKGROUND_COLOR, typeof(string)))
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)IECTextEditOptionKey[MONITORING_BACKGROUND_COLOR]);
				else
                    return Color.PeachPuff;
			}
			set
			{
				IECTextEditOptionKey[MONITORING_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value);
			}
		}

        public static int MonitoringFloatPrecision
        {
            get 
            {
                // Defaults to 3. Neither accessor limits the range, so negative or very large
                // values are stored and returned unchanged.
                if (IECTextEditOptionKey.HasValue(MONITORING_FLOAT_PRECISION, typeof(int)))
                    return (int)IECTextEditOptionKey[MONITORING_FLOAT_PRECISION];
                else
                    return 3;
            }
            set { IECTextEditOptionKey[MONITORING_FLOAT_PRECISION] = value; }
        }

        public static int MonitoringStringLength
        {
            get
            {
                // Defaults to 10 and is stored as a plain int under the text-edit subkey, with no
                // bounds check.
                if (IECTextEditOptionKey.HasValue(MONITORING_STRING_LENGTH, typeof(int)))
                    return (int)IECTextEditOptionKey[MONITORING_STRING_LENGTH];
                else
                    return 10;
            }
            set { IECTextEditOptionKey[MONITORING_STRING_LENGTH] = value; }

        }


		/// <summary>
		/// cached color converter
		/// </summary>
		private static readonly TypeConverter COLOR_CONVERTER = TypeDescriptor.GetConverter(typeof(Color));

		#endregion
	}
	#endregion
}
