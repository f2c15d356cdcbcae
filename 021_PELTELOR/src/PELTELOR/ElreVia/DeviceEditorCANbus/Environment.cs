/*
 * Gives the CAN device editor one static entry point to the environment's services. All of
 * APEnvironment's properties and factory methods read from a single DependencyBag held in a Lazy,
 * so the bag is built, and its providers injected, on the first member access rather than at type
 * load. Properties mostly return the Value of a shared provider, while the Create... methods call
 * Create on a non-shared provider each time. ExistsFdtCommunication tests the Fdt communication
 * type for null before any caller needs an instance.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.FdtCommunicationManager;
using System;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Commands;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Storage;
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Provides access to certain core functionality of the ElreVia environment.
	/// </summary>
    internal static class APEnvironment
    {
        public static IMessageServiceWithKeys MessageService
        {
            // Every getter dereferences s_bag.Value, so the first call from any member runs
            // injection for all providers at once.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IWinFormWrapper FrameForm
        {
            // Read through the proxy on each access rather than cached, so callers get whatever
            // frame form the proxy holds at that moment.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static Type FdtCommunicationTypeOrNull
        {
            // Read from injected type information rather than from a service instance. Its
            // attribute uses the same identifier as FdtCommunicationProvider.
            get { return s_bag.Value.FdtCommunicationTypeInfo.Type; }
        }

        public static bool ExistsFdtCommunication
        {
            // True exactly when the Fdt communication type is known, so callers can test it before
            // calling TryCreateFdtCommunication.
            get { return FdtCommunicationTypeOrNull != null; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IDeviceManager5 DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        public static IObjectFactory CreateDeviceObjectFactory()
        {
            // Goes through a non-shared provider's Create, so each call returns the result of a
            // new Create call instead of a cached Value.
            return s_bag.Value.DeviceObjectFactoryProvider.Create();
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static IObjectManager12 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IManagedLibraryManager ManagedLibraryMgr
        {
            get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
        }

        public static ILibraryLoader10 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <returns>The first Fdt-based 'communication' service available, or null
        /// if no such service is available.</returns>
        public static IFdtAsyncService TryCreateFdtCommunication()
        {
            // The provider is neither shared nor required, and Create is called each time.
            return s_bag.Value.FdtCommunicationProvider.Create();
        }

        public static CANNotification CANNotification
        {
            get { return s_bag.Value.CANNotificationProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <returns>The first Fdt integration service available, or null
        /// if no such service is available.</returns>
        public static IFdtIntegration4 FdtIntegrationOrNull
        {
            get { return s_bag.Value.FdtIntegrationProvider.Value; }
        }

        public static IBuildProperty CreateBuildProperty()
        {
            // CreateBuildProperty and BuildPropertyTypeGuid read the same provider: one makes an
            // instance, the other only reports the type identifier.
            return s_bag.Value.BuildPropertyProvider.Create();
        }

        public static Guid BuildPropertyTypeGuid
        {
            get { return s_bag.Value.BuildPropertyProvider.TypeGuid; }
        }

        public static ILanguageModelManager16 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IBuilder2 CreateDeviceDescriptionBuilder()
        {
            return s_bag.Value.DeviceDescriptionBuilderProvider.Create();
        }

        public static IDeviceRepository3 DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static IEnumerable<ICANEdsFactory> CreateCANEdsFactories()
        {
            // Returns the sequence produced by Create on a multiple-instance provider whose
            // injection is optional and not shared.
            return s_bag.Value.CANEdsFactoriesProvider.Create();
        }

        public static ILibraryPlaceholderResolution CreatePlaceholderResolution()
        {
            return s_bag.Value.PlaceholderResolutionProvider.Create();
        }

        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            // Unlike the CAN EDS factories, this multiple-instance provider is shared, so its
            // Value is returned.
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }

        /// <summary>
        /// Lazy&lt;T&gt; built from a factory uses its default thread-safe mode: concurrent first
        /// accesses create one DependencyBag, and an exception thrown by its constructor is cached
        /// and rethrown on every later access.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds one provider per service. The attributes on its properties tell the component model
    /// what to inject, by service type or by a specific identifier, and whether the provider is
    /// shared or optional.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag() 
        {
            // Injection runs inside the constructor, so it has finished by the time the Lazy hands
            // out the bag. GetType() is passed so the attributes are read from this concrete type.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable. The bag needs no follow-up once injection finishes,
        /// so the callback is empty.
        /// </summary>
        public void InjectionComplete() { }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager5> DeviceMgrProvider { get; private set; }
        
        /// <summary>
        /// Specific identifier without Shared, so this is a plain single-instance provider used
        /// through Create.
        /// </summary>
        [InjectSpecificInstance("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }
        
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
        
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
        
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager12> ObjectMgrProvider { get; private set; }

        [InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}", Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader10> LibraryLoaderProvider { get; private set; }
        
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        /// <summary>
        /// Names the same identifier as FdtCommunicationTypeInfo below. This one yields instances,
        /// while that one only describes the type for FdtCommunicationTypeOrNull.
        /// </summary>
        [InjectSpecificInstanceAttribute("{3d8c8972-de43-4457-9ebd-4ba59f2ac6b0}", Shared = false, Optional = true)]
        public ISingleInstanceProvider<IFdtAsyncService> FdtCommunicationProvider { get; private set; }

        [InjectSpecificTypeInformation("{3d8c8972-de43-4457-9ebd-4ba59f2ac6b0}", Optional = true)]
        public ISpecificTypeInformation FdtCommunicationTypeInfo { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<CANNotification> CANNotificationProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        /// <summary>
        /// Shared and optional, unlike the Fdt communication provider above, which is neither
        /// shared nor read through Value.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFdtIntegration4> FdtIntegrationProvider { get; private set; }

        /// <summary>
        /// Not shared, which lets APEnvironment call Create for every new build property.
        /// </summary>
        [InjectSpecificInstanceAttribute("{24568a24-c491-472c-a21f-ee5d33859fab}", Shared = false)]
        public ISingleInstanceProvider<IBuildProperty> BuildPropertyProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager16> LanguageModelMgrProvider { get; private set; }
        
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSpecificInstance("{7bac9d1c-3d8c-4ce4-b614-108cf39eeef3}")]
        public ISingleInstanceProvider<IBuilder2> DeviceDescriptionBuilderProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository3> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Injected through its own attribute rather than a provider; APEnvironment.FrameForm reads
        /// the form through this proxy.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// A non-shared multiple-instance provider, so each CreateCANEdsFactories call goes through
        /// Create.
        /// </summary>
        [InjectMultipleInstancesAttribute(Shared = false, Optional = true)]
        public IMultipleInstancesProvider<ICANEdsFactory> CANEdsFactoriesProvider { get; private set; }
        
        [InjectSpecificInstance("{b303f5ce-75ff-4668-a777-7da8debb449c}")]
        public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

        [InjectMultipleInstancesAttribute(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
    }
}
