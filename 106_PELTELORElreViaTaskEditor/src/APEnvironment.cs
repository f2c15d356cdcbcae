using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TaskEditor
{
    /// <summary>
    /// Provides a default strongly-typed way to get an application environment-related subsystems.
    /// </summary>
    /// <remarks>
    /// <para><note>There typically should not be any need to pass any of those stateless objects to any called
    /// methods or subsystems.</note></para>
    /// </remarks>
    internal static class APEnvironment
    {
        /// <summary>
        /// The dependency bag to lazily get the dependencies from
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #region IMessageServiceWithKeysSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the IMessageService service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static IMessageServiceWithKeys MessageService 
        { 
            get 
            { 
                // The first access to any member here builds the DependencyBag, whose constructor
                // runs the injection. Lazy<T> in its default mode builds it once even under
                // concurrent access. If the constructor throws, the same exception is rethrown on
                // every later access.
                return s_bag.Value.MessageServiceProvider.Value; 
            }
        }
        #endregion
        #region IOnlineManagerSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the IOnlineManager service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static IOnlineManager OnlineMgr 
        { 
            get 
            { 
                // Like every property here, this reads the provider's Value on each call and keeps
                // no copy, so the provider decides which instance is current.
                return s_bag.Value.OnlineMgrProvider.Value; 
            }
        }
        #endregion
        #region IDeviceManagerSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the IDeviceManager service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static IDeviceManager DeviceMgr 
        { 
            get 
            { 
                return s_bag.Value.DeviceMgrProvider.Value; 
            }
        }
        #endregion
        #region ITargetSettingsManagerSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the ITargetSettingsManager service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static ITargetSettingsManager TargetSettingsMgr 
        { 
            get 
            { 
                return s_bag.Value.TargetSettingsMgrProvider.Value; 
            }
        }
        #endregion
        #region ITargetSettingsProviderSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the ITargetSettingsProvider service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static ITargetSettingsProvider TargetSettingsProvider 
        { 
            get 
            { 
                return s_bag.Value.TargetSettingsProviderProvider.Value; 
            }
        }
        #endregion
        #region IPOUsInputAssistantCategorySingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to create the IPOU input assistant category service.
        /// </summary>
        /// <remarks><para>This method will produce a new service (equivalent to <c>new</c>).</para></remarks>
        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            // Create returns a new instance on each call, unlike the properties, which hand out
            // the provider's current instance.
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create(); 
        }
        #endregion
        #region IVariablesInputAssistantCategorySingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to create the IVariables input assistant category service.
        /// </summary>
        /// <remarks><para>This method will produce a new service (equivalent to <c>new</c>).</para></remarks>
        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create(); 
        }
        #endregion
        #region IInputAssistantServiceSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to create the IInputAssistantService service.
        /// </summary>
        /// <remarks><para>This method will produce a new service (equivalent to <c>new</c>).</para></remarks>
        public static IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create(); 
        }
        #endregion
        #region IObjectManagerSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the IObjectManager service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static IObjectManager ObjectMgr 
        { 
            get 
            { 
                return s_bag.Value.ObjectMgrProvider.Value; 
            }
        }
        #endregion
        #region IOnlineUIMgrSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the IOnlineUIMgr service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static IOnlineUIServices2 OnlineUIMgr 
        { 
            get 
            { 
                return s_bag.Value.OnlineUIMgrProvider.Value; 
            }
        }
        #endregion
        #region IArchiveReaderSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to create the IArchiveReader service.
        /// </summary>
        /// <remarks><para>This method will produce a new service (equivalent to <c>new</c>).</para></remarks>
        public static IArchiveReader CreateBinaryArchiveReader()
        {
            // A fresh reader per call, so callers do not share reader state.
            return s_bag.Value.BinaryArchiveReaderProvider.Create(); 
        }
        #endregion
        #region IProfilerManagerSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the IProfilerManager service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static IProfilerManager ProfilerMgr 
        { 
            get 
            { 
                return s_bag.Value.ProfilerMgrProvider.Value; 
            }
        }
        #endregion
        #region IMessageStorageSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the IMessageStorage service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static IMessageStorage MessageStorage 
        { 
            get 
            { 
                return s_bag.Value.MessageStorageProvider.Value; 
            }
        }
        #endregion
        #region IEngineSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the IEngine service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static IEngine Engine 
        { 
            get 
            { 
                // Every resource lookup in this plugin goes through Engine, including the icons
                // and strings in the factories and the messages in IECTimeInput.
                return s_bag.Value.EngineProvider.Value; 
            }
        }
        #endregion
        #region IDiffGenericViewerSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to create the IDiffGenericViewer service.
        /// </summary>
        /// <remarks><para>This method will produce a new service (equivalent to <c>new</c>).</para></remarks>
        public static IDiffGenericViewer CreateGenericDiffView()
        {
            return s_bag.Value.GenericDiffViewProvider.Create(); 
        }
        #endregion
        #region IDiffGenericModificationsTableSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to create the IDiffGenericModificationsTable service.
        /// </summary>
        /// <remarks><para>This method will produce a new service (equivalent to <c>new</c>).</para></remarks>
        public static IDiffGenericModificationsTable CreateDiffModificationsTable()
        {
            return s_bag.Value.DiffModificationsTableProvider.Create(); 
        }
        #endregion
        #region IDiffGenericListModificationAlgorithmSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to create the IDiffGenericListModificationAlgorithm service.
        /// </summary>
        /// <remarks><para>This method will produce a new service (equivalent to <c>new</c>).</para></remarks>
        public static IDiffGenericListModificationAlgorithm CreateDiffGenericListModification()
        {
            return s_bag.Value.DiffGenericListModificationProvider.Create(); 
        }
        #endregion
        #region ILanguageModelManagerSingleInstanceProvider
        /// <summary>
        /// A strongly-typed way to get the ILanguageModelManager service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static ILanguageModelManager LanguageModelMgr 
        { 
            get 
            { 
                return s_bag.Value.LanguageModelMgrProvider.Value; 
            }
        }
        #endregion
        #region Specific type information
        /// <summary>
        /// A strongly-typed way to get the EnableProfiling's type or <see langword="null"/>.
        /// </summary>
        public static Type EnableProfilingTypeOrNull
        {
            get
            {
                // ExistsEnableProfilingType treats a null Type here as the EnableProfiling type
                // being unknown.
                return s_bag.Value.EnableProfilingTypeInfo.Type;
            }
        }
        #endregion
        #region Type information of Injectable attribute
        /// <summary>
        /// A strongly-typed way to know whether the EnableProfiling type is known or not.
        /// </summary>
        public static bool ExistsEnableProfilingType
        {
            get 
            {
                // True only when a Type was supplied for the optional EnableProfiling type
                // information.
                return EnableProfilingTypeOrNull != null;
            }
        }
        #endregion

        #region IGeneratedObjectProtectorsMultipleInstancesProvider
        /// <summary>
        /// A strongly-typed way to get the IGeneratedObjectProtector service.
        /// </summary>
        /// <remarks><para>Getting the service will yield the one that is indented to be used within the current scope.</para></remarks>
        public static IEnumerable<IGeneratedObjectProtector> GeneratedObjectProtectors
        {
            get
            {
                // The injection is marked Optional in DependencyBag, so this yields whatever
                // protectors were supplied.
                return s_bag.Value.GeneratedObjectProtectorsProvider.Value;
            }
        }
        #endregion

    }
}
