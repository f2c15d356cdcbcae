/*
 * Holds a lazily created DependencyBag in a private static field. When the bag is first built, its
 * constructor asks the component model singleton to inject dependencies into the bag itself.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DravoTec
{
    using PELTELOR.ElreVia.Core.ComponentModel;

    internal static class APEnvironment
	{
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }
    }
}
