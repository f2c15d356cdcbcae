/*
 * Holds the providers that the component model fills in from the attributes on its properties,
 * running injection in its own constructor. APEnvironment keeps one lazily created instance and
 * reads the engine, option editors and XML archive reader and writer through it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.OptionStorage
{
	internal class DependencyBag : IDependencyInjectable
	{
		#region ctor

		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		#endregion

		#region IDependencyInjectable Members

		/// <summary>
		/// No further setup is needed once injection has finished.
		/// </summary>
		public void InjectionComplete()
		{
		}

		#endregion

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine3> EngineProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IOptionEditor> OptionEditorsProvider { get; private set; }

		/// <summary>
		/// The reader and writer providers are each bound to one fixed identifier.
		/// </summary>
		[InjectSpecificInstance("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}")]
		public ISingleInstanceProvider<IArchiveReader> XmlArchiveReaderProvider { get; private set; }

		[InjectSpecificInstance("{faf50513-65d5-400a-9c60-0f93d2fe68a2}")]
		public ISingleInstanceProvider<IArchiveWriter> XmlArchiveWriterProvider { get; private set; }

	}
}
