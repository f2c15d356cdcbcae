/*
 * Declares with attributes the services and factories that APEnvironment hands out, and has the
 * component model fill them in while an instance is being constructed. APEnvironment creates one
 * instance lazily and only reads these properties; every setter is private, so injection is the
 * only thing that sets them. Properties marked Shared are typed as shared providers and read
 * through Value. Unmarked ones are read through Create. The Any kinds resolve a type GUID at call
 * time, and the Multiple kinds yield a set of implementations.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DocExport;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.LibManEditor;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.VersionCompatibilityManager;

    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so a new bag is complete before it is returned;
        /// passing GetType() lets the component model find the attributed properties of the runtime
        /// type.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; it does nothing once the properties are set.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Selects one implementation by its type GUID. It is the only specific-instance entry here
        /// marked Optional.
        /// </summary>
        [InjectSpecificInstance("{b61a143c-9103-402c-8288-c7164fdb12ac}", Optional = true)]
        public ISingleInstanceProvider<IJSONDocExport> JSONDocExporterProvider { get; private set; }

        [InjectSpecificInstance("{78562ae7-5a2e-4542-9033-c5c093009235}")]
        public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }

        /// <summary>
        /// Shared single instances name no GUID, only the interface type, and are handed out
        /// through Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager9> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Injects type information rather than an instance provider; APEnvironment reads only its
        /// Type.
        /// </summary>
        [InjectSpecificTypeInformation("{81297157-7ec9-45ce-845e-84cab2b88ade}")]
        public ISpecificTypeInformation MetaObjectTypeInfo { get; private set; }

        /// <summary>
        /// This entry and the six below are non-shared, and each names its own implementation GUID,
        /// so reader and writer variants that share an interface are told apart only by that GUID.
        /// </summary>
        [InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [InjectSpecificInstance("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
        public ISingleInstanceProvider<IArchiveWriter2> NewBinaryArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{7489d2fe-d305-4953-8555-bd52fe2fecaa}")]
        public ISingleInstanceProvider<IArchiveWriter> EncryptedBinaryArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{2ff55cf0-b016-4686-bc31-3e2cf74cfe71}")]
        public ISingleInstanceProvider<IArchiveReader> EncryptedBinaryArchiveReaderProvider { get; private set; }

        [InjectSpecificInstance("{7d5b0bc9-d106-49e3-8d91-3546e25cf0a7}")]
        public ISingleInstanceProvider<IArchiveWriter2> NewEncryptedBinaryArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{970a32a2-504f-4ace-adf0-9b92985b7cf7}")]
        public ISingleInstanceProvider<IArchiveReader> NewEncryptedBinaryArchiveReaderProvider { get; private set; }

        /// <summary>
        /// Combines a specific GUID with Shared, so one named implementation is used as a shared
        /// instance; LibraryUIServicesProvider below is declared the same way.
        /// </summary>
        [InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}", Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager11> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<LibraryLoader> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager24> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSpecificInstance("{881aeb4e-87ad-46e8-aec5-486b81054262}", Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryUIServices> LibraryUIServicesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Any-instance providers take the type GUID at call time instead of in the attribute,
        /// which is how APEnvironment builds a converter from the GUID stored in a LibraryObject.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IProjectConverter> AnyProjectConverterProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IOnlineHelpService> AnyOnlineHelpServiceProvider { get; private set; }

        /// <summary>
        /// Filled with the active profile's information; APEnvironment reads ProfileName from it.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        /// <summary>
        /// Typed as object, so it can create any registered type by GUID without narrowing the
        /// result to an interface.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<object> AnyProvider { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ILibraryMappingProvider> LibraryMappingProvidersProvider { get; private set; }

        /// <summary>
        /// Not shared, so APEnvironment calls Create for each request.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ISecondLevelPlaceholderResolution> SecondLevelPlaceholderResolutionsProvider { get; private set; }

        /// <summary>
        /// Optional single instance; APEnvironment exposes it under a name ending in OrNull, as it
        /// also does for VersionCompatibilityManager4Provider below.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IOEMLibraryLicenseProvider> OEMLibraryLicenseProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IVersionCompatibilityManager4> VersionCompatibilityManager4Provider { get; private set; }
    }
}
