/*
 * Gives the target settings assembly static access to the shared target settings manager, which is
 * injected into a DependencyBag the first time the property is read.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.TargetSettings
{
	internal static class APEnvironment
	{
		public static ITargetSettingsManager2 TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Fills the provider property marked with InjectSingleInstance; its private setter is
			// set only here.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager2> TargetSettingsMgrProvider
		{
			get;
			private set;
		}

		public void InjectionComplete()
		{
		}
	}
}
