/*
 * Gives the EtherCAT code static access to the platform's services. Every member reads s_bag, a
 * Lazy DependencyBag created on first access, whose constructor asks the component model to fill
 * its attributed provider properties. Shared single-instance services are then read through each
 * provider's Value. Converters, the description builder, the object factory and arbitrary types
 * come from Create calls made on every request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Provides direct access to the components the EtherCAT part uses, injected once on first use.
	/// </summary>
	internal static class APEnvironment
	{
		public static IEngine10 Engine
		{
			// Each access goes through the bag's provider; nothing besides the bag itself is
			// cached in this class.
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IWinFormWrapper FrameForm
		{
			// Reads FrameForm from the injected proxy on every access rather than keeping the
			// form.
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		public static IObjectManager17 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static ILanguageModelManager28 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static IMessageServiceWithKeys2 MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static IMessageStorage3 MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		public static IOnlineManager13 OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		/// <summary>The legacy online manager; null when the profile holds none.</summary>
		public static ILegacyOnlineManager LegacyOnlineMgrOrNull
		{
			// Its provider is marked Optional in DependencyBag, unlike the other single services.
			get { return s_bag.Value.LegacyOnlineMgrProvider.Value; }
		}

		public static IDeviceManager9 DeviceMgr
		{
			get { return s_bag.Value.DeviceMgrProvider.Value; }
		}

		public static IDeviceRepository7 DeviceRepository
		{
			get { return s_bag.Value.DeviceRepositoryProvider.Value; }
		}

		public static IOptionStorage3 OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static ITargetSettingsManager2 TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		public static ILibraryLoader15 LibraryLoader
		{
			get { return s_bag.Value.LibraryLoaderProvider.Value; }
		}

		public static EthercatService EthercatService
		{
			get { return s_bag.Value.EthercatServiceProvider.Value; }
		}

		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
		{
			get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
		}

		public static bool ExistsAnyExternalConverter
		{
			// Calls CreateExternalConverters each time and checks for any element; Any stops at
			// the first one, and the answer is not cached.
			get { return CreateExternalConverters().Any(); }
		}

		public static IEnumerable<IExternalConverter> CreateExternalConverters()
		{
			// The converter provider is not marked Shared and is read through Create on each call
			// rather than through a Value.
			return s_bag.Value.ExternalConvertersProvider.Create();
		}

		public static IBuilder3 CreateDeviceDescriptionBuilder()
		{
			// Comes from a provider bound to one fixed type guid in DependencyBag, and Create is
			// called anew on each request.
			return s_bag.Value.DeviceDescriptionBuilderProvider.Create();
		}

		public static IObjectFactory CreateDeviceObjectFactory()
		{
			return s_bag.Value.DeviceObjectFactoryProvider.Create();
		}

		/// <summary>Creates the class of the given type guid; throws when no plug-in holds it.</summary>
		public static object Create(Guid typeGuid)
		{
			return s_bag.Value.AnyProvider.Create(typeGuid);
		}

		/// <summary>
		/// Lazy in its default thread-safe mode runs the DependencyBag constructor once, even when
		/// several threads touch APEnvironment first at the same time. If the constructor throws,
		/// Lazy caches that exception and rethrows it on every later access.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>Holds the injected providers behind APEnvironment.</summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, before Lazy hands the bag out; GetType passes
			// the bag's own type, so its attributed properties are the ones filled.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Required by IDependencyInjectable and left empty, as the properties need no further
		/// setup here.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Private setters keep the providers fixed for callers; each is read by the APEnvironment
		/// member of the same name without the Provider suffix.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager17> ObjectMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager28> LanguageModelMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys2> MessageServiceProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager13> OnlineMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILegacyOnlineManager> LegacyOnlineMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceManager9> DeviceMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository7> DeviceRepositoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage3> OptionStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager2> TargetSettingsMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader15> LibraryLoaderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<EthercatService> EthercatServiceProvider { get; private set; }
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IExternalConverter> ExternalConvertersProvider { get; private set; }
		/// <summary>
		/// Each specific-instance provider is bound to a fixed type guid; these two feed
		/// CreateDeviceDescriptionBuilder and CreateDeviceObjectFactory.
		/// </summary>
		[InjectSpecificInstance("{7bac9d1c-3d8c-4ce4-b614-108cf39eeef3}")]
		public ISingleInstanceProvider<IBuilder3> DeviceDescriptionBuilderProvider { get; private set; }
		[InjectSpecificInstance("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
		public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }
		/// <summary>
		/// Feeds APEnvironment.Create, which looks up the class by the type guid passed at call
		/// time.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<object> AnyProvider { get; private set; }
	}
}
