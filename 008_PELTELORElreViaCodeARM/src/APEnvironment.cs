/*
 * Gives the CodeARM code static, lazily built access to the target settings provider. The first
 * read builds the single DependencyBag, whose constructor has the component model inject its
 * provider property, and later reads reuse that bag.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodeARM
{
	internal static class APEnvironment
	{
		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
		{
			get;
			private set;
		}

		public void InjectionComplete()
		{
		}
	}
}
