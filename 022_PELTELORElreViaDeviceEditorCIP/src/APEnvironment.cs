/*
 * Gives the CIP editor static access to platform services through one lazily built DependencyBag
 * whose properties are filled by the component model. Each public member reads s_bag.Value, so the
 * first access to any member creates the bag and runs injection for all of its providers at once.
 * Getters hand back the provider's current Value and this class keeps no copy. The two factory
 * methods go through Create or TryCreate instead, so they call into the provider each time.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Gateways;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP {
	static class APEnvironment {
		public static IDeviceRepository DeviceRepository {
			get { return s_bag.Value.DeviceRepositoryProvider.Value; }
		}

		public static Guid EdsDeviceDescriptionConverterFactoryTypeGuid {
			get { return s_bag.Value.EdsDeviceDescriptionConverterFactoryProvider.TypeGuid; }
		}

		public static IWinFormWrapper FrameForm {
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		public static IMessageServiceWithKeys MessageService {
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static IDeviceManager DeviceMgr {
			get { return s_bag.Value.DeviceMgrProvider.Value; }
		}

		public static IObjectManager8 ObjectMgr {
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		#region private members
		/// <summary>
		/// Lazy&lt;T&gt; built from a factory alone is thread-safe by default, so only one
		/// DependencyBag is ever created even when first accesses race. Injection therefore runs at
		/// first use and not when the type loads.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
		#endregion
		#region static members for managers and engine



		public static ENIPScannerNotification ENIPScannerNotification {
			get { return s_bag.Value.ENIPScannerNotificationProvider.Value; }
		}

		public static IMessageStorage MessageStorage {
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		public static IEngine Engine {
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static ILanguageModelManager6 LanguageModelMgr {
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr {
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners {
			get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
		}
		#endregion

		/// <summary>
		/// Passes the type GUID to the any-instance provider. What comes back for a GUID with no
		/// matching factory is decided by that provider, so callers must handle that outcome.
		/// </summary>
		public static ICIPGatewayDeviceFactory TryCreateGatewayDeviceFactory(Guid typeGuid) {
			return s_bag.Value.AnyGatewayDeviceFactoryProvider.TryCreate(typeGuid);
		}

		/// <summary>
		/// Goes through the provider's Create on each call, unlike the property getters that read a
		/// Value.
		/// </summary>
		public static IDeviceDescriptionConverterFactory CreateEdsDeviceDescriptionConverterFactory() {
			return s_bag.Value.EdsDeviceDescriptionConverterFactoryProvider.Create();
		}
	}

	/// <summary>
	/// Serves only as a holder of providers. The constructor hands the bag and its runtime type to
	/// the component model, which sets each attributed property through its private setter.
	/// </summary>
	class DependencyBag : IDependencyInjectable {
		public DependencyBag() {
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// Nothing else needs setting up after injection, because every member reads its provider
		/// lazily.
		/// </summary>
		public void InjectionComplete() {
		}
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.ENIPScannerNotification> ENIPScannerNotificationProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager6> LanguageModelMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		/// <summary>
		/// This is the only injection marked Optional.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
		[InjectAnyInstance]
		public IAnyInstanceProvider<ICIPGatewayDeviceFactory> AnyGatewayDeviceFactoryProvider { get; private set; }
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
		/// <summary>
		/// Bound to one instance named by the GUID in the attribute, while most other properties
		/// use shared single-instance lookup.
		/// </summary>
		[InjectSpecificInstance("{1ce4a9c1-37d3-496c-9e80-cd99ad3807ee}")]
		public ISingleInstanceProvider<IDeviceDescriptionConverterFactory> EdsDeviceDescriptionConverterFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }
		
		#endregion
	}
}
