// The platform's instances that the online expressions use,
// injected on first access.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with a factory is thread-safe by default, so the bag and its injection happen once,
        /// on the first read of either property.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static ILanguageModelManager LanguageModelMgr
        {
            // The provider is asked on every read; only the provider itself is kept.
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // The provider properties are filled before either accessor can read them, since
                // the bag is only reachable once its constructor returns.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            public void InjectionComplete()
            {
            }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }
        }
    }
}
