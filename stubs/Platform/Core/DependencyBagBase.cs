// Stand-in for the platform's dependency bag base: lazily resolved providers of the platform's
// services and helpers that make providers of the plug-ins' classes, all served by the component
// manager. Value gives the instance resolved once, Create() (LazyProviderExtensions) a fresh one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;

namespace PELTELOR.ElreVia.Core
{
    public class DependencyBagBase
    {
        /// <summary>What the lambda of CreateGetService reads a service from.</summary>
        public class Services
        {
            public ISecurityManager3 SecurityMgr
            {
                get { return ComponentManager.Singleton.GetSystemInstance<ISecurityManager3>(); }
            }
        }

        class FrameFormProxyImpl : IWinFormWrapperProxy
        {
            public IWinFormWrapper FrameForm
            {
                get
                {
                    IEngine engine = SystemInstances.Engine;
                    return engine == null || engine.Frame == null ? null : engine.Frame.Form as IWinFormWrapper;
                }
            }
        }

        class ProfileInformationImpl : IProfileInformation
        {
            public Profile Profile
            {
                get { return ComponentManager.Singleton.ActiveProfile as Profile; }
            }

            public string ProfileName
            {
                get { return ComponentManager.Singleton.ActiveProfileName; }
            }
        }

        class AnyDeviceDescriptionConverterProvider : IAnyDeviceDescriptionConverterProvider
        {
            public IDeviceDescriptionConverter Create(Guid typeGuid)
            {
                return (IDeviceDescriptionConverter)ComponentManager.Singleton.CreateInstance(typeGuid);
            }
        }

        class AnyDeviceCatalogueFilterProvider : IAnyDeviceCatalogueFilterProvider
        {
            public IDeviceCatalogueFilter TryCreate(Guid typeGuid)
            {
                return ComponentManager.Singleton.TryCreateInstance<IDeviceCatalogueFilter>(typeGuid);
            }
        }

        class AnyObjectFactoryProvider : IAnyObjectFactoryProvider
        {
            public IObjectFactory TryCreate(Guid typeGuid)
            {
                return ComponentManager.Singleton.TryCreateInstance<IObjectFactory>(typeGuid);
            }
        }

        static readonly Dictionary<Type, Func<object>> s_anyProviders = new Dictionary<Type, Func<object>>
        {
            { typeof(IAnyDeviceDescriptionConverterProvider), () => new AnyDeviceDescriptionConverterProvider() },
            { typeof(IAnyDeviceCatalogueFilterProvider), () => new AnyDeviceCatalogueFilterProvider() },
            { typeof(IAnyObjectFactoryProvider), () => new AnyObjectFactoryProvider() },
        };

        /// <summary>The factory behind each provider, for Create().</summary>
        internal static readonly ConditionalWeakTable<object, Func<object>> s_factories = new ConditionalWeakTable<object, Func<object>>();

        public DependencyBagBase()
        {
            MessageServiceProvider = CreateGetService(s => SystemInstances.Engine.MessageService as IMessageServiceWithKeys, ServiceNotAvailableBehavior.Throw);
            EngineProvider = CreateGetService(s => SystemInstances.Engine as IEngine3, ServiceNotAvailableBehavior.Throw);
            ObjectMgrProvider = createTypeOfDefaultBag<IObjectManager>();
            OptionStorageProvider = createTypeOfLazyDefaultBag<IOptionStorage>(true);
            LanguageModelMgrProvider = createTypeOfLazyDefaultBag<ILanguageModelManager>(true);
            TargetSettingsMgrProvider = createTypeOfDefaultBag<ITargetSettingsManager>();
            TargetSettingsProviderProvider = createTypeOfLazyDefaultBag<ITargetSettingsProvider>(true);
            FeatureSettingsMgrProvider = createTypeOfLazyDefaultBag<IFeatureSettingsManager>(true);
            FdtIntegrationProvider = createTypeOfLazyDefaultBag<IFdtIntegration>(true);
            DeviceObjectFactoryProvider = Provider(() => ComponentManager.Singleton.TryCreateInstance<IObjectFactory>(new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}")));
            GenericInterfaceExtensionProviderImplProvider = createTypeOfLazyDefaultBag<IGenericInterfaceExtensionProvider>(true);
            FrameFormProxy = new FrameFormProxyImpl();
            ProfileInformation = new ProfileInformationImpl();
        }

        public Lazy<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        public Lazy<IEngine3> EngineProvider { get; private set; }

        public Lazy<IObjectManager> ObjectMgrProvider { get; private set; }

        public Lazy<IOptionStorage> OptionStorageProvider { get; private set; }

        public Lazy<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        public Lazy<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        public Lazy<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        public Lazy<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        public Lazy<IFdtIntegration> FdtIntegrationProvider { get; private set; }

        /// <summary>The device object factory (its type guid, as the parts name it): the platform's device object plug-in, null without it.</summary>
        public Lazy<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        public Lazy<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        public IProfileInformation ProfileInformation { get; private set; }

        static Lazy<T> Provider<T>(Func<T> create)
        {
            var lazy = new Lazy<T>(create);
            s_factories.Add(lazy, () => create());
            return lazy;
        }

        static object CreateSingle(Type wanted)
        {
            Func<object> any;
            if (s_anyProviders.TryGetValue(wanted, out any))
                return any();
            return ComponentManager.Singleton.CreateSingle(wanted, false);
        }

        static T Require<T>(T instance, bool bOptional)
        {
            if (instance == null && !bOptional)
                throw new InvalidOperationException("No plug-in serves " + typeof(T).FullName);
            return instance;
        }

        /// <summary>
        /// A provider of the part's own instance: the system instance when the class is one (so
        /// the part and its callers share it), else one made by the function.
        /// </summary>
        protected Lazy<T> DeferCreate<T>(Func<T> create)
        {
            ComponentManager manager = ComponentManager.Singleton;
            return Provider(() => manager.IsSystemInstanceType(typeof(T)) ? (T)manager.GetOrCreateSystemInstance(typeof(T)) : create());
        }

        /// <summary>The one instance that serves the interface; there must be one.</summary>
        protected Lazy<T> createTypeOfDefaultBag<T>()
        {
            return Provider(() => Require((T)CreateSingle(typeof(T)), false));
        }

        protected Lazy<T> createTypeOfLazyDefaultBag<T>(bool bOptional)
        {
            return Provider(() => Require((T)CreateSingle(typeof(T)), bOptional));
        }

        /// <summary>An instance of every class that implements the interface.</summary>
        protected Lazy<IEnumerable<T>> createTypeOfEnumerablesDefaultBag<T>(bool bOptional = false)
        {
            return Provider<IEnumerable<T>>(() => ComponentManager.Singleton.CreateAll(typeof(T)).Cast<T>().ToList());
        }

        protected Lazy<IEnumerable<T>> createTypeOfLazyEnumerablesDefaultBag<T>(bool bOptional = false)
        {
            return createTypeOfEnumerablesDefaultBag<T>(bOptional);
        }

        /// <summary>A platform service read from Services; with DeferToNull a missing one is null.</summary>
        protected Lazy<T> CreateGetService<T>(Func<Services, T> get, ServiceNotAvailableBehavior behavior)
        {
            return Provider(() => Require(get(new Services()), behavior == ServiceNotAvailableBehavior.DeferToNull));
        }
    }
}
