/*
 * Gives the recipe manager code static, typed access to the platform services it needs. Every
 * property reads through one lazily built DependencyBag. The first read of any property constructs
 * the bag, whose constructor asks the component model to fill the bag's attributed provider
 * properties. Later reads reuse that same bag. Most properties return the Value of a shared
 * single-instance provider, read anew on each access, while FrameForm goes through a frame-form
 * proxy instead. No setup call is needed first, and the order in which properties are read does
 * not matter.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy built from a factory uses its default thread-safe mode, so even concurrent first
        /// reads construct only one DependencyBag and run the injection once. If the constructor
        /// throws, Lazy keeps that exception and every later property read rethrows it.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Reads FrameForm from the proxy on every access rather than caching it, so callers get
        /// whatever frame form the proxy holds at that moment.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            // UpdateRecipeGuidsCommand reports its collected GUID update failures through this
            // service.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Its provider is the only one in the bag injected with Optional = true.
        /// </summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Two IMessageCategory services are exposed, this one and CompilerMessageCategory. Each
        /// comes from its own provider, bound to a specific instance by identifier in
        /// DependencyBag.
        /// </summary>
        public static IMessageCategory RecipeMessageCategory
        {
            get { return s_bag.Value.RecipeMessageCategoryProvider.Value; }
        }

        public static ILibraryLoader6 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        public static ICrossReferenceService2 CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }
        /// <summary>
        /// Used elsewhere in this document for OEM customization values and for the primary
        /// project.
        /// </summary>
        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager22 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IMessageCategory CompilerMessageCategory
        {
            get { return s_bag.Value.CompilerMessageCategoryProvider.Value; }
        }

        public static IStructuredTreeBuilder StructuredTreeBuilder
        {
            get { return s_bag.Value.StructuredTreeBuilderProvider.Value; }
        }
    }

    /// <summary>
    /// Holds one provider per service. The setters are private, so these properties are written by
    /// the injection in the constructor and not by callers.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Hands this instance and its runtime type to the component model, which fills the
            // attributed properties below before any APEnvironment property reads them.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Member of IDependencyInjectable; nothing further is prepared once the properties have
        /// been filled.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// InjectSpecificInstance selects the implementation with the given identifier instead of
        /// the single one for the interface. The bag uses it for both message categories, the
        /// cross-reference service and the structured tree builder.
        /// </summary>
        [InjectSpecificInstance("{0fc9339b-5796-42dd-a6d5-dd19b1d88a20}", Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> RecipeMessageCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{46b78f02-d871-41df-a993-382aff8fc20c}", Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{97f48d64-a2a3-4856-b640-75c046e37ea9}", Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Uses its own attribute and a proxy type rather than a single-instance provider;
        /// APEnvironment.FrameForm reads through it.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{07C30034-88A9-44CA-B6B9-EC308A4C6D8E}", Shared = true)]
        public ISharedSingleInstanceProvider<IStructuredTreeBuilder> StructuredTreeBuilderProvider
        {
            get;
            private set;
        }
    }
}
