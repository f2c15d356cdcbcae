using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region OptionsHelper
	/// <summary>
	/// This class helps to get and set the Values of the SmartCodingEditor Options in a way which is independend of
	/// the XML-structure of the saved Options
	/// </summary>
	internal abstract class SmartCodingOptionsHelper
	{
		#region Storage definitions
	
		/// <summary>
		/// These strings are the stored names, so renaming a constant is harmless but changing its
		/// text loses the saved value. EnablePreCompileCheck is stored under "EnablePrecomCheck".
		/// </summary>
		private static readonly string ENABLE_PRECOMCHECK = "EnablePrecomCheck";
		private static readonly string ENABLE_AUTODECLARE = "EnableAutoDeclare";
		private static readonly string ENABLE_FBAUTONAME = "EnableFBAutoNames";
		private static readonly string ENABLE_INTELLISENSE = "EnableIntelliSense";
		private static readonly string ENABLE_COOLINTELLISENSE = "EnableCoolIntelliSense";
        private static readonly string ENABLE_AUTOFORMAT = "EnableAutoFormat";
		/// <summary>
		/// This sub key lives under the User root, so these switches apply to the user across
		/// projects.
		/// </summary>
		private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
        }
		#endregion
        
		#region Options
		/// <summary>
		/// State of the "EnablePrecomCheck" Option in the GlobalOptions Page
		/// </summary>
		public static bool EnablePreCompileCheck
		{
			// A missing value reads as true, so these switches are on by default.
			// EnableCoolIntelliSense is the exception.
			get{ return !OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)) || (bool)OptionKey[ENABLE_PRECOMCHECK] == true;}
			set{ OptionKey[ENABLE_PRECOMCHECK] = value;}
		}

        /// <summary>
        /// State of the "EnableFBAutoNames" Option in the GlobalOptions Page
        /// </summary>
        public static bool EnableFBAutoName
        {
            get { return !OptionKey.HasValue(ENABLE_FBAUTONAME, typeof(bool)) || (bool)OptionKey[ENABLE_FBAUTONAME] == true; }
            set { OptionKey[ENABLE_FBAUTONAME] = value; }
        }

		/// <summary>
		/// State of the "EnableAutoDeclare"Option in the GlobalOptions Page
		/// </summary>
		public static bool EnableAutoDeclare
		{
			get{ return !OptionKey.HasValue(ENABLE_AUTODECLARE, typeof(bool)) || (bool)OptionKey[ENABLE_AUTODECLARE] == true;}
			set{ OptionKey[ENABLE_AUTODECLARE] = value;}
		}

		/// <summary>
		/// State of the "EnableIntelliSense" Option in the GlobalOptions Page
		/// </summary>
		public static bool EnableIntelliSense
		{
			get{ return !OptionKey.HasValue(ENABLE_INTELLISENSE, typeof(bool)) || (bool)OptionKey[ENABLE_INTELLISENSE] == true;}
			set{ OptionKey[ENABLE_INTELLISENSE] = value;}
		}

		/// <summary>
		/// State of the "EnableCoolIntelliSense" Option in the Global Options Page
		/// </summary>
		public static bool EnableCoolIntelliSense
		{
			// Unlike the other switches, this one reads as false unless true was stored.
			get{ return OptionKey.HasValue(ENABLE_COOLINTELLISENSE, typeof(bool)) && (bool)OptionKey[ENABLE_COOLINTELLISENSE] == true;}
			set{ OptionKey[ENABLE_COOLINTELLISENSE] = value;}
		}

        /// <summary>
        /// State of the "EnableAutoFormat" Option in the Global Options Page
        /// </summary>
        public static bool EnableAutoFormat
        {
            get { return !OptionKey.HasValue(ENABLE_AUTOFORMAT, typeof(bool)) || (bool)OptionKey[ENABLE_AUTOFORMAT] == true; }
            set { OptionKey[ENABLE_AUTOFORMAT] = value; }
        }
		#endregion
    }
    #endregion

    #region OptionsEditorView

    /// <summary>
    /// This class stores the zoom factor of each editor view per object
    /// in the user project options
    /// </summary>
    internal abstract class OptionsEditorView
    {
        //Keys
        private static readonly string ZOOM_FACTOR = "ZoomFactor";

        #region Storage definitions
        /// <summary>
        /// Zoom factors are kept under the UserProject root, so each user keeps separate values for
        /// each project.
        /// </summary>
        public static readonly string SUB_KEY = "{6C1303D4-057D-44B9-A260-B46562675D4E}";
        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserProject).CreateSubKey(SUB_KEY);}
        }

        /// <summary>
        /// Each object gets its own sub key named after its Guid string.
        /// </summary>
        private static IOptionKey GetOptionKeyObjectGuid(string stGuid)
        {
            return OptionKey.CreateSubKey(stGuid);
        }

        #endregion
        #region OptionsGetter/Setter

        public static float GetZoomFactor(Guid guid)
        {
            // Guid.ToString() gives the 36-character hyphenated form. GetAllEditorViews parses
            // that form back with Guid.Parse.
            string stGuid = guid.ToString();
            float fValueDefault = 1f;
            // A view with no stored zoom reads as 1, that is 100 %.
            if(GetOptionKeyObjectGuid(stGuid).HasValue(ZOOM_FACTOR, typeof(float)))
                return (float)GetOptionKeyObjectGuid(stGuid)[ZOOM_FACTOR];
            return fValueDefault;
        }

        public static void SetZoomFactor(Guid guid, float fZoomFactor)
        {
            string stGuid = guid.ToString();

            GetOptionKeyObjectGuid(stGuid)[ZOOM_FACTOR] = fZoomFactor;
        }

        /// <summary>
        /// This deletes the object's whole sub key, not only its zoom value.
        /// </summary>
        public static void RemoveObject(Guid stGuid)
        {
            OptionKey.DeleteSubKey(stGuid.ToString());
        }

        public static Guid[] GetAllEditorViews
        {
            get
            {
                // A sub key name that is not a valid Guid makes Guid.Parse throw a FormatException
                // for the whole call.
                string[] sKeys = OptionKey.SubKeyNames;
                if (sKeys.Any())
                {
                    return sKeys
                            .Select(stGuid =>
                                    {
                                        return Guid.Parse(stGuid);
                                    }).ToArray();
                }

                // When there are no sub keys, the result is an empty array and never null.
                return new Guid[] {};
            }
        }
        #endregion
    }
    #endregion
}
