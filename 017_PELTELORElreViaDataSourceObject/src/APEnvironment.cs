/*
 * Gives the rest of the assembly static access to platform services and factories. Every member
 * reads a single DependencyBag that is built lazily on first use. Building the bag asks the
 * component model to fill its attributed provider properties. Properties return the provider's
 * Value, while the Create and TryCreate methods call the provider's Create or TryCreate on every
 * call, so nothing is cached in this class itself.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigUtilities;

namespace PELTELOR.ElreVia.DataSourceObject
{
	internal static class APEnvironment
	{
		public static Core.IMessageServiceWithKeys MessageService
		{
			get
			{
				return s_bag.Value.MessageServiceProvider.Value;
			}
		} // MessageService

		public static Core.Online.IOnlineManager OnlineMgr
		{
			get
			{
				return s_bag.Value.OnlineMgrProvider.Value;
			}
		} // OnlineMgr

		/// <summary>
		/// Unlike most services here, its provider is injected with Optional = true in
		/// DependencyBag; the HMI controller below is declared the same way.
		/// </summary>
		public static Core.Options.IFeatureSettingsManager FeatureSettingsMgrOrNull
		{
			get
			{
				return s_bag.Value.FeatureSettingsMgrProvider.Value;
			}
		} // FeatureSettingsMgrOrNull

		public static Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
		{
			get
			{
				return s_bag.Value.TargetSettingsMgrProvider.Value;
			}
		} // TargetSettingsMgr

		public static Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider
		{
			get
			{
				return s_bag.Value.TargetSettingsProviderProvider.Value;
			}
		} // TargetSettingsProvider

		public static Core.Objects.IObjectManager ObjectMgr
		{
			get
			{
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		} // ObjectMgr

		/// <summary>
		/// Unlike the properties above, this calls Create on the provider on each call instead of
		/// reading a shared Value; the bag declares this provider with InjectSpecificInstance and
		/// without Shared.
		/// </summary>
		public static TaskConfigUtilities.ITaskConfigUtilities CreateTaskConfigUtilities()
		{
			return s_bag.Value.TaskConfigUtilitiesProvider.Create();
		} // CreateTaskConfigUtilities


		public static LibManObject.ILibraryLoader6 LibraryLoader
		{
			get
			{
				return s_bag.Value.LibraryLoaderProvider.Value;
			}
		} // LibraryLoader

		public static Core.Messages.IMessageStorage MessageStorage
		{
			get
			{
				return s_bag.Value.MessageStorageProvider.Value;
			}
		} // MessageStorage

		public static VisualObject.IHMIController2 HMIControllerOrNull
		{
			get
			{
				return s_bag.Value.HMIControllerProvider.Value;
			}
		} // HMIControllerOrNull

		public static VisualObject.IFlatVisualElementList CreateFlatVisualElementWrapper()
		{
			return s_bag.Value.FlatVisualElementWrapperProvider.Create();
		} // CreateFlatVisualElementWrapper

		public static VisualObject.IVisualObjectSearchAlgorithms2 CreateCachingVisualizationAlgorithmHelper()
		{
			return s_bag.Value.CachingVisualizationAlgorithmHelperProvider.Create();
		} // CreateCachingVisualizationAlgorithmHelper

		public static TaskConfig.ITaskConfigObject CreateTaskConfigObject()
		{
			return s_bag.Value.TaskConfigObjectProvider.Create();
		} // CreateTaskConfigObject


		public static PELTELOR.ElreVia.Core.IEngine5 Engine
		{
			get
			{
				return s_bag.Value.EngineProvider.Value;
			}
		} // Engine

		/// <summary>
		/// Its provider is declared Optional in DependencyBag, in line with the Try prefix;
		/// whatever Create returns is handed back as is.
		/// </summary>
		public static PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		} // GenericInterfaceExtensionProviderImpl


		public static PELTELOR.ElreVia.TaskConfig.ITaskObject CreateTaskObject()
		{
			return s_bag.Value.TaskObjectProvider.Create();
		} // CreateTaskObject

		
		public static Core.LanguageModel.ILanguageModelManager9 LanguageModelMgr
		{
			get
			{
				return s_bag.Value.LanguageModelMgrProvider.Value;
			}
		} // LanguageModelMgr

		public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr
		{
			get
			{
				return s_bag.Value.CompilerVersionMgrProvider.Value;
			}
		} // CompilerVersionMgr

		public static PELTELOR.ElreVia.Core.Messages.IMessageCategory CompilerMessageCategory
		{
			get
			{
				return s_bag.Value.CompilerMessageCategoryProvider.Value;
			}
		} // CompilerMessageCategory


		/// <summary>
		/// Delegates to a multiple-instances provider declared Optional, so the sequence holds
		/// whatever IDataSourceProvider instances that provider creates.
		/// </summary>
		public static IEnumerable<IDataSourceProvider> CreateDataSourceProviders()
		{
			return s_bag.Value.DataSourceProvidersProvider.Create();
		} // CreateDataSourceProviders

		/// <summary>
		/// Resolves an IDataSourceProvider by its type GUID through the any-instance provider;
		/// unlike TryCreateDataSourceExtensionProvider below, it calls Create rather than
		/// TryCreate.
		/// </summary>
		public static IDataSourceProvider CreateDataSourceProvider(Guid typeGuid)
		{
			return s_bag.Value.AnyDataSourceProviderProvider.Create(typeGuid);
		} // CreateDataSourceProvider

		/// <summary>
		/// Uses the provider's TryCreate variant, the counterpart of the Create call in
		/// CreateDataSourceProvider, with the same typeGuid-based lookup.
		/// </summary>
		public static IDataSourceExtensionProvider TryCreateDataSourceExtensionProvider(Guid typeGuid)
		{
			return s_bag.Value.AnyDataSourceExtensionProviderProvider.TryCreate(typeGuid);
		} // TryCreateDataSourceExtensionProvider
		

		/// <summary>
		/// Backed by a shared multiple-instances provider declared Optional; the getter returns the
		/// provider's Value on every access.
		/// </summary>
		public static IEnumerable<PELTELOR.ElreVia.Core.Objects.IHiddenObjectAdorner> HiddenObjectAdorners
		{
			get
			{
				return s_bag.Value.HiddenObjectAdornersProvider.Value;
			}
		} // HiddenObjectAdorners


		public static PELTELOR.ElreVia.LanguageModelUtilities.IProgramBuilder CreateProgramBuilder()
		{
			return s_bag.Value.ProgramBuilderProvider.Create();
		} // CreateProgramBuilder

		/// <summary>
		/// Lazy in its default thread-safe mode builds the bag once, on first access to any member,
		/// even when calls arrive concurrently. If the DependencyBag constructor throws, the Lazy
		/// caches that exception, and every later member access rethrows it.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
		{
			return new DependencyBag();
		});

	} // class APEnvironment

	
	/// <summary>
	/// Holds one provider per service behind private setters, so the properties are filled by the
	/// component model's injection rather than by callers.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Passes its own runtime type so the component model can read the Inject attributes on
			// the properties below and assign each provider; because APEnvironment creates the bag
			// inside its Lazy, this happens once for the facade.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		} // .ctor

		public void InjectionComplete()
		{
		}


		/// <summary>
		/// Shared = true entries are typed ISharedSingleInstanceProvider and read through Value by
		/// APEnvironment. The InjectSpecificInstance entries without Shared are
		/// ISingleInstanceProvider and are used through Create.
		/// </summary>
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<Core.Online.IOnlineManager> OnlineMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)] public ISharedSingleInstanceProvider<Core.Options.IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }
		/// <summary>
		/// InjectSpecificInstance carries a fixed identifier string; the matching APEnvironment
		/// method calls Create on this provider instead of reading a Value.
		/// </summary>
		[InjectSpecificInstance("{2e14c805-0529-4776-a96f-ec7446113cb4}")] public ISingleInstanceProvider<TaskConfigUtilities.ITaskConfigUtilities> TaskConfigUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared=true)] public ISharedSingleInstanceProvider<LibManObject.ILibraryLoader6> LibraryLoaderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)] public ISharedSingleInstanceProvider<VisualObject.IHMIController2> HMIControllerProvider { get; private set; }
		[InjectSpecificInstance("{e9944537-8140-42d4-aea4-ce359ee646d6}")] public ISingleInstanceProvider<VisualObject.IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }
		[InjectSpecificInstance("{bdf35711-9d78-4929-a9b3-fbea729d6915}")] public ISingleInstanceProvider<VisualObject.IVisualObjectSearchAlgorithms2> CachingVisualizationAlgorithmHelperProvider { get; private set; }

		[InjectSpecificInstance("{ae1de277-a207-4a28-9efb-456c06bd52f3}")] public ISingleInstanceProvider<TaskConfig.ITaskConfigObject> TaskConfigObjectProvider { get; private set; }

		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine5> EngineProvider { get; private set; }
		[InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional=true)] public ISingleInstanceProvider<PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSpecificInstance("{98a2708a-9b18-4f31-82ed-a1465b24fa2d}")] public ISingleInstanceProvider<TaskConfig.ITaskObject> TaskObjectProvider { get; private set; }

		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<Core.LanguageModel.ILanguageModelManager9> LanguageModelMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
		/// <summary>
		/// The only specific-instance entry marked Shared, so it is typed as a shared provider and
		/// APEnvironment reads its Value like the other properties.
		/// </summary>
		[InjectSpecificInstance("{97f48d64-a2a3-4856-b640-75c046e37ea9}", Shared = true)] public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageCategory> CompilerMessageCategoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		[InjectMultipleInstances(Optional = true)] public IMultipleInstancesProvider<IDataSourceProvider> DataSourceProvidersProvider { get; private set; }
		/// <summary>
		/// Any-instance providers receive a type GUID at call time; they are used by
		/// CreateDataSourceProvider and TryCreateDataSourceExtensionProvider.
		/// </summary>
		[InjectAnyInstance] public IAnyInstanceProvider<IDataSourceProvider> AnyDataSourceProviderProvider { get; private set; }
		[InjectAnyInstance] public IAnyInstanceProvider<IDataSourceExtensionProvider> AnyDataSourceExtensionProviderProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)] public ISharedMultipleInstancesProvider<PELTELOR.ElreVia.Core.Objects.IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

		[InjectSpecificInstance("{3B084046-3555-4A84-9E2F-F0F8FFCE980E}")] public ISingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.IProgramBuilder> ProgramBuilderProvider { get; private set; }


	} // class DependencyBag

} // namespace PELTELOR.ElreVia.DataSourceObject
