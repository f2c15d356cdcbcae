using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Class to read target settings
    /// </summary>
    internal class RecipeManagerTargetsettings
    {
        #region Subsection
        /// <summary>
        /// base path for target settings
        /// </summary>
        private const string PATH_BASE = "RecipeManager\\";

        /// <summary>
        /// key of target settings
        /// </summary>
        private const string KEY_STORAGE_TYPE = "StorageType";

        /// <summary>
        /// key of target settings
        /// </summary>
        private const string KEY_FILE_EXTENSION = "FileExtension";

        /// <summary>
        /// key of target settings
        /// </summary>
        private const string KEY_FILE_PATH = "FilePath";

        /// <summary>
        /// key of target settings
        /// </summary>
        private const string KEY_TOKEN_SEPARATOR = "TokenSeparator";

        /// <summary>
        /// key of target settings
        /// </summary>
        private const string KEY_COLUMN_LIST = "SelectedColumns";

        /// <summary>
        /// key of target settings
        /// </summary>
        private const string KEY_AUTO_SAVE_RECIPES = "AutoSaveRecipes";

        /// <summary>
        /// key of target settings
        /// </summary>
        private const string KEY_RECIPES_IN_PLC = "RecipesInPlc";

        /// <summary>
        /// target settings for specified object
        /// </summary>
        private ITargetSettings _ts;
        #endregion Subsection

        #region Constructors

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="obj">Device</param>
        public RecipeManagerTargetsettings(IObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            // Get parent device.
            IDeviceObject device = Common.GetParentDevice(obj);
            if (device == null)
            {
                throw new ArgumentException("Unexpected location of object", "obj");
            }
            // IDeviceObject5 offers the identification without simulation, so a device in
            // simulation mode still gets its real target's settings.
            IDeviceObject5 deviceEx = device as IDeviceObject5;
            if (deviceEx != null)
            {
                _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceEx.DeviceIdentificationNoSimulation);
            }
            else
            {
                _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets storage type
        /// </summary>
        public UInt32 StorageType
        {
            get { return (UInt32)LocalTargetSettings.StorageType.GetIntValue(_ts); }
        }

        /// <summary>
        /// Gets storage token separator
        /// </summary>
        public string TokenSeparator
        {
            get { return LocalTargetSettings.TokenSeparator.GetStringValue(_ts); }
        }

        /// <summary>
        /// Gets storage auto save recipes
        /// </summary>
        public bool AutoSaveRecipes
        {
            get { return LocalTargetSettings.AutoSaveRecipes.GetBoolValue(_ts); }
        }

        /// <summary>
        /// Gets selected columns
        /// </summary>
        public string ColumnList
        {
            get { return LocalTargetSettings.SelectedColumns.GetStringValue(_ts); }
        }

        /// <summary>
        /// Gets file path
        /// </summary>
        public string FilePath
        {
            get { return LocalTargetSettings.FilePath.GetStringValue(_ts); }
        }

        /// <summary>
        /// Gets file extension
        /// </summary>
        public string FileExtension
        {
            get { return LocalTargetSettings.FileExtension.GetStringValue(_ts); }
        }

        /// <summary>
        /// Gets whether to load and write recipes to the PLC.
        /// </summary>
        public bool RecipesInPlc
        {
            get { return LocalTargetSettings.RecipesInPlc.GetBoolValue(_ts); }
        }

        /// <summary>
        /// Reports how the RecipesInPlc setting may be accessed; falls back to the default access
        /// when the settings, section or key are absent.
        /// </summary>
        public TargetSettingAccess RecipesInPlcAccess
        {
            get { return GetAccessByKey(KEY_RECIPES_IN_PLC, default(TargetSettingAccess)); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the TargetSettingsAccess value for the given key.
        /// </summary>
        /// <param name="stKey">The key of the setting.</param>
        /// <param name="defaultVal">A default value if the value is not available.</param>
        private TargetSettingAccess GetAccessByKey(string stKey, TargetSettingAccess defaultVal)
        {
            Debug.Assert(stKey != null);
            // Any missing level returns the default instead of throwing, so devices without a
            // RecipeManager section still work.
            if (_ts == null || _ts.Sections[PATH_BASE] == null)
                return defaultVal;
            ITargetSection sec = _ts.Sections[PATH_BASE];
            if (sec.Settings[stKey] == null)
                return defaultVal;
            return sec.Settings[stKey].Access;
        }

        /// <summary>
        /// Returns full key of given key. Format: PATH_BASE\\stKey.
        /// </summary>
        private string GetTargetsupportKey(string stKey)
        {
            Debug.Assert(stKey != null);
            return String.Format("{0}{1}", PATH_BASE, stKey);
        }

        #endregion
    }
}
