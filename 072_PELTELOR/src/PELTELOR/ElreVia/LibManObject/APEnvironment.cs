/*
 * Gives the library manager code one static place to reach its services and factories, all drawn
 * from a single DependencyBag that is built on first use. Every member reads s_bag.Value, so the
 * first call to any member runs dependency injection, and later calls reuse that same bag. Members
 * that return a service read the provider's Value. The Create methods and TryCreate ask a provider
 * for an object on each call and keep nothing here. LibraryObject uses this class to reach the
 * engine's project list and to build project converters from a stored type GUID.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using System;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DocExport;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.LibManEditor;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.VersionCompatibilityManager;

    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with a factory and no mode argument uses the thread-safe default, so concurrent
        /// first calls still build only one DependencyBag, and construction, which runs injection,
        /// waits until a member is first read. If construction throws, Lazy caches that exception
        /// and rethrows it on later reads.
        /// </summary>
        private static readonly System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());

        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static string ProfileName
        {
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        /// <summary>
        /// The provider behind this is injected as optional; the result is whatever its Create
        /// returns, with no check here.
        /// </summary>
        public static IJSONDocExport TryCreateJSONDocExporter()
        {
            return s_bag.Value.JSONDocExporterProvider.Create();
        }

        public static IVersion CreateVersionImpl()
        {
            return s_bag.Value.VersionImplProvider.Create();
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static IObjectManager9 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Returns the Type recorded for a specific type GUID without creating any instance of it.
        /// </summary>
        public static Type MetaObjectType
        {
            get { return s_bag.Value.MetaObjectTypeInfo.Type; }
        }

        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        public static IArchiveWriter2 CreateNewBinaryArchiveWriter()
        {
            return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
        }

        public static IArchiveWriter CreateEncryptedBinaryArchiveWriter()
        {
            return s_bag.Value.EncryptedBinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateEncryptedBinaryArchiveReader()
        {
            return s_bag.Value.EncryptedBinaryArchiveReaderProvider.Create();
        }

        /// <summary>
        /// Reads the type GUID from the provider itself, so the identifier is available without
        /// constructing a reader.
        /// </summary>
        public static Guid EncryptedBinaryArchiveReaderTypeGuid
        {
            get { return s_bag.Value.EncryptedBinaryArchiveReaderProvider.TypeGuid; }
        }

        public static IArchiveWriter2 CreateNewEncryptedBinaryArchiveWriter()
        {
            return s_bag.Value.NewEncryptedBinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateNewEncryptedBinaryArchiveReader()
        {
            return s_bag.Value.NewEncryptedBinaryArchiveReaderProvider.Create();
        }

        public static Guid NewEncryptedBinaryArchiveReaderTypeGuid
        {
            get { return s_bag.Value.NewEncryptedBinaryArchiveReaderProvider.TypeGuid; }
        }

        public static IManagedLibraryManager11 ManagedLibraryMgr
        {
            get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
        }

        public static LibraryLoader LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IEngine8 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager24 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static ILibraryUIServices LibraryUIServices
        {
            get { return s_bag.Value.LibraryUIServicesProvider.Value; }
        }

        /// <summary>
        /// The type GUID picks which IProjectConverter implementation is built; LibraryObject
        /// passes the GUID it stored when a converter was assigned to it.
        /// </summary>
        public static IProjectConverter CreateProjectConverter(Guid typeGuid)
        {
            return s_bag.Value.AnyProjectConverterProvider.Create(typeGuid);
        }

        public static IOnlineHelpService CreateOnlineHelpService(Guid typeGuid)
        {
            return s_bag.Value.AnyOnlineHelpServiceProvider.Create(typeGuid);
        }

        /// <summary>
        /// Works like the two methods above but for any registered type, returning object, so the
        /// caller must cast.
        /// </summary>
        public static object TryCreate(Guid typeGuid)
        {
            return s_bag.Value.AnyProvider.TryCreate(typeGuid);
        }

        /// <summary>
        /// Reads a shared set of mapping providers through Value; the injection behind it is marked
        /// optional.
        /// </summary>
        public static IEnumerable<ILibraryMappingProvider> LibraryMappingProviders
        {
            get { return s_bag.Value.LibraryMappingProvidersProvider.Value; }
        }

        /// <summary>
        /// Goes through Create on a non-shared multi-instance provider on each call, unlike
        /// LibraryMappingProviders, which reads a shared Value.
        /// </summary>
        public static IEnumerable<ISecondLevelPlaceholderResolution> CreateSecondLevelPlaceholderResolutions()
        {
            return s_bag.Value.SecondLevelPlaceholderResolutionsProvider.Create();
        }

        /// <summary>
        /// Backed by an optional single-instance injection, like VersionCompatibilityManager4OrNull
        /// below.
        /// </summary>
        public static IOEMLibraryLicenseProvider OEMLibraryLicenseProviderOrNull
        {
            get { return s_bag.Value.OEMLibraryLicenseProviderProvider.Value; }
        }

        public static ILanguageModelUtilities2 LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        public static IDeviceManager DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static IVersionCompatibilityManager4 VersionCompatibilityManager4OrNull
        {
            get { return s_bag.Value.VersionCompatibilityManager4Provider.Value; }
        }
    }
}
