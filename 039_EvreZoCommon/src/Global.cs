using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using EvreZo.Common.HelpSystem;
using EvreZo.Common.ProjectTemplates;
using EvreZo.Common.ProjectArchiveSvc;
using EvreZo.Common.AC30CloneFile;

namespace EvreZo.Common
{
    #region Releasedinterfaces 1
    /// <summary>
    /// IAC30Common
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common
    {
        /// <summary>
        /// CreateParameterSetProvider
        /// </summary>
        /// <param name="forceNew"></param>
        /// <returns></returns>
        IParameterSetProvider CreateParameterSetProvider(bool forceNew);

        /// <summary>
        /// CreateParameterSetProvider
        /// </summary>
        /// <param name="deviceEditorFrame"></param>
        /// <param name="hostDeviceObject"></param>
        /// <returns></returns>
        IParameterSetProvider CreateParameterSetProvider(PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame deviceEditorFrame, PELTELOR.ElreVia.DeviceObject.IDeviceObject hostDeviceObject);

        /// <summary>
        /// CreateDataElementNode
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="dataElementNodeValidatorFactory"></param>
        /// <param name="parameterSetProvider"></param>
        /// <returns></returns>
        IDataElementNode CreateDataElementNode(IParameter parameter, IDataElementNodeValidatorFactory dataElementNodeValidatorFactory, IParameterSetProvider parameterSetProvider);

        /// <summary>
        /// CreateValidityRuleManager
        /// </summary>
        /// <param name="parameterSetProivder"></param>
        /// <returns></returns>
        IValidityRuleManager CreateValidityRuleManager(IParameterSetProvider parameterSetProivder);

        /// <summary>
        /// CreateDriveNetwork
        /// </summary>
        /// <param name="onlineManager"></param>
        /// <param name="objectManager"></param>
        /// <param name="messageService"></param>
        /// <param name="engine"></param>
        /// <param name="parameterSetProvider"></param>
        /// <returns></returns>
        IDriveNetwork CreateDriveNetwork(IOnlineManager onlineManager, IObjectManager objectManager, IMessageService messageService, IEngine engine, IParameterSetProvider parameterSetProvider);

        /// <summary>
        /// CreateUnCachedDriveNetwork
        /// </summary>
        /// <param name="onlineManager"></param>
        /// <param name="objectManager"></param>
        /// <param name="messageService"></param>
        /// <param name="engine"></param>
        /// <param name="parameterSetProvider"></param>
        /// <returns></returns>
        IDriveNetwork CreateUnCachedDriveNetwork(IOnlineManager onlineManager, IObjectManager objectManager, IMessageService messageService, IEngine engine, IParameterSetProvider parameterSetProvider);

        /// <summary>
        /// GetSingletonBridgingClass
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        ISingletonBridgingClass GetSingletonBridgingClass();

        /// <summary>
        /// CreateUploadDownloadManager
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="messageService"></param>
        /// <param name="engine"></param>
        /// <param name="parameterChangeManager"></param>
        /// <param name="parameterDefaultsManager"></param>
        /// <returns></returns>
        [Obsolete]
        IUploadDownloadManager CreateUploadDownloadManager(
           IOnlineDevice2 onlineDevice,
           IMessageService messageService,
           IEngine engine,
           IParameterChangeManager parameterChangeManager,
           IParameterDefaultsManager parameterDefaultsManager
       );

        /// <summary>
        /// GetEdsFile
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        string GetEdsFile(IParameterSetProvider parameters, string fileName);

        /// <summary>
        /// GetSoftParameterRepository
        /// </summary>
        /// <param name="parameterSetProvider"></param>
        /// <returns></returns>
        SoftParameters.ISoftParameterRepository GetSoftParameterRepository(IParameterSetProvider parameterSetProvider);
    }
    #endregion

    #region Releasedinterfaces 2

