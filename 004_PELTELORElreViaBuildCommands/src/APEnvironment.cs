/*
 * Gives the build commands static access to platform services. The first read of any member
 * creates a single DependencyBag through Lazy, and the bag's constructor has the component model
 * inject the attributed provider properties. Every later read uses that same bag. Properties read
 * a provider's Value, while the two Create methods ask a non-shared provider for a new component
 * on each call.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CSourceCodeObject;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// Access to the platform's services that the build commands use, resolved when first used.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy with a factory defaults to thread-safe publication, so concurrent first reads still
		/// build and inject just one bag.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine10 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		/// <summary>
		/// Taken from the engine rather than from the bag, so reading it resolves Engine first.
		/// </summary>
		public static IMessageService MessageService { get { return Engine.MessageService; } }
		public static IMessageStorage2 MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		public static ILanguageModelManager17 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
		public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
		public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
		/// <summary>
		/// Read through the proxy on each access; nothing is cached here.
		/// </summary>
		public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }

		/// <summary>The C source component manager, or null when no plug-in serves it.</summary>
		public static ICSourceComponentManager2 TryCreateCSourceComponentMgr()
		{
			return s_bag.Value.CSourceComponentMgrProvider.Create();
		}

		/// <summary>A new exporter of runtime system components.</summary>
		public static IRTSComponentExporter CreateRTSComponentExporter()
		{
			// Each call yields a new exporter; callers do not share one.
			return s_bag.Value.RTSComponentExporterProvider.Create();
		}
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so Lazy only publishes a bag whose provider
			// properties have already been filled.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Providers of this shared kind are read through Value by APEnvironment; the two without
		/// Shared further down are used only through Create.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		/// <summary>
		/// Used only by TryCreateCSourceComponentMgr.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ICSourceComponentManager2> CSourceComponentMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IRTSComponentExporter> RTSComponentExporterProvider { get; private set; }

		/// <summary>
		/// Set by a separate injection attribute; FrameForm goes through this proxy on each read.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
	}
}
