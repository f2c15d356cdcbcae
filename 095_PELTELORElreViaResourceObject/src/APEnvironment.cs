/*
 * Gives this assembly static access to three environment services: the message service, the engine
 * and the language model manager. Each property reads through one lazily built DependencyBag, so
 * the bag is created on the first read of any of the three and reused afterwards. The bag's
 * constructor passes itself and its runtime type to the component model's InjectDependencies, and
 * each property then returns the current Value of the matching shared provider. Lazy<T> created
 * this way is thread-safe, so concurrent first reads still build a single bag.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ResourceObject
{
    /// <summary>
    /// for holding services from the environment
    /// </summary>
    static class APEnvironment
    {
        public static IMessageServiceWithKeys MessageService
        {
            // The service is fetched from the provider on every read and is not cached in this
            // class.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// holds a shared instance of <see cref="DependencyBag"/>. It's initialized lazy, so
        /// the injected members may not be used before.
        /// </summary>
        static private Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(()
            =>
        {
            DependencyBag dependencyBag = new DependencyBag();
            return dependencyBag;
        });
    }


    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // This runs inside the Lazy factory, so APEnvironment never reads a provider from a
            // bag whose constructor has not yet returned.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        #region IDependencyInjectable Members

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }
        #endregion
    }
}
