/*
 * Gives the file commands static access to platform services, all held by one DependencyBag
 * created on first use of any member. The bag's constructor has the component model fill every
 * attributed property, so that first access pays for all injection. Properties read the shared
 * providers' Value, some cast to a newer interface. Direct casts throw when the service lacks that
 * interface, while as-casts give null. The Create methods instead go to their providers anew on
 * every call.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Access to the platform's services that the file commands use, resolved when first used.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy's default mode builds the bag once, even when several threads reach it first at the
		/// same time.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// The type guid of the "clean all" build command (004's, as 009 names it).
		/// </summary>
		internal static readonly Guid CleanAllCommandTypeGuid = new Guid("{63fe7196-36e9-4482-9e29-c154c90154a6}");

		/// <summary>
		/// Direct cast: an engine that does not implement IEngine10 throws InvalidCastException
		/// here, on every access.
		/// </summary>
		public static IEngine10 Engine { get { return (IEngine10)s_bag.Value.EngineProvider.Value; } }
		/// <summary>
		/// as-cast, so null when the engine's message service does not implement
		/// IMessageServiceWithKeys.
		/// </summary>
		public static IMessageServiceWithKeys MessageService { get { return Engine.MessageService as IMessageServiceWithKeys; } }
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		/// <summary>
		/// Read through the proxy on each access; nothing is cached in this class.
		/// </summary>
		public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
		/// <summary>
		/// Both profile getters read the injected active profile information on each access.
		/// </summary>
		public static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }
		public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }
		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		/// <summary>
		/// Direct cast, throwing when the online manager does not implement IOnlineManager2.
		/// </summary>
		public static IOnlineManager2 OnlineMgr { get { return (IOnlineManager2)s_bag.Value.OnlineMgrProvider.Value; } }
		public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
		/// <summary>
		/// as-cast, so null when the library manager does not implement IManagedLibraryManager8.
		/// </summary>
		public static IManagedLibraryManager8 ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value as IManagedLibraryManager8; } }
		/// <summary>
		/// The four getters ending in OrNull read the providers marked Optional in the bag.
		/// </summary>
		public static ISecurityManager2 SecurityMgrOrNull { get { return s_bag.Value.SecurityMgrProvider.Value; } }
		public static IFeatureSettingsManager FeatureSettingsMgrOrNull { get { return s_bag.Value.FeatureSettingsMgrProvider.Value; } }
		public static IVersionCompatibilityManager2 VersionCompatibilityMgrOrNull { get { return s_bag.Value.VersionCompatibilityMgrProvider.Value; } }
		public static IVisualizationProfileManager VisuProfileMgrOrNull { get { return s_bag.Value.VisuProfileMgrProvider.Value; } }

		/// <summary>
		/// Builds a command for CleanAllCommandTypeGuid through the any-instance provider's
		/// TryCreate on each call.
		/// </summary>
		public static IStandardCommand CreateCleanAllCommand() { return s_bag.Value.AnyCommandProvider.TryCreate(CleanAllCommandTypeGuid); }
		/// <summary>
		/// Unlike the properties, these Create methods call their provider each time instead of
		/// reading a shared Value.
		/// </summary>
		public static IEnumerable<IAdditionalFileOpenDialogFilter> CreateAdditionalFileOpenDialogFilters() { return s_bag.Value.AdditionalFileOpenDialogFiltersProvider.Create(); }
		public static IAdditionalFileOpenDialogFilter CreateAdditionalFileOpenDialogFilter(Guid typeGuid) { return s_bag.Value.AnyAdditionalFileOpenDialogFilterProvider.Create(typeGuid); }
		public static IProfileExtensionService2 CreateProfileExtensionService() { return s_bag.Value.ProfileExtensionServiceProvider.Create(); }
		public static IProfileExtensionDialog2 CreateProfileExtensionDialog() { return s_bag.Value.ProfileExtensionDialogProvider.Create(); }
		public static ICustomInformationalProfileService CreateCustomInformationalProfileService() { return s_bag.Value.CustomInformationalProfileServiceProvider.Create(); }
	}

	/// <summary>
	/// Holds the providers the component model fills; APEnvironment only ever creates one, through
	/// its Lazy.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Fills this instance's attributed properties, passing its runtime type so the
			// attributes are looked up on the actual class.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Empty: the bag has nothing to do once injection is complete.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Shared providers hand out one service instance through Value, which the APEnvironment
		/// getters read.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

		/// <summary>
		/// Optional = true on these four; APEnvironment exposes them under names ending in OrNull.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IVisualizationProfileManager> VisuProfileMgrProvider { get; private set; }

		/// <summary>
		/// Any-instance providers create an implementation chosen by the type guid passed in.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IStandardCommand> AnyCommandProvider { get; private set; }

		/// <summary>
		/// Yields all registered filter implementations in one call, as
		/// CreateAdditionalFileOpenDialogFilters returns them.
		/// </summary>
		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IAdditionalFileOpenDialogFilter> AdditionalFileOpenDialogFiltersProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IAdditionalFileOpenDialogFilter> AnyAdditionalFileOpenDialogFilterProvider { get; private set; }

		/// <summary>
		/// Non-shared and optional, used in APEnvironment only through Create.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IProfileExtensionService2> ProfileExtensionServiceProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IProfileExtensionDialog2> ProfileExtensionDialogProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<ICustomInformationalProfileService> CustomInformationalProfileServiceProvider { get; private set; }

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		/// <summary>
		/// Read for both ProfileName and Profile.
		/// </summary>
		[InjectActiveProfile]
		public IProfileInformation ProfileInformation { get; private set; }
	}
}
