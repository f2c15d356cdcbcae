/*
 * Gathers the services that the visual element repository code uses into one object, whose
 * properties are filled in by the component model. The constructor passes this instance and its
 * runtime type to ComponentModel.Singleton.InjectDependencies. That call is the only shown code
 * that can set the private setters, so the properties should be read only after construction
 * returns. Most properties hold provider wrappers, not the services themselves. These are either
 * shared single-instance providers picked by interface type alone, or single-instance providers
 * picked by an id string. A few properties hold an injected object directly.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VisuElementToolkit;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualElemRepository {
    /// <summary>
    /// Internal, so only this assembly can create the bag. It has no members beyond the
    /// constructor, the interface hook and the attributed properties.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable {
        public DependencyBag() {
            // Passes GetType(), the runtime type, rather than a fixed type, so the injector is
            // given the actual class of the instance being filled.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this,GetType());
        }

        #region IDependencyInjectable Members
        /// <summary>
        /// Required by IDependencyInjectable. The body is empty, so nothing is checked or derived
        /// here once the properties are set.
        /// </summary>
        public void InjectionComplete() {
        }
        #endregion
        /// <summary>
        /// The attribute carries no id, so this provider is requested by the interface type
        /// IEngine8 alone, with Shared=true. Every InjectSingleInstance property below follows the
        /// same pattern.
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager9> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Injected as the wrapper object itself rather than through a provider, so the property
        /// value is used directly.
        /// </summary>
        [InjectFrameForm] //  Win32 objects (for use as owner, etc.)
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// InjectSpecificInstance names the implementation by the id string in the attribute rather
        /// than by type, and the property is a non-shared ISingleInstanceProvider. Changing the id
        /// changes what is bound even though the property type stays the same.
        /// </summary>
        [InjectSpecificInstance("{c748310a-0784-46c2-8475-0439c495869b}")] //  LibraryRepositoryCommand
        public ISingleInstanceProvider<IStandardCommand> LibraryRepositoryCommandProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILibraryLoader8> LibraryLoaderProvider { get; private set; }

        [InjectSpecificInstance("{41892ae0-6612-4007-9931-dd544013765f}")] //  IObjectMgrUtilities (VisualElemRepository)
        public ISingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSpecificInstance("{f118ad66-45ab-45aa-ac32-22360e52d54f}")] //  StylesImagePoolUtils
        public ISingleInstanceProvider<IStyleImagePoolUtils> StylesImagePoolUtilsProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityMgrProvider { get; private set; }

        [InjectSpecificInstance("{b383568c-993a-4e2e-9e63-de47eb704be9}")] //  OfflineRenderer
        public ISingleInstanceProvider<IVisualizationRenderer> OfflineRendererProvider { get; private set; }

        [InjectSpecificInstance("{fa491db2-51ff-4bc1-9cd0-ce8c94ff6216}")] //  NamedStyleColorProvider
        public ISingleInstanceProvider<INamedStyleColor2> NamedStyleColorProvider { get; private set; }

        [InjectSpecificInstance("{896a5e54-96c3-433b-96d2-4f1442fef591}")] //  FontDescriptionProvider
        public ISingleInstanceProvider<IFontDescription2> FontDescriptionProvider { get; private set; }

        [InjectSpecificInstance("{9396b9a4-7fbe-41c6-a8aa-aca7f0fdc04f}")] //  VisualSourcePositionProvider
        public ISingleInstanceProvider<IVisualSourcePosition2> VisualSourcePositionProvider { get; private set; }

        /// <summary>
        /// Flagged Optional=true, unlike most specific instances here, so the injector is told this
        /// dependency is optional.
        /// </summary>
        [InjectSpecificInstance("{7cc6ac06-a9c0-4224-aa73-90df22a85d18}", Optional=true)] //  ArrayInfoUpdaterProvider
        public ISingleInstanceProvider<IArrayInfoUpdater> ArrayInfoUpdaterProvider { get; private set; }

        [InjectSpecificInstance("{e9944537-8140-42d4-aea4-ce359ee646d6}")] //  VisuElementList
        public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }

        /// <summary>
        /// This property and the next share the IElementConverter type and differ only in their
        /// ids, which is what keeps the two conversion directions apart.
        /// </summary>
        [InjectSpecificInstance("{2c6246a6-4069-4b24-9b40-14dde46d989a}")] //  IElementConverter RuntimeTraceToTrace
        public ISingleInstanceProvider<IElementConverter> ElementConverterRuntimeTraceToTraceProvider { get; private set; }

        [InjectSpecificInstance("{f656cc1f-97f5-4b3c-909a-93315cade675}")] //  IElementConverter TraceToRuntimeTrace
        public ISingleInstanceProvider<IElementConverter> ElementConverterTraceToRuntimeTraceProvider { get; private set; }

        [InjectSpecificInstance("{7124ff99-556f-4800-8928-ede4382006c8}", Optional=true)] //  VisualizationInformationService
        public ISingleInstanceProvider<IVisualInformationService> VisualizationInformationServiceProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// Four IArchiveReader properties exist: this one and the NewEncrypted, Encrypted and
        /// NewBinary readers further down. They are told apart only by id, so swapping two ids
        /// would swap readers with no type error.
        /// </summary>
        [InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")] //  BinaryArchiveReader
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")] //  BinaryArchiveWriter
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILibraryResolver> LibraryResolverProvider { get; private set; }

        /// <summary>
        /// Shares IObjectFactory with DeviceObjectFactoryProvider, so only the id decides which
        /// factory each property receives.
        /// </summary>
        [InjectSpecificInstance("{0d8ede18-d6b2-4ca1-b541-41d7623886a8}")] //  LibManObjectFactory
        public ISingleInstanceProvider<IObjectFactory> LibManObjectFactoryProvider { get; private set; }

        /// <summary>
        /// No id and element type Object, so this provider is not tied to one service interface.
        /// </summary>
        [InjectAnyInstance] //  Any Provider can be used
        public IAnyInstanceProvider<Object> AnyProvider { get; private set; }

        /// <summary>
        /// Injected directly as the active profile's information, not through a provider.
        /// </summary>
        [InjectActiveProfile] //  current ProfileInformation
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional=true)] //  GenericInterfaceExtensionProvider
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        /// <summary>
        /// Uses the same id as ConversionServiceProvider below, but asks for type information
        /// instead of an instance. Both therefore refer to the same registered entry, and both are
        /// flagged Optional.
        /// </summary>
        [InjectSpecificTypeInformation("{104FBF72-2F99-4edd-BEFA-67BC3C3E5915}", Optional=true)] //  ConversionService
        public ISpecificTypeInformation ConversionServiceTypeInformation { get; private set; }

        [InjectSpecificInstance("{104FBF72-2F99-4edd-BEFA-67BC3C3E5915}", Optional=true)] //  ConversionService
        public ISingleInstanceProvider<IConversionService> ConversionServiceProvider { get; private set; }

        /// <summary>
        /// Combines a specific id with Shared=true, so the property has the shared provider type
        /// instead of ISingleInstanceProvider.
        /// </summary>
        [InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}", Shared=true)] // ManagedLibraryMgrProvider
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSpecificInstance("{f86c2928-8614-4cca-824b-e819ac4d58c4}")] //  VisualElem
        public ISingleInstanceProvider<IVisualElem> GenericVisualElemProvider { get; private set; }

        [InjectSpecificInstance("{970a32a2-504f-4ace-adf0-9b92985b7cf7}")] // NewEncryptedBinaryArchiveReader
        public ISingleInstanceProvider<IArchiveReader> NewEncryptedBinaryArchiveReaderProvider { get; private set; }

        [InjectSpecificInstance("{2ff55cf0-b016-4686-bc31-3e2cf74cfe71}")] // EncryptedBinaryArchiveReader
        public ISingleInstanceProvider<IArchiveReader> EncryptedBinaryArchiveReaderProvider { get; private set; }

        [InjectSpecificInstance("{b303f5ce-75ff-4668-a777-7da8debb449c}")] // PlaceholderResolutionProvider
        public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

        /// <summary>
        /// Paired with PlaceholderResolutionProvider above. That one is bound to a fixed id; this
        /// one uses InjectAnyInstance for the same ILibraryPlaceholderResolution interface.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<ILibraryPlaceholderResolution> AnyPlaceholderResolutionProvider { get; private set; }

        [InjectSpecificInstance("{786c81e3-e4af-43b8-a8e3-c458229c1e85}")] // NewBinaryArchiveReader
        public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

        /// <summary>
        /// Carries both Shared=true and Optional=true, the only property here with both flags.
        /// </summary>
        [InjectSpecificInstance("{97f48d64-a2a3-4856-b640-75c046e37ea9}", Shared=true, Optional=true)] // CompilerMessageCategory
        public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider { get; private set; }

        /// <summary>
        /// Requests the concrete VisualElementRepository class instead of an interface, so the bag
        /// depends on that class directly.
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<VisualElementRepository> VisualElementRepositoryProvider { get; private set; }

        [InjectSpecificInstance("{6cd846e5-c780-4553-8a9c-760ba8a2787e}", Shared=true)] // TypeNodeTreeGeneratorProvider
        public ISharedSingleInstanceProvider<ITypeNodeTreeGenerator> TypeNodeTreeGeneratorProvider { get; private set; }

        [InjectSpecificInstance("{7e7c31cb-c794-49bf-9b2c-a600d0e832e8}", Shared=true)] // StyleUtilities
        public ISharedSingleInstanceProvider<IStyleUtilities3> StyleUtilitiesProvider { get; private set; }

        [InjectSpecificInstance("{84d12aa5-3225-473b-9df6-18af40889bdf}")] //  DeviceObjectFactory
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSpecificInstance("{6f9dac99-8de1-4efc-8465-68ac443b7d08}")] //  POUObject
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }

        [InjectSpecificInstance("{3b83b776-fb25-43b8-99f2-3c507c9143fc}")] //  ImplementationObjectProvider
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        [InjectSpecificInstance("{8597150D-8C25-4F8A-8268-666BF45F7614}", Optional=true)] //  VisuElementToolkit
        public ISingleInstanceProvider<IVisuElementToolkit> VisuElementToolkitProvider { get; private set; }

        [InjectSpecificInstance("{9fa073fa-1519-4c3e-9695-624712fc4c88}")] //  ImagePoolSearcher
        public ISingleInstanceProvider<IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }

        [InjectSpecificInstance("{417e3eb5-bbb3-410a-82bd-3fb019091184}")] //  GeneratedAssemblyBasedOfflinePainter
        public ISingleInstanceProvider<IVisualElementPainter3> GeneratedAssemblyBasedOfflinePainterProvider { get; private set; }

        /// <summary>
        /// Last injected dependency. Any new one is added the same way, as an attributed property
        /// with a private setter, so the constructor's injection call fills it.
        /// </summary>
        [InjectSpecificInstance("{639b491f-5557-464c-af91-1471bac9f549}")] //  ApplicationObject
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider { get; private set; }
    }
}
