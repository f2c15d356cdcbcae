/*
 * Gives the plugin's code one static place to reach host services. Each APEnvironment member goes
 * through a single lazily built DependencyBag, whose constructor asks the component model to fill
 * its attributed provider properties. Members backed by shared providers return the provider's
 * Value. The Create and TryCreate members call their provider anew on every request, and this
 * class keeps nothing from those calls. The bag is built on the first access to any member, so
 * injection happens at that moment. Because Lazy caches an exception thrown by its factory, a
 * failed injection makes that call and every later call fail the same way.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.STObject;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// A class containing instances of ElreVia API components.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// A Lazy&lt;T&gt; built with only a factory is thread-safe. Concurrent first callers
        /// therefore get one DependencyBag, and every member below shares that instance.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #region Frontend Section

        /// <summary>
        /// Reads FrameForm through the injected proxy on each access instead of holding the form
        /// itself.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get
            {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        /// <summary>
        /// Like the other Value-based members, this returns whatever the shared provider holds and
        /// adds no caching or null check of its own.
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Used by the condition code in this plugin to get compile contexts, builders and
        /// typifiers for an application.
        /// </summary>
        public static ILanguageModelManager28 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        /// <summary>
        /// Asks the any-instance provider for a modeless editor view factory matching typeGuid, and
        /// passes the provider's result through without checking it.
        /// </summary>
        public static IModelessEditorViewFactory TryCreateModelessEditorViewFactory(Guid typeGuid)
        {
            return s_bag.Value.AnyModelessEditorViewFactoryProvider.TryCreate(typeGuid);
        }

        /// <summary>
        /// The backing provider is marked Optional and allows multiple instances, so the sequence
        /// may hold any number of adorners, including none.
        /// </summary>
        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }

        #endregion

        #region Backend Section

        /// <summary>
        /// The view factories and the perspective initializer use Engine to reach the resource
        /// manager and the frame.
        /// </summary>
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IOnlineManager13 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        /// <summary>
        /// Used to look up meta object stubs by project handle and object GUID when checking
        /// breakpoint conditions.
        /// </summary>
        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IOnlineUIServices OnlineUIMgr
        {
            get { return s_bag.Value.OnlineUIMgrProvider.Value; }
        }

        /// <summary>
        /// Calls the provider's Create on every request and stores nothing, so two calls are not
        /// guaranteed to return the same object.
        /// </summary>
        public static ILoginService CreateLoginServiceWrapper()
        {
            return s_bag.Value.LoginServiceWrapperProvider.Create();
        }

        /// <summary>
        /// Like the other Create members, this leaves ownership of each returned writer with the
        /// caller.
        /// </summary>
        public static IArchiveWriter CreateNewBinaryArchiveWriter()
        {
            return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
        }

        public static ILibraryLoader12 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IReloadedSourceLibraries ReloadedSourceLibraries
        {
            get { return s_bag.Value.ReloadedSourceLibrariesProvider.Value; }
        }

        /// <summary>
        /// Supplies the compile utilities that parse and typify breakpoint condition expressions.
        /// </summary>
        public static ILanguageModelUtilities2 LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        /// <summary>
        /// The only member here typed as a concrete class from this plugin rather than an
        /// interface. It comes from a shared provider like the other managers.
        /// </summary>
        public static BPManager BPMgr
        {
            get { return s_bag.Value.BPMgrProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        #endregion

        #region UI Section

        /// <summary>
        /// Each call goes back to the specific-instance provider, so UI code that wants one editor
        /// per control calls this once per control.
        /// </summary>
        public static ISingleLineIECTextEditor CreateSingleLineIECTextEditor()
        {
            return s_bag.Value.SingleLineIECTextEditorProvider.Create();
        }

        public static IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        /// <summary>
        /// Backed by a provider bound through its attribute identifier, in the same way as the
        /// input assistant service above.
        /// </summary>
        public static IInputAssistantCategory CreateWatchVariablesInputAssistantCategory()
        {
            return s_bag.Value.WatchVariablesInputAssistantCategoryProvider.Create();
        }

        #endregion

        #region Language Objects

        /// <summary>
        /// The language-object Create methods follow the same pattern: one provider call per
        /// request, with nothing kept here.
        /// </summary>
        public static IIECTextEditor CreateIECTextEditor()
        {
            return s_bag.Value.IECTextEditorProvider.Create();
        }

        public static ISTImplementationObject CreateSTImplementationObject()
        {
            return s_bag.Value.STImplementationObjectProvider.Create();
        }

        public static IActionObject2 CreateActionObject()
        {
            return s_bag.Value.ActionObjectProvider.Create();
        }

        /// <summary>
        /// Unlike the other members in this region, this one reads a shared Value instead of
        /// creating an instance.
        /// </summary>
        public static IDeviceManager DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        #endregion
    }

    /// <summary>
    ///  Specifies all component dependencies of the Breakpoints plugin.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so a DependencyBag is fully populated once new
        /// returns. Passing GetType() lets the component model inspect the attributed properties of
        /// this concrete class.
        /// </summary>
        public DependencyBag()
        {
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Has no body, so nothing runs here beyond the injection already done in the constructor.
        /// </summary>
        public void InjectionComplete() { }

        #region Backend Section

        /// <summary>
        /// The shared single-instance providers back the manager-style properties, and
        /// APEnvironment reads their Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager13> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; }

        /// <summary>
        /// Specific-instance providers name a component by the identifier in their attribute and
        /// back the Create methods of APEnvironment.
        /// </summary>
        [InjectSpecificInstance("{560cff22-3aab-4707-853d-91b6d702c666}")]
        public ISingleInstanceProvider<ILoginService> LoginServiceWrapperProvider { get; private set; }

        [InjectSpecificInstance("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
        public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader12> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IReloadedSourceLibraries> ReloadedSourceLibrariesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        /// <summary>
        /// Declared with the concrete BPManager type, so APEnvironment.BPMgr exposes that class
        /// directly.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<BPManager> BPMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        #endregion

        #region UI Section

        /// <summary>
        /// Backs CreateSingleLineIECTextEditor, the only UI-section member that is not in the
        /// frontend region.
        /// </summary>
        [InjectSpecificInstance("{caa263f7-7301-49c4-8777-36d1300afbb5}")]
        public ISingleInstanceProvider<ISingleLineIECTextEditor> SingleLineIECTextEditorProvider { get; private set; }

        #endregion

        #region Frontend Section

        /// <summary>
        /// Engine is reached from this region even though APEnvironment lists it under the backend
        /// section.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager28> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// The input assistant service and its watch-variables category each come from their own
        /// specific-instance provider.
        /// </summary>
        [InjectSpecificInstance("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}")]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        [InjectSpecificInstance("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}")]
        public ISingleInstanceProvider<IInputAssistantCategory> WatchVariablesInputAssistantCategoryProvider { get; private set; }

        /// <summary>
        /// Injected as a proxy rather than a provider, and APEnvironment.FrameForm reads its
        /// FrameForm property on every access.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Used only through TryCreate, with a type GUID supplied by the caller.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IModelessEditorViewFactory> AnyModelessEditorViewFactoryProvider { get; private set; }

        /// <summary>
        /// Optional = true lets injection complete even when no adorner is registered.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        #endregion

        #region Language Objects

        /// <summary>
        /// The three language-object providers back the Create methods for the text editor, the ST
        /// implementation and the action object.
        /// </summary>
        [InjectSpecificInstance("{92eabb95-1c9a-4b26-9012-3d9e8a470be5}")]
        public ISingleInstanceProvider<IIECTextEditor> IECTextEditorProvider { get; private set; }

        [InjectSpecificInstance("{3b83b776-fb25-43b8-99f2-3c507c9143fc}")]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        [InjectSpecificInstance("{8ac092e5-3128-4e26-9e7e-11016c6684f2}")]
        public ISingleInstanceProvider<IActionObject2> ActionObjectProvider { get; private set; }

        /// <summary>
        /// Shared rather than specific, matching how DeviceMgr returns Value instead of calling
        /// Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        #endregion
    }
}
