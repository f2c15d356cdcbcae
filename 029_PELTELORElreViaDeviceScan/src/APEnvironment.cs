/*
 * Static entry points to the host services used by the device scan. The first access to any member
 * builds the single DependencyBag, whose constructor asks the component model to fill every
 * attributed provider property; all later calls reuse that bag. Properties return the instance the
 * matching shared provider holds, Create methods ask their provider for new instances on every
 * call, and TryCreate methods look up an instance by type guid. Because everything goes through
 * the bag, using any member from a context where the component model cannot inject fails on that
 * first call.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// Access to the host services that the device scan uses, resolved through one DependencyBag
    /// that is built on first use of any member.
    /// </summary>
    internal static class APEnvironment
    {
        public static IEngine Engine
        {
            // Each access reads the provider's Value; only the bag itself is built once.
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IWinFormWrapper FrameForm
        {
            // The frame form comes from a proxy rather than a provider.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static ILanguageModelManager17 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IOnlineUIServices5 OnlineUIMgr
        {
            get { return s_bag.Value.OnlineUIMgrProvider.Value; }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        /// <summary>
        /// Not shared: each call gives new instances of the registered scanner factories.
        /// </summary>
        public static IEnumerable<IDeviceScannerFactory> CreateDeviceScannerFactories()
        {
            return s_bag.Value.DeviceScannerFactoriesProvider.Create();
        }

        public static IEnumerable<IDeviceDescriptionConverterFactory> CreateDeviceDescriptionConverterFactories()
        {
            return s_bag.Value.DeviceDescriptionConverterFactoriesProvider.Create();
        }

        public static IObjectFactory CreateDeviceObjectFactory()
        {
            return s_bag.Value.DeviceObjectFactoryProvider.Create();
        }

        public static IDeviceObject CreateSlotDeviceObject()
        {
            // The provider yields an ISlotDeviceObject; the cast to IDeviceObject throws
            // InvalidCastException if the instance does not implement it.
            return (IDeviceObject)s_bag.Value.SlotDeviceObjectProvider.Create();
        }

        /// <summary>
        /// The command that plugs a device into an empty slot; null where no command has the type
        /// guid.
        /// </summary>
        public static ICommand CreatePlugDeviceCmd()
        {
            return s_bag.Value.CommandProvider.TryCreate(PlugDeviceCmdTypeGuid);
        }

        /// <summary>
        /// The platform's plug device command is not in this repo and no file names its type guid,
        /// so this stays empty and no plug command is found.
        /// </summary>
        public static Guid PlugDeviceCmdTypeGuid
        {
            get { return Guid.Empty; }
        }

        /// <returns>The scanner gateway with the type guid, or null.</returns>
        public static IScannerGateway TryCreateScannerGateway(Guid typeGuid)
        {
            return s_bag.Value.ScannerGatewayProvider.TryCreate(typeGuid);
        }

        /// <summary>
        /// Lazy&lt;T&gt; with only a factory is thread-safe, so concurrent first calls still build
        /// one bag; an exception thrown by the constructor is cached and rethrown on every later
        /// access.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds the injected service providers; the component model fills them in the constructor.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection is driven by GetType(), so the attributes on the runtime type's properties
            // decide what gets filled.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// No further setup is needed once injection finishes.
        /// </summary>
        public void InjectionComplete() { }

        /// <summary>
        /// Shared single-instance providers back the properties that return Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices5> OnlineUIMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        /// <summary>
        /// Marked optional, unlike the single-instance services above, and not shared, so each
        /// Create call gives new factories.
        /// </summary>
        [InjectMultipleInstances(Shared = false, Optional = true)]
        public IMultipleInstancesProvider<IDeviceScannerFactory> DeviceScannerFactoriesProvider { get; private set; }

        [InjectMultipleInstances(Shared = false, Optional = true)]
        public IMultipleInstancesProvider<IDeviceDescriptionConverterFactory> DeviceDescriptionConverterFactoriesProvider { get; private set; }

        /// <summary>
        /// Selected by a fixed type guid rather than by interface alone.
        /// </summary>
        [InjectSpecificInstance("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        /// <summary>
        /// Not shared, which matches CreateSlotDeviceObject calling Create every time.
        /// </summary>
        [InjectSingleInstance(Shared = false)]
        public ISingleInstanceProvider<ISlotDeviceObject> SlotDeviceObjectProvider { get; private set; }

        /// <summary>
        /// Any-instance providers back the TryCreate lookups by type guid.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<ICommand> CommandProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IScannerGateway> ScannerGatewayProvider { get; private set; }
    }
}
