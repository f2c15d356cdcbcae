/*
 * Holds a shared language model manager provider that the component model injects when each bag is
 * constructed.
 */
namespace CodeBase
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection is keyed on the runtime type, so the attributed property below is filled
            // here.
            ComponentModel.Singleton.InjectDependencies(this, base.GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider
        {
            get;
            private set;
        }
    }
}