    /// <summary>
    /// IAC30Common1
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common1
    {
        /// <summary>
        /// CreateDriveNetwork
        /// </summary>
        /// <param name="onlineManager"></param>
        /// <param name="objectManager"></param>
        /// <param name="messageService"></param>
        /// <param name="engine"></param>
        /// <param name="parameterSetProvider"></param>
        /// <param name="firmwareVersionManager"></param>
        /// <returns></returns>
        IDriveNetwork CreateDriveNetwork(IOnlineManager onlineManager, IObjectManager objectManager, IMessageService messageService, IEngine engine, IParameterSetProvider parameterSetProvider, IFirmwareVersionManager firmwareVersionManager);

        /// <summary>
        /// CreateUnCachedDriveNetwork
        /// </summary>
        /// <param name="onlineManager"></param>
        /// <param name="objectManager"></param>
        /// <param name="messageService"></param>
        /// <param name="engine"></param>
        /// <param name="parameterSetProvider"></param>
        /// <param name="firmwareVersionManager"></param>
        /// <returns></returns>
        IDriveNetwork CreateUnCachedDriveNetwork(IOnlineManager onlineManager, IObjectManager objectManager, IMessageService messageService, IEngine engine, IParameterSetProvider parameterSetProvider, IFirmwareVersionManager firmwareVersionManager);

        /// <summary>
        /// CreateFirmwareVersionManager
        /// </summary>
        /// <param name="resourceStream"></param>
        /// <returns></returns>
        IFirmwareVersionManager CreateFirmwareVersionManager(Stream resourceStream);
    }

    /// <summary>
    /// IAC30Common2
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common2 : IAC30Common1, IAC30Common
    {
        /// <summary>
        /// GetDriveNetwork
        /// </summary>
        /// <returns></returns>
        IDriveNetwork GetDriveNetwork();
    }

    /// <summary>
    /// IAC30Common3
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common3 : IAC30Common2
    {
        /// <summary>
        /// CreateLoginManager
        /// </summary>
        /// <param name="device"></param>
        /// <param name="appGuid"></param>
        /// <returns></returns>
        ILoginManager CreateLoginManager(IDeviceObject device, Guid appGuid);
    }

    /// <summary>
    /// IAC30Common4
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common4 : IAC30Common3
    {
        /// <summary>
        /// GetSoftParameterRepository
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        SoftParameters.ISoftParameterRepository GetSoftParameterRepository(IDeviceObject device);
    }

    /// <summary>
    /// IAC30Common5
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common5 : IAC30Common4
    {
        /// <summary>
        /// GetDriveNetwork
        /// </summary>
        /// <param name="hostDeviceObject"></param>
        /// <returns></returns>
        IDriveNetwork4 GetDriveNetwork(IDeviceObject hostDeviceObject);

        /// <summary>
        /// CreateUploadDownloadManager
        /// </summary>
        /// <param name="driveNetwork"></param>
        /// <param name="messageService"></param>
        /// <param name="engine"></param>
        /// <param name="parameterChangeManager"></param>
        /// <param name="parameterDefaultsManager"></param>
        /// <returns></returns>
        IUploadDownloadManager CreateUploadDownloadManager(
           IDriveNetwork4 driveNetwork,
           IMessageService messageService,
           IEngine engine,
           IParameterChangeManager parameterChangeManager,
           IParameterDefaultsManager parameterDefaultsManager
       );

        /// <summary>
        /// FirmwareSupportsFeature
        /// </summary>
        /// <param name="firmwareVersion"></param>
        /// <param name="featureName"></param>
        /// <returns></returns>
        bool FirmwareSupportsFeature(string firmwareVersion, string featureName);
    }

    /// <summary>
    /// IAC30Common6
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common6 : IAC30Common5
    {
        /// <summary>
        /// GetObjectSearch
        /// </summary>
        /// <param name="hostDeviceObject"></param>
        /// <returns></returns>
        IObjectSearch GetObjectSearch(IDeviceObject hostDeviceObject);
    }

    /// <summary>
    /// IAC30Common7
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common7 : IAC30Common6
    {
        /// <summary>
        /// GetDriveCustomization
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        SoftParameters.IDriveCustomization GetDriveCustomization(IDeviceObject device);

        /// <summary>
        /// GetDriveCustomization
        /// </summary>
        /// <param name="parameterSetProvider"></param>
        /// <returns></returns>
        SoftParameters.IDriveCustomization GetDriveCustomization(IParameterSetProvider parameterSetProvider);
    }

    #endregion

    #region Releasedinterfaces 3
    /// <summary>
    /// IAC30Common8
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common8 : IAC30Common7
    {
        /// <summary>
        /// SaveAllParametersForActiveApplication
        /// </summary>
        void SaveAllParametersForActiveApplication();
    }

    /// <summary>
    /// IAC30Common9
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common9 : IAC30Common8
    {
        /// <summary>
        /// GetProjectArchiveSvcFactory
        /// </summary>
        /// <returns></returns>
        EvreZo.Common.ProjectArchiveSvc.IProjectArchiveSvcFactory GetProjectArchiveSvcFactory();
        /// <summary>
        /// GetCloneFileReadWriteFactory
        /// </summary>
        /// <returns></returns>
        EvreZo.Common.AC30CloneFile.ICloneFileReadWriteFactory GetCloneFileReadWriteFactory();
    }

