#define DEBUG

namespace PELTELOR.ElreVia.RecipeManObject
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Implementation of <see cref="IFeatureSettingProvider"/>
    /// provides an Option to the user
    /// which shall show/hide the Recipe-Manager-Commands from the context menu.
    /// </summary>
    [TypeGuid("{E0FEE4CF-613F-4982-B578-B9ED6298A010}")]
    public class RecipeManagerFeatureSettingProvider : IFeatureSettingProvider
    {
        #region constants

        /// <summary>
        /// Guid of the group provider this setting is listed under; GroupProvider returns it
        /// unchanged.
        /// </summary>
        private static readonly Guid GUID_OBJECTTYPESGROUPPROVIDER = new Guid("{9F8DD862-5ACD-45e3-BC9E-44A56F3A2C2B}");

        #endregion

        #region IFeatureSettingProvider Members

        /// <summary>
        /// Id
        /// </summary>
        public string Id
        {
            get
            {
                // A fixed literal, unlike Name and Description, which come from the Strings
                // resources.
                return @"recipe-manager";
            }
        }

        /// <summary>
        /// GroupProvider
        /// </summary>
        public Guid GroupProvider
        {
            get
            {
                return RecipeManagerFeatureSettingProvider.GUID_OBJECTTYPESGROUPPROVIDER;
            }
        }

        /// <summary>
        /// Name of this settings.
        /// </summary>
        public string Name
        {
            get
            {
                return Strings.RecipeManagerFeatureSettingProvider_Name;
            }
        }

        /// <summary>
        /// Description of this settings.
        /// </summary>
        public string Description
        {
            get
            {
                return Strings.RecipeManagerFeatureSettingProvider_Description;
            }
        }

        /// <summary>
        /// If there is no other entry in persistence or in <see cref="IEngine.EngineParameters"/>
        /// and no argument in the command-line,
        /// then the value of <see cref="DefaultValue"/> will be returned by <see cref="IFeatureSettingsManager.Get"/>.
        /// </summary>
        public bool DefaultValue
        {
            get
            {
                // The feature stays off unless persistence, an engine parameter or the command
                // line turns it on.
                return false;//switched off per default
            }
        }

        /// <summary>
        /// Allowed access on the feature-setting.
        /// </summary>
        public FeatureSettingAccess Access
        {
            get
            {
                // ReadWrite lets the value be changed as well as read.
                return FeatureSettingAccess.ReadWrite;
            }
        }

        /// <summary>
        /// Called before the value of the option is actually set.
        /// May be used to bring additional inner logic in line with 
        /// the new option value as well as to update the UI.
        /// Title and description of the option identify it.
        /// </summary>
        /// <param name="bValue">The new value of the option.</param>
        /// <returns>Default return value is <paramref name="bValue"/></returns>
        public bool HookBeforeSet(bool bValue)
        {
            // Passes the requested value through unchanged, so every set is accepted as asked.
            return bValue;
        }

        /// <summary>
        /// Called when the value of the option is actually set.
        /// May be used to bring additional inner logic in line with 
        /// the new option value as well as to update the UI.
        /// Title and description of the option identify it.
        /// </summary>
        /// <param name="bValue">The new value of the option.</param>
        public void HookAfterSet(bool bValue)
        {
        }

        /// <summary>
        /// Called before the value of option is returned.
        /// May be used to return some tweaked result.
        /// </summary>
        /// <param name="bValue">The value which would have been returned.</param>
        /// <returns>Default return value is <paramref name="bValue"/></returns>
        public bool HookGet(bool bValue)
        {
            // Returns the stored value untouched; nothing is tweaked on read.
            return bValue;
        }

        #endregion
    }
}
