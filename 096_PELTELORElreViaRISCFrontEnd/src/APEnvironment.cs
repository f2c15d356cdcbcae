/*
 * Gives the RISC front end the target settings provider and the compiler version manager, and
 * creates back ends. Both services come from one DependencyBag made on first access. Its
 * constructor has the component model fill the attributed provider properties. Back ends are made
 * by type guid through the component manager.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	internal static class APEnvironment
	{
		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		/// <summary>
		/// The back end named by the target settings, created by its type guid.
		/// </summary>
		public static IRiscBackEnd CreateRiscBackEnd(Guid typeGuid)
		{
			// The direct cast throws InvalidCastException when the component made for the guid is
			// not an IRiscBackEnd.
			return (IRiscBackEnd)ComponentManager.Singleton.CreateInstance(typeGuid);
		}

		/// <summary>
		/// The default Lazy mode builds the bag once, even when several threads reach it together.
		/// </summary>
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

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
		{
			get;
			private set;
		}

		public void InjectionComplete()
		{
		}
	}
}