    /// <summary>
    /// IAC30Common10
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common10 : IAC30Common9
    {
        /// <summary>
        /// GetProjectTemplateSvcFactory
        /// </summary>
        /// <returns></returns>
        EvreZo.Common.ProjectTemplates.IProjectTemplateSvcFactory GetProjectTemplateSvcFactory();
    }

    /// <summary>
    /// IAC30Common11
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common11 : IAC30Common10
    {
        /// <summary>
        /// GetEdsFile
        /// </summary>
        /// <param name="commsProtocol"></param>
        /// <param name="parameters"></param>
        /// <param name="edsSupportedParamListSize"></param>
        /// <param name="version"></param>
        void GetEdsFile(EdsCommsProtocol commsProtocol, IParameterSetProvider parameters, EdsSupportedParamListSize edsSupportedParamListSize, int version);
        
        /// <summary>
        /// GetHelpSystemManager
        /// </summary>
        EvreZo.Common.HelpSystem.IHelpSystemManager GetHelpSystemManager();
    }

    /// <summary>
    /// IAC30Common12
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common12 : IAC30Common11
    {
        /// <summary>
        /// AC30Common_AfterLazyLibraryLoaded event is raised after all lazy loaded libraries are loaded after login. This will be applicable for all the scan plug-ins that has lazy functions to be loaded in library on login.
        /// </summary>
        event EventHandler AC30Common_AfterLazyLibraryLoaded;
    }

    /// <summary>
    /// IAC30Common13
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common13 : IAC30Common12
    {
        /// <summary>
        /// GetParameterTreeBrowserFactory
        /// </summary>
        /// <param name="parameterSetProvider"></param>
        /// <returns></returns>
        EvreZo.Common.ParameterTreeBrowser.IParameterTreeBrowserFactory GetParameterTreeBrowserFactory(IParameterSetProvider parameterSetProvider);

        /// <summary>
        /// GetPouTreeBrowserFactory
        /// </summary>
        /// <returns></returns>
        EvreZo.Common.PouTreeBrowser.IPouTreeBrowserFactory GetPouTreeBrowserFactory();
    }

    /// <summary>
    /// IAC30Common14
    /// </summary>
    [ReleasedInterface]
    public interface IAC30Common14 : IAC30Common13
    {
        /// <summary>
        /// CreateFieldbusDataFile
        /// </summary>
        /// <param name="parameters"></param>
        void CreateFieldbusDataFile(IParameterSetProvider parameters);
    }

    #endregion

    /// <summary>
    /// IElreViaDeviceScan
    /// </summary>
    [ReleasedInterface]
    public interface IElreViaDeviceScan
    {
        /// <summary>
        /// DriveScanComplete
        /// </summary>
        event EventHandler DriveScanComplete;

        /// <summary>
        /// GetCachedDrives
        /// </summary>
        void GetCachedDrives();

        /// <summary>
        /// GetDriveInfo
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        bool GetDriveInfo(IInverterDrive drive);

        /// <summary>
        /// Is Detection Running
        /// </summary>
        bool IsDetectionRunning { get; }

        /// <summary>
        /// Start device detection
        /// For UDP initiate search call
        /// must raise message Received event with object search results
        /// </summary>
        /// <param name="statusCallback">performs the device detection status callback method </param>
        /// <param name="completeCallback">performs the device detection complete callback method</param>
        void StartDeviceDetection(DetectionStatusCallback statusCallback, DetectionCompleteCallback completeCallback);

        /// <summary>
        /// Updates the Device Detection Progress
        /// </summary>
        void UpdateDeviceDetectionProgress();

        /// <summary>
        /// FoundDrives
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<IInverterDrive> FoundDrives { get; }

        /// <summary>
        /// CheckCachedDriveExists
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        bool CheckCachedDriveExists(IInverterDrive drive);
    }

    /// <summary>
    /// IElreViaDeviceScan1
    /// </summary>
    [ReleasedInterface]
    public interface IElreViaDeviceScan1 : IElreViaDeviceScan
    {
        /// <summary>
        /// Start device detection
        /// For UDP initiate search call 
        /// must raise message Received event with object search results
        /// Here IP detection done will be on the fly and result will be repsonded back to Shell Communication
        /// </summary>       
        /// <param name="statusCallback">performs the device detection status callback method </param>
        /// <param name="completeCallback">performs the device detection complete callback method</param>
        /// <param name="ipaddress">ip address of the drive (actual device not child device) to be found</param>
        /// <returns></returns>
        bool StartDeviceDetection(DetectionStatusCallback statusCallback, DetectionCompleteCallback completeCallback, System.Net.IPAddress ipaddress = null);
    }

