/*
 * Gives the alarm configuration code one static place to reach the services of its environment.
 * The first use of any bag-backed member builds a single DependencyBag through Lazy, and later
 * uses read the same bag. The bag's constructor asks the component model to fill its provider
 * properties from their injection attributes. Service properties read a shared provider's Value,
 * while the Create methods call Create on a non-shared provider. The alarm class and storage
 * objects are constructed directly, and the two column sets are static instances built with the
 * class, so neither needs the bag.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Static access point for the environment services of the alarm configuration plug-in. Every
    /// member reads its provider from one lazily built DependencyBag.
    /// </summary>
    static class APEnvironment
    {
        public static IEngine10 Engine
        {
            // Like every getter that reads s_bag.Value, this one builds the bag on the first call
            // made anywhere, so injection happens at first use rather than when the class is
            // loaded.
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager17 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IObjectManagerUtilities3 ObjectMgrUtilities
        {
            get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
        }

        /// <summary>
        /// The engine's message service.
        /// </summary>
        public static IMessageService MessageService
        {
            // Reads through the Engine property rather than a provider of its own, so it depends
            // on the engine provider.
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

        public static IRefactoringService RefactoringService
        {
            // Its provider is marked Optional in DependencyBag, like the library loader's.
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        /// <summary>The library loader of the library manager; null while no library manager is there.</summary>
        public static LibManObject.ILibraryLoader6 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IOnlineManager13 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// The listener of this plug-in that keeps alarm configurations consistent with the project.
        /// </summary>
        public static EventListener EventListener
        {
            // Not taken from the bag: the component manager is asked for the system instance of
            // EventListener on every access.
            get { return ComponentManager.Singleton.GetSystemInstance<EventListener>(); }
        }

        /// <summary>
        /// The columns of the alarm table of an alarm group.
        /// </summary>
        public static TableColumns<AlarmProperty> AlarmTableColumns
        {
            // Returns the same instance on every call; it is created once, during static
            // initialization of the class.
            get { return s_alarmTableColumns; }
        }

        /// <summary>
        /// The columns of the display options table of an alarm class.
        /// </summary>
        public static TableColumns<DisplayOptionsProperty> DisplayOptionsTableColumns
        {
            get { return s_displayOptionsTableColumns; }
        }

        public static ITaskConfigUtilities3 CreateTaskConfigUtilities()
        {
            // Calls Create on a provider declared as ISingleInstanceProvider, as the other
            // bag-backed factory methods here do, not Value on a shared provider.
            return s_bag.Value.TaskConfigUtilitiesProvider.Create();
        }

        public static ITextListObject CreateTextListObject()
        {
            return s_bag.Value.TextListObjectProvider.Create();
        }

        public static IAlarmClassObject CreateAlarmClassObject()
        {
            // Constructed directly, without the bag, so no injected provider is needed.
            return new AlarmClassObject();
        }

        public static DatabaseFileAlarmStorageObject CreateDatabaseFileAlarmStorageObject()
        {
            return new DatabaseFileAlarmStorageObject();
        }

        public static IVisualObjectSearchAlgorithms3 CreateCachingVisualizationAlgorithmHelper()
        {
            return s_bag.Value.CachingVisualizationAlgorithmHelperProvider.Create();
        }

        public static IAlarmTableComplexElementDelegate CreateAlarmTableComplexElementDelegate()
        {
            return s_bag.Value.AlarmTableComplexElementDelegateProvider.Create();
        }

        private static readonly TableColumns<AlarmProperty> s_alarmTableColumns = new TableColumns<AlarmProperty>();
        private static readonly TableColumns<DisplayOptionsProperty> s_displayOptionsTableColumns = new TableColumns<DisplayOptionsProperty>();

        /// <summary>
        /// Lazy with a factory and no mode argument uses thread-safe execution and publication, so
        /// concurrent first accesses build one bag only; if the constructor throws, Lazy caches the
        /// exception and rethrows it on every later access.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds the injected providers; each attribute chooses the single registered instance of the
    /// interface or a specific implementation by the type GUID it names, and Shared marks the ones
    /// read through Value.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing this.GetType() lets the component model read the attributes of the runtime
            // type and fill the private setters below.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Empty because the bag needs no work once injection is done; the interface still requires
        /// the method.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager17> ObjectMgrProvider { get; private set; }

        [InjectSpecificInstance("{41892ae0-6612-4007-9931-dd544013765f}", Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager13> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Optional like the refactoring provider; the LibraryLoader property above documents the
        /// case where no library manager is present.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<LibManObject.ILibraryLoader6> LibraryLoaderProvider { get; private set; }

        [InjectSpecificInstance("{2e14c805-0529-4776-a96f-ec7446113cb4}")]
        public ISingleInstanceProvider<ITaskConfigUtilities3> TaskConfigUtilitiesProvider { get; private set; }

        [InjectSpecificInstance("{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}")]
        public ISingleInstanceProvider<ITextListObject> TextListObjectProvider { get; private set; }

        [InjectSpecificInstance("{bdf35711-9d78-4929-a9b3-fbea729d6915}")]
        public ISingleInstanceProvider<IVisualObjectSearchAlgorithms3> CachingVisualizationAlgorithmHelperProvider { get; private set; }

        [InjectSpecificInstance("{7BCD4C55-FDB9-4143-8DC7-7E77FF1F8352}")]
        public ISingleInstanceProvider<IAlarmTableComplexElementDelegate> AlarmTableComplexElementDelegateProvider { get; private set; }
    }
}
