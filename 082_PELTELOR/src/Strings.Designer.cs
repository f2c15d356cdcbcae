namespace PELTELOR.ElreVia.OnlineManager {
    using System;

    /// <summary>
    ///   A strongly-typed resource class for the texts of this part (Strings.resx beside it).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.OnlineManager.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AppInvalidException {
            get {
                return ResourceManager.GetString("AppInvalidException", resourceCulture);
            }
        }

        internal static string ApplicationNotLoggedIn {
            get {
                return ResourceManager.GetString("ApplicationNotLoggedIn", resourceCulture);
            }
        }

        internal static string BreakpointCodeTooComplex {
            get {
                return ResourceManager.GetString("BreakpointCodeTooComplex", resourceCulture);
            }
        }

        internal static string BreakpointConditionTooComplex {
            get {
                return ResourceManager.GetString("BreakpointConditionTooComplex", resourceCulture);
            }
        }

        internal static string BreakpointNotDeleted {
            get {
                return ResourceManager.GetString("BreakpointNotDeleted", resourceCulture);
            }
        }

        internal static string BreakpointNotSet {
            get {
                return ResourceManager.GetString("BreakpointNotSet", resourceCulture);
            }
        }

        internal static string CommBufferSizeInvalid {
            get {
                return ResourceManager.GetString("CommBufferSizeInvalid", resourceCulture);
            }
        }

        internal static string CommunicationError {
            get {
                return ResourceManager.GetString("CommunicationError", resourceCulture);
            }
        }

        internal static string CommunicationErrorByName {
            get {
                return ResourceManager.GetString("CommunicationErrorByName", resourceCulture);
            }
        }

        internal static string CommunicationErrorByNumber {
            get {
                return ResourceManager.GetString("CommunicationErrorByNumber", resourceCulture);
            }
        }

        internal static string CompactDownloadFailedOverlapping {
            get {
                return ResourceManager.GetString("CompactDownloadFailedOverlapping", resourceCulture);
            }
        }

        internal static string ConvertingRawValueFailed {
            get {
                return ResourceManager.GetString("ConvertingRawValueFailed", resourceCulture);
            }
        }

        internal static string CreateBootprojectFailed {
            get {
                return ResourceManager.GetString("CreateBootprojectFailed", resourceCulture);
            }
        }

        internal static string DeleteDenied {
            get {
                return ResourceManager.GetString("DeleteDenied", resourceCulture);
            }
        }

        internal static string DeviceNotLoggedIn {
            get {
                return ResourceManager.GetString("DeviceNotLoggedIn", resourceCulture);
            }
        }

        internal static string DownloadCancel {
            get {
                return ResourceManager.GetString("DownloadCancel", resourceCulture);
            }
        }

        internal static string DownloadException {
            get {
                return ResourceManager.GetString("DownloadException", resourceCulture);
            }
        }

        internal static string DownloadFailed {
            get {
                return ResourceManager.GetString("DownloadFailed", resourceCulture);
            }
        }

        internal static string DownloadFailedWithDetails {
            get {
                return ResourceManager.GetString("DownloadFailedWithDetails", resourceCulture);
            }
        }

        internal static string ErrAppHasActiveBreakpoint {
            get {
                return ResourceManager.GetString("ErrAppHasActiveBreakpoint", resourceCulture);
            }
        }

        internal static string ErrAppHasActiveForces {
            get {
                return ResourceManager.GetString("ErrAppHasActiveForces", resourceCulture);
            }
        }

        internal static string ErrAppImplementationTooOld {
            get {
                return ResourceManager.GetString("ErrAppImplementationTooOld", resourceCulture);
            }
        }

        internal static string ErrAppIsFlowEnabled {
            get {
                return ResourceManager.GetString("ErrAppIsFlowEnabled", resourceCulture);
            }
        }

        internal static string ErrAppIsInWrongOperatingState {
            get {
                return ResourceManager.GetString("ErrAppIsInWrongOperatingState", resourceCulture);
            }
        }

        internal static string ErrAppLoadingCIntegrationModules {
            get {
                return ResourceManager.GetString("ErrAppLoadingCIntegrationModules", resourceCulture);
            }
        }

        internal static string ErrAppNotInRun {
            get {
                return ResourceManager.GetString("ErrAppNotInRun", resourceCulture);
            }
        }

        internal static string ErrBootProjectDoesNotMatch {
            get {
                return ResourceManager.GetString("ErrBootProjectDoesNotMatch", resourceCulture);
            }
        }

        internal static string ErrCheckIdNotSupported {
            get {
                return ResourceManager.GetString("ErrCheckIdNotSupported", resourceCulture);
            }
        }

        internal static string ErrDiskFull {
            get {
                return ResourceManager.GetString("ErrDiskFull", resourceCulture);
            }
        }

        internal static string ErrFailedToLoadGateways {
            get {
                return ResourceManager.GetString("ErrFailedToLoadGateways", resourceCulture);
            }
        }

        internal static string ErrFileTransferDuplicate {
            get {
                return ResourceManager.GetString("ErrFileTransferDuplicate", resourceCulture);
            }
        }

        internal static string ErrInvalidAppName_1 {
            get {
                return ResourceManager.GetString("ErrInvalidAppName_1", resourceCulture);
            }
        }

        internal static string ErrInvalidResultPackage {
            get {
                return ResourceManager.GetString("ErrInvalidResultPackage", resourceCulture);
            }
        }

        internal static string ErrInvalidTriggerLevelSize_3 {
            get {
                return ResourceManager.GetString("ErrInvalidTriggerLevelSize_3", resourceCulture);
            }
        }

        internal static string ErrInvalidTriggerLevel_1 {
            get {
                return ResourceManager.GetString("ErrInvalidTriggerLevel_1", resourceCulture);
            }
        }

        internal static string ErrInvalidVarRef {
            get {
                return ResourceManager.GetString("ErrInvalidVarRef", resourceCulture);
            }
        }

        internal static string ErrNetFailed {
            get {
                return ResourceManager.GetString("ErrNetFailed", resourceCulture);
            }
        }

        internal static string ErrNetInvalidPkg {
            get {
                return ResourceManager.GetString("ErrNetInvalidPkg", resourceCulture);
            }
        }

        internal static string ErrNetMsgSize {
            get {
                return ResourceManager.GetString("ErrNetMsgSize", resourceCulture);
            }
        }

        internal static string ErrNetNoRoute {
            get {
                return ResourceManager.GetString("ErrNetNoRoute", resourceCulture);
            }
        }

        internal static string ErrNetNotConnected {
            get {
                return ResourceManager.GetString("ErrNetNotConnected", resourceCulture);
            }
        }

        internal static string ErrNetProtocolID {
            get {
                return ResourceManager.GetString("ErrNetProtocolID", resourceCulture);
            }
        }

        internal static string ErrNetTimeout {
            get {
                return ResourceManager.GetString("ErrNetTimeout", resourceCulture);
            }
        }

        internal static string ErrNoDiskSpaceOnDevice {
            get {
                return ResourceManager.GetString("ErrNoDiskSpaceOnDevice", resourceCulture);
            }
        }

        internal static string ErrNoDownloadInfo {
            get {
                return ResourceManager.GetString("ErrNoDownloadInfo", resourceCulture);
            }
        }

        internal static string ErrNoTargetByteOrder {
            get {
                return ResourceManager.GetString("ErrNoTargetByteOrder", resourceCulture);
            }
        }

        internal static string ErrNotSupported {
            get {
                return ResourceManager.GetString("ErrNotSupported", resourceCulture);
            }
        }

        internal static string ErrPasswordExpired {
            get {
                return ResourceManager.GetString("ErrPasswordExpired", resourceCulture);
            }
        }

        internal static string ErrTls_GeneralError {
            get {
                return ResourceManager.GetString("ErrTls_GeneralError", resourceCulture);
            }
        }

        internal static string Err_AccessLevel_UserName {
            get {
                return ResourceManager.GetString("Err_AccessLevel_UserName", resourceCulture);
            }
        }

        internal static string Err_Duplicate {
            get {
                return ResourceManager.GetString("Err_Duplicate", resourceCulture);
            }
        }

        internal static string Err_OperationAborted_TooManyRetries {
            get {
                return ResourceManager.GetString("Err_OperationAborted_TooManyRetries", resourceCulture);
            }
        }

        internal static string Err_OperationDenied {
            get {
                return ResourceManager.GetString("Err_OperationDenied", resourceCulture);
            }
        }

        internal static string Err_ReadPropNoGet {
            get {
                return ResourceManager.GetString("Err_ReadPropNoGet", resourceCulture);
            }
        }

        internal static string Err_UnsupportedOperator_1 {
            get {
                return ResourceManager.GetString("Err_UnsupportedOperator_1", resourceCulture);
            }
        }

        internal static string Err_WritePropNoSet {
            get {
                return ResourceManager.GetString("Err_WritePropNoSet", resourceCulture);
            }
        }

        internal static string ErrorForceFailed_NoMemory {
            get {
                return ResourceManager.GetString("ErrorForceFailed_NoMemory", resourceCulture);
            }
        }

        internal static string ErrorInvalidParameter {
            get {
                return ResourceManager.GetString("ErrorInvalidParameter", resourceCulture);
            }
        }

        internal static string ErrorSyncServiceFailedChannelIsBusy {
            get {
                return ResourceManager.GetString("ErrorSyncServiceFailedChannelIsBusy", resourceCulture);
            }
        }

        internal static string ErrorSyncServiceFailedChannelNotConnected {
            get {
                return ResourceManager.GetString("ErrorSyncServiceFailedChannelNotConnected", resourceCulture);
            }
        }

        internal static string FailedSettingNewOperatingMode {
            get {
                return ResourceManager.GetString("FailedSettingNewOperatingMode", resourceCulture);
            }
        }

        internal static string FileCRCError {
            get {
                return ResourceManager.GetString("FileCRCError", resourceCulture);
            }
        }

        internal static string FileOperationFailed {
            get {
                return ResourceManager.GetString("FileOperationFailed", resourceCulture);
            }
        }

        internal static string FileSizeError {
            get {
                return ResourceManager.GetString("FileSizeError", resourceCulture);
            }
        }

        internal static string FileTransferError {
            get {
                return ResourceManager.GetString("FileTransferError", resourceCulture);
            }
        }

        internal static string FileTransferError_NotSupported {
            get {
                return ResourceManager.GetString("FileTransferError_NotSupported", resourceCulture);
            }
        }

        internal static string FlowControl_NotSupported {
            get {
                return ResourceManager.GetString("FlowControl_NotSupported", resourceCulture);
            }
        }

        internal static string GatewayNotConnected {
            get {
                return ResourceManager.GetString("GatewayNotConnected", resourceCulture);
            }
        }

        internal static string GenerateCodeFailed {
            get {
                return ResourceManager.GetString("GenerateCodeFailed", resourceCulture);
            }
        }

        internal static string GetFileInfoFailed {
            get {
                return ResourceManager.GetString("GetFileInfoFailed", resourceCulture);
            }
        }

        internal static string InteractiveLoginCancelledbyUser {
            get {
                return ResourceManager.GetString("InteractiveLoginCancelledbyUser", resourceCulture);
            }
        }

        internal static string InteractiveLoginFailedGenericError {
            get {
                return ResourceManager.GetString("InteractiveLoginFailedGenericError", resourceCulture);
            }
        }

        internal static string InteractiveLoginTimedOut {
            get {
                return ResourceManager.GetString("InteractiveLoginTimedOut", resourceCulture);
            }
        }

        internal static string InteractiveLoginWrongID {
            get {
                return ResourceManager.GetString("InteractiveLoginWrongID", resourceCulture);
            }
        }

        internal static string InvalidDeviceRightsManagementEntry {
            get {
                return ResourceManager.GetString("InvalidDeviceRightsManagementEntry", resourceCulture);
            }
        }

        internal static string InvalidDeviceUserManagementEntry {
            get {
                return ResourceManager.GetString("InvalidDeviceUserManagementEntry", resourceCulture);
            }
        }

        internal static string InvalidResultPackage {
            get {
                return ResourceManager.GetString("InvalidResultPackage", resourceCulture);
            }
        }

        internal static string InvalidResultStructure {
            get {
                return ResourceManager.GetString("InvalidResultStructure", resourceCulture);
            }
        }

        internal static string InvalidUserAuthentication {
            get {
                return ResourceManager.GetString("InvalidUserAuthentication", resourceCulture);
            }
        }

        internal static string L7UnknownCmdException {
            get {
                return ResourceManager.GetString("L7UnknownCmdException", resourceCulture);
            }
        }

        internal static string Monitoring_InCycle {
            get {
                return ResourceManager.GetString("Monitoring_InCycle", resourceCulture);
            }
        }

        internal static string Monitoring_InCycle_Descr {
            get {
                return ResourceManager.GetString("Monitoring_InCycle_Descr", resourceCulture);
            }
        }

        internal static string Monitoring_InvalidExpression {
            get {
                return ResourceManager.GetString("Monitoring_InvalidExpression", resourceCulture);
            }
        }

        internal static string Monitoring_OutOfCycle {
            get {
                return ResourceManager.GetString("Monitoring_OutOfCycle", resourceCulture);
            }
        }

        internal static string Monitoring_OutOfCycle_Descr {
            get {
                return ResourceManager.GetString("Monitoring_OutOfCycle_Descr", resourceCulture);
            }
        }

        internal static string Monitoring_PropertyByCallNotForUserdef {
            get {
                return ResourceManager.GetString("Monitoring_PropertyByCallNotForUserdef", resourceCulture);
            }
        }

        internal static string Monitoring_PropertyMonitoringNotActivated {
            get {
                return ResourceManager.GetString("Monitoring_PropertyMonitoringNotActivated", resourceCulture);
            }
        }

        internal static string NotPresent {
            get {
                return ResourceManager.GetString("NotPresent", resourceCulture);
            }
        }

        internal static string OnlineUserMgmt_UploadFirst {
            get {
                return ResourceManager.GetString("OnlineUserMgmt_UploadFirst", resourceCulture);
            }
        }

        internal static string OnlineUser_CannotRemoveLastAdmin {
            get {
                return ResourceManager.GetString("OnlineUser_CannotRemoveLastAdmin", resourceCulture);
            }
        }

        internal static string OnlineUser_ConfigurationDenied {
            get {
                return ResourceManager.GetString("OnlineUser_ConfigurationDenied", resourceCulture);
            }
        }

        internal static string OnlineUser_NoUserMgrAvailable {
            get {
                return ResourceManager.GetString("OnlineUser_NoUserMgrAvailable", resourceCulture);
            }
        }

        internal static string OnlineUser_WrongPassword {
            get {
                return ResourceManager.GetString("OnlineUser_WrongPassword", resourceCulture);
            }
        }

        internal static string OnlineUser_WrongUser {
            get {
                return ResourceManager.GetString("OnlineUser_WrongUser", resourceCulture);
            }
        }

        internal static string OnlineVarRef_DivisionByZero {
            get {
                return ResourceManager.GetString("OnlineVarRef_DivisionByZero", resourceCulture);
            }
        }

        internal static string OnlineVarRef_InvalidBranchOffset {
            get {
                return ResourceManager.GetString("OnlineVarRef_InvalidBranchOffset", resourceCulture);
            }
        }

        internal static string OnlineVarRef_IoParam {
            get {
                return ResourceManager.GetString("OnlineVarRef_IoParam", resourceCulture);
            }
        }

        internal static string OnlineVarRef_NoApp {
            get {
                return ResourceManager.GetString("OnlineVarRef_NoApp", resourceCulture);
            }
        }

        internal static string OnlineVarRef_StackOverflow {
            get {
                return ResourceManager.GetString("OnlineVarRef_StackOverflow", resourceCulture);
            }
        }

        internal static string OnlineVarRef_StackUnderflow {
            get {
                return ResourceManager.GetString("OnlineVarRef_StackUnderflow", resourceCulture);
            }
        }

        internal static string OnlineVarRef_StateException {
            get {
                return ResourceManager.GetString("OnlineVarRef_StateException", resourceCulture);
            }
        }

        internal static string OnlineVarRef_StateInvalidArea {
            get {
                return ResourceManager.GetString("OnlineVarRef_StateInvalidArea", resourceCulture);
            }
        }

        internal static string OnlineVarRef_StateInvalidIndex {
            get {
                return ResourceManager.GetString("OnlineVarRef_StateInvalidIndex", resourceCulture);
            }
        }

        internal static string OnlineVarRef_StateOperationDenied {
            get {
                return ResourceManager.GetString("OnlineVarRef_StateOperationDenied", resourceCulture);
            }
        }

        internal static string OnlineVarRef_StateUnsupportedOperator {
            get {
                return ResourceManager.GetString("OnlineVarRef_StateUnsupportedOperator", resourceCulture);
            }
        }

        internal static string OnlineVarRef_StateUnsupportedType {
            get {
                return ResourceManager.GetString("OnlineVarRef_StateUnsupportedType", resourceCulture);
            }
        }

        internal static string OnlineVarRef_WrongFunction {
            get {
                return ResourceManager.GetString("OnlineVarRef_WrongFunction", resourceCulture);
            }
        }

        internal static string OperatingModeDebug {
            get {
                return ResourceManager.GetString("OperatingModeDebug", resourceCulture);
            }
        }

        internal static string OperatingModeLocked {
            get {
                return ResourceManager.GetString("OperatingModeLocked", resourceCulture);
            }
        }

        internal static string OperatingModeOperational {
            get {
                return ResourceManager.GetString("OperatingModeOperational", resourceCulture);
            }
        }

        internal static string OutOfMemory {
            get {
                return ResourceManager.GetString("OutOfMemory", resourceCulture);
            }
        }

        internal static string PackageTooSmall {
            get {
                return ResourceManager.GetString("PackageTooSmall", resourceCulture);
            }
        }

        internal static string ProgressDisconnectDevices {
            get {
                return ResourceManager.GetString("ProgressDisconnectDevices", resourceCulture);
            }
        }

        internal static string ProgressFinishDownload {
            get {
                return ResourceManager.GetString("ProgressFinishDownload", resourceCulture);
            }
        }

        internal static string ProgressLogoutApplications {
            get {
                return ResourceManager.GetString("ProgressLogoutApplications", resourceCulture);
            }
        }

        internal static string Prompt_CloseEditorButPreparedValues {
            get {
                return ResourceManager.GetString("Prompt_CloseEditorButPreparedValues", resourceCulture);
            }
        }

        internal static string RightsMgmtUploadFailed {
            get {
                return ResourceManager.GetString("RightsMgmtUploadFailed", resourceCulture);
            }
        }

        internal static string RuntimeNotification {
            get {
                return ResourceManager.GetString("RuntimeNotification", resourceCulture);
            }
        }

        internal static string RuntimeNotificationDetails {
            get {
                return ResourceManager.GetString("RuntimeNotificationDetails", resourceCulture);
            }
        }

        internal static string SeePlcLogPage {
            get {
                return ResourceManager.GetString("SeePlcLogPage", resourceCulture);
            }
        }

        internal static string SyncFilesBytes {
            get {
                return ResourceManager.GetString("SyncFilesBytes", resourceCulture);
            }
        }

        internal static string SyncFilesDownloadInfo {
            get {
                return ResourceManager.GetString("SyncFilesDownloadInfo", resourceCulture);
            }
        }

        internal static string SyncFilesDownloadRequires3550 {
            get {
                return ResourceManager.GetString("SyncFilesDownloadRequires3550", resourceCulture);
            }
        }

        internal static string SyncFilesDownloading {
            get {
                return ResourceManager.GetString("SyncFilesDownloading", resourceCulture);
            }
        }

        internal static string SyncFilesFailed {
            get {
                return ResourceManager.GetString("SyncFilesFailed", resourceCulture);
            }
        }

        internal static string SyncFilesFinished {
            get {
                return ResourceManager.GetString("SyncFilesFinished", resourceCulture);
            }
        }

        internal static string SyncFilesInit {
            get {
                return ResourceManager.GetString("SyncFilesInit", resourceCulture);
            }
        }

        internal static string TargetMismatch {
            get {
                return ResourceManager.GetString("TargetMismatch", resourceCulture);
            }
        }

        internal static string TargetMismatchWithDetails {
            get {
                return ResourceManager.GetString("TargetMismatchWithDetails", resourceCulture);
            }
        }

        internal static string UnknownByteOrder {
            get {
                return ResourceManager.GetString("UnknownByteOrder", resourceCulture);
            }
        }

        internal static string UnresolvedApplicationException {
            get {
                return ResourceManager.GetString("UnresolvedApplicationException", resourceCulture);
            }
        }

        internal static string UnresolvedReferencesException {
            get {
                return ResourceManager.GetString("UnresolvedReferencesException", resourceCulture);
            }
        }

        internal static string UserMgmtUploadFailed {
            get {
                return ResourceManager.GetString("UserMgmtUploadFailed", resourceCulture);
            }
        }

        internal static string WarningProjectClosing {
            get {
                return ResourceManager.GetString("WarningProjectClosing", resourceCulture);
            }
        }

        internal static string WinkFailed {
            get {
                return ResourceManager.GetString("WinkFailed", resourceCulture);
            }
        }

        internal static string WrongTargetSetting {
            get {
                return ResourceManager.GetString("WrongTargetSetting", resourceCulture);
            }
        }

        internal static string X509DeviceAbortedDownload {
            get {
                return ResourceManager.GetString("X509DeviceAbortedDownload", resourceCulture);
            }
        }

        internal static string X509DeviceAbortedOnlineChange {
            get {
                return ResourceManager.GetString("X509DeviceAbortedOnlineChange", resourceCulture);
            }
        }

        internal static string X509Err_DecryptCertMissing {
            get {
                return ResourceManager.GetString("X509Err_DecryptCertMissing", resourceCulture);
            }
        }

        internal static string X509Err_DecryptFailed {
            get {
                return ResourceManager.GetString("X509Err_DecryptFailed", resourceCulture);
            }
        }

        internal static string X509Err_NotEncrypted {
            get {
                return ResourceManager.GetString("X509Err_NotEncrypted", resourceCulture);
            }
        }

        internal static string X509Err_NotEncryptedAndSigned {
            get {
                return ResourceManager.GetString("X509Err_NotEncryptedAndSigned", resourceCulture);
            }
        }

        internal static string X509Err_SignatureCertUntrusted {
            get {
                return ResourceManager.GetString("X509Err_SignatureCertUntrusted", resourceCulture);
            }
        }

        internal static string X509Err_SignatureInvalid {
            get {
                return ResourceManager.GetString("X509Err_SignatureInvalid", resourceCulture);
            }
        }

        internal static string X509Err_SignatureMissing {
            get {
                return ResourceManager.GetString("X509Err_SignatureMissing", resourceCulture);
            }
        }

        internal static string X509Help_CheckEncryptionSettings {
            get {
                return ResourceManager.GetString("X509Help_CheckEncryptionSettings", resourceCulture);
            }
        }

        internal static string X509Help_SelectDifferentSignatureCert {
            get {
                return ResourceManager.GetString("X509Help_SelectDifferentSignatureCert", resourceCulture);
            }
        }

        internal static string X509OpAborted_ComBufferToSmall_EncryptedServices {
            get {
                return ResourceManager.GetString("X509OpAborted_ComBufferToSmall_EncryptedServices", resourceCulture);
            }
        }

        internal static string X509OpAborted_MissingCertificateForEncryption {
            get {
                return ResourceManager.GetString("X509OpAborted_MissingCertificateForEncryption", resourceCulture);
            }
        }

        internal static string X509OpAborted_MissingCertificateForSigning {
            get {
                return ResourceManager.GetString("X509OpAborted_MissingCertificateForSigning", resourceCulture);
            }
        }

        internal static string X509OpAborted_MissingFeatureSupport {
            get {
                return ResourceManager.GetString("X509OpAborted_MissingFeatureSupport", resourceCulture);
            }
        }

        internal static string resx {
            get {
                return ResourceManager.GetString("resx", resourceCulture);
            }
        }
    }
}