    #region Releasedinterfaces 5
    /// <summary>
    /// IControlRoutingClass
    /// </summary>
    [Obsolete]
    [ReleasedInterfaceAttribute()]
    public interface IControlRoutingClass
    {
        /// <summary>
        /// IIO Source
        /// </summary>
        IIO Source { get; set; }
        /// <summary>
        /// ISignal Signal
        /// </summary>
        ISignal Signal { get; set; }
        /// <summary>
        /// List<ISignal> Signals
        /// </summary>
        List<ISignal> Signals { get; set; }
        /// <summary>
        /// string PinName
        /// </summary>
        string PinName { get; }
        /// <summary>
        /// bool InUse
        /// </summary>
        bool InUse { get; }
    }

    /// <summary>
    /// ICFCCustomToolBoxManager
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface ICFCCustomToolBoxManager
    {
        /// <summary>
        /// List<ICFCCustomToolBoxItem>
        /// </summary>
        List<PELTELOR.ElreVia.CFCObject.ICFCCustomToolBoxItem> CustomToolBoxItems { get; }
        /// <summary>
        /// Dictionary<string, List<IDataElementNode6>>
        /// </summary>
        Dictionary<string, List<IDataElementNode6>> ParameterLists { get; }
    }

    /// <summary>
    /// ICFCCustomToolBoxManager1
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface ICFCCustomToolBoxManager1 : ICFCCustomToolBoxManager
    {
        /// <summary>
        /// RegenerateParameterLists
        /// </summary>
        void RegenerateParameterLists();
    }

    /// <summary>
    /// ICFCCustomToolBoxManager2
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface ICFCCustomToolBoxManager2 : ICFCCustomToolBoxManager1
    {
        /// <summary>
        /// RefreshCfcToolBoxForLibraries
        /// </summary>
        void RefreshCfcToolBoxForLibraries();

        /// <summary>
        /// RemoveDseFolder
        /// </summary>
        void RemoveDseFolder();
    }

    /// <summary>
    /// ICFCCustomToolBoxManagerFactory
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface ICFCCustomToolBoxManagerFactory
    {
        /// <summary>
        /// ICFCCustomToolBoxManager
        /// </summary>
        ICFCCustomToolBoxManager CFCCustomToolBoxManager { get; }
    }

    /// <summary>
    /// IChangeProgressCallbackDelegate
    /// </summary>
    [ReleasedInterface]
    public interface IChangeProgressCallbackDelegate
    {
        /// <summary>
        /// ChangeProgessCallback
        /// </summary>
        /// <param name="newCallbackDelegate"></param>
        void ChangeProgressCallback(IProgressCallback newCallbackDelegate);
    }

    /// <summary>
    /// IChildValues
    /// </summary>
    [ReleasedInterface()]
    public interface IChildValues
    {
        /// <summary>
        /// string ChildName
        /// </summary>
        string ChildName { get; set; }
        /// <summary>
        /// Dictionary<object, object> ParentChildLookup
        /// </summary>
        Dictionary<object, object> ParentChildLookup { get; }
        /// <summary>
        /// int ChildTag
        /// </summary>
        int ChildTag { get; set; }
        /// <summary>
        /// string ChildType
        /// </summary>
        string ChildType { get; set; }
        /// <summary>
        /// ToString
        /// </summary>
        string ToString();
        /// <summary>
        /// IDataElementNode ChildParameter
        /// </summary>
        IDataElementNode ChildParameter { get; set; }
        /// <summary>
        /// PopulateParentChildLookup
        /// </summary>
        /// <param name="parentValues"></param>
        /// <returns></returns>
        bool PopulateParentChildLookup(IParentValues parentValues);
        /// <summary>
        /// SetValue
        /// </summary>
        /// <param name="parentValue"></param>
        void SetValue(object parentValue);
    }

    /// <summary>
    /// IChildValues1
    /// </summary>
    [ReleasedInterface()]
    public interface IChildValues1 : IChildValues
    {
        /// <summary>
        /// SetValueToWrite
        /// </summary>
        /// <param name="parentValue"></param>
        void SetValueToWrite(object parentValue);
    }

