namespace PELTELOR.ElreVia.DeviceScan
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.TargetSettings;

	// IMPORTANT: Do not change the GUID.
	// This is the stable plug-in type identifier of this plug-in.
	[TypeGuid("{17BA10CC-4F4B-498C-A342-E08350018EFD}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{

        /// <summary>
        /// The setting is fetched from the provider on each access and not cached. The key must
        /// match the path the setting is registered under.
        /// </summary>
        internal static IRegisteredTargetSetting ScanFactoryGuid
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("deviceconfiguration\\scan-factory-guid"); }
        }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LocalTargetSettings class.
        /// </summary>
        public LocalTargetSettings()
        {
        }
        #endregion
    }
}
