/*
 * Exposes the environment services the trace object code needs as static properties, each resolved
 * on demand through one shared dependency bag. The first read of any property creates that bag
 * through the Lazy field, and the bag's constructor has the component model inject a shared
 * provider into every attributed property. Each getter then returns its provider's Value, so the
 * bag is built once while the service is fetched from its provider on every read. No call order is
 * required: whichever property is read first triggers the injection.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;


namespace PELTELOR.ElreVia.TraceObject
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Every getter here follows the same pattern: reading s_bag.Value builds the bag on first
        /// use, and the provider's Value supplies the shared service instance.
        /// </summary>
        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static IObjectManager14 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get
            {
                return s_bag.Value.TargetSettingsMgrProvider.Value;
            }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }

        public static ILanguageModelManager14 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        public static IOptionStorage OptionStorage
        {
            get 
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static ICrossReferenceService2 CrossReferenceService
        {
            get
            {
                return s_bag.Value.CrossReferenceServiceProvider.Value; 
            }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get
            {
                return s_bag.Value.LanguageModelUtilitiesProvider.Value;
            }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                return s_bag.Value.TargetSettingsProviderProvider.Value;
            }
        }

        /// <summary>
        /// Its provider is the only one injected with Optional = true, so unlike the other
        /// properties there may be no service behind it, as the OrNull suffix tells callers.
        /// </summary>
        public static IOnlineUIServices5 OnlineUIMgrOrNull
        {
            get
            {
                return s_bag.Value.OnlineUIMgrProvider.Value;
            }
        }

        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safety mode runs the factory at most once, even
        /// under concurrent first access, so injection happens a single time for all callers.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing the runtime type lets the injector find the injection attributes on this
            // class's properties and fill their private setters.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
            // nothing to do
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager14> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Unlike the other providers, this one is selected by an explicit instance identifier
        /// rather than by its interface type alone.
        /// </summary>
        [InjectSpecificInstance("{46b78f02-d871-41df-a993-382aff8fc20c}", Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices5> OnlineUIMgrProvider { get; private set; }
    }
}
