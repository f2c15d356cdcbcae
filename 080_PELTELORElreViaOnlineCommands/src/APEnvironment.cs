/*
 * Supplies the engine for the online commands. The first read of Engine creates a DependencyBag
 * through Lazy, and the bag's constructor has the component model inject the shared provider. Each
 * read of Engine then asks that provider for its value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.OnlineCommands
{
	/// <summary>
	/// The platform's instances that the online commands use, injected on first access.
	/// </summary>
	static class APEnvironment
	{
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		private class DependencyBag : IDependencyInjectable
		{
			public DependencyBag()
			{
				ComponentModel.Singleton.InjectDependencies(this, GetType());
			}

			public void InjectionComplete()
			{
			}

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
		}
	}
}
