/*
 * Gives the application object code one static access point to platform services and object
 * factories. A single DependencyBag is built lazily on the first use of any APEnvironment member.
 * Its constructor asks ComponentModel.Singleton to fill the bag's provider properties, guided by
 * the injection attribute on each property. Properties of APEnvironment read a provider's Value.
 * The Create and TryCreate methods call the provider's Create each time they run. All callers
 * share the one bag, and no provider is resolved until some member here is first touched.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.ApplicationObject
{
    static internal class APEnvironment
    {
        /// <summary>
        /// Lazy defers building the bag, and so the whole injection pass, until the first member
        /// below is used. In the default Lazy mode, concurrent first callers wait on one
        /// construction instead of building two bags. If the constructor throws, Lazy caches that
        /// exception and rethrows it on every later access.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        static public IMessageServiceWithKeys MessageService
        {
            get
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }
        static public IWinFormWrapper FrameForm
        {
            get
            {
                // Unlike the other properties, this goes through a proxy and reads FrameForm on
                // every call. The result is whatever the proxy holds at that moment, not a value
                // fixed at injection.
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }
        static public IOnlineManager6 OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }
        /// <summary>
        /// Nothing is cached here: each call goes to the provider's Create, as in the other factory
        /// methods below.
        /// </summary>
        static public IApplicationObject CreateApplicationObject()
        {
            return s_bag.Value.ApplicationObjectProvider.Create();
        }
        static public IDeviceManager DeviceMgr
        {
            get
            {
                return s_bag.Value.DeviceMgrProvider.Value;
            }
        }
        static public IPersistentGVLObject CreateVarPersistentObject()
        {
            return s_bag.Value.VarPersistentObjectProvider.Create();
        }

        static public IGVLObject CreateGVLObject()
        {
            return s_bag.Value.GVLObjectProvider.Create();
        }
        static public ITargetSettingsManager2 TargetSettingsMgr
        {
            get
            {
                return s_bag.Value.TargetSettingsMgrProvider.Value;
            }
        }
        static public ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                return s_bag.Value.TargetSettingsProviderProvider.Value;
            }
        }
        static public IObjectManager8 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }
        /// <summary>
        /// The provider behind this method is injected with Optional = true. Among the factory
        /// providers, only this one and the one behind
        /// TryCreateGenericInterfaceExtensionProviderImpl are marked that way.
        /// </summary>
        static public ISourceDownload TryCreateSourceDownload()
        {
            return s_bag.Value.SourceDownloadProvider.Create();
        }

        static public ILibraryPlaceholderResolution CreatePlaceholderResolution()
        {
            return s_bag.Value.PlaceholderResolutionProvider.Create();
        }
        /// <summary>
        /// This reads TypeGuid from the same provider that CreatePlaceholderResolution calls, so
        /// the two stay tied to one injected provider.
        /// </summary>
        static public Guid PlaceholderResolutionTypeGuid
        {
            get
            {
                return s_bag.Value.PlaceholderResolutionProvider.TypeGuid;
            }
        }
        static public ILibManObject CreateLibManObject()
        {
            return s_bag.Value.LibManObjectProvider.Create();
        }
        static public IManagedLibraryManager ManagedLibraryMgr
        {
            get
            {
                return s_bag.Value.ManagedLibraryMgrProvider.Value;
            }
        }
        static public ILibraryLoader12 LibraryLoader
        {
            get
            {
                return s_bag.Value.LibraryLoaderProvider.Value;
            }
        }
        static public IPlcLogicObject CreatePlcLogicObject()
        {
            return s_bag.Value.PlcLogicObjectProvider.Create();
        }
        static public ITaskConfigObject CreateHiddenTaskConfigObject()
        {
            return s_bag.Value.HiddenTaskConfigObjectProvider.Create();
        }
        static public IEngine3 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }
        static public IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }
        static public ILanguageModelManager21 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }
        static public ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }
        /// <summary>
        /// Unlike the other factories, this one takes a type Guid and passes it to the any-instance
        /// provider's Create. The caller, not the injection attribute, picks which implementation
        /// is asked for.
        /// </summary>
        static public IMemorySettingsProvider CreateMemorySettingsProvider(Guid typeGuid)
        {
            return s_bag.Value.AnyMemorySettingsProviderProvider.Create(typeGuid);
        }
        /// <summary>
        /// The adorner set comes from a multiple-instances injection marked Optional, so callers
        /// enumerate whatever adorners the provider supplies.
        /// </summary>
        static public IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get
            {
                return s_bag.Value.HiddenObjectAdornersProvider.Value;
            }
        }
        static public ISecurityManager2 SecurityMgr
        {
            get
            {
                return s_bag.Value.SecurityMgrProvider.Value;
            }
        }

    }


    /// <summary>
    /// Holds one provider per dependency. Every setter is private, so values arrive only through
    /// the injection call in the constructor. The attribute on each property selects the kind of
    /// provider: SingleInstance by interface, SpecificInstance by the given type Guid string,
    /// AnyInstance with the type chosen at Create time, MultipleInstances for a set, and FrameForm
    /// for the frame form proxy.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the properties are already set when Lazy
            // hands the bag out. GetType() passes the runtime type whose attributes describe the
            // properties.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable. It is left empty because the bag does no further work
        /// once its properties are set.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared providers are read through Value in APEnvironment, so every caller gets the
        /// provider's shared instance rather than a fresh one.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager6> OnlineMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The Guid string names the exact implementation to create. It and the strings on every
        /// other InjectSpecificInstance below must match the registered types.
        /// </summary>
        [InjectSpecificInstance("{639b491f-5557-464c-af91-1471bac9f549}")]
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{261bd6e6-249c-4232-bb6f-84c2fbeef430}")]
        public ISingleInstanceProvider<IPersistentGVLObject> VarPersistentObjectProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{ffbfa93a-b94d-45fc-a329-229860183b1d}")]
        public ISingleInstanceProvider<IGVLObject> GVLObjectProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager2> TargetSettingsMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{a196e6a7-b6d7-4bdc-a64c-d6edd8166153}", Optional = true)]
        public ISingleInstanceProvider<ISourceDownload> SourceDownloadProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{b303f5ce-75ff-4668-a777-7da8debb449c}")]
        public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{adb5cb65-8e1d-4a00-b70a-375ea27582f3}")]
        public ISingleInstanceProvider<ILibManObject> LibManObjectProvider
        {
            get;
            private set;
        }
        /// <summary>
        /// This is the only SpecificInstance injection here that is also Shared. It therefore
        /// yields a shared provider read through Value rather than a Create factory.
        /// </summary>
        [InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}", Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader12> LibraryLoaderProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{40b404f9-e5dc-42c6-907f-c89f4a517386}")]
        public ISingleInstanceProvider<IPlcLogicObject> PlcLogicObjectProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{f052587b-03b8-4b26-a511-863d4d983416}")]
        public ISingleInstanceProvider<ITaskConfigObject> HiddenTaskConfigObjectProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider
        {
            get;
            private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy
        {
            get;
            private set;
        }

        /// <summary>
        /// This provider is injected without a fixed type.
        /// APEnvironment.CreateMemorySettingsProvider supplies the type Guid on each Create call.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IMemorySettingsProvider> AnyMemorySettingsProviderProvider
        {
            get;
            private set;
        }
        /// <summary>
        /// This is the only multiple-instances injection in the bag. It is one of three marked
        /// Optional, with the source download and generic interface extension providers.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider
        {
            get;
            private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider
        {
            get;
            private set;
        }
    }
}
