/*
 * Gives the rest of the code static access to three shared services: target settings, the language
 * model manager and the compiler version manager. Each getter goes through a lazily built
 * DependencyBag, whose constructor has ComponentModel.Singleton fill its attributed provider
 * properties. The getter then returns that provider's Value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Code386
{
	internal static class APEnvironment
	{
		#region Public Properties

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			// The bag is created on the first read of any of these three properties, and later
			// reads reuse it.
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		public static ILanguageModelManager18 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		#endregion

		#region Implementation

		/// <summary>
		/// With its default thread-safety mode, Lazy&lt;T&gt; runs the factory at most once, even
		/// when several threads race on the first access.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		#endregion
	}
}

namespace PELTELOR.ElreVia.Code386
{
	internal class DependencyBag : IDependencyInjectable
	{
		#region Construction

		public DependencyBag()
		{
			// No code here assigns the private setters below, so the providers stay null unless
			// this call sets them.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#endregion


		#region IDependencyInjectable Member

		#region Injectables

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager18> LanguageModelMgrProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
		{
			get;
			private set;
		}

		#endregion

		public void InjectionComplete()
		{
		}

		#endregion
	}
}
