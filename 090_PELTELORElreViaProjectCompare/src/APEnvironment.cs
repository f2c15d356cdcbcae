/*
 * Gives the project compare static access to platform services through one dependency bag. The bag
 * is built lazily on the first read of any member, and its constructor asks the component model to
 * fill its provider properties. Each static property then reads a provider's value, and each
 * Create method asks a provider for instances. The engine is cast to IEngine10, and the source
 * control is returned as ISourceControl3 or null.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.SourceControl;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Access to the platform's services that the project compare uses, resolved when first used.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; in its default mode is thread-safe, so the bag and its injection run only
		/// once, even when several threads read first at the same time.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// This is a direct cast, so an engine that is not an IEngine10 throws InvalidCastException
		/// when read.
		/// </summary>
		public static IEngine10 Engine { get { return (IEngine10)s_bag.Value.EngineProvider.Value; } }
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
		/// <summary>The source control, null where no plug-in serves it.</summary>
		public static ISourceControl3 SourceControlOrNull { get { return s_bag.Value.SourceControlProvider.Value as ISourceControl3; } }

		/// <summary>
		/// The Create methods ask their providers on every call, unlike the properties above, which
		/// read a provider's single value.
		/// </summary>
		public static IArchiveWriter CreateXmlArchiveWriter() { return s_bag.Value.XmlArchiveWriterProvider.Create(); }
		public static IEnumerable<IEmbeddedDiffViewerFactory> CreateEmbeddedDiffViewerFactories() { return s_bag.Value.EmbeddedDiffViewerFactoriesProvider.Create(); }
		public static IEmbeddedDiffViewerFactory CreateEmbeddedDiffViewerFactory(Guid typeGuid) { return s_bag.Value.AnyEmbeddedDiffViewerFactoryProvider.Create(typeGuid); }
		public static IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> CreateCustomizedEmbeddedDiffViewerFactorySelectors() { return s_bag.Value.CustomizedEmbeddedDiffViewerFactorySelectorsProvider.Create(); }
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so the bag is filled before Lazy hands it
			// out; it is driven by this object's runtime type.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		/// <summary>
		/// Marked optional, unlike the other single instances above.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ISourceControl> SourceControlProvider { get; private set; }

		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IEmbeddedDiffViewerFactory> EmbeddedDiffViewerFactoriesProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IEmbeddedDiffViewerFactory> AnyEmbeddedDiffViewerFactoryProvider { get; private set; }

		[InjectMultipleInstances]
		public IMultipleInstancesProvider<ICustomizedEmbeddedDiffViewerFactorySelector> CustomizedEmbeddedDiffViewerFactorySelectorsProvider { get; private set; }

		/// <summary>
		/// Selects one specific implementation by its type GUID rather than any available one.
		/// </summary>
		[InjectSpecificInstance("{faf50513-65d5-400a-9c60-0f93d2fe68a2}")]
		public ISingleInstanceProvider<IArchiveWriter> XmlArchiveWriterProvider { get; private set; }

		/// <summary>
		/// FrameForm is read through this proxy on each access rather than stored.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
	}
}