    /// <summary>
    /// DataElementNode
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNode : INotifyPropertyChanged
    {
        /// <summary>
        /// bool ChildrenVisible
        /// </summary>
        bool ChildrenVisible { get; set; }

        /// <summary>
        /// DataElement
        /// </summary>
        IDataElement2 DataElement { get; }

        /// <summary>
        /// string Error
        /// </summary>
        string Error { get; set; }

        /// <summary>
        /// bool HasError
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// string Max
        /// </summary>
        string Max { get; }

        /// <summary>
        /// string Min
        /// </summary>
        string Min { get; }

        /// <summary>
        /// object OnlineValue
        /// </summary>
        object OnlineValue { get; }

        /// <summary>
        /// string PathName
        /// </summary>
        string PathName { get; }

        /// <summary>
        /// string Path
        /// </summary>
        string Path { get; }

        /// <summary>
        /// object PreparedOnlineValue
        /// </summary>
        object PreparedOnlineValue { get; set; }

        /// <summary>
        /// string PreparedOnlineParameter
        /// </summary>
        string PreparedOnlineParameter { get; set; }

        /// <summary>
        /// RangeHint
        /// </summary>
        string RangeHint { get; }

        /// <summary>
        /// string HelpKeyWord
        /// </summary>
        string HelpKeyWord { get; }

        /// <summary>
        /// DataType
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Type Terse
        /// </summary>
        string TypeTerse { get; }

        /// <summary>
        /// Unit
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// Value
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// DisplayValue
        /// </summary>
        string DisplayValue { get; }

        /// <summary>
        /// TimeValue
        /// </summary>
        string TimeValue { get; set; }

        /// <summary>
        /// OriginalValue
        /// </summary>
        object OriginalValue { get; }

        /// <summary>
        /// string TagAndName
        /// </summary>
        string TagAndName { get; }

        /// <summary>
        /// string VisibleName
        /// </summary>
        string VisibleName { get; }

        /// <summary>
        /// string Description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Parent IParameterSection3
        /// </summary>
        IParameterSection3 ParentSection { get; }

        /// <summary>
        /// IOnlineVarRef OnlineVarRef
        /// </summary>
        IOnlineVarRef OnlineVarRef { get; set; }

        /// <summary>
        /// bool IsMonitored
        /// </summary>
        bool IsMonitored { get; set; }

        /// <summary>
        /// bool IsBitField
        /// </summary>
        bool IsBitfield { get; }

        /// <summary>
        /// bool IsEnum
        /// </summary>
        bool IsEnum { get; }

        /// <summary>
        /// IEnumerationValue[] EnumerationValues
        /// </summary>
        IEnumerationValue[] EnumerationValues { get; }

        /// <summary>
        /// IParameter
        /// </summary>
        IParameter Parameter { get; }

        /// <summary>
        /// bool IsOnline
        /// </summary>
        bool IsOnline { get; set; }

        /// <summary>
        /// bool IsReadOnly
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// bool IsVisible
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Timestamp
        /// </summary>
        string Timestamp { get; }

        /// <summary>
        /// StartMonitoring
        /// </summary>
        void StartMonitoring();

        /// <summary>
        /// StopMonitoring
        /// </summary>
        void StopMonitoring();

        /// <summary>
        /// bool HasChildren
        /// </summary>
        bool HasChildren { get; }

        /// <summary>
        /// Children
        /// </summary>
        List<IDataElementNode> Children { get; }

        /// <summary>
        /// uint BitOffset
        /// </summary>
        uint BitOffset { get; }

        /// <summary>
        /// OnlineWriteUpdate
        /// </summary>
        void OnlineWriteUpdate();

        /// <summary>
        /// Download
        /// </summary>
        bool Download { get; set; }

        /// <summary>
        /// IndexInDevDesc
        /// </summary>
        long IndexInDevDesc { get; }

        /// <summary>
        /// VisibleOnScreen
        /// </summary>
        bool VisibleOnScreen { get; set; }

        /// <summary>
        /// Precision
        /// </summary>
        Nullable<int> Precision { get; set; }

        /// <summary>
        /// ushort MaxBytes
        /// </summary>
        ushort MaxBytes { get; }

        /// <summary>
        /// int StringLength
        /// </summary>
        int StringLength { get; }
        /// <summary>
        /// Gets Enum Index
        /// </summary>
        /// <returns>Enum Index</returns>
        /// <param name="enumValue">value to pass. typically could be PreparedOnlineValue</param>
        string GetEnumIndex(object enumValue);

        /// <summary>
        /// SetValue
        /// </summary>
        /// <param name="bytes"></param>
        void SetValue(byte[] bytes);

        /// <summary>
        /// SetPrepareOnlineValue
        /// </summary>
        void SetPrepareOnlineValue();

        /// <summary>
        /// ParameterId
        /// </summary>
        long ParameterId { get; }
    }

