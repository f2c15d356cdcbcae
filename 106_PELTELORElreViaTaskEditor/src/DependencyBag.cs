/*
 * Holds one provider for each service that the task editor reaches through APEnvironment, and the
 * component model fills them in while the constructor runs. APEnvironment creates a single
 * instance lazily on first access and then only reads these properties. Shared single-instance
 * providers are read through their Value. Specific-instance providers are asked to Create a new
 * object on each call. The type-information entry and the multiple-instance entry are optional.
 * This class's own code never writes a property, so the private setters are left to the injection
 * call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor
{
    /// <summary>
    /// External dependency injectable object bridging stateful and stateless parts.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection happens inside the constructor, so the properties are populated before
            // APEnvironment's lazy value hands this object out. Passing GetType() lets the
            // component model inspect the attributes declared on the runtime type.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable. Nothing here needs further setup after injection, so
        /// the method is empty.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Providers marked Shared = true back the APEnvironment properties, which return the
        /// provider's Value rather than building a new instance.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        /// <summary>
        /// Each specific-instance provider is bound to a fixed type GUID and backs one
        /// APEnvironment Create method, which calls Create to get a fresh object each time.
        /// </summary>
        [InjectSpecificInstance("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices2> OnlineUIMgrProvider { get; private set; }

        [InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProfilerManager> ProfilerMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSpecificInstance("{4ab31b8f-5888-43b3-ae11-04940adfb1aa}")]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        [InjectSpecificInstance("{4f50d56b-3093-4c7b-840b-5a0f4c5ac66e}")]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

        [InjectSpecificInstance("{86434326-e182-4aca-9153-be6473404a00}")]
        public ISingleInstanceProvider<IDiffGenericListModificationAlgorithm> DiffGenericListModificationProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Marked Optional, so the type need not exist. APEnvironment reads its Type, reports
        /// EnableProfilingTypeOrNull as null and ExistsEnableProfilingType as false when it is
        /// absent.
        /// </summary>
        [InjectSpecificTypeInformation("{14560DFC-A2E7-4398-B1B6-35C01F4F5E1C}", Optional = true)]
        public ISpecificTypeInformation EnableProfilingTypeInfo { get; private set; }

        /// <summary>
        /// Optional, shared, multiple-instance provider. APEnvironment exposes its Value as an
        /// enumerable, which may hold any number of protectors.
        /// </summary>
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IGeneratedObjectProtector> GeneratedObjectProtectorsProvider { get; private set; }
    }
}
