namespace PELTELOR.ElreVia.TrendRecordingObjects {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.TrendRecordingObjects.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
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
        
        internal static string DownloadTrendConfigurationDescription_SyncFileDescription {
            get {
                return ResourceManager.GetString("DownloadTrendConfigurationDescription_SyncFileDescription", resourceCulture);
            }
        }
        
        internal static string DownloadTrendStorageDownload {
            get {
                return ResourceManager.GetString("DownloadTrendStorageDownload", resourceCulture);
            }
        }
        
        internal static string DownloadTrendStorageFinish {
            get {
                return ResourceManager.GetString("DownloadTrendStorageFinish", resourceCulture);
            }
        }
        
        internal static string DownloadTrendStorageInitialize {
            get {
                return ResourceManager.GetString("DownloadTrendStorageInitialize", resourceCulture);
            }
        }
        
        internal static string DownloadTrendStorage_SyncFileDescription {
            get {
                return ResourceManager.GetString("DownloadTrendStorage_SyncFileDescription", resourceCulture);
            }
        }
        
        internal static string NoLimit_Warning {
            get {
                return ResourceManager.GetString("NoLimit_Warning", resourceCulture);
            }
        }
        
        internal static string OldCmpTraceMgr_Error {
            get {
                return ResourceManager.GetString("OldCmpTraceMgr_Error", resourceCulture);
            }
        }
        
        internal static string ReadingFileInfo {
            get {
                return ResourceManager.GetString("ReadingFileInfo", resourceCulture);
            }
        }
        
        internal static string RecordCondition_Text {
            get {
                return ResourceManager.GetString("RecordCondition_Text", resourceCulture);
            }
        }
        
        internal static string RecordCountLimitTooHigh_Warning {
            get {
                return ResourceManager.GetString("RecordCountLimitTooHigh_Warning", resourceCulture);
            }
        }
        
        internal static string RecordCountLimitTooLow_Warning {
            get {
                return ResourceManager.GetString("RecordCountLimitTooLow_Warning", resourceCulture);
            }
        }
        
        internal static string StorageSizeLimitTooHigh_Warning {
            get {
                return ResourceManager.GetString("StorageSizeLimitTooHigh_Warning", resourceCulture);
            }
        }
        
        internal static string StorageSizeLimitTooSmall_Warning {
            get {
                return ResourceManager.GetString("StorageSizeLimitTooSmall_Warning", resourceCulture);
            }
        }
        
        internal static string StoreEveryNMillisecondsInvalid_Error {
            get {
                return ResourceManager.GetString("StoreEveryNMillisecondsInvalid_Error", resourceCulture);
            }
        }
        
        internal static string StoreEveryNMillisecondsTooSmall_Warning {
            get {
                return ResourceManager.GetString("StoreEveryNMillisecondsTooSmall_Warning", resourceCulture);
            }
        }
        
        internal static string TraceCannotParseVariable_Error {
            get {
                return ResourceManager.GetString("TraceCannotParseVariable_Error", resourceCulture);
            }
        }
        
        internal static string TraceEmptyPacketNameConfigured_Error {
            get {
                return ResourceManager.GetString("TraceEmptyPacketNameConfigured_Error", resourceCulture);
            }
        }
        
        internal static string TraceInvalidParameter {
            get {
                return ResourceManager.GetString("TraceInvalidParameter", resourceCulture);
            }
        }
        
        internal static string TraceInvalidParameterType_Error {
            get {
                return ResourceManager.GetString("TraceInvalidParameterType_Error", resourceCulture);
            }
        }
        
        internal static string TraceInvalidParameter_Error {
            get {
                return ResourceManager.GetString("TraceInvalidParameter_Error", resourceCulture);
            }
        }
        
        internal static string TraceInvalidVariable_Error {
            get {
                return ResourceManager.GetString("TraceInvalidVariable_Error", resourceCulture);
            }
        }
        
        internal static string TraceNoTaskConfigured_Error {
            get {
                return ResourceManager.GetString("TraceNoTaskConfigured_Error", resourceCulture);
            }
        }
        
        internal static string TraceParameterNotFound_Error {
            get {
                return ResourceManager.GetString("TraceParameterNotFound_Error", resourceCulture);
            }
        }
        
        internal static string TrendRecordingDescriptionDownload_SyncProviderName {
            get {
                return ResourceManager.GetString("TrendRecordingDescriptionDownload_SyncProviderName", resourceCulture);
            }
        }
        
        internal static string TrendRecordingObjectDescription {
            get {
                return ResourceManager.GetString("TrendRecordingObjectDescription", resourceCulture);
            }
        }
        
        internal static string TrendRecordingObjectName {
            get {
                return ResourceManager.GetString("TrendRecordingObjectName", resourceCulture);
            }
        }
        
        internal static string TrendStorageDownload_SyncProviderName {
            get {
                return ResourceManager.GetString("TrendStorageDownload_SyncProviderName", resourceCulture);
            }
        }
        
        internal static string TrendTooManyVariables_Error {
            get {
                return ResourceManager.GetString("TrendTooManyVariables_Error", resourceCulture);
            }
        }
        
        internal static string Variable_Text {
            get {
                return ResourceManager.GetString("Variable_Text", resourceCulture);
            }
        }
        
        internal static string TraceInvalidParameter2_Error {
            get {
                return ResourceManager.GetString("TraceInvalidParameter2_Error", resourceCulture);
            }
        }
    }
}
