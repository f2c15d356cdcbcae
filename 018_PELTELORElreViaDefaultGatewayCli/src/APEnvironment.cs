// The platform's instances that the gateway client uses,
// injected on first access.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	internal static class APEnvironment
	{
		/// <summary>
		/// Uses Lazy in its default thread-safe mode, so the bag, and with it the injection, is
		/// built once, on the first read of any property below, even when threads race.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// Each property reads the provider's Value at call time, so nothing beyond the bag is
		/// resolved until a property is used.
		/// </summary>
		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IOnlineManager OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		public static IMessageStorage MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		/// <summary>The optional customizer of gateway connections; null where no plug-in offers one.</summary>
		public static IGatewayConnectionCustomizer GatewayConnectionCustomizerOrNull
		{
			get { return s_bag.Value.GatewayConnectionCustomizerProvider.Value; }
		}

		private class DependencyBag : IDependencyInjectable
		{
			public DependencyBag()
			{
				// Fills the provider properties in the constructor, so the bag that the Lazy hands
				// out is always already injected.
				ComponentModel.Singleton.InjectDependencies(this, GetType());
			}

			/// <summary>
			/// Nothing to do after injection; the providers are read only when a property of
			/// APEnvironment is used.
			/// </summary>
			public void InjectionComplete()
			{
			}

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

			/// <summary>
			/// The only provider marked Optional.
			/// </summary>
			[InjectSingleInstance(Shared = true, Optional = true)]
			public ISharedSingleInstanceProvider<IGatewayConnectionCustomizer> GatewayConnectionCustomizerProvider { get; private set; }
		}
	}
}