    /// <summary>
    /// IDataElementNode1
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNode1 : INotifyPropertyChanged
    {
        /// <summary>
        /// SuspendMonitoring
        /// </summary>
        void SuspendMonitoring();
    }

    /// <summary>
    /// IDataElementNode3
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNode3 : IDataElementNode2, IDataElementNode1
    {
        /// <summary>
        /// SetValueInDriveAtLogin
        /// </summary>
        /// <param name="bytes"></param>
        void SetValueInDriveAtLogin(byte[] bytes);

        /// <summary>
        /// SetValueInDriveAtLogin
        /// </summary>
        /// <param name="value"></param>
        void SetValueInDriveAtLogin(object value);

        /// <summary>
        /// for Bitfieldelements only to indicate "different values in the child bits" at login
        /// </summary>
        void SetValueInDriveAtLoginToNull();

        /// <summary>
        /// SetValueToDefault
        /// </summary>
        void SetValueToDefault();

        /// <summary>
        /// ValueInDriveAtLogin
        /// </summary>
        object ValueInDriveAtLogin { get; }

        /// <summary>
        /// ParameterSyncMode
        /// </summary>
        ParameterSyncMode ParameterSyncMode { get; set; }

        /// <summary>
        /// this[int index, bool getValueInDriveAtLogin = false]
        /// </summary>
        object this[int index, bool getValueInDriveAtLogin = false] { get; }

        /// <summary>
        /// takes into account the current ParameterSyncMode
        /// and the original values (for offline access)
        /// </summary>
        bool ParameterSynchronized { get; }
    }

    /// <summary>
    /// IDataElementNode4
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNode4 : IDataElementNode3
    {
        /// <summary>
        /// SubPathName
        /// </summary>
        string SubPathName { get; }
    }

    /// <summary>
    /// IDataElementNode5
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNode5 : IDataElementNode4
    {
        /// <summary>
        /// List<IBitFieldElement> BitFieldElements
        /// </summary>
        List<IBitFieldElement> BitFieldOnlineElements { get; }

        /// <summary>
        /// ChildIndex
        /// </summary>
        uint ChildIndex { get; }

        /// <summary>
        /// ValueToWrite
        /// </summary>
        object ValueToWrite { get; set; }

        /// <summary>
        /// ParameterSignatureInDrive
        /// </summary>
        uint ParameterSignatureInDrive { get; }

        /// <summary>
        /// ParameterSignatureInTool
        /// </summary>
        uint ParameterSignatureInTool { get; }

        /// <summary>
        /// SetParamterSignatureInDrive
        /// </summary>
        /// <param name="buffer"></param>
        void SetParameterSignatureInDrive(byte[] buffer);

        /// <summary>
        /// IsSignatureMatching
        /// </summary>
        bool IsSignatureMatching { get; }

        /// <summary>
        /// DefaultValue
        /// </summary>
        object DefaultValue { get; }

        /// <summary>
        /// SetValueToDefault
        /// </summary>
        void SetValueToDefault(bool resetOriginalValue);

        /// <summary>
        /// IsDependantChild
        /// </summary>
        bool IsDependantChild { get; set; }

        /// <summary>
        /// Indexer
        /// </summary>
        object this[int index] { get; }

        /// <summary>
        /// set the 'ParameterSynchronized' value
        /// setting this overrides the calculation
        /// normal couclation involves checking the ValueInDriveAtLogin
        /// and the original value in the device description
        /// that data is not always at hand during xml serialization
        /// so this interface has been created to allow it to be set in that process
        /// </summary>
        /// <param name="isSynchronized"></param>
        void SetParameterSynchronized(bool isSynchronized);
    }

    /// <summary>
    /// IDataElementNode6
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNode6 : IDataElementNode5, IHasIsReserved
    {
        /// <summary>
        /// BaseType
        /// </summary>
        string BaseType { get; }
    }
    #endregion

