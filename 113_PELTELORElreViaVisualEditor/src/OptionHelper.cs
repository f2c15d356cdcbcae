/*
 * Reads and writes visual editor settings in the option storage under three roots: LocalMachine
 * for system options, WorkstationUser for user options and Configuration for per-project state
 * such as splitter layout, navigator collapse state and zoom. Every property resolves its key
 * again on each access through the private key properties at the end, so this class holds no
 * copies of the values. Getters first test HasValue with the expected type and fall back to a
 * default, so a never-written value or one of another type reads as that default. Setters write
 * straight through, except that the path options add a trailing backslash.
 */
using System;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core;                                //SystemInstances
using PELTELOR.ElreVia.Core.External;                    //IDirectoryList
using PELTELOR.ElreVia.Core.Options;                        //IOptionKey
using PELTELOR.ElreVia.Controls.Controls;                //SplitContainerEx

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>class to retrieve options from user options and system options</summary>
    internal static class OptionHelper
    {
        #region Attributes
        /// <summary>
        /// Identifies the visualization bitmap directory list in the engine's file reference
        /// manager; both image path options read from and write to that list.
        /// </summary>
        private static readonly Guid VISUAL_BITMAP_SYSTEM_FOLDER_GUID = new Guid("{5CE3DA45-DB07-42e7-A21C-A00FFF4ED8F6}");
        /// <summary>
        /// Value names inside the SUB_KEY subkey; several names such as UNICODE_STRINGS are used
        /// under both the system and the user root and then denote two independent options.
        /// </summary>
        private const string
            SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}",
            DEBUG_MODE = "DebugMode",
            IMAGES_WITHOUT_PATH = "ImagesWithoutPath",
            TEXT_LIST_FILES_WITHOUT_PATH = "TextListFilesWithoutPath",
            GLOBAL_TEXT_LIST_FILE_PATH = "GlobalTextListFilePath",
            GLOBAL_VISU_IMAGE_FILE_PATH = "GlobalVisuImageFilePath",
            UNICODE_STRINGS = "UnicodeStrings",
            BEST_FIT = "BestFit",
            KEYBOARDUSAGE_ACTIVE = "KeyboardUsageActive",
            GRID_VISIBLE = "GridVisible",
            GRID_ACTIVE = "GridActive",
            GRID_SIZE = "GridSize",
            PROPERTY_VIEW_CATEGORY_FILTER = "PropertyViewCategoryFilter",
            ANTIALIASED_DRAWING = "Antialiasing",
            EXTENDED_SETTINGS = "ExtendedSettings",
            GENERAL_PROPERTY_SUPPORT = "GeneralPropertySupport",
            PANEL1_MINIMIZED = "Panel1Minimized",
            PANEL2_MINIMIZED = "Panel2Minimized",
            RESTORED_SPLITTER_RATIO = "RestoredSplitterRatio",
            COMPOUND_TAB_SELINDEX = "CompoundTabIndex",
            NAVIGATOR_PERSISTENCE_ROOT = "VisuNavigator",
            NAVIGATOR_COLLAPSED_ENTRIES = "CollapsedEntries",
            ZOOM_FACTOR = "ZoomFactor",
            CUSTOM_COLORS = "CustomColors"
            ;
        public const string
            EXPANDED_NODES = "ExpandedObjects",
            STANDARD_TEXT_FILE = "StandardTextFile"
            ;
        /// <summary>
        /// Separate root subkey under the user root, used only for the color editor's custom
        /// colors.
        /// </summary>
        public static readonly string SUB_KEY_PROPERTY_VIEW = "{4FE70FD1-0489-4716-BF82-20C55BE3DC64}";
        #endregion

        #region Options from system

        #region Debug mode
        /// <summary>if extended settings have to be used in property editors or forms</summary>
        public static bool ExtendedSettings
        {
            // False unless a bool is stored and that bool is true; a value of another type counts
            // as absent.
            get { return OptionKey.HasValue(EXTENDED_SETTINGS, typeof(bool)) && ((bool)OptionKey[EXTENDED_SETTINGS]); }
            set { OptionKey[EXTENDED_SETTINGS] = value; }
        }
        #endregion
        
        /// <summary>if general property support is used</summary>
        public static bool GeneralPropertySupport
        {
            // Precedence: a bool stored in the system key wins; otherwise the OEM customization's
            // Visualization entry decides; otherwise the result is false. The OEM lookup is
            // reached only when the engine implements IEngine3.
            get
            {
                if (OptionKey.HasValue(GENERAL_PROPERTY_SUPPORT, typeof(bool)))
                    return (bool)OptionKey[GENERAL_PROPERTY_SUPPORT];

                //default: if OEMCustomization exists then the default is taken from this oem customization
                bool ret = false;
                IEngine3 engine = SystemInstances.Engine as IEngine3;
                if (engine != null)
                {
                    IOEMCustomization oemCustomization = engine.OEMCustomization;
                    if (oemCustomization.HasValue("Visualization", GENERAL_PROPERTY_SUPPORT))
                        ret = oemCustomization.GetBoolValue("Visualization", GENERAL_PROPERTY_SUPPORT);
                }
                return ret;
            }
            set
            { 
                OptionKey[GENERAL_PROPERTY_SUPPORT] = value;
            }
        }

        #region Text_Files
        public static bool ImagesWithoutPath
        {
            get { return OptionKey.HasValue(IMAGES_WITHOUT_PATH, typeof(bool)) && ((bool)OptionKey[IMAGES_WITHOUT_PATH]); }
            set { OptionKey[IMAGES_WITHOUT_PATH] = value; }
        }

        public static bool TextListFilesWithoutPath
        {
            get { return OptionKey.HasValue(TEXT_LIST_FILES_WITHOUT_PATH, typeof(bool)) && ((bool)OptionKey[TEXT_LIST_FILES_WITHOUT_PATH]); }
            set { OptionKey[TEXT_LIST_FILES_WITHOUT_PATH] = value; }
        }

        /// <summary>
        /// Returns an empty string rather than null when no string is stored.
        /// </summary>
        public static string GlobalTextListFilePath
        {
            get
            {
                if (OptionKey.HasValue(GLOBAL_TEXT_LIST_FILE_PATH, typeof(string)))
                    return (string)OptionKey[GLOBAL_TEXT_LIST_FILE_PATH];
                else
                    return string.Empty;
            }
            // Stores the value with a trailing backslash: "Texts" is stored as "Texts\", while
            // null, empty and "Texts\" are stored unchanged.
            set
            {
                if (string.IsNullOrEmpty(value) || value.EndsWith("\\"))
                    OptionKey[GLOBAL_TEXT_LIST_FILE_PATH] = value;
                else
                    OptionKey[GLOBAL_TEXT_LIST_FILE_PATH] = value + "\\";
            }
        }

        public static string GlobalVisuImageFilePath
        {
            // On the first read, the value is seeded from the bitmap directory list and written to
            // the option key, so later reads come from the key alone. If the list is null and
            // nothing is stored, the entry is read as it stands.
            get
            {
                // read and cache value from the file reference manager
                if (!OptionKey.HasValue(GLOBAL_VISU_IMAGE_FILE_PATH, typeof(string)))
                {
                    IDirectoryList dirList = SystemInstances.Engine.FileReferenceManager.GetDirectoryList(VISUAL_BITMAP_SYSTEM_FOLDER_GUID);
                    if (dirList!= null)
                        OptionKey[GLOBAL_VISU_IMAGE_FILE_PATH] = dirList.DirectoriesString;
                }
                
                return (string)OptionKey[GLOBAL_VISU_IMAGE_FILE_PATH];
            }
            // The directory list is updated before the option key. If that assignment throws, the
            // empty catch swallows it and the key keeps its old value. If the list is null,
            // neither is written.
            set
            {
                IDirectoryList dirList = SystemInstances.Engine.FileReferenceManager.GetDirectoryList(VISUAL_BITMAP_SYSTEM_FOLDER_GUID);
                if (dirList != null)
                {
                    try
                    {
                        dirList.DirectoriesString = value;
                        // Same trailing-backslash rule as GlobalTextListFilePath, applied only
                        // after the directory list accepted the value.
                        if (value.EndsWith("\\") || string.IsNullOrEmpty(value))
                            OptionKey[GLOBAL_VISU_IMAGE_FILE_PATH] = value;
                        else
                            OptionKey[GLOBAL_VISU_IMAGE_FILE_PATH] = value + "\\";
                    }
                    catch { }
                }
            }
        }
        #endregion

        public static bool UnicodeStrings
        {
            get { return OptionKey.HasValue(UNICODE_STRINGS, typeof(bool)) && ((bool)OptionKey[UNICODE_STRINGS]); }
            set { OptionKey[UNICODE_STRINGS] = value; }
        }
        #endregion

        #region Options from user

        #region Debug mode
        /// <summary>if debug mode is activated</summary>
        public static bool UserDebugMode
        {
            // Read from the user root, independent of any system-level value with the same name.
            get { return OptionKeyUser.HasValue(DEBUG_MODE, typeof(bool)) && ((bool)OptionKeyUser[DEBUG_MODE]); }
            set { OptionKeyUser[DEBUG_MODE] = value; }
        }
        #endregion

        /// <summary>true if Best fit is used, false if as desired</summary>
        public static bool BestFit
        {
            get { return OptionKeyUser.HasValue(BEST_FIT, typeof(bool)) && ((bool)OptionKeyUser[BEST_FIT]); }
            set { OptionKeyUser[BEST_FIT] = value; }
        }
        
        /// <summary>True if Antialiased drawing is active</summary>
        public static bool AntialiasedDrawing
        {
            // Unlike the other flags, this defaults to true: only an explicitly stored false turns
            // antialiasing off.
            get { return !OptionKeyUser.HasValue(ANTIALIASED_DRAWING, typeof(bool)) || ((bool)OptionKeyUser[ANTIALIASED_DRAWING]); }
            set { OptionKeyUser[ANTIALIASED_DRAWING] = value; }
        }

        #region Text_Files
        public static bool UserImagesWithoutPath
        {
            get { return OptionKeyUser.HasValue(IMAGES_WITHOUT_PATH, typeof(bool)) && ((bool)OptionKeyUser[IMAGES_WITHOUT_PATH]); }
            set { OptionKeyUser[IMAGES_WITHOUT_PATH] = value; }
        }

        public static bool UserTextListFilesWithoutPath
        {
            get { return OptionKeyUser.HasValue(TEXT_LIST_FILES_WITHOUT_PATH, typeof(bool)) && ((bool)OptionKeyUser[TEXT_LIST_FILES_WITHOUT_PATH]); }
            set { OptionKeyUser[TEXT_LIST_FILES_WITHOUT_PATH] = value; }
        }

        /// <summary>
        /// User-root counterpart of GlobalTextListFilePath with the same empty default and
        /// backslash rule.
        /// </summary>
        public static string UserGlobalTextListFilePath
        {
            get
            {
                if (OptionKeyUser.HasValue(GLOBAL_TEXT_LIST_FILE_PATH, typeof(string)))
                    return (string)OptionKeyUser[GLOBAL_TEXT_LIST_FILE_PATH];
                else
                    return string.Empty;
            }
            set
            {
                if (string.IsNullOrEmpty(value) || value.EndsWith("\\"))
                    OptionKeyUser[GLOBAL_TEXT_LIST_FILE_PATH] = value;
                else
                    OptionKeyUser[GLOBAL_TEXT_LIST_FILE_PATH] = value + "\\";
            }
        }

        public static string UserGlobalVisuImageFilePath
        {
            get
            {
                // Same seeding from the bitmap directory list as GlobalVisuImageFilePath, but the
                // value is cached under the user root.
                if (!OptionKeyUser.HasValue(GLOBAL_VISU_IMAGE_FILE_PATH, typeof(string)))
                {
                    IDirectoryList dirList = SystemInstances.Engine.FileReferenceManager.GetDirectoryList(VISUAL_BITMAP_SYSTEM_FOLDER_GUID);
                    if (dirList != null)
                        OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH] = dirList.DirectoriesString;
                }

                return (string)OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH];
            }
            set
            {
                IDirectoryList dirList = SystemInstances.Engine.FileReferenceManager.GetDirectoryList(VISUAL_BITMAP_SYSTEM_FOLDER_GUID);
                if (dirList != null)
                {
                    try
                    {
                        dirList.DirectoriesString = value;
                        // Differs from the system variant: a null or empty value is stored as ".\"
                        // while the directory list still receives the value as given; "Images"
                        // becomes "Images\".
                        if (string.IsNullOrEmpty(value))
                            OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH] = ".\\";
                        else if (value.EndsWith("\\"))
                            OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH] = value;
                        else
                            OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH] = value + "\\";
                    }
                    catch { }
                }
            }
        }
        #endregion

        public static bool UserUnicodeStrings
        {
            get { return OptionKeyUser.HasValue(UNICODE_STRINGS, typeof(bool)) && ((bool)OptionKeyUser[UNICODE_STRINGS]); }
            set { OptionKeyUser[UNICODE_STRINGS] = value; }
        }

        /// <summary>name of the text list that should be used</summary>
        public static string StandardTextFile
        {
            get
            {
                // Returns an empty string when no name is stored.
                if (OptionKeyUser.HasValue(STANDARD_TEXT_FILE, typeof(string)))
                    return (string)OptionKeyUser[STANDARD_TEXT_FILE];
                else
                    return string.Empty;
            }
            set { OptionKeyUser[STANDARD_TEXT_FILE] = value; }
        }

        public static bool KeyboardUsageActive
        { 
            get { return OptionKeyUser.HasValue(KEYBOARDUSAGE_ACTIVE, typeof(bool)) && ((bool)OptionKeyUser[KEYBOARDUSAGE_ACTIVE]); }
            set { OptionKeyUser[KEYBOARDUSAGE_ACTIVE] = value; }
        }

        public static bool GridVisible
        { 
            get { return OptionKeyUser.HasValue(GRID_VISIBLE, typeof(bool)) && ((bool)OptionKeyUser[GRID_VISIBLE]); }
            set { OptionKeyUser[GRID_VISIBLE] = value; }
        }

        public static bool GridActive
        { 
            get { return OptionKeyUser.HasValue(GRID_ACTIVE, typeof(bool)) && ((bool)OptionKeyUser[GRID_ACTIVE]); }
            set { OptionKeyUser[GRID_ACTIVE] = value; }
        }

        public static int GridSize
        { 
            get 
            {
                // Defaults to 10 when no int is stored.
                if (OptionKeyUser.HasValue(GRID_SIZE, typeof(int)))
                    return (int) OptionKeyUser[GRID_SIZE];
                else
                    return 10;
            }
            set { OptionKeyUser[GRID_SIZE] = value; }
        }
        #region PropertyView
        public static string PropertyViewCategoryFilter
        {
            // Only the presence of the OEM VisualEditor/ExpertMode entry is tested, not its value;
            // while it exists, the stored filter is ignored and an empty filter is returned.
            get 
            {
                //override filter settings in expert mode
                if( SystemInstances.Engine is IEngine3
                    && ((IEngine3)SystemInstances.Engine).OEMCustomization.HasValue("VisualEditor", "ExpertMode"))
                    return "";

                // Without a stored string the filter defaults to "Standard".
                if (OptionKeyUser.HasValue(PROPERTY_VIEW_CATEGORY_FILTER, typeof(string)))
                    return (string)OptionKeyUser[PROPERTY_VIEW_CATEGORY_FILTER];
                else
                    return "Standard"; 
            }
            set { OptionKeyUser[PROPERTY_VIEW_CATEGORY_FILTER] = value; }
        }
        #endregion
        /// <summary>
        /// Stores the state of the given panel
        ///  - splitter ratio
        ///  - which panels are minimized
        ///  - etc
        /// 
        /// If <paramref name="tabTop"/> is not null the state of the tab control is
        /// saved too.
        /// </summary>
        public static void StoreSplitContainerExState(Guid persistenceGuid, SplitContainerEx splitContainer, System.Windows.Forms.TabControl tabTop)
        {
            // The state goes into a project (Configuration) subkey named by the guid's default
            // string form. GetZoomFactor and SetZoomFactor use that same subkey for an equal guid.
            Debug.Assert(splitContainer != null, "splitContainer != null");

            IOptionKey key = OptionKeyUserProject.CreateSubKey(persistenceGuid.ToString());
            key[PANEL1_MINIMIZED] = splitContainer.Panel1Minimized;
            key[PANEL2_MINIMIZED] = splitContainer.Panel2Minimized;
            // Written as a double, the type RestoreSplitContainerExState checks for.
            key[RESTORED_SPLITTER_RATIO] = splitContainer.RestoredSplitterRatio;

            if (tabTop != null) 
            {
                // Written only when a tab control is passed; otherwise a previously stored index
                // is left untouched.
                key[COMPOUND_TAB_SELINDEX] = tabTop.SelectedIndex;
            }
        }

        public static void RestoreSplitContainerExState(Guid persistenceGuid, SplitContainerEx splitContainer, System.Windows.Forms.TabControl tabTop)
        {
            Debug.Assert(splitContainer != null, "splitContainer != null");

            // HasSubKey is tested first so that restoring does not create an empty subkey for an
            // unknown guid.
            if (OptionKeyUserProject.HasSubKey(persistenceGuid.ToString()))
            {
                IOptionKey key = OptionKeyUserProject.OpenSubKey(persistenceGuid.ToString());
                // The layout is applied only when all three values exist with the expected types;
                // a partial state is skipped as a whole, though the tab index below may still be
                // restored.
                if (key.HasValue(PANEL1_MINIMIZED, typeof(bool))
                    && key.HasValue(PANEL2_MINIMIZED, typeof(bool))
                    && key.HasValue(RESTORED_SPLITTER_RATIO, typeof(double)))
                {
                    
                    bool bMinPanel1 = (bool)key[PANEL1_MINIMIZED];
                    bool bMinPanel2 = (bool)key[PANEL2_MINIMIZED];
                    // The ratio becomes a pixel distance from the container's current height,
                    // truncated toward zero: ratio 0.333 with Height 400 gives 133.2 and so
                    // SplitterDistance 133.
                    double ratio = (double)key[RESTORED_SPLITTER_RATIO];

                    // first load splitter ratio
                    splitContainer.SplitterDistance = (int)(ratio * splitContainer.Height);

                    // panels are minimized by calling the public method of the SplitContainerEx (because based on this method)
                    if (bMinPanel1)
                        splitContainer.MinimizePanel1();

                    // Both flags are applied independently, so a state with both set calls
                    // MinimizePanel1 and then MinimizePanel2.
                    if (bMinPanel2)
                        splitContainer.MinimizePanel2();
                }

                // The tab index is restored even when the splitter values were incomplete.
                if (tabTop != null && key.HasValue(COMPOUND_TAB_SELINDEX, typeof(int)))
                {
                    int tabIndex = (int)key[COMPOUND_TAB_SELINDEX];
                    // An index outside the current page range, such as 3 with only 2 pages, is
                    // ignored and the current selection stays.
                    if (0 <= tabIndex && tabIndex < tabTop.TabPages.Count)
                    {
                        tabTop.SelectedIndex = tabIndex;
                    }
                }
            }
            else// if tab page not stored interactive view should be maximized but because of big interface the drawing dimenstions have to be minimized
            {
                // With no stored state, Panel1 is minimized only when a tab control was passed and
                // Panel1 is not already minimized; without a tab control, the layout is left
                // unchanged.
                if (!splitContainer.Panel1Minimized)
                {
                    if(tabTop != null)
                        splitContainer.MinimizePanel1();
                }
            }
        }
        #endregion

        #region Collapsed Object Tree Items in Visu Navigator

        /// <summary>
        /// Gets all the collapsed visu navigator entries with the specified <paramref name="persistenceGuid"/>.
        /// </summary>
        public static string[] GetVisuNavigatorCollapsedEntries(Guid persistenceGuid)
        {
            // visual editors that show the system navigator contain a controller that uses persistence (i.e. this method)
            IOptionKey key = GetVisuNavigatorCollapsedEntriesKey(persistenceGuid);
            // The key comes from CreateSubKey, so it is expected to exist even for a guid never
            // stored before.
            Debug.Assert(key != null, "key != null");

            // Returns an empty array, never null, when no string[] is stored, so callers can
            // iterate the result directly.
            if (key.HasValue(NAVIGATOR_COLLAPSED_ENTRIES, typeof(string[])))
                return (string[])key[NAVIGATOR_COLLAPSED_ENTRIES];
            else
                return new string[0];
        }

        /// <summary>
        /// sets the states of the specified navigator.
        /// </summary>
        public static void SetVisuNavigatorCollapsedEntries(Guid persistenceGuid, string[] collapsedEntries)
        {
            // Null is rejected here so that the stored value is always an array that the getter's
            // type check accepts.
            if (collapsedEntries == null)
                throw new ArgumentNullException("collapsedEntries");

            // visual editors that show the system navigator contain a controller that uses persistence (i.e. this method)
            IOptionKey key = GetVisuNavigatorCollapsedEntriesKey(persistenceGuid);
            Debug.Assert(key != null, "key != null");
            // Replaces the whole stored list rather than merging with it.
            key[NAVIGATOR_COLLAPSED_ENTRIES] = collapsedEntries;
        }

        private static IOptionKey GetVisuNavigatorCollapsedEntriesKey(Guid persistenceGuid)
        {
            // Uses the braced "B" guid format, so these subkeys differ from the default-format
            // ones used by the split container and zoom methods under the same project root.
            return OptionKeyUserProject.CreateSubKey(persistenceGuid.ToString("B"));
        }
        #endregion

        #region Zoom settings
        public static float GetZoomFactor(Guid guid)
        {
            string osProjectId = guid.ToString();
            float fZoomFactor = 1.0f;
            // Falls back to 1.0 when no float is stored; the project subkey is resolved twice,
            // once to test and once to read.
            if (GetOptionKeyObjectGuid(osProjectId).HasValue(ZOOM_FACTOR, typeof(float)))
            {
                return (float)GetOptionKeyObjectGuid(osProjectId)[ZOOM_FACTOR];
            }

            return fZoomFactor;
        }

        public static void SetZoomFactor(Guid guid, float fZoomFactor)
        {
            string osProjectId = guid.ToString();
            // Stored as a float, which is the type GetZoomFactor checks for; another numeric type
            // would read back as 1.0.
            GetOptionKeyObjectGuid(osProjectId)[ZOOM_FACTOR] = fZoomFactor;
        }
        #endregion

        #region Custom colors in color editor (persisted in {user}/PropertyView/{persistenceGuid}/[int[]] CustomColors)

        /// <summary>
        /// Gets the custom colors with the specified <paramref name="persistenceGuid"/>.
        /// </summary>
        public static int[] GetColorEditorCustomColors(Guid persistenceGuid)
        {
            IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
            Debug.Assert(key != null, "key != null");

            // Returns null, not an empty array, when no int[] is stored, so callers have to handle
            // null here.
            if (key.HasValue(CUSTOM_COLORS, typeof(int[])))
                return (int[])key[CUSTOM_COLORS];
            else
                return null;
        }

        /// <summary>
        /// Sets the custom colors with the specified <paramref name="persistenceGuid"/>.
        /// </summary>
        public static void SetColorEditorCustomColors(Guid persistenceGuid, int[] customColors)
        {
            // Rejecting null keeps the getter's null result meaning only "nothing stored".
            if (customColors == null)
                throw new ArgumentNullException("customColors");

            IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
            Debug.Assert(key != null, "key != null");
            key[CUSTOM_COLORS] = customColors;
        }

        private static IOptionKey GetColorEditorCustomColorsEntriesKey(Guid persistenceGuid)
        {
            // Located under the user root's property view subkey, keyed by the braced guid, not
            // under SUB_KEY.
            return OptionKeyUserPropertyView.CreateSubKey(persistenceGuid.ToString("B"));
        }
        #endregion

        #region Option Storage access

        // Created once per project and stored globaly. The guid is derived from objectguid
        private static IOptionKey GetOptionKeyObjectGuid(string stGuid)
        {
            // Project-level subkey named by the string exactly as passed; callers here pass the
            // guid's default format.
            return OptionKeyUserProject.CreateSubKey(stGuid);
        }

        public static IOptionKey GetOptionKey(Guid persistenceGuid)
        {
            // Per-guid subkey in braced format under the user root's SUB_KEY; it is the only
            // method here that hands a raw option key to other classes.
            return SystemInstances.OptionStorage.GetRootKey(OptionRoot.WorkstationUser).CreateSubKey(SUB_KEY).CreateSubKey(persistenceGuid.ToString("B"));
        }

        /// <summary>
        /// System options; the getters above that read this key fall back to their defaults when
        /// the machine-level value is absent.
        /// </summary>
        private static IOptionKey OptionKey { get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(SUB_KEY); } }
        /// <summary>
        /// User options under the WorkstationUser root, sharing value names with the system key but
        /// stored separately.
        /// </summary>
        private static IOptionKey OptionKeyUser { get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.WorkstationUser).CreateSubKey(SUB_KEY); } }
        private static IOptionKey OptionKeyUserPropertyView { get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.WorkstationUser).CreateSubKey(SUB_KEY_PROPERTY_VIEW); } }
        /// <summary>
        /// Per-project state lives under the Configuration root, in the same SUB_KEY subkey name as
        /// the system and user keys.
        /// </summary>
        private static IOptionKey OptionKeyUserProject { get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.Configuration).CreateSubKey(SUB_KEY); } }
        #endregion
    }
}
