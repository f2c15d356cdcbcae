/*
 * Resolves the task configuration object's services through one DependencyBag, which the component
 * model fills on first use and which is then kept for the process. Each static property reads a
 * provider's Value from that bag. LocalTargetSettings reaches the settings tree through
 * TargetSettingsProvider here, so the first target setting it reads triggers the injection.
 * Members backed by Optional providers can return null, and callers must allow for that.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// Static access point for the services the task configuration uses. All members go through one
    /// lazily built dependency bag, so injection happens on first use rather than at type load.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy's default thread-safety builds the bag once even when several threads reach it
        /// first; an exception thrown by the constructor is cached and rethrown on later reads.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static ICompilerVersionManager CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static ILanguageModelManager17 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>null while no plug-in serves the language model utilities.</summary>
        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        /// <summary>null while no plug-in serves the profiler.</summary>
        public static IProfilerManager ProfilerMgr
        {
            get { return s_bag.Value.ProfilerMgrProvider.Value; }
        }

        /// <summary>
        /// Typed as ITargetSettingsManager2, so the injected manager must provide that interface.
        /// </summary>
        public static ITargetSettingsManager2 TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        /// <summary>
        /// The source of the registered settings that LocalTargetSettings looks up by path.
        /// </summary>
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills every provider property below that carries an inject attribute, before any
            // static member can read it.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        /// <summary>
        /// These are shared providers: the static members read each one through Value instead of
        /// keeping the instance themselves.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Marked Optional, as is the profiler provider below; the other providers here have no
        /// such flag.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IProfilerManager> ProfilerMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager2> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
    }
}
