/*
 * Gives the GVL object code a single static entry point to the environment's services. Every
 * static member of APEnvironment reads s_bag.Value, so the first access to any of them builds one
 * DependencyBag. That bag's constructor hands itself to the component model for injection.
 * Properties return a provider's Value, while the Create and TryCreate methods call the provider's
 * Create on each call. Providers declared Optional back the members named OrNull or TryCreate, so
 * those are the ones whose availability callers must not take for granted.
 */
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// Static facade with no state of its own beyond the lazily built bag, so every getter below is
    /// a one-step delegation to a provider held by that bag.
    /// </summary>
    static class APEnvironment
    {
        public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm
        {
            // Reads through the proxy injected by InjectFrameForm, not through a single-instance
            // provider like the other members.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }
         
        public static IMessageServiceWithKeys MessageService
        {
            // Resolved on each access through the shared provider, so callers should read it at
            // the point of use rather than copy it into long-lived static fields.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }
        
        /// <summary>
        /// Backed by a provider declared Optional = true, which is why this is a TryCreate rather
        /// than a plain Create.
        /// </summary>
        public static IRecipeDefinitionChecker TryCreateRecipeDefinitionChecker()
        {
            // Calls Create on every invocation instead of reading a cached Value.
            return s_bag.Value.RecipeDefinitionCheckerProvider.Create();
        }
                
        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Each call goes through the provider's Create, so two calls are two separate requests to
        /// the component model.
        /// </summary>
        public static ITextVarDeclObject CreateVarDeclObject()
        {
            return s_bag.Value.VarDeclObjectProvider.Create();
        }
        
        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Its provider carries Optional = true, matching the OrNull suffix.
        /// </summary>
        public static IOnlineUIServices5 OnlineUIMgrOrNull
        {
            get { return s_bag.Value.OnlineUIMgrProvider.Value; }
        }
        
        
        /// <summary>
        /// Like the reader below, it goes through Create on every call, so a writer obtained here
        /// is not shared with other callers of this method.
        /// </summary>
        public static IArchiveWriter CreateNewBinaryArchiveWriter()
        {
            return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateNewBinaryArchiveReader()
        {
            return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
        }

        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        public static ICrossReferenceService2 CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }
                
        /// <summary>
        /// The provider is injected with Optional = true, so availability depends on what the
        /// component model has registered.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }
        
        public static IObjectComparer GenericEmbeddedObjectComparer
        { get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; } }

        public static IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger
        {
            get { return s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value; }
        }
        
        public static ILanguageModelManager25 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }
        
        /// <summary>
        /// Paired with an Optional = true provider, hence the OrNull suffix.
        /// </summary>
        public static ILocalizationManager LocalizationManagerOrNull
        { get { return s_bag.Value.LocalizationManagerProvider.Value; } }

        #region Internal  

        /// <summary>
        /// Lazy&lt;T&gt; built from a factory uses thread-safe execution-and-publication mode, so
        /// concurrent first accesses construct only one bag. If the constructor throws, that
        /// exception is cached and rethrown on every later access of any member.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion
    }

    /// <summary>
    /// Holds one provider per service. Every property has a private setter and an injection
    /// attribute, and nothing in this code assigns them except the injection run from the
    /// constructor.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes both the instance and its runtime type to the component model. The
            // attribute-tagged properties below are what this call is expected to fill.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; the bag has no follow-up work once injection has run.
        /// </summary>
        public void InjectionComplete()
        {

        }

        /// <summary>
        /// Optional specific instance selected by GUID; it backs TryCreateRecipeDefinitionChecker.
        /// </summary>
        [InjectSpecificInstance("{DBF6C8D6-C40C-4161-84B3-AAE0B8211B27}", Optional=true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IRecipeDefinitionChecker> RecipeDefinitionCheckerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// A specific instance without Optional, consumed through Create rather than Value.
        /// </summary>
        [InjectSpecificInstance("{A9ED5B7E-75C5-4651-AF16-D2C27E98CB94}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// The only shared single-instance provider here that is also marked Optional.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IOnlineUIServices5> OnlineUIMgrProvider { get; private set; }

        [InjectSpecificInstance("{0AC4FA61-B0F0-45ad-AC61-149FAA314427}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{786C81E3-E4AF-43b8-A8E3-C458229C1E85}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        /// <summary>
        /// Selected by GUID and also Shared, so it is exposed as a Value like the other shared
        /// providers.
        /// </summary>
        [InjectSpecificInstance("{46b78f02-d871-41df-a993-382aff8fc20c}", Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine3> EngineProvider { get; private set; }

        [InjectSpecificInstance("{BB638AD5-B61D-4E5E-AF2A-C68E0100BFEB}", Optional = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSpecificInstance("{9ee72152-98c3-437b-81ad-fe91fcc3dd99}", Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }

        [InjectSpecificInstance("{B980A497-2E85-482C-9B19-ADC34B1499FC}", Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager25> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// Frame form access goes through a proxy type rather than an
        /// ISharedSingleInstanceProvider.
        /// </summary>
        [InjectFrameForm]
        public PELTELOR.ElreVia.Core.ComponentModel.IWinFormWrapperProxy FrameFormProxy { get; private set; }
      
        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectLocalization.ILocalizationManager> LocalizationManagerProvider { get; private set; }
    }
}
