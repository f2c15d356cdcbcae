// The part's Strings resource class: each text the part reads.
namespace PELTELOR.ElreVia.Ethercat
{
    using System;

    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.Ethercat.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Bitmap Add
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Add", resourceCulture); }
        }

        internal static string ButtonScanAssignAddress
        {
            get { return ResourceManager.GetString("ButtonScanAssignAddress", resourceCulture); }
        }

        internal static string ColumnDescription
        {
            get { return ResourceManager.GetString("ColumnDescription", resourceCulture); }
        }

        internal static string ColumnMacAddress
        {
            get { return ResourceManager.GetString("ColumnMacAddress", resourceCulture); }
        }

        internal static string ColumnName
        {
            get { return ResourceManager.GetString("ColumnName", resourceCulture); }
        }

        internal static string ColumnScanAliasAddress
        {
            get { return ResourceManager.GetString("ColumnScanAliasAddress", resourceCulture); }
        }

        internal static string DefaultSyncUnit
        {
            get { return ResourceManager.GetString("DefaultSyncUnit", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Delete
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Delete", resourceCulture); }
        }

        internal static string DeleteSDO
        {
            get { return ResourceManager.GetString("DeleteSDO", resourceCulture); }
        }

        internal static string Delete_Query
        {
            get { return ResourceManager.GetString("Delete_Query", resourceCulture); }
        }

        internal static string DeviceAttention
        {
            get { return ResourceManager.GetString("DeviceAttention", resourceCulture); }
        }

        internal static string DiagTypeError
        {
            get { return ResourceManager.GetString("DiagTypeError", resourceCulture); }
        }

        internal static string DiagTypeInfo
        {
            get { return ResourceManager.GetString("DiagTypeInfo", resourceCulture); }
        }

        internal static string DiagTypeWarning
        {
            get { return ResourceManager.GetString("DiagTypeWarning", resourceCulture); }
        }

        internal static string EL6224SettingsPageName
        {
            get { return ResourceManager.GetString("EL6224SettingsPageName", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Edit
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Edit", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap EditCopy
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EditCopy", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap EditCut
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EditCut", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap EditPaste
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EditPaste", resourceCulture); }
        }

        internal static global::System.Drawing.Icon Error1
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Error1", resourceCulture); }
        }

        internal static string ErrorAdapterUnkown
        {
            get { return ResourceManager.GetString("ErrorAdapterUnkown", resourceCulture); }
        }

        internal static string ErrorAliasAddressDouble
        {
            get { return ResourceManager.GetString("ErrorAliasAddressDouble", resourceCulture); }
        }

        internal static string ErrorDevDescMissing
        {
            get { return ResourceManager.GetString("ErrorDevDescMissing", resourceCulture); }
        }

        internal static string ErrorECATFoE_0
        {
            get { return ResourceManager.GetString("ErrorECATFoE_0", resourceCulture); }
        }

        internal static string ErrorECATFoE_1
        {
            get { return ResourceManager.GetString("ErrorECATFoE_1", resourceCulture); }
        }

        internal static string ErrorECATFoE_10
        {
            get { return ResourceManager.GetString("ErrorECATFoE_10", resourceCulture); }
        }

        internal static string ErrorECATFoE_2
        {
            get { return ResourceManager.GetString("ErrorECATFoE_2", resourceCulture); }
        }

        internal static string ErrorECATFoE_200
        {
            get { return ResourceManager.GetString("ErrorECATFoE_200", resourceCulture); }
        }

        internal static string ErrorECATFoE_201
        {
            get { return ResourceManager.GetString("ErrorECATFoE_201", resourceCulture); }
        }

        internal static string ErrorECATFoE_202
        {
            get { return ResourceManager.GetString("ErrorECATFoE_202", resourceCulture); }
        }

        internal static string ErrorECATFoE_3
        {
            get { return ResourceManager.GetString("ErrorECATFoE_3", resourceCulture); }
        }

        internal static string ErrorECATFoE_4
        {
            get { return ResourceManager.GetString("ErrorECATFoE_4", resourceCulture); }
        }

        internal static string ErrorECATFoE_5
        {
            get { return ResourceManager.GetString("ErrorECATFoE_5", resourceCulture); }
        }

        internal static string ErrorECATFoE_6
        {
            get { return ResourceManager.GetString("ErrorECATFoE_6", resourceCulture); }
        }

        internal static string ErrorECATFoE_7
        {
            get { return ResourceManager.GetString("ErrorECATFoE_7", resourceCulture); }
        }

        internal static string ErrorECATFoE_8
        {
            get { return ResourceManager.GetString("ErrorECATFoE_8", resourceCulture); }
        }

        internal static string ErrorECATFoE_9
        {
            get { return ResourceManager.GetString("ErrorECATFoE_9", resourceCulture); }
        }

        internal static string ErrorECATFoE_GeneralError
        {
            get { return ResourceManager.GetString("ErrorECATFoE_GeneralError", resourceCulture); }
        }

        internal static string ErrorExportNotInstalledDevDesc
        {
            get { return ResourceManager.GetString("ErrorExportNotInstalledDevDesc", resourceCulture); }
        }

        internal static string ErrorExportingXML
        {
            get { return ResourceManager.GetString("ErrorExportingXML", resourceCulture); }
        }

        internal static string ErrorFQuameVikAddressDouble
        {
            get { return ResourceManager.GetString("ErrorFQuameVikAddressDouble", resourceCulture); }
        }

        internal static string ErrorIPAddressDouble
        {
            get { return ResourceManager.GetString("ErrorIPAddressDouble", resourceCulture); }
        }

        internal static string ErrorImportXml
        {
            get { return ResourceManager.GetString("ErrorImportXml", resourceCulture); }
        }

        internal static string ErrorNoExternalSync
        {
            get { return ResourceManager.GetString("ErrorNoExternalSync", resourceCulture); }
        }

        internal static string ErrorOptionalDevice
        {
            get { return ResourceManager.GetString("ErrorOptionalDevice", resourceCulture); }
        }

        internal static string ErrorParsingMessage
        {
            get { return ResourceManager.GetString("ErrorParsingMessage", resourceCulture); }
        }

        internal static string ErrorPdoUpload
        {
            get { return ResourceManager.GetString("ErrorPdoUpload", resourceCulture); }
        }

        internal static string ErrorSdoService
        {
            get { return ResourceManager.GetString("ErrorSdoService", resourceCulture); }
        }

        internal static string ErrorServiceUnknown
        {
            get { return ResourceManager.GetString("ErrorServiceUnknown", resourceCulture); }
        }

        internal static string ErrorSetSourceMacID
        {
            get { return ResourceManager.GetString("ErrorSetSourceMacID", resourceCulture); }
        }

        internal static string ErrorTaskCycleTime
        {
            get { return ResourceManager.GetString("ErrorTaskCycleTime", resourceCulture); }
        }

        internal static string ErrorTypeMismatch
        {
            get { return ResourceManager.GetString("ErrorTypeMismatch", resourceCulture); }
        }

        internal static string ErrorUnknownTextID
        {
            get { return ResourceManager.GetString("ErrorUnknownTextID", resourceCulture); }
        }

        internal static string ErrorUpdateNotInstalledDevDesc
        {
            get { return ResourceManager.GetString("ErrorUpdateNotInstalledDevDesc", resourceCulture); }
        }

        internal static string ErrorXmlNameMissing
        {
            get { return ResourceManager.GetString("ErrorXmlNameMissing", resourceCulture); }
        }

        internal static string Error_Value_not_allowed
        {
            get { return ResourceManager.GetString("Error_Value_not_allowed", resourceCulture); }
        }

        internal static string EtherCATCoEOnlinePageName
        {
            get { return ResourceManager.GetString("EtherCATCoEOnlinePageName", resourceCulture); }
        }

        internal static string EtherCATDiagHistoryPageName
        {
            get { return ResourceManager.GetString("EtherCATDiagHistoryPageName", resourceCulture); }
        }

        internal static string EtherCATEoEPageName
        {
            get { return ResourceManager.GetString("EtherCATEoEPageName", resourceCulture); }
        }

        internal static string EtherCATExpertProcessDataPageName
        {
            get { return ResourceManager.GetString("EtherCATExpertProcessDataPageName", resourceCulture); }
        }

        internal static string EtherCATFirmwareFiles_Filter
        {
            get { return ResourceManager.GetString("EtherCATFirmwareFiles_Filter", resourceCulture); }
        }

        internal static string EtherCATMasterPageName
        {
            get { return ResourceManager.GetString("EtherCATMasterPageName", resourceCulture); }
        }

        internal static string EtherCATOnlinePageName
        {
            get { return ResourceManager.GetString("EtherCATOnlinePageName", resourceCulture); }
        }

        internal static string EtherCATProcessDataPageName
        {
            get { return ResourceManager.GetString("EtherCATProcessDataPageName", resourceCulture); }
        }

        internal static string EtherCATSDOPageName
        {
            get { return ResourceManager.GetString("EtherCATSDOPageName", resourceCulture); }
        }

        internal static string EtherCATTerminalConfiguration_Filter
        {
            get { return ResourceManager.GetString("EtherCATTerminalConfiguration_Filter", resourceCulture); }
        }

        internal static string EthercatSyncUnitPageName
        {
            get { return ResourceManager.GetString("EthercatSyncUnitPageName", resourceCulture); }
        }

        internal static string FlagAcknowledged
        {
            get { return ResourceManager.GetString("FlagAcknowledged", resourceCulture); }
        }

        internal static string FlagNotAcknowledged
        {
            get { return ResourceManager.GetString("FlagNotAcknowledged", resourceCulture); }
        }

        internal static global::System.Drawing.Icon Info
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Info", resourceCulture); }
        }

        internal static string Input_Name
        {
            get { return ResourceManager.GetString("Input_Name", resourceCulture); }
        }

        internal static string LabelPdoAssignment
        {
            get { return ResourceManager.GetString("LabelPdoAssignment", resourceCulture); }
        }

        internal static string LabelPdoContent
        {
            get { return ResourceManager.GetString("LabelPdoContent", resourceCulture); }
        }

        internal static string MbxIn_Name
        {
            get { return ResourceManager.GetString("MbxIn_Name", resourceCulture); }
        }

        internal static string MbxOut_Name
        {
            get { return ResourceManager.GetString("MbxOut_Name", resourceCulture); }
        }

        internal static string MessageWriteEEprom
        {
            get { return ResourceManager.GetString("MessageWriteEEprom", resourceCulture); }
        }

        internal static string MessageWriteEEpromWatchdogExpired
        {
            get { return ResourceManager.GetString("MessageWriteEEpromWatchdogExpired", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap MoveDown
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MoveDown", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap MoveUp
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MoveUp", resourceCulture); }
        }

        internal static string No_Gateway
        {
            get { return ResourceManager.GetString("No_Gateway", resourceCulture); }
        }

        internal static string NotEtherCATXML
        {
            get { return ResourceManager.GetString("NotEtherCATXML", resourceCulture); }
        }

        internal static string OperationMode_BootStrap
        {
            get { return ResourceManager.GetString("OperationMode_BootStrap", resourceCulture); }
        }

        internal static string OperationMode_Init
        {
            get { return ResourceManager.GetString("OperationMode_Init", resourceCulture); }
        }

        internal static string OperationMode_Operational
        {
            get { return ResourceManager.GetString("OperationMode_Operational", resourceCulture); }
        }

        internal static string OperationMode_Preoperational
        {
            get { return ResourceManager.GetString("OperationMode_Preoperational", resourceCulture); }
        }

        internal static string OperationMode_SafeOperational
        {
            get { return ResourceManager.GetString("OperationMode_SafeOperational", resourceCulture); }
        }

        internal static string Output_Name
        {
            get { return ResourceManager.GetString("Output_Name", resourceCulture); }
        }

        internal static string PDO_Fixed
        {
            get { return ResourceManager.GetString("PDO_Fixed", resourceCulture); }
        }

        internal static string ProcessDataExcluded
        {
            get { return ResourceManager.GetString("ProcessDataExcluded", resourceCulture); }
        }

        internal static string PromptDeleteSyncUnit
        {
            get { return ResourceManager.GetString("PromptDeleteSyncUnit", resourceCulture); }
        }

        internal static string QueryImportXml
        {
            get { return ResourceManager.GetString("QueryImportXml", resourceCulture); }
        }

        internal static string ReadDictionary
        {
            get { return ResourceManager.GetString("ReadDictionary", resourceCulture); }
        }

        internal static string SafetyParameterPageName
        {
            get { return ResourceManager.GetString("SafetyParameterPageName", resourceCulture); }
        }

        internal static string TreetableColumnAbort
        {
            get { return ResourceManager.GetString("TreetableColumnAbort", resourceCulture); }
        }

        internal static string TreetableColumnBitLength
        {
            get { return ResourceManager.GetString("TreetableColumnBitLength", resourceCulture); }
        }

        internal static string TreetableColumnComment
        {
            get { return ResourceManager.GetString("TreetableColumnComment", resourceCulture); }
        }

        internal static string TreetableColumnDefault
        {
            get { return ResourceManager.GetString("TreetableColumnDefault", resourceCulture); }
        }

        internal static string TreetableColumnDeviceName
        {
            get { return ResourceManager.GetString("TreetableColumnDeviceName", resourceCulture); }
        }

        internal static string TreetableColumnFlags
        {
            get { return ResourceManager.GetString("TreetableColumnFlags", resourceCulture); }
        }

        internal static string TreetableColumnIDN
        {
            get { return ResourceManager.GetString("TreetableColumnIDN", resourceCulture); }
        }

        internal static string TreetableColumnIndexSubIndex
        {
            get { return ResourceManager.GetString("TreetableColumnIndexSubIndex", resourceCulture); }
        }

        internal static string TreetableColumnJump
        {
            get { return ResourceManager.GetString("TreetableColumnJump", resourceCulture); }
        }

        internal static string TreetableColumnLine
        {
            get { return ResourceManager.GetString("TreetableColumnLine", resourceCulture); }
        }

        internal static string TreetableColumnMessage
        {
            get { return ResourceManager.GetString("TreetableColumnMessage", resourceCulture); }
        }

        internal static string TreetableColumnName
        {
            get { return ResourceManager.GetString("TreetableColumnName", resourceCulture); }
        }

        internal static string TreetableColumnNextLine
        {
            get { return ResourceManager.GetString("TreetableColumnNextLine", resourceCulture); }
        }

        internal static string TreetableColumnSyncUnit
        {
            get { return ResourceManager.GetString("TreetableColumnSyncUnit", resourceCulture); }
        }

        internal static string TreetableColumnTimeStamp
        {
            get { return ResourceManager.GetString("TreetableColumnTimeStamp", resourceCulture); }
        }

        internal static string TreetableColumnType
        {
            get { return ResourceManager.GetString("TreetableColumnType", resourceCulture); }
        }

        internal static string TreetableColumnValue
        {
            get { return ResourceManager.GetString("TreetableColumnValue", resourceCulture); }
        }

        internal static string Unknown_Name
        {
            get { return ResourceManager.GetString("Unknown_Name", resourceCulture); }
        }

        internal static string UnsupportedDatatype
        {
            get { return ResourceManager.GetString("UnsupportedDatatype", resourceCulture); }
        }

        internal static string ValueOutsideLimits
        {
            get { return ResourceManager.GetString("ValueOutsideLimits", resourceCulture); }
        }

        internal static string VerifyEepromFailed
        {
            get { return ResourceManager.GetString("VerifyEepromFailed", resourceCulture); }
        }

        internal static global::System.Drawing.Icon Warning
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Warning", resourceCulture); }
        }

        internal static string Wrong_MACAddress
        {
            get { return ResourceManager.GetString("Wrong_MACAddress", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap logo
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("logo", resourceCulture); }
        }
    }
}