    #region Releasedinterfaces 6
    /// <summary>
    /// IDataElementValidator
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNodeValidator
    {
        /// <summary>
        /// RangeString
        /// </summary>
        /// <returns></returns>
        string RangeString();

        /// <summary>
        /// BytesToObjectValue
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        object BytesToObjectValue(byte[] bytes);

        /// <summary>
        /// RangeStringFormat
        /// </summary>
        /// <returns></returns>
        string RangeStringFormat { get; }

        /// <summary>
        /// ValueChanged
        /// </summary>
        /// <param name="originalValue">The original single value</param>
        /// <param name="newValue">new value</param>
        bool ValueChanged(object originalValue, object newValue);

        /// <summary>
        /// VerifyValue
        /// </summary>
        /// <param name="stringToVerify">value to be checked</param>
        /// <param name="conversionStatus">the conversion status</param>
        object VerifyValue(object stringToVerify, out ConversionStatus conversionStatus);

        /// <summary>
        /// Value
        /// </summary>
        /// <param name="originalValue"></param>
        /// <returns></returns>
        object Value(object originalValue);
    }

    /// <summary>
    /// IDataElementValidator1
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNodeValidator1 : IDataElementNodeValidator
    {
        /// <summary>
        /// GetPreparedOnlineValueForReading
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        object GetPreparedOnlineValueForReading(object value);

        /// <summary>
        /// GetPreparedOnlineValueForWriting
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        object GetPreparedOnlineValueForWriting(object value);
    }

    /// <summary>
    /// IDataElementValidator3
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNodeValidator3 : IDataElementNodeValidator2
    {
        /// <summary>
        /// ParameterSignatureInTool
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        uint ParameterSignatureInTool(IDataElementNode5 node);
    }

    /// <summary>
    /// IDataElementValidatorFactory
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDataElementNodeValidatorFactory
    {
        /// <summary>
        /// GetValidator
        /// </summary>
        /// <param name="dataElement"></param>
        /// <returns></returns>
        IDataElementNodeValidator GetValidator(IDataElement2 dataElement);

        /// <summary>
        /// ParseType
        /// </summary>
        /// <param name="stType"></param>
        /// <returns></returns>
        ICompiledType ParseType(string stType);
    }

    /// <summary>
    /// IDefault
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDefault
    {
        /// <summary>
        /// List<IChildValues> ChildValueList
        /// </summary>
        List<IChildValues> ChildValuesList { get; set; }
        /// <summary>
        /// IParentValues
        /// </summary>
        IParentValues ParentValues { get; set; }
        /// <summary>
        /// string ParentName
        /// </summary>
        string ParentName { get; set; }
        /// <summary>
        /// int ParentTag
        /// </summary>
        int ParentTag { get; set; }
        /// <summary>
        /// ColumnCount
        /// </summary>
        int ColumnCount { get; set; }
        /// <summary>
        /// IDataElementNode ParentParameter
        /// </summary>
        IDataElementNode ParentParameter { get; set; }
        /// <summary>
        /// ToString
        /// </summary>
        string ToString();
    }

    /// <summary>
    /// IDownloadWasIs
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDownloadWasIs
    {
        /// <summary>
        /// VisibleName
        /// </summary>
        String VisibleName { get; set; }
        /// <summary>
        /// string Path
        /// </summary>
        String PathName { get; set; }
        /// <summary>
        /// ParameterId
        /// </summary>
        Int64 ParameterId { get; set; }
        /// <summary>
        /// Project Is in string appropriate form
        /// </summary>
        object ProjectIs { get; set; }
        /// <summary>
        /// Project Was in string appropriate form
        /// </summary>
        object ProjectWas { get; set; }
        /// <summary>
        /// Drive Is
        /// </summary>
        object DriveIs { get; set; }
        /// <summary>
        /// Drive Was
        /// </summary>
        object DriveWas { get; set; }
        /// <summary>
        /// Parameter Value Synchronised status (DriveToProject), ByParameter, ProjectToDrive)
        /// </summary>
        ParameterSyncMode ParameterSyncMode { get; set; }
    }

    /// <summary>
    /// Download To Drive
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface IDownloadToDrive
    {
        /// <summary>
        /// IsDownloadToDrivedChanged
        /// Publish change events to the view.         
        /// </summary>
        event EventHandler DownloadToDriveChanged;

        /// <summary>
        /// DownloadToDrive
        /// </summary>
        Nullable<bool> DownloadToDrive { get; set; }

        /// <summary>
        /// SetDownloadToDrive
        /// </summary>
        /// <param name="value">value: true, false, null (same as true, but object did not require download</param>
        /// <param name="updateChildren">update children downloadToDrive flag</param>
        /// <param name="updateParent">true to update parent object if ALL children are downloadToDrive enabled</param>
        void SetDownloadToDrive(Nullable<bool> value, bool updateChildren, bool updateParent);
    }
    #endregion

