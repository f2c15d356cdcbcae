/*
 * Gives the device repository code static access to its services and plugin lists. APEnvironment
 * holds one DependencyBag in s_bag, and every member reads a provider from it. DependencyBag's
 * constructor assigns one provider per property, and the base bag supplies others such as the
 * engine, object manager and message service. Properties return a provider's Value. The Create-
 * and TryCreate-prefixed methods call Create or TryCreate on their provider instead, and pass any
 * type GUID straight through. AllDeviceDescriptionConverter, the converter factories and the
 * commands in this namespace reach the engine, the repository and the registered converters only
 * through these members.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// The default dependency bag for this plugin type.
    /// </summary>
    internal class DependencyBag : DependencyBagBase
    {       
        /// <summary>
        /// Built with DeferCreate from a plain constructor call; APEnvironment.DeviceRepository
        /// reads this provider's Value, so every caller works with the instance it holds for the
        /// life of the bag.
        /// </summary>
        public Lazy<DeviceRepository> DeviceRepositoryProvider { get; private set; }
        public Lazy<IEnumerable<IXmlDescriptionConverter>> XmlDescriptionConvertersProvider { get; private set; }
        public Lazy<IEnumerable<IFileDescriptionConverter>> FileDescriptionConvertersProvider { get; private set; }
        public Lazy<IAnyDeviceDescriptionConverterProvider> AnyDeviceDescriptionConverterProvider { get; private set; }
        public Lazy<IEnumerable<IDeviceDescriptionConverterFactory>> DeviceDescriptionConverterFactoriesProvider { get; private set; }
        /// <summary>
        /// This is the only enumerable provider built with createTypeOfLazyEnumerablesDefaultBag
        /// rather than createTypeOfEnumerablesDefaultBag, and APEnvironment exposes it as a
        /// property reading Value rather than as a Create method.
        /// </summary>
        public Lazy<IEnumerable<IDeviceDownloadUrlProvider>> DeviceDownloadUrlProvidersProvider { get; private set; }
        public Lazy<IEnumerable<IDevdescBuilderCustomizationFactory>> DevdescBuilderCustomizationFactoriesProvider { get; private set; }
        public Lazy<IEnumerable<IDeviceCategory>> DeviceCategoriesProvider { get; private set; }
        public Lazy<IAnyDeviceCatalogueFilterProvider> AnyDeviceCatalogueFilterProvider { get; private set; }
        public Lazy<IAnyObjectFactoryProvider> AnyObjectFactoryProvider { get; private set; }
        public Lazy<IEnumerable<IDeviceCatalogueFactory>> DeviceCatalogueFactoriesProvider { get; private set; }
        public Lazy<IEnumerable<IDeviceCategoryFilterFactory>> DeviceCategoryFactoriesProvider { get; private set; }
        /// <summary>
        /// Read only through FirstCommonIconsProviderOrNull, which uses the first entry and ignores
        /// any further providers.
        /// </summary>
        public Lazy<IEnumerable<ICommonIconsProvider>> CommonIconsProvidersProvider { get; private set; }

        public Lazy<ILibraryLoader13> LibraryLoaderProvider { get; private set; }
        /// <summary>
        /// Unlike the other providers, this one is obtained from a service object through a
        /// selector, not registered by interface type.
        /// </summary>
        public Lazy<ISecurityManager3> SecurityMgrProvider { get; private set; }
		
        /// <summary>
        /// Each provider property has a private setter, so these assignments are the only place in
        /// the class that sets them; the providers are chosen here and read later through
        /// APEnvironment.
        /// </summary>
        public DependencyBag()
        {           
            DeviceRepositoryProvider = DeferCreate(() => new DeviceRepository());
            XmlDescriptionConvertersProvider = createTypeOfEnumerablesDefaultBag<IXmlDescriptionConverter>();
            FileDescriptionConvertersProvider = createTypeOfEnumerablesDefaultBag<IFileDescriptionConverter>();
            AnyDeviceDescriptionConverterProvider = createTypeOfDefaultBag<IAnyDeviceDescriptionConverterProvider>();
            DeviceDescriptionConverterFactoriesProvider = createTypeOfEnumerablesDefaultBag<IDeviceDescriptionConverterFactory>();
            DeviceDownloadUrlProvidersProvider = createTypeOfLazyEnumerablesDefaultBag<IDeviceDownloadUrlProvider>();
            DevdescBuilderCustomizationFactoriesProvider = createTypeOfEnumerablesDefaultBag<IDevdescBuilderCustomizationFactory>();
            DeviceCategoriesProvider = createTypeOfEnumerablesDefaultBag<IDeviceCategory>();
            AnyDeviceCatalogueFilterProvider = createTypeOfDefaultBag<IAnyDeviceCatalogueFilterProvider>();
            AnyObjectFactoryProvider = createTypeOfDefaultBag<IAnyObjectFactoryProvider>();
            DeviceCatalogueFactoriesProvider = createTypeOfEnumerablesDefaultBag<IDeviceCatalogueFactory>();
            DeviceCategoryFactoriesProvider = createTypeOfEnumerablesDefaultBag<IDeviceCategoryFilterFactory>();
            // The true flag is also passed for LibraryLoaderProvider below; the other enumerable
            // providers use the overload without it.
            CommonIconsProvidersProvider =  createTypeOfEnumerablesDefaultBag<ICommonIconsProvider>(true);

            LibraryLoaderProvider = createTypeOfLazyDefaultBag<ILibraryLoader13>(true);
            // The selector picks SecurityMgr from the service, and
            // ServiceNotAvailableBehavior.DeferToNull decides what happens when that service
            // cannot be supplied.
            SecurityMgrProvider = CreateGetService((s) => s.SecurityMgr, ServiceNotAvailableBehavior.DeferToNull);
        }        
    }
    /// <summary>
    /// Helper class that provides easy access to the API's root objects such as Engine or ObjectMgr.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// The single bag shared by all members of APEnvironment; its DependencyBag constructor
        /// runs on the first access to s_bag.Value from any member, not when the class is loaded.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Get the message service of the executing profile.
        /// </summary>
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		/// <summary>
        /// Gets the main frame window of the application.
        /// </summary>
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
        /// <summary> Gets the profile name</summary>
        public static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }
        /// <summary>
        /// Gets the feature settings manager or null if it is not available in the current environment.
        /// </summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull { get { return s_bag.Value.FeatureSettingsMgrProvider.Value; } }
        /// <summary>
        /// Creates an instance of the device object factory of the current profile.
        /// </summary>
        public static IObjectFactory CreateDeviceObjectFactory() { return s_bag.Value.DeviceObjectFactoryProvider.Create(); }

        /// <summary>
        /// Gets the target setting manager
        /// </summary>
        public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
        /// <summary>
        /// Gets the target setting provider
        /// </summary>
        public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
        /// <summary>
        /// Gets the object manager
        /// </summary>
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }		
        /// <summary>
        /// Gets the engine of the executing profile
        /// </summary>
        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        /// <summary>
        /// Gets the option storage implementation
        /// </summary>
        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        /// <summary>
        /// Creates the IGenericInterfaceExtensionProvider of the current profile or null.
        /// </summary>       
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create(); }
        
        /// <summary>
        /// Gets the FDT integration or Null if the current profile does not provide it
        /// </summary>
        public static IFdtIntegration FdtIntegrationOrNull { get { return s_bag.Value.FdtIntegrationProvider.Value; } }
        #region Language model handling
        /// <summary>
        /// Gets the Language Model manager.
        /// </summary>
        public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        #endregion

        ///<summary>
        ///Gets the device repository
        ///</summary>
        public static DeviceRepository DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }
        /// <summary>
        /// Create-prefixed methods call Create on the provider each time rather than reading Value;
        /// AllDeviceDescriptionConverter's constructor uses the XML and file lists to fill its
        /// static lookup tables.
        /// </summary>
        public static IEnumerable<IXmlDescriptionConverter> CreateXmlDescriptionConverters() { return s_bag.Value.XmlDescriptionConvertersProvider.Create(); }
        public static IEnumerable<IFileDescriptionConverter> CreateFileDescriptionConverters() { return s_bag.Value.FileDescriptionConvertersProvider.Create(); }
        /// <summary>
        /// typeGuid goes unchanged to the "any" provider; AllDeviceDescriptionConverter.Import
        /// calls this with a GUID taken from its extension or root-element table.
        /// </summary>
        public static IDeviceDescriptionConverter CreateDeviceDescriptionConverter(Guid typeGuid) { return s_bag.Value.AnyDeviceDescriptionConverterProvider.Create(typeGuid); }
        /// <summary>
        /// AllDeviceDescriptionConverterFactory uses this list to build its combined filter, and
        /// DeviceRepositoryCommand uses it to build the install dialog's filter list.
        /// </summary>
        public static IEnumerable<IDeviceDescriptionConverterFactory> CreateDeviceDescriptionConverterFactories() { return s_bag.Value.DeviceDescriptionConverterFactoriesProvider.Create(); }
        /// <summary>
        /// Exposed as a property, so it reads the provider's Value rather than calling Create like
        /// its neighbours.
        /// </summary>
        public static IEnumerable<IDeviceDownloadUrlProvider> DeviceDownloadUrlProviders { get { return s_bag.Value.DeviceDownloadUrlProvidersProvider.Value; } }
        public static IEnumerable<IDevdescBuilderCustomizationFactory> CreateDevdescBuilderCustomizationFactories() { return s_bag.Value.DevdescBuilderCustomizationFactoriesProvider.Create(); }
        public static IEnumerable<IDeviceCategory> CreateDeviceCategories() { return s_bag.Value.DeviceCategoriesProvider.Create(); }
        /// <summary>
        /// typeGuid goes unchanged to TryCreate on the filter provider; the Try prefix mirrors that
        /// call.
        /// </summary>
        public static IDeviceCatalogueFilter TryCreateDeviceCatalogueFilter(Guid typeGuid) { return s_bag.Value.AnyDeviceCatalogueFilterProvider.TryCreate(typeGuid); }
        /// <summary>
        /// Same pattern as TryCreateDeviceCatalogueFilter, but against the object factory provider.
        /// </summary>
        public static IObjectFactory TryCreateObjectFactory(Guid typeGuid) { return s_bag.Value.AnyObjectFactoryProvider.TryCreate(typeGuid); }
        public static IEnumerable<IDeviceCatalogueFactory> CreateDeviceCatalogueFactories() { return s_bag.Value.DeviceCatalogueFactoriesProvider.Create(); }
        public static IEnumerable<IDeviceCategoryFilterFactory> CreateDeviceCategoryFactories() { return s_bag.Value.DeviceCategoryFactoriesProvider.Create(); }
        /// <summary>
        /// Get first Icon-Provider for common icons
        /// </summary>
        public static ICommonIconsProvider FirstCommonIconsProviderOrNull { get { return s_bag.Value.CommonIconsProvidersProvider.Value.FirstOrDefault(); } }

        /// <summary>
        /// Reads Value of the provider built with createTypeOfLazyDefaultBag and the true flag.
        /// </summary>
        public static ILibraryLoader13 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }
		/// <summary>
        /// Gets the Security manager
        /// </summary>
        public static ISecurityManager3 SecurityMgr { get { return s_bag.Value.SecurityMgrProvider.Value; } }
    }
}
