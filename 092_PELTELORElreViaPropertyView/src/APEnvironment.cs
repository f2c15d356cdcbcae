/*
 * Static access point to the services the property view uses. Each property or Create method
 * forwards to a provider held by one DependencyBag, created on the first access to Bag and kept
 * from then on. The properties return the provider's Value. The Create methods ask their provider
 * for a new instance on each call; the generic interface extension one returns null instead when
 * no provider was injected.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Direct access to the services the property view uses, injected into one
	/// <see cref="DependencyBag"/> on first use.
	/// </summary>
	internal static class APEnvironment
	{
		public static IEngine Engine
		{
			get { return Bag.EngineProvider.Value; }
		}

		public static IOnlineManager OnlineMgr
		{
			get { return Bag.OnlineMgrProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return Bag.ObjectMgrProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return Bag.OptionStorageProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return Bag.CompilerVersionMgrProvider.Value; }
		}

		public static IMessageServiceWithKeys MessageService
		{
			get { return Bag.MessageServiceProvider.Value; }
		}

		public static IVisuAccessRightHotkeyInfo CreateVisuAccessRightHotkeyInfo()
		{
			return Bag.VisuAccessRightHotkeyInfoProvider.Create();
		}

		public static IVisuAccessRightInfo CreateVisuAccessRightInfo()
		{
			return Bag.VisuAccessRightInfoProvider.Create();
		}

		public static IReferencedLibrariesSearcher CreateReferencedLibrariesHelper()
		{
			return Bag.ReferencedLibrariesHelperProvider.Create();
		}

		public static IVisuUserMgmtUtilities CreateUtilitiesVisuUserMgmt()
		{
			return Bag.UtilitiesVisuUserMgmtProvider.Create();
		}

		/// <summary>The generic interface extension implementation; null when none is installed.</summary>
		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			// The provider is checked for null first, so the view works without that extension.
			return Bag.GenericInterfaceExtensionProviderImplProvider != null ? Bag.GenericInterfaceExtensionProviderImplProvider.Create() : null;
		}

		private static DependencyBag s_bag;

		private static DependencyBag Bag
		{
			get
			{
				// Created lazily, so building the bag and injecting its providers happen only on
				// the first use of any service.
				if (s_bag == null)
					s_bag = new DependencyBag();
				return s_bag;
			}
		}
	}
}
