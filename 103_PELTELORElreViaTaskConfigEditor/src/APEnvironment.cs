/*
 * Resolves the editor's services through one DependencyBag, whose attributed provider properties
 * the component model fills when the bag is built. Each static property reads the bag and then its
 * provider's Value, so nothing is resolved until a member is first used, and later calls reach the
 * same shared instance. The two Create members instead ask a provider bound to a fixed type guid
 * for an object. Providers marked Optional may have no plug-in behind them, which is why the
 * matching members can yield null.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	/// <summary>
	/// Static access point for the services the task configuration editor uses. All members go
	/// through one lazily built dependency bag, so injection happens on first use.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; with its default thread-safety runs the bag's constructor once, even when
		/// several threads read a member for the first time together.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static ILanguageModelManager17 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		/// <summary>null while no plug-in serves the language model utilities.</summary>
		public static ILanguageModelUtilities LanguageModelUtilities
		{
			get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
		}

		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static IOnlineManager2 OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		public static IOnlineUIServices2 OnlineUIMgr
		{
			get { return s_bag.Value.OnlineUIMgrProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		/// <summary>
		/// The device manager provider is marked Optional, so callers must allow for null, as the
		/// name says.
		/// </summary>
		public static IDeviceManager DeviceMgrOrNull
		{
			get { return s_bag.Value.DeviceMgrProvider.Value; }
		}

		public static ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		/// <summary>null while no plug-in serves the library loader.</summary>
		public static ILibraryLoader14 LibraryLoader
		{
			get { return s_bag.Value.LibraryLoaderProvider.Value; }
		}

		/// <summary>null where no plug-in resolves library placeholders.</summary>
		public static ILibraryPlaceholderResolution TryCreatePlaceholderResolution()
		{
			return s_bag.Value.PlaceholderResolutionProvider.Create();
		}

		/// <summary>
		/// The type guid that the placeholder resolution provider is bound to, read from the
		/// provider rather than from the attribute text.
		/// </summary>
		public static Guid PlaceholderResolutionTypeGuid
		{
			get { return s_bag.Value.PlaceholderResolutionProvider.TypeGuid; }
		}

		/// <summary>
		/// Returns whatever the POU object provider's Create gives; unlike the placeholder
		/// resolution, this provider is not marked Optional.
		/// </summary>
		public static IPOUObject CreatePOUObject()
		{
			return s_bag.Value.POUObjectProvider.Create();
		}
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Sets every property below that carries an inject attribute; GetType() passes the
			// runtime type, so the attributes found are those of DependencyBag.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Each shared provider is read through its Value by exactly one static member above; those
		/// marked Optional may be left with nothing to serve.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineUIServices2> OnlineUIMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader14> LibraryLoaderProvider { get; private set; }

		/// <summary>
		/// Bound to one specific implementation by its type guid string and marked Optional, so the
		/// placeholder resolution may be absent.
		/// </summary>
		[InjectSpecificInstance("{b303f5ce-75ff-4668-a777-7da8debb449c}", Optional = true)]
		public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

		/// <summary>
		/// Bound to one specific implementation by its type guid; it has no Optional flag.
		/// </summary>
		[InjectSpecificInstance("{6f9dac99-8de1-4efc-8465-68ac443b7d08}")]
		public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }
	}
}
