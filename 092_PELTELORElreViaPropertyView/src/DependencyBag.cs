/*
 * Holds services that the component model injects into it. The constructor asks
 * ComponentModel.Singleton to fill every attributed property of this instance, based on its
 * runtime type. Properties with InjectSpecificInstance are tied to one implementation by the
 * identifier in the attribute. Properties with InjectSingleInstance(Shared = true) receive a
 * shared provider of the interface. Each setter is private, so after construction only the
 * injection can have set the providers.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.PropertyView
{
    internal class DependencyBag
        : IDependencyInjectable
    {

        #region Constructor
        public DependencyBag()
        {
            // Injection happens inside the constructor, so the providers are filled as soon as
            // construction ends, unless injection failed.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        #endregion

        #region IDependencyInjectable Members

        /// <summary>
        /// Called once injection has finished; nothing more needs to be set up here.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion

        [InjectSpecificInstance("{a3b6b8fe-0798-47b4-87ec-1b2af444eb76}")]
        public ISingleInstanceProvider<IVisuAccessRightHotkeyInfo> VisuAccessRightHotkeyInfoProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider{ get; private set; }
        [InjectSpecificInstance("{1fc3f153-5be3-4d1f-b60b-edccc30e4745}")]
        public ISingleInstanceProvider<IReferencedLibrariesSearcher> ReferencedLibrariesHelperProvider { get; private set; }
        [InjectSpecificInstance("{dda8fb5a-e974-4696-9c31-85aed5b08e18}")]
        public ISingleInstanceProvider<IVisuAccessRightInfo> VisuAccessRightInfoProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        /// <summary>
        /// This is the only property marked Optional = true.
        /// </summary>
        [InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional=true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        [InjectSpecificInstance("{977ba4bf-d4ce-4529-99a6-b5ffbf12bf18}")]
        public ISingleInstanceProvider<IVisuUserMgmtUtilities> UtilitiesVisuUserMgmtProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

    }
}
