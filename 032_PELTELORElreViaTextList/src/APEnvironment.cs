/*
 * Gives the text list plug-in static access to its environment services. Every member reads a
 * provider from one DependencyBag, and the component model fills that bag's attributed properties
 * when it is built. Shared services come from Value, the same object on each read. The Create
 * methods return a new object of a specific implementation on each call. The bag is built lazily
 * on the first access to any member, so nothing is injected before it is needed.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Static access point for the environment services of the text list plug-in. Every member reads
    /// its provider from one lazily built DependencyBag.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Like the other properties, this reads the provider through the lazy bag, so the first
        /// read of any member builds the bag.
        /// </summary>
        public static IEngine10 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager17 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// The engine's message service.
        /// </summary>
        public static IMessageService MessageService
        {
            // Comes from the engine, not from a provider of its own, so it needs only the engine
            // provider.
            get { return Engine.MessageService; }
        }

        public static IMessageStorage3 MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            // This provider and the refactoring service provider are marked Optional in
            // DependencyBag, unlike the other shared ones. Callers should not count on them being
            // present.
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static ITextListObjectChangeNotifier TextListObjectChangeNotifier
        {
            get { return s_bag.Value.TextListObjectChangeNotifierProvider.Value; }
        }

        /// <summary>
        /// A new declaration object on each call.
        /// </summary>
        public static ITextVarDeclObject CreateVarDeclObject()
        {
            // Uses Create rather than Value, so callers get a fresh instance each time and must
            // not expect to share it.
            return s_bag.Value.VarDeclObjectProvider.Create();
        }

        public static IDUTObject2 CreateDUTObject()
        {
            return s_bag.Value.DUTObjectProvider.Create();
        }

        public static IFlatVisualElementList CreateFlatVisualElementWrapper()
        {
            return s_bag.Value.FlatVisualElementWrapperProvider.Create();
        }

        public static IObjectManagerUtilities3 CreateObjectMgrUtilities()
        {
            return s_bag.Value.ObjectMgrUtilitiesProvider.Create();
        }

        /// <summary>
        /// Lazy&lt;T&gt; with only a factory runs the factory once, even when several threads use
        /// it, and hands every later read that same bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds the injected providers. It has no logic of its own; its properties exist only to be
    /// filled by the component model.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor. All provider properties are set through their
            // private setters before the Lazy hands the bag out.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Nothing has to happen after injection; the providers are read directly as set.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared = true providers give the same single instance to every reader through Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager17> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITextListObjectChangeNotifier> TextListObjectChangeNotifierProvider { get; private set; }

        /// <summary>
        /// Each specific-instance provider names one implementation by its type Guid and makes a
        /// new object of it on each Create.
        /// </summary>
        [InjectSpecificInstance("{A9ED5B7E-75C5-4651-AF16-D2C27E98CB94}")]
        public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

        [InjectSpecificInstance("{2db5746d-d284-4425-9f7f-2663a34b0ebc}")]
        public ISingleInstanceProvider<IDUTObject2> DUTObjectProvider { get; private set; }

        [InjectSpecificInstance("{e9944537-8140-42d4-aea4-ce359ee646d6}")]
        public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }

        [InjectSpecificInstance("{41892ae0-6612-4007-9931-dd544013765f}")]
        public ISingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }
    }
}
