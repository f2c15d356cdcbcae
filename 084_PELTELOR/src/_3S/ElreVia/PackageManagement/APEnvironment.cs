/*
 * Gives the package-management code one static access point to host services obtained by
 * dependency injection. Every member of APEnvironment forwards to a DependencyBag held in a Lazy,
 * so the bag is built and injected on the first access to any member, not when the type loads.
 * Property members read a shared provider's Value or a proxy's property. Create... and
 * TryCreate... members call their provider again on each call and return its result without
 * caching it. The bag's constructor has ComponentModel.Singleton fill each attributed property, so
 * no member can run before that injection has finished.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualStyles;
using System;
using System.Collections.Generic;



namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Holds no state of its own besides s_bag. Adding a service means adding an attributed
    /// property to DependencyBag and a one-line forwarding member here.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Reads Value from the shared provider on every get; nothing is kept in this class between
        /// calls.
        /// </summary>
        internal static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Goes through the injected frame-form proxy's FrameForm property on each read instead of
        /// through a provider.
        /// </summary>
        internal static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        /// <summary>
        /// ProfileName and Profile both read from the one IProfileInformation that is injected with
        /// InjectActiveProfile.
        /// </summary>
        internal static string ProfileName
        {
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        internal static Profile Profile
        {
            get { return s_bag.Value.ProfileInformation.Profile; }
        }

        /// <summary>
        /// Create-style members call the provider's Create on every call and return its result
        /// unchanged, unlike properties, which read a shared provider's Value.
        /// </summary>
        internal static IObjectFactory CreateDeviceObjectFactory()
        {
            return s_bag.Value.DeviceObjectFactoryProvider.Create();
        }

        /// <summary>
        /// The referenced libraries, devices and visualization styles categories and the library
        /// profile category each come from their own specific-instance provider.
        /// </summary>
        internal static IProjectArchiveCategory CreateReferencedLibrariesProjectArchiveCategory()
        {
            return s_bag.Value.ReferencedLibrariesProjectArchiveCategoryProvider.Create();
        }

        internal static IProjectArchiveCategory CreateReferencedDevicesProjectArchiveCategory()
        {
            return s_bag.Value.ReferencedDevicesProjectArchiveCategoryProvider.Create();
        }

        internal static IProjectArchiveCategory CreateReferencedVisuStylesProjectArchiveCategory()
        {
            return s_bag.Value.ReferencedVisuStylesProjectArchiveCategoryProvider.Create();
        }

        internal static IVisualizationStylesRepository VisualizationStylesRepository
        {
            get { return s_bag.Value.VisualizationStylesRepositoryProvider.Value; }
        }

        internal static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        /// <summary>
        /// The reader and the writer each come from a separate provider, so a caller that needs
        /// both must call both methods.
        /// </summary>
        internal static IArchiveReader CreateXmlArchiveReader()
        {
            return s_bag.Value.XmlArchiveReaderProvider.Create();
        }

        internal static IArchiveWriter CreateXmlArchiveWriter()
        {
            return s_bag.Value.XmlArchiveWriterProvider.Create();
        }

        /// <summary>
        /// Uses the fixed provider in DependencyBag, whereas TryCreateLibraryPlaceholderResolution
        /// picks one by type GUID.
        /// </summary>
        internal static ILibraryPlaceholderResolution CreatePlaceholderResolution()
        {
            return s_bag.Value.PlaceholderResolutionProvider.Create();
        }

        internal static IManagedLibraryManager8 ManagedLibraryMgr
        {
            get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
        }

        internal static IProjectArchiveCategory CreateLibraryProfileProjectArchiveCategory()
        {
            return s_bag.Value.LibraryProfileProjectArchiveCategoryProvider.Create();
        }

        internal static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        internal static PackageEngine PackageEngine
        {
            get { return s_bag.Value.PackageEngineProvider.Value; }
        }

        internal static IOptionStorage2 OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        internal static IVisualElementRepository3 VisualElementRepository
        {
            get { return s_bag.Value.VisualElementRepositoryProvider.Value; }
        }

        internal static IProjectArchiveService4 CreateProjectArchiveService()
        {
            return s_bag.Value.ProjectArchiveServiceProvider.Create();
        }

        internal static IEngine10 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        internal static IDeviceRepository4 DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        /// <summary>
        /// typeGuid goes straight to the any-instance provider, which picks the implementation; no
        /// lookup or check happens here.
        /// </summary>
        internal static IOnlineHelpService CreateOnlineHelpService(Guid typeGuid)
        {
            return s_bag.Value.AnyOnlineHelpServiceProvider.Create(typeGuid);
        }

        /// <summary>
        /// Calls TryCreate rather than Create on the any-instance provider and passes its result
        /// back as it is.
        /// </summary>
        internal static ILibraryPlaceholderResolution TryCreateLibraryPlaceholderResolution(Guid typeGuid)
        {
            return s_bag.Value.AnyLibraryPlaceholderResolutionProvider.TryCreate(typeGuid);
        }

        /// <summary>
        /// Returns the multiple-instances provider's Create result unchanged; that provider
        /// property is injected with Optional = true.
        /// </summary>
        internal static IEnumerable<IDeviceDescriptionConverterFactory> CreateDeviceDescriptionConverterFactories()
        {
            return s_bag.Value.DeviceDescriptionConverterFactoriesProvider.Create();
        }

        internal static IDeviceDescriptionConverterFactory CreateDeviceDescriptionConverterFactory(Guid typeGuid)
        {
            return s_bag.Value.AnyDeviceDescriptionConverterFactoryProvider.Create(typeGuid);
        }

        internal static IObjectManager9 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// The bag is built on first use of any member. A Lazy given only a factory runs in
        /// ExecutionAndPublication mode, so concurrent first calls build one bag. If the
        /// DependencyBag constructor throws, that exception is cached and every later member access
        /// rethrows it.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Filled in its constructor: each public property carries an Inject attribute and a private
    /// setter for ComponentModel.Singleton.InjectDependencies to use.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // GetType() gives the injector the runtime type whose attributed properties it must
            // set. Because this runs inside the constructor, the Lazy in APEnvironment publishes
            // the bag only after injection returns.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {

        }

        /// <summary>
        /// Properties marked Shared = true are ISharedSingleInstanceProvider and are read through
        /// Value; the other single-instance ones are ISingleInstanceProvider and are read through
        /// Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager9> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// A specific-instance property names the implementation it wants by the GUID string in its
        /// attribute, not by the property type alone.
        /// </summary>
        [InjectSpecificInstance("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSpecificInstance("{594bd7cf-aec4-4635-8cab-d5ea34891332}")]
        public ISingleInstanceProvider<IProjectArchiveCategory> ReferencedVisuStylesProjectArchiveCategoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVisualizationStylesRepository> VisualizationStylesRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSpecificInstance("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}")]
        public ISingleInstanceProvider<IArchiveReader> XmlArchiveReaderProvider { get; private set; }

        [InjectSpecificInstance("{faf50513-65d5-400a-9c60-0f93d2fe68a2}")]
        public ISingleInstanceProvider<IArchiveWriter> XmlArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{b303f5ce-75ff-4668-a777-7da8debb449c}")]
        public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

        /// <summary>
        /// The one property that combines a specific GUID with Shared = true, so it is a shared
        /// provider read through Value.
        /// </summary>
        [InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}", Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager8> ManagedLibraryMgrProvider { get; private set; }

        [InjectSpecificInstance("{e179ebb1-79b1-40b1-8583-9f7105500317}")]
        public ISingleInstanceProvider<IProjectArchiveCategory> ReferencedLibrariesProjectArchiveCategoryProvider { get; private set; }

        [InjectSpecificInstance("{ac6d1e35-07f7-433f-83e9-cc687d41a74d}")]
        public ISingleInstanceProvider<IProjectArchiveCategory> LibraryProfileProjectArchiveCategoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PackageEngine> PackageEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage2> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVisualElementRepository3> VisualElementRepositoryProvider { get; private set; }

        [InjectSpecificInstance("{f23b52ad-f5ec-4785-bc13-f1fb7f998db5}")]
        public ISingleInstanceProvider<IProjectArchiveService4> ProjectArchiveServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

        [InjectSpecificInstance("{0c63867f-2b92-4c54-9f06-a94c6a675069}")]
        public ISingleInstanceProvider<IProjectArchiveCategory> ReferencedDevicesProjectArchiveCategoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository4> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// The frame form comes through a proxy type rather than a provider;
        /// APEnvironment.FrameForm reads its FrameForm property.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Any-instance providers receive the type GUID when called, from CreateOnlineHelpService
        /// and the other members that take a GUID.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IOnlineHelpService> AnyOnlineHelpServiceProvider { get; private set; }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<ILibraryPlaceholderResolution> AnyLibraryPlaceholderResolutionProvider { get; private set; }

        /// <summary>
        /// The only property marked Optional = true; its provider yields the sequence that
        /// CreateDeviceDescriptionConverterFactories returns.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDeviceDescriptionConverterFactory> DeviceDescriptionConverterFactoriesProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IDeviceDescriptionConverterFactory> AnyDeviceDescriptionConverterFactoryProvider { get; private set; }
    }
}
