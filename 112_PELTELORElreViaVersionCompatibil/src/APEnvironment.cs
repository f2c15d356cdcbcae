using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// Static access point for the platform services of this plug-in, read from one DependencyBag
	/// that is built on first use. The version selection control providers are told apart by
	/// their type guids: the library manager's is part 071's; those of the language model
	/// manager, the devices, the visualization and its styles are plug-ins that are not in the
	/// repo, so their guids are unknown here (Guid.Empty) and no provider answers to them.
	/// </summary>
	internal static class APEnvironment
	{
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static readonly Guid LibManVersionSelectionControlProviderTypeGuid = new Guid("{D2961266-D6B7-4363-B1A5-3314FA2E798C}");
		public static readonly Guid LMMVersionSelectionControlProviderTypeGuid = Guid.Empty;
		public static readonly Guid DeviceVersionSelectionControlProviderTypeGuid = Guid.Empty;
		public static readonly Guid VisuVersionSelectionControlProviderTypeGuid = Guid.Empty;
		public static readonly Guid VisuStylesVersionSelectionControlProviderTypeGuid = Guid.Empty;

		public static IEngine3 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IEnumerable<IVersionSelectionControlProvider> CreateVersionSelectionControlProviders()
		{
			return s_bag.Value.VersionSelectionControlProvidersProvider.Create();
		}

		/// <summary>The provider with the type guid, or null when there is none.</summary>
		public static IVersionSelectionControlProvider TryCreateVersionSelectionControlProvider(Guid typeGuid)
		{
			if (typeGuid == Guid.Empty)
				return null;
			return ComponentManager.Singleton.TryCreateInstance<IVersionSelectionControlProvider>(typeGuid);
		}

		/// <exception cref="InvalidOperationException">There is no language model manager's provider.</exception>
		public static IVersionSelectionControlProvider CreateLMMVersionSelectionControlProvider()
		{
			IVersionSelectionControlProvider provider = TryCreateVersionSelectionControlProvider(LMMVersionSelectionControlProviderTypeGuid);
			if (provider == null)
				throw new InvalidOperationException("There is no version selection control provider of the language model manager.");
			return provider;
		}

		public static IVersionSelectionControlProvider TryCreateLibManVersionSelectionControlProvider()
		{
			return TryCreateVersionSelectionControlProvider(LibManVersionSelectionControlProviderTypeGuid);
		}

		public static IVersionSelectionControlProvider TryCreateDeviceVersionSelectionControlProvider()
		{
			return TryCreateVersionSelectionControlProvider(DeviceVersionSelectionControlProviderTypeGuid);
		}

		public static IVersionSelectionControlProvider TryCreateVisuVersionSelectionControlProvider()
		{
			return TryCreateVersionSelectionControlProvider(VisuVersionSelectionControlProviderTypeGuid);
		}

		public static IVersionSelectionControlProvider TryCreateVisuStylesVersionSelectionControlProvider()
		{
			return TryCreateVersionSelectionControlProvider(VisuStylesVersionSelectionControlProviderTypeGuid);
		}
	}
}
