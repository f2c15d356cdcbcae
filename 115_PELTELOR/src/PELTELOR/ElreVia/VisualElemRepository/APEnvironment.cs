// Direct access to the components the
// repository uses, through its DependencyBag (injected once on first use).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Every member goes through s_bag, so the DependencyBag is built on the first access of any of
    /// them and shared by all later calls; the properties hand out what the bag's providers hold,
    /// while the Create methods ask a provider for an object on every call.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; with only a factory uses its thread-safe default mode, so concurrent first
        /// accesses still build a single DependencyBag; if that constructor throws, the exception
        /// is cached and rethrown on every later access.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Turns a missing provider into a null result instead of a NullReferenceException, which
        /// lets the TryCreate methods below return null when the bag has no such provider; callers
        /// must check for null.
        /// </summary>
        static T TryCreate<T>(ISingleInstanceProvider<T> provider) where T : class
        {
            return provider != null ? provider.Create() : null;
        }

        /// <summary>
        /// Each property reads its provider's Value on every call and keeps nothing here, so what
        /// it returns is whatever that provider holds at the time.
        /// </summary>
        public static IEngine8 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static IObjectManager6 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }

        public static ILanguageModelManager9 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }

        public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

        public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }

        /// <summary>
        /// The only property that casts: if the loader the bag holds does not implement
        /// ILibraryLoader15, the cast throws InvalidCastException on each access.
        /// </summary>
        public static ILibraryLoader15 LibraryLoader { get { return (ILibraryLoader15)s_bag.Value.LibraryLoaderProvider.Value; } }

        public static IDeviceManager DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }

        public static ILibraryResolver LibraryResolver { get { return s_bag.Value.LibraryResolverProvider.Value; } }

        public static IManagedLibraryManager ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }

        public static VisualElementRepository VisualElementRepository { get { return s_bag.Value.VisualElementRepositoryProvider.Value; } }

        public static ITypeNodeTreeGenerator TypeNodeTreeGenerator { get { return s_bag.Value.TypeNodeTreeGeneratorProvider.Value; } }

        public static IStyleUtilities3 StyleUtilities { get { return s_bag.Value.StyleUtilitiesProvider.Value; } }

        /// <summary>
        /// Unlike the other properties, reads Profile from the bag's ProfileInformation object
        /// instead of from a provider's Value.
        /// </summary>
        public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }

        /// <summary>
        /// These Create methods call the provider's Create on every use, so each call may yield a
        /// different object; unlike the TryCreate methods they do not check the provider for null
        /// first.
        /// </summary>
        public static IArchiveReader CreateBinaryArchiveReader() { return s_bag.Value.BinaryArchiveReaderProvider.Create(); }

        public static IArchiveWriter CreateBinaryArchiveWriter() { return s_bag.Value.BinaryArchiveWriterProvider.Create(); }

        public static IObjectFactory CreateLibManObjectFactory() { return s_bag.Value.LibManObjectFactoryProvider.Create(); }

        public static IObjectFactory CreateDeviceObjectFactory() { return s_bag.Value.DeviceObjectFactoryProvider.Create(); }

        public static IFlatVisualElementList CreateFlatVisualElementWrapper() { return s_bag.Value.FlatVisualElementWrapperProvider.Create(); }

        public static IPOUObject CreatePOUObject() { return s_bag.Value.POUObjectProvider.Create(); }

        public static ISTImplementationObject CreateSTImplementationObject() { return s_bag.Value.STImplementationObjectProvider.Create(); }

        public static IApplicationObject CreateApplicationObject() { return s_bag.Value.ApplicationObjectProvider.Create(); }

        public static IVisualSourcePosition2 CreateVisualSourcePosition() { return s_bag.Value.VisualSourcePositionProvider.Create(); }

        public static IElementConverter CreateElementConverterRuntimeTraceToTrace() { return s_bag.Value.ElementConverterRuntimeTraceToTraceProvider.Create(); }

        public static IElementConverter CreateElementConverterTraceToRuntimeTrace() { return s_bag.Value.ElementConverterTraceToRuntimeTraceProvider.Create(); }

        /// <summary>
        /// Returns null when the bag holds no ArrayInfoUpdaterProvider; the three methods after it
        /// follow the same rule for their own providers.
        /// </summary>
        public static IArrayInfoUpdater TryCreateArrayInfoUpdater() { return TryCreate(s_bag.Value.ArrayInfoUpdaterProvider); }

        public static IConversionService TryCreateConversionService() { return TryCreate(s_bag.Value.ConversionServiceProvider); }

        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return TryCreate(s_bag.Value.GenericInterfaceExtensionProviderImplProvider); }

        public static IVisualInformationService TryCreateVisualizationInformationService() { return TryCreate(s_bag.Value.VisualizationInformationServiceProvider); }
    }
}
