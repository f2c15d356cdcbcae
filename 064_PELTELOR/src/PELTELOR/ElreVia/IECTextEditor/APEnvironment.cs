using System;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Controls;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;

using PELTELOR.ElreVia.WatchList;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Provides lazy access to important dependencies.
    /// </summary>
    static class APEnvironment
    {
        #region Methods

        /// <summary>
        /// Lazily created dependency bag.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Returns the instance of IOnlineManager5.
        /// The instance is disposed along with the engine.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <exception cref="MissingDependencyException">Dependency injection is disabled, 
        /// the instance could not be found in the ExtensionRegistry,
        /// or the retrieved instance is not an IOnlineManager5.</exception>
        public static IOnlineManager5 OnlineMgr
        {
            // Properties of this kind throw MissingDependencyException when the dependency is not
            // available. Methods named Create or TryCreate return null instead, so their callers
            // must check the result.
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Tries to create an IStructuredTypesInputAssistantCategory.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
        {
            // Each call goes through the provider, and the returned instance is not cached by this
            // class.
            return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Tries to create an IPOUsInputAssistantCategory.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Tries to create an IVariablesInputAssistantCategory.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Tries to create an IInstanceCallsInputAssistantCategory.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory()
        {
            return s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Tries to create an IDeclarationKeywordsInputAssistantCategory.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IDeclarationKeywordsInputAssistantCategory CreateDeclarationKeywordsInputAssistantCategory()
        {
            return s_bag.Value.DeclarationKeywordsInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Tries to create an ISTImplementationKeywordsInputAssistantCategory.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static ISTImplementationKeywordsInputAssistantCategory CreateSTImplementationKeywordsInputAssistantCategory()
        {
            return s_bag.Value.STImplementationKeywordsInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Tries to create an IConversionOperatorsInputAssistantCategory.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IConversionOperatorsInputAssistantCategory CreateConversionOperatorsInputAssistantCategory()
        {
            return s_bag.Value.ConversionOperatorsInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Tries to create an IIntelliSenseBuilder.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IIntelliSenseBuilder CreateIntelliSenseBuilder()
        {
            return s_bag.Value.IntelliSenseBuilderProvider.Create();
        }

        /// <summary>
        /// Tries to create an IInputAssistantItemPredictorFactory optional.
        /// </summary>
        /// <returns>The instance, or null if there is no instance of the provider or if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IInputAssistantItemPredictorFactory TryCreateDeclarationPartItemPredictorFactory()
        {
            // This provider is injected as optional. The result can be null, and callers must
            // handle that case.
            return s_bag.Value.DeclarationPartItemPredictorFactoryProvider.Create();
        }

        /// <summary>
        /// Tries to create an IStandardTypesInputAssistantCategory.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
        {
            return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Tries to create an IInputAssistantArgumentsFormatter.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IInputAssistantArgumentsFormatter CreateSTProgramArgumentsFormatter()
        {
            return s_bag.Value.STProgramArgumentsFormatterProvider.Create();
        }

        /// <summary>
        /// Tries to create an IInputAssistantArgumentsFormatter2.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IInputAssistantArgumentsFormatter2 CreateSTFunctionBlockArgumentsFormatter()
        {
            return s_bag.Value.STFunctionBlockArgumentsFormatterProvider.Create();
        }

        /// <summary>
        /// Tries to create an IInputAssistantArgumentsFormatter.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IInputAssistantArgumentsFormatter CreateSTFunctionArgumentsFormatter()
        {
            return s_bag.Value.STFunctionArgumentsFormatterProvider.Create();
        }

        /// <summary>
        /// Tries to create an IInputAssistantArgumentsFormatter.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IInputAssistantArgumentsFormatter CreateSTMethodArgumentsFormatter()
        {
            return s_bag.Value.STMethodArgumentsFormatterProvider.Create();
        }

        /// <summary>
        /// Tries to create an IInputAssistantArgumentsFormatter.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IInputAssistantArgumentsFormatter CreateSTActionArgumentsFormatter()
        {
            return s_bag.Value.STActionArgumentsFormatterProvider.Create();
        }

        /// <summary>
        /// Returns the instance of IObjectManager.
        /// The instance is disposed along with the engine.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <exception cref="MissingDependencyException">Dependency injection is disabled, 
        /// the instance could not be found in the ExtensionRegistry,
        /// or the retrieved instance is not an IObjectManager.</exception>
        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Tries to create an IWatchListView.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IWatchListView CreateWatchListView()
        {
            return s_bag.Value.WatchListViewProvider.Create();
        }

        /// <summary>
        /// Tries to create an IChangeForceValueService optional.
        /// </summary>
        /// <returns>The instance, or null if there is no instance of the provider or if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IChangeForceValueService TryCreateChangeForceValueService()
        {
            // This provider is optional too, so callers must handle a null result here as well.
            return s_bag.Value.ChangeForceValueServiceProvider.Create();
        }

        /// <summary>
        /// Returns the instance of IMessageStorage2.
        /// The instance is disposed along with the engine.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <exception cref="MissingDependencyException">Dependency injection is disabled, 
        /// the instance could not be found in the ExtensionRegistry,
        /// or the retrieved instance is not an IMessageStorage2.</exception>
        public static IMessageStorage2 MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <summary>
        /// Returns the instance of IBPManager7.
        /// The instance is disposed along with the engine.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <exception cref="MissingDependencyException">Dependency injection is disabled, 
        /// the instance could not be found in the ExtensionRegistry,
        /// or the retrieved instance is not an IBPManager7.</exception>
        public static IBPManager7 BPMgr
        {
            get { return s_bag.Value.BPMgrProvider.Value; }
        }

        /// <summary>
        /// Tries to create an IAutoDeclareService3.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IAutoDeclareService3 CreateAutoDeclareService()
        {
            return s_bag.Value.AutoDeclareServiceProvider.Create();
        }

        /// <summary>
        /// Returns the instance of IBookmarkManager2.
        /// The instance is disposed along with the engine.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <exception cref="MissingDependencyException">Dependency injection is disabled, 
        /// the instance could not be found in the ExtensionRegistry,
        /// or the retrieved instance is not an IBookmarkManager2.</exception>
        public static IBookmarkManager2 BookmarkMgr
        {
            get { return s_bag.Value.BookmarkMgrProvider.Value; }
        }

        /// <summary>
        /// Returns the instance of IOptionStorage.
        /// The instance is disposed along with the engine.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <exception cref="MissingDependencyException">Dependency injection is disabled, 
        /// the instance could not be found in the ExtensionRegistry,
        /// or the retrieved instance is not an IOptionStorage.</exception>
        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        /// <summary>
        /// Returns the instance of IEngine.
        /// The instance is disposed along with the engine.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <exception cref="MissingDependencyException">Dependency injection is disabled, 
        /// the instance could not be found in the ExtensionRegistry,
        /// or the retrieved instance is not an IEngine.</exception>
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Tries to create an IGenericInterfaceExtensionProvider.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }

        /// <summary>
        /// Tries to create an IDiffEngine.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IDiffEngine CreateDiffEngine()
        {
            // TextDiff calls this once for each Calculate. A null result only shows up as a debug
            // assertion there.
            return s_bag.Value.DiffEngineProvider.Create();
        }

        /// <summary>
        /// Returns the instance of ILanguageModelManager27.
        /// The instance is disposed along with the engine.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <exception cref="MissingDependencyException">Dependency injection is disabled, 
        /// the instance could not be found in the ExtensionRegistry,
        /// or the retrieved instance is not an ILanguageModelManager27.</exception>
        public static ILanguageModelManager27 LanguageModelMgr
        {
            // TextDiff reaches this property whenever it tokenizes text. When the language model
            // is missing, the MissingDependencyException surfaces from Calculate.
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// Tries to create an ILineScanner.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static ILineScanner CreateLineScanner()
        {
            // The result is null when no line scanner is registered. In release builds, TextDiff
            // would then fail on its first ScanLine call.
            return s_bag.Value.LineScannerProvider.Create();
        }

        /// <summary>
        /// Tries to create an IToolTipService.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found in the ExtensionRegistry.
        /// </returns>
        public static IToolTipService CreateToolTipService()
        {
            return s_bag.Value.ToolTipServiceProvider.Create();
        }

        /// <summary>
        /// Returns the instance of ILocalizationManager optional.
        /// The instance is disposed along with the engine.
        /// </summary>
        /// <returns>The instance, or null if the instance could not be found 
        /// in the ExtensionRegistry or if the retrieved instance is not an ILocalizationManager.</returns>
        public static ILocalizationManager LocalizationManagerOrNull
        {
            // Unlike the other properties here, this one is optional and returns null instead of
            // throwing.
            get { return s_bag.Value.LocalizationManagerProvider.Value; }
        }
        #endregion
    }
}
