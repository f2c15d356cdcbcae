/*
 * Gives the library manager editor one static access point to the platform services, managers,
 * factories and extension lists it uses. Every member reads s_bag.Value, so the first access to
 * any member builds the single DependencyBag, and all later calls share it. Properties return a
 * provider's Value. The Create and TryCreate methods call a provider's Create on every invocation,
 * and the bag decides what each provider hands back. No member keeps its own copy of a result, so
 * callers always see what the bag currently supplies.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// The class is static and internal, so its members are reachable only from this assembly and
    /// need no instance or setup call before use.
    /// </summary>
    internal static class APEnvironment
    {
        public static IWinFormWrapper FrameForm
        {
            // This goes through two hops, the bag's FrameFormProxy and then its FrameForm, so the
            // whole chain is evaluated again on every read.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Unlike the properties, each call asks the provider to create, so two calls are not
        /// guaranteed to share one undo manager.
        /// </summary>
        public static IUndoManager CreateUndoMgr()
        {
            return s_bag.Value.UndoMgrProvider.Create();
        }

        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
        }
        
        public static IProjectInfoObject CreateProjectInfoObject()
        {
            return s_bag.Value.ProjectInfoObjectProvider.Create();
        }

        public static IVersion CreateVersionImpl()
        {
            return s_bag.Value.VersionImplProvider.Create();
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }

        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }

        public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory()
        {
            return s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
        }

        public static ISTImplementationKeywordsInputAssistantCategory CreateSTImplementationKeywordsInputAssistantCategory()
        {
            return s_bag.Value.STImplementationKeywordsInputAssistantCategoryProvider.Create();
        }

        public static IConversionOperatorsInputAssistantCategory CreateConversionOperatorsInputAssistantCategory()
        {
            return s_bag.Value.ConversionOperatorsInputAssistantCategoryProvider.Create();
        }

        public static IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        public static ILibraryPlaceholderResolution2 PlaceholderResolution
        {
            get { return s_bag.Value.PlaceholderResolutionProvider.Value; }
        }

        public static IManagedLibraryManager11 ManagedLibraryMgr
        {
            get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
        }

        public static ILibraryLoader15 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IVisualInterfaceService CreateVisualInterfaceService()
        {
            return s_bag.Value.VisualInterfaceServiceProvider.Create();
        }

        public static INavigatorControl CreateNavigatorControl()
        {
            return s_bag.Value.NavigatorControlProvider.Create();
        }

        public static IVisualizationProfileManager4 VisualProfileMgr
        {
            get { return s_bag.Value.VisualProfileMgrProvider.Value; }
        }

        public static ISingleLineIECTextEditor CreateSingleLineIECTextEditor()
        {
            return s_bag.Value.SingleLineIECTextEditorProvider.Create();
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Despite the TryCreate name, this forwards straight to the provider's Create with no
        /// check or fallback of its own, so any null handling belongs to the provider or the
        /// caller.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }

        public static ILanguageModelManager22 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IReloadedSourceLibraries ReloadedSourceLibraries
        {
            get { return s_bag.Value.ReloadedSourceLibrariesProvider.Value; }
        }

        public static IDeviceCatalogueFilter TryCreatePLCFilter()
        {
            return s_bag.Value.PLCFilterProvider.Create();
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        /// <summary>
        /// The provider's enumerable is returned as is. With no entries, a caller's foreach does
        /// nothing, so the library dialog's provider filter then lets every library through.
        /// </summary>
        public static IEnumerable<ILibraryFilterProvider> LibraryFilterProviders
        {
            get { return s_bag.Value.LibraryFilterProvidersProvider.Value; }
        }

        /// <summary>
        /// Maps a type Guid to a Type by delegating to the bag's AnyTypeInfo, which decides what is
        /// returned for an unknown Guid.
        /// </summary>
        public static Type GetType(Guid typeGuid)
        {
            return s_bag.Value.AnyTypeInfo.GetType(typeGuid);
        }

        /// <summary>
        /// Create is called on every invocation, so a caller that needs the same set of extensions
        /// twice should keep the returned sequence instead of calling again.
        /// </summary>
        public static IEnumerable<ILibManEditorExtension> CreateLibManEditorExtensions()
        {
            return s_bag.Value.LibManEditorExtensionsProvider.Create();
        }

        public static IEnumerable<ILibManEditorViewFactory> CreateLibManEditorViewFactories()
        {
            return s_bag.Value.LibManEditorViewFactoriesProvider.Create();
        }

        public static IEnumerable<ILibraryDownloadUrlProvider> LibraryDownloadUrlProviders
        {
            get { return s_bag.Value.LibraryDownloadUrlProvidersProvider.Value; }
        }

        public static IEnumerable<ICustomizedLibManEditorViewFactorySelector> CustomizedLibManEditorViewFactorySelectors
        {
            get { return s_bag.Value.CustomizedLibManEditorViewFactorySelectorsProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        #region Bag
        /// <summary>
        /// A Lazy built with only a factory uses ExecutionAndPublication mode, so the DependencyBag
        /// constructor runs at most once even when threads race on first access. If that
        /// constructor throws, the same exception is rethrown on every later access to any member.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        #endregion
    }
}