    #region Other Interfaces

    #region IAddSoftParameter
    /// <summary>
    /// IAddSoftParameter
    /// </summary>
    [Obsolete]
    [ReleasedInterfaceAttribute()]
    public interface IAddSoftParameter
    {
        #region SoftParameterEnum
        /// <summary>
        /// AddSoftParameterEnum
        /// </summary>
        /// <param name="softParameterEnum"></param>
        /// <returns></returns>
        bool AddSoftParameterEnum(SoftParameters.ISoftParameterEnum softParameterEnum);
        /// <summary>
        /// RemoveSoftParameterEnum
        /// </summary>
        /// <param name="softParameterEnumToRemove"></param>
        void RemoveSoftParameterEnum(SoftParameters.ISoftParameterEnum softParameterEnumToRemove);
        #endregion

        #region SoftParameter
        /// <summary>
        /// AddSoftParameter
        /// </summary>
        /// <param name="softParameter"></param>
        /// <returns></returns>
        bool AddSoftParameter(SoftParameters.ISoftParameter softParameter);
        /// <summary>
        /// RemoveSoftParameter
        /// </summary>
        /// <param name="id"></param>
        void RemoveSoftParameter(Int64 id);
        #endregion
    }
    #endregion

    #endregion

    #region Firmware Help related Interfaces
    #region IDriveInfoService
    /// <summary>
    /// IDriveInfoService       
    /// </summary>
    [ReleasedInterface()]
    public interface IDriveInfoService
    {
        /// <summary>
        /// GetParameterValues
        /// </summary>
        /// <param name="basicParameterInfo"></param>
        void GetParameterValues(List<IBasicParameterInfo> basicParameterInfo);
    }
    #endregion

    #region IDriveInfoService1
    /// <summary>
    /// IDriveInfoService1:IDriveInfoService
    /// </summary>
    [ReleasedInterface()]
    public interface IDriveInfoService1 : IDriveInfoService
    {
        /// <summary>
        /// GetAppSignatures
        /// </summary>
        /// <param name="codeSignatureGuid"></param>
        /// <param name="dataSignatureGuid"></param>
        void GetAppSignatures(out Guid codeSignatureGuid, out Guid dataSignatureGuid);
    }
    #endregion

    #region IBasicParameterInfo
    /// <summary>
    /// IBasicParameterInfo
    /// </summary>
    [ReleasedInterface()]
    public interface IBasicParameterInfo
    {
        /// <summary>
        /// ParameterId
        /// </summary>
        Int64 ParameterId { get; set; }
        /// <summary>
        /// ParameterName
        /// </summary>
        String ParameterName { get; set; }
        /// <summary>
        /// Value
        /// </summary>
        String Value { get; }
        /// <summary>
        /// Raw Value
        /// </summary>
        byte[] RawValue { get; set; }
        /// <summary>
        /// MaxBytes
        /// </summary>
        ushort MaxBytes { get; set; }
        /// <summary>
        /// Error if there
        /// </summary>
        String Error { get; set; }
    }
    #endregion

    #region IBitField
    /// <summary>
    /// IBitField
    /// </summary>
    [ReleasedInterface()]
    public interface IBitFieldElement
    {
        /// <summary>
        /// Index
        /// </summary>
        uint Index { get; }
        /// <summary>
        ///  Name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Value
        /// </summary>
        bool Value { get; }
    }
    #endregion
    #endregion

    #region Releasedinterfaces 4

    /// <summary>
    /// IDeviceIdent
    /// </summary>
    [ReleasedInterface()]
    public interface IDeviceIdent
    {
        /// <summary>
        /// String ToString
        /// </summary>
        String ToString();
    }

    /// <summary>
    /// IDeviceIdent1
    /// </summary>
    [ReleasedInterface()]
    public interface IDeviceIdent1 : IDeviceIdent
    {
        /// <summary>
        /// TargetId        
        /// </summary>
        String TargetId { get; }
    }

    /// <summary>
    /// IDeviceIdent2
    /// </summary>
    [ReleasedInterface()]
    public interface IDeviceIdent2 : IDeviceIdent1
    {
        /// <summary>
        /// Version
        /// </summary>
        Int64 Version { get; }
    }

    #endregion
}
