/*
 * Static accessors that save and restore window and user-interface layout settings in an option
 * store, under one fixed subkey of the current-user root. Every property goes through optionKey,
 * which calls CreateSubKey again on each access. Each getter first checks that the value exists
 * with the expected stored type, and falls back to a default otherwise. Rectangles, window states
 * and cultures are stored as invariant strings through TypeConverters, byte arrays as Base64 text,
 * and XML documents as serialized text. The view startup configuration is the one setting kept per
 * profile, in a child key named after the profile.
 */
using System;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace EvreZo.Inverter.BrilaVia
{
    /// <summary>
    /// Declared abstract with a protected constructor and only static members, so callers use the
    /// class through its static accessors rather than through instances.
    /// </summary>
    abstract class OptionsHelper
    {
        #region Constructors & Destructors

        protected OptionsHelper()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The value is removed only when it is present as a string, so a call with nothing stored
        /// does nothing; afterwards the MenuStructure getter returns null.
        /// </summary>
        public static void DeleteMenuStructure()
        {
            if (optionKey.HasValue(MENU_STRUCTURE, typeof(string)))
            {
                optionKey.DeleteValue(MENU_STRUCTURE);
            }
        }

        /// <summary>
        /// A null profile falls back to the active profile name, so callers can pass null to mean
        /// the current profile. The result is null when the profile key is absent or when the value
        /// is not stored as a byte array.
        /// </summary>
        public static byte[] LoadViewStartupConfiguration(string stProfile)
        {
            if (stProfile is null)
            {
                stProfile = ComponentManager.Singleton.ActiveProfileName;
            }

            // The profile key is opened only after HasSubKey confirms it exists, so a missing
            // profile yields null rather than reaching OpenSubKey.
            if (optionKey.HasSubKey(stProfile))
            {
                IOptionKey profileKey = optionKey.OpenSubKey(stProfile);
                if (profileKey.HasValue(VIEW_STARTUP_CONFIGURATION, typeof(byte[])))
                {
                    return (byte[])profileKey[VIEW_STARTUP_CONFIGURATION];
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the loader, this has no fallback for a null profile, and it reaches the profile
        /// key through CreateSubKey. The array is stored as raw bytes, which is the form the
        /// typeof(byte[]) check in the loader expects.
        /// </summary>
        public static void SaveViewStartupConfiguration(string stProfile, byte[] value)
        {
            optionKey.CreateSubKey(stProfile)[VIEW_STARTUP_CONFIGURATION] = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Plain string value; the getter returns an empty string when nothing is stored.
        /// </summary>
        public static string BarManager
        {
            get
            {
                if (optionKey.HasValue(BAR_MANAGER, typeof(string)))
                {
                    return (string)optionKey[BAR_MANAGER];
                }

                return string.Empty;
            }
            set
            {
                optionKey[BAR_MANAGER] = value;
            }
        }

        /// <summary>
        /// Stored as the Rectangle converter's invariant text, for example a rectangle at 10,20
        /// sized 800x600 becomes "10, 20, 800, 600". When no string is stored, the getter returns a
        /// 640x480 rectangle at the origin.
        /// </summary>
        public static Rectangle Bounds
        {
            get
            {
                if (optionKey.HasValue(BOUNDS, typeof(string)))
                {
                    return (Rectangle)RECTANGLE_CONVERTER.ConvertFromInvariantString((string)optionKey[BOUNDS]);
                }

                return new Rectangle(0, 0, 640, 480);
            }
            set
            {
                optionKey[BOUNDS] = RECTANGLE_CONVERTER.ConvertToInvariantString(value);
            }
        }

        /// <summary>
        /// With no stored value the getter returns an empty XmlDocument rather than null. It
        /// returns null only when the stored text fails to parse, because the catch discards the
        /// partly loaded document.
        /// </summary>
        public static XmlDocument DefaultEditorViewFactories
        {
            get
            {
                XmlDocument doc = null;

                try
                {
                    doc = new XmlDocument();
                    if (optionKey.HasValue(DEFAULT_EDITOR_VIEW_FACTORIES, typeof(string)))
                    {
                        string stSource = (string)optionKey[DEFAULT_EDITOR_VIEW_FACTORIES];
                        doc.LoadXml(stSource);
                    }
                }
                catch
                {
                    doc = null;
                }
                return doc;
            }
            // The document is serialized to text through a StringWriter; a null value throws from
            // value.Save before anything is stored.
            set
            {
                StringWriter writer = new StringWriter();
                value.Save(writer);
                writer.Flush();
                writer.Close();
                // The text is read after Close, which still works because GetStringBuilder returns
                // the writer's underlying builder.
                optionKey[DEFAULT_EDITOR_VIEW_FACTORIES] = writer.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// This class gives the property only a getter; it returns an empty string when nothing is
        /// stored.
        /// </summary>
        public static string DockingManager
        {
            get
            {
                if (optionKey.HasValue(DOCKING_MANAGER, typeof(string)))
                {
                    return (string)optionKey[DOCKING_MANAGER];
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same string pattern as BarManager, kept under its own value name.
        /// </summary>
        public static string DockingManager2
        {
            get
            {
                if (optionKey.HasValue(DOCKING_MANAGER2, typeof(string)))
                {
                    return (string)optionKey[DOCKING_MANAGER2];
                }

                return string.Empty;
            }
            set
            {
                optionKey[DOCKING_MANAGER2] = value;
            }
        }

        /// <summary>
        /// Same string pattern as BarManager, kept under its own value name.
        /// </summary>
        public static string DockingManager3
        {
            get
            {
                if (optionKey.HasValue(DOCKING_MANAGER3, typeof(string)))
                {
                    return (string)optionKey[DOCKING_MANAGER3];
                }

                return string.Empty;
            }
            set
            {
                optionKey[DOCKING_MANAGER3] = value;
            }
        }

        /// <summary>
        /// The bytes are kept as Base64 text, for example {1, 2, 3} is stored as "AQID". The getter
        /// returns null when nothing is stored, and a null value passed to the setter makes
        /// Convert.ToBase64String throw.
        /// </summary>
        public static byte[] Keyboard
        {
            get
            {
                if (optionKey.HasValue(KEYBOARD, typeof(string)))
                {
                    return Convert.FromBase64String( (string)optionKey[KEYBOARD]);
                }

                return null;
            }
            set
            {
                optionKey[KEYBOARD] = Convert.ToBase64String(value);
            }
        }

        /// <summary>
        /// The culture is kept as the converter's invariant text. When nothing is stored, the
        /// getter returns the current thread's UI culture without saving it.
        /// </summary>
        public static CultureInfo LastSelectedCulture
        {
            get
            {
                if (optionKey.HasValue(LAST_SELECTED_CULTURE, typeof(string)))
                {
                    string encodedCultureInfo = (string)optionKey[LAST_SELECTED_CULTURE];
                    return (CultureInfo)CULTUREINFO_CONVERTER.ConvertFromInvariantString(encodedCultureInfo);
                }
                return System.Threading.Thread.CurrentThread.CurrentUICulture;
            }
            set
            {
                string encodedCultureInfo = CULTUREINFO_CONVERTER.ConvertToInvariantString(value);
                optionKey[LAST_SELECTED_CULTURE] = encodedCultureInfo;
            }
        }

        /// <summary>
        /// Gets or sets the old menu structure which is used in Menu_Toolbar.xml *or* empty.
        /// </summary>
        public static XmlDocument MenuStructure
        {
            get
            {
                XmlDocument doc = null;
                // Unlike DefaultEditorViewFactories, this returns null both when no value is
                // stored and when the stored text fails to parse.
                if (optionKey.HasValue(MENU_STRUCTURE, typeof(string)))
                {
                    try
                    {
                        doc = new XmlDocument();
                        string stSource = (string)optionKey[MENU_STRUCTURE];
                        doc.LoadXml(stSource);
                    }
                    catch
                    {
                        doc = null;
                    }
                }
                return doc;
            }
            // Serialized the same way as DefaultEditorViewFactories; a null value throws before
            // anything is written.
            set
            {
                StringWriter writer = new StringWriter();
                value.Save(writer);
                writer.Flush();
                writer.Close();
                optionKey[MENU_STRUCTURE] = writer.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// Gets or sets the new XML menu structure which may be an empty.
        /// </summary>
        public static byte[] NewMenuStructure
        {
            // Base64 round trip like Keyboard: null when absent, and a null value throws in the
            // setter.
            get
            {
                if (optionKey.HasValue(NEW_MENU_STRUCTURE, typeof(string)))
                {
                    return Convert.FromBase64String((string)optionKey[NEW_MENU_STRUCTURE]);
                }

                return null;
            }
            set
            {
                optionKey[NEW_MENU_STRUCTURE] = Convert.ToBase64String(value);
            }
        }

        /// <summary>
        /// Recomputed on every use, so a getter that calls HasValue and then the indexer resolves
        /// the root and calls CreateSubKey twice.
        /// </summary>
        private static IOptionKey optionKey
        {
            get
            {
                return SystemInstances.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.CurrentUser).CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Stored as a native bool rather than as a string. The default is true when nothing is
        /// stored, or when the stored value has another type.
        /// </summary>
        public static bool ShortcutsInTooltips
        {
            get
            {
                if (optionKey.HasValue(SHORTCUTS_TOOLTIP, typeof(bool)))
                {
                    return (bool)optionKey[SHORTCUTS_TOOLTIP];
                }
                return true;
            }
            set
            {
                optionKey[SHORTCUTS_TOOLTIP] = value;
            }
        }

        /// <summary>
        /// The enum is kept as its converter text, for example Maximized is stored as "Maximized";
        /// the default is Normal when nothing is stored.
        /// </summary>
        public static FormWindowState State
        {
            get
            {
                if (optionKey.HasValue(STATE, typeof(string)))
                {
                    return (FormWindowState)FORMWINDOWSTATE_CONVERTER.ConvertFromInvariantString((string)optionKey[STATE]);
                }
                return FormWindowState.Normal;
            }
            set
            {
                optionKey[STATE] = FORMWINDOWSTATE_CONVERTER.ConvertToInvariantString(value);
            }
        }

        /// <summary>
        /// Base64 round trip like Keyboard: null when absent, and a null value throws in the
        /// setter.
        /// </summary>
        public static byte[] ToolbarStructure
        {
            get
            {
                if (optionKey.HasValue(TOOLBAR_STRUCTURE, typeof(string)))
                {
                    return Convert.FromBase64String((string)optionKey[TOOLBAR_STRUCTURE]);
                }

                return null;
            }
            set
            {
                optionKey[TOOLBAR_STRUCTURE] = Convert.ToBase64String(value);
            }
        }

        /// <summary>
        /// Plain string value with an empty-string default, like BarManager.
        /// </summary>
        public static string ViewInfoTable
        {
            get
            {
                if (optionKey.HasValue(VIEW_INFO_TABLE, typeof(string)))
                {
                    return (string)optionKey[VIEW_INFO_TABLE];
                }

                return string.Empty;
            }
            set
            {
                optionKey[VIEW_INFO_TABLE] = value;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// These strings are the value names inside the subkey; renaming one leaves values saved
        /// under the old name unreachable, and the getters then return their defaults.
        /// </summary>
        private static readonly string BAR_MANAGER = "BarManager";
        private static readonly string BOUNDS = "Bounds";
        /// <summary>
        /// The converters are looked up once through TypeDescriptor and reused by every getter and
        /// setter.
        /// </summary>
        private static readonly TypeConverter CULTUREINFO_CONVERTER = TypeDescriptor.GetConverter(typeof(CultureInfo));
        private static readonly string DEFAULT_EDITOR_VIEW_FACTORIES = "DefaultEditorViewFactories";
        private static readonly string DIALOG_STATES = "DialogStates";
        private static readonly string DOCKING_MANAGER = "DockingManager";
        private static readonly string DOCKING_MANAGER2 = "DockingManager2";
        private static readonly string DOCKING_MANAGER3 = "DockingManager3";
        private static readonly string FILE_DIALOG_STATES = "FileDialogStates";
        private static readonly TypeConverter FORMWINDOWSTATE_CONVERTER = TypeDescriptor.GetConverter(typeof(FormWindowState));
        private static readonly string KEYBOARD = "Keyboard";
        private static readonly string LAST_SELECTED_CULTURE = "LastSelectedCulture";
        private static readonly string MENU_STRUCTURE = "MenuStructure";
        private static readonly string NEW_MENU_STRUCTURE = "NewMenuStructure";
        private static readonly TypeConverter RECTANGLE_CONVERTER = TypeDescriptor.GetConverter(typeof(Rectangle));
        private static readonly string SHORTCUTS_TOOLTIP = "ShortcutsTooltip";
        private static readonly string STATE = "State";
        /// <summary>
        /// The single subkey of the current-user root that optionKey opens for every setting in
        /// this class.
        /// </summary>
        private static readonly string SUB_KEY = "{43A005DA-6767-4f31-A2AA-9F3ED00E9D8C}";
        private static readonly string TOOLBAR_STRUCTURE = "ToolbarStructure";
        private static readonly string VIEW_INFO_TABLE = "ViewInfoTable";
        private static readonly string VIEW_STARTUP_CONFIGURATION = "ViewStartupConfiguration";

        #endregion

    }
}
