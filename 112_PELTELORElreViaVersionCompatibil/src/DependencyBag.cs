using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// Holds the providers this plug-in receives from the component model. Properties are filled
	/// by injection, not by the code here.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		/// <summary>Every provider of a version selection control, one tab each.</summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IVersionSelectionControlProvider> VersionSelectionControlProvidersProvider { get; private set; }
	}
}
