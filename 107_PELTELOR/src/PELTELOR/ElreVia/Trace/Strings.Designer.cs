namespace PELTELOR.ElreVia.Trace
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.Trace.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        internal static string AppearanceSavedAsDefault {
            get {
                return ResourceManager.GetString("AppearanceSavedAsDefault", resourceCulture);
            }
        }
        
        internal static string BufferSize {
            get {
                return ResourceManager.GetString("BufferSize", resourceCulture);
            }
        }
        
        internal static string Cmd_AddVariable_Description {
            get {
                return ResourceManager.GetString("Cmd_AddVariable_Description", resourceCulture);
            }
        }
        
        internal static string Cmd_AddVariable_Name {
            get {
                return ResourceManager.GetString("Cmd_AddVariable_Name", resourceCulture);
            }
        }
        
        internal static string Cmd_AutoFit_Description {
            get {
                return ResourceManager.GetString("Cmd_AutoFit_Description", resourceCulture);
            }
        }
        
        internal static string Cmd_AutoFit_Name {
            get {
                return ResourceManager.GetString("Cmd_AutoFit_Name", resourceCulture);
            }
        }
        
        internal static string Cmd_Configuration_Description {
            get {
                return ResourceManager.GetString("Cmd_Configuration_Description", resourceCulture);
            }
        }
        
        internal static string Cmd_Configuration_Name {
            get {
                return ResourceManager.GetString("Cmd_Configuration_Name", resourceCulture);
            }
        }
        
        internal static string Cmd_ExportSymbolicTraceCfg_Desc {
            get {
                return ResourceManager.GetString("Cmd_ExportSymbolicTraceCfg_Desc", resourceCulture);
            }
        }
        
        internal static string Cmd_ExportSymbolicTraceCfg_Name {
            get {
                return ResourceManager.GetString("Cmd_ExportSymbolicTraceCfg_Name", resourceCulture);
            }
        }
        
        internal static string Cmd_HideInstancePaths {
            get {
                return ResourceManager.GetString("Cmd_HideInstancePaths", resourceCulture);
            }
        }
        
        internal static string Cmd_StartTrace {
            get {
                return ResourceManager.GetString("Cmd_StartTrace", resourceCulture);
            }
        }
        
        internal static string Cmd_Statistics_Description {
            get {
                return ResourceManager.GetString("Cmd_Statistics_Description", resourceCulture);
            }
        }
        
        internal static string Cmd_Statistics_Name {
            get {
                return ResourceManager.GetString("Cmd_Statistics_Name", resourceCulture);
            }
        }
        
        internal static string Cmd_StopTrace {
            get {
                return ResourceManager.GetString("Cmd_StopTrace", resourceCulture);
            }
        }
        
        internal static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        internal static string CompressTraceDescription {
            get {
                return ResourceManager.GetString("CompressTraceDescription", resourceCulture);
            }
        }
        
        internal static string CompressTraceName {
            get {
                return ResourceManager.GetString("CompressTraceName", resourceCulture);
            }
        }
        
        internal static string Config {
            get {
                return ResourceManager.GetString("Config", resourceCulture);
            }
        }
        
        internal static string ConfigLong {
            get {
                return ResourceManager.GetString("ConfigLong", resourceCulture);
            }
        }
        
        internal static string Configuration {
            get {
                return ResourceManager.GetString("Configuration", resourceCulture);
            }
        }
        
        internal static string ConvertToMultichannel {
            get {
                return ResourceManager.GetString("ConvertToMultichannel", resourceCulture);
            }
        }
        
        internal static string ConvertToSinglechannel {
            get {
                return ResourceManager.GetString("ConvertToSinglechannel", resourceCulture);
            }
        }
        
        internal static string CSV_ErrorMsg_2 {
            get {
                return ResourceManager.GetString("CSV_ErrorMsg_2", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidBool_2 {
            get {
                return ResourceManager.GetString("CSV_InvalidBool_2", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidBufferEntries {
            get {
                return ResourceManager.GetString("CSV_InvalidBufferEntries", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidDouble_2 {
            get {
                return ResourceManager.GetString("CSV_InvalidDouble_2", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidFlag_3 {
            get {
                return ResourceManager.GetString("CSV_InvalidFlag_3", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidHeader {
            get {
                return ResourceManager.GetString("CSV_InvalidHeader", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidHex_2 {
            get {
                return ResourceManager.GetString("CSV_InvalidHex_2", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidMeasurement {
            get {
                return ResourceManager.GetString("CSV_InvalidMeasurement", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidNCycles {
            get {
                return ResourceManager.GetString("CSV_InvalidNCycles", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidTimestamp {
            get {
                return ResourceManager.GetString("CSV_InvalidTimestamp", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidTriggerEdge {
            get {
                return ResourceManager.GetString("CSV_InvalidTriggerEdge", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidTriggerFlags {
            get {
                return ResourceManager.GetString("CSV_InvalidTriggerFlags", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidTriggerPosition {
            get {
                return ResourceManager.GetString("CSV_InvalidTriggerPosition", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidTypeClass {
            get {
                return ResourceManager.GetString("CSV_InvalidTypeClass", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidUInt_2 {
            get {
                return ResourceManager.GetString("CSV_InvalidUInt_2", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidULong_2 {
            get {
                return ResourceManager.GetString("CSV_InvalidULong_2", resourceCulture);
            }
        }
        
        internal static string CSV_InvalidVariableData {
            get {
                return ResourceManager.GetString("CSV_InvalidVariableData", resourceCulture);
            }
        }
        
        internal static string CSV_OnlineManagerTooOld {
            get {
                return ResourceManager.GetString("CSV_OnlineManagerTooOld", resourceCulture);
            }
        }
        
        internal static string CSV_UnexpectedEOI_1 {
            get {
                return ResourceManager.GetString("CSV_UnexpectedEOI_1", resourceCulture);
            }
        }
        
        internal static string CSV_UnexpectedInputExpectedEOL_1 {
            get {
                return ResourceManager.GetString("CSV_UnexpectedInputExpectedEOL_1", resourceCulture);
            }
        }
        
        internal static string CSV_UnexpectedInputExpectedKey_1 {
            get {
                return ResourceManager.GetString("CSV_UnexpectedInputExpectedKey_1", resourceCulture);
            }
        }
        
        internal static string CSV_UnexpectedInputExpectedValue_1 {
            get {
                return ResourceManager.GetString("CSV_UnexpectedInputExpectedValue_1", resourceCulture);
            }
        }
        
        internal static string Diagrams_Title {
            get {
                return ResourceManager.GetString("Diagrams_Title", resourceCulture);
            }
        }
        
        internal static string DifToMostRecentAfter {
            get {
                return ResourceManager.GetString("DifToMostRecentAfter", resourceCulture);
            }
        }
        
        internal static string DifToMostRecentBefore {
            get {
                return ResourceManager.GetString("DifToMostRecentBefore", resourceCulture);
            }
        }
        
        internal static string DownloadTraceDescription {
            get {
                return ResourceManager.GetString("DownloadTraceDescription", resourceCulture);
            }
        }
        
        internal static string DownloadTraceName {
            get {
                return ResourceManager.GetString("DownloadTraceName", resourceCulture);
            }
        }
        
        internal static string EditAppearance {
            get {
                return ResourceManager.GetString("EditAppearance", resourceCulture);
            }
        }
        
        internal static string Err_ComplexBitAccessNotSupported {
            get {
                return ResourceManager.GetString("Err_ComplexBitAccessNotSupported", resourceCulture);
            }
        }
        
        internal static string Err_Condition {
            get {
                return ResourceManager.GetString("Err_Condition", resourceCulture);
            }
        }
        
        internal static string Err_Creating_Symbolic_TraceCfg_1 {
            get {
                return ResourceManager.GetString("Err_Creating_Symbolic_TraceCfg_1", resourceCulture);
            }
        }
        
        internal static string Err_Creating_TraceCSV_1 {
            get {
                return ResourceManager.GetString("Err_Creating_TraceCSV_1", resourceCulture);
            }
        }
        
        internal static string Err_In_Condition_Var_1 {
            get {
                return ResourceManager.GetString("Err_In_Condition_Var_1", resourceCulture);
            }
        }
        
        internal static string Err_In_Trace_Var_1 {
            get {
                return ResourceManager.GetString("Err_In_Trace_Var_1", resourceCulture);
            }
        }
        
        internal static string Err_In_Trigger_Var_1 {
            get {
                return ResourceManager.GetString("Err_In_Trigger_Var_1", resourceCulture);
            }
        }
        
        internal static string Err_InvalidExpression {
            get {
                return ResourceManager.GetString("Err_InvalidExpression", resourceCulture);
            }
        }
        
        internal static string Err_InvalidParameter {
            get {
                return ResourceManager.GetString("Err_InvalidParameter", resourceCulture);
            }
        }
        
        internal static string Err_InvalidParameterType {
            get {
                return ResourceManager.GetString("Err_InvalidParameterType", resourceCulture);
            }
        }
        
        internal static string Err_MonitoringAttributeIsMissing {
            get {
                return ResourceManager.GetString("Err_MonitoringAttributeIsMissing", resourceCulture);
            }
        }
        
        internal static string Err_MonitoringNotSupportedByDevice {
            get {
                return ResourceManager.GetString("Err_MonitoringNotSupportedByDevice", resourceCulture);
            }
        }
        
        internal static string Err_NonASCIICharacters {
            get {
                return ResourceManager.GetString("Err_NonASCIICharacters", resourceCulture);
            }
        }
        
        internal static string Err_Param_In_Symbolic_TraceCfg {
            get {
                return ResourceManager.GetString("Err_Param_In_Symbolic_TraceCfg", resourceCulture);
            }
        }
        
        internal static string Err_ParameterNotFound {
            get {
                return ResourceManager.GetString("Err_ParameterNotFound", resourceCulture);
            }
        }
        
        internal static string Err_TraceVar {
            get {
                return ResourceManager.GetString("Err_TraceVar", resourceCulture);
            }
        }
        
        internal static string Err_TriggerVar {
            get {
                return ResourceManager.GetString("Err_TriggerVar", resourceCulture);
            }
        }
        
        internal static string ErrInvalidFormat {
            get {
                return ResourceManager.GetString("ErrInvalidFormat", resourceCulture);
            }
        }
        
        internal static string ErrLengthNotPositive {
            get {
                return ResourceManager.GetString("ErrLengthNotPositive", resourceCulture);
            }
        }
        
        internal static string ErrMinNotLessThanMax {
            get {
                return ResourceManager.GetString("ErrMinNotLessThanMax", resourceCulture);
            }
        }
        
        internal static string ErrTickMarkDistanceNotPositive {
            get {
                return ResourceManager.GetString("ErrTickMarkDistanceNotPositive", resourceCulture);
            }
        }
        
        internal static string ErrTickMarkDistanceTooLarge {
            get {
                return ResourceManager.GetString("ErrTickMarkDistanceTooLarge", resourceCulture);
            }
        }
        
        internal static string ErrTickMarkDistanceTooSmall {
            get {
                return ResourceManager.GetString("ErrTickMarkDistanceTooSmall", resourceCulture);
            }
        }
        
        internal static string ErrTickMarkSubdivisionsNotPositive {
            get {
                return ResourceManager.GetString("ErrTickMarkSubdivisionsNotPositive", resourceCulture);
            }
        }
        
        internal static string ErrTickMarkSubdivisionsTooMany {
            get {
                return ResourceManager.GetString("ErrTickMarkSubdivisionsTooMany", resourceCulture);
            }
        }
        
        internal static string ErrUncaughtException_1 {
            get {
                return ResourceManager.GetString("ErrUncaughtException_1", resourceCulture);
            }
        }
        
        internal static string ExpectedTriggerLevelForAnalogTrigger {
            get {
                return ResourceManager.GetString("ExpectedTriggerLevelForAnalogTrigger", resourceCulture);
            }
        }
        
        internal static string FileExportSymbolicTraceConfigTitle {
            get {
                return ResourceManager.GetString("FileExportSymbolicTraceConfigTitle", resourceCulture);
            }
        }
        
        internal static string FileFilterCSV {
            get {
                return ResourceManager.GetString("FileFilterCSV", resourceCulture);
            }
        }
        
        internal static string FileFilterTrace {
            get {
                return ResourceManager.GetString("FileFilterTrace", resourceCulture);
            }
        }
        
        internal static string FileFilterTraceConfig {
            get {
                return ResourceManager.GetString("FileFilterTraceConfig", resourceCulture);
            }
        }
        
        internal static string FileFilterTraceCSV {
            get {
                return ResourceManager.GetString("FileFilterTraceCSV", resourceCulture);
            }
        }
        
        internal static string FileFilterTxt {
            get {
                return ResourceManager.GetString("FileFilterTxt", resourceCulture);
            }
        }
        
        internal static string FileOpenTitle {
            get {
                return ResourceManager.GetString("FileOpenTitle", resourceCulture);
            }
        }
        
        internal static string FileSaveTitle {
            get {
                return ResourceManager.GetString("FileSaveTitle", resourceCulture);
            }
        }
        
        internal static string FindValueByMouse {
            get {
                return ResourceManager.GetString("FindValueByMouse", resourceCulture);
            }
        }
        
        internal static string FixedAmbigousVariableGuid {
            get {
                return ResourceManager.GetString("FixedAmbigousVariableGuid", resourceCulture);
            }
        }
        
        internal static string GenerateVisuCode {
            get {
                return ResourceManager.GetString("GenerateVisuCode", resourceCulture);
            }
        }
        
        internal static string InvalidBufferSizeRange_2 {
            get {
                return ResourceManager.GetString("InvalidBufferSizeRange_2", resourceCulture);
            }
        }
        
        internal static string InvalidBufferSizeSyntax {
            get {
                return ResourceManager.GetString("InvalidBufferSizeSyntax", resourceCulture);
            }
        }
        
        internal static string InvalidPostTriggerSyntax {
            get {
                return ResourceManager.GetString("InvalidPostTriggerSyntax", resourceCulture);
            }
        }
        
        internal static string InvalidRefreshRateRange_2 {
            get {
                return ResourceManager.GetString("InvalidRefreshRateRange_2", resourceCulture);
            }
        }
        
        internal static string InvalidRefreshRateSyntax {
            get {
                return ResourceManager.GetString("InvalidRefreshRateSyntax", resourceCulture);
            }
        }
        
        internal static string InvalidTraceBufferSizeRange_2 {
            get {
                return ResourceManager.GetString("InvalidTraceBufferSizeRange_2", resourceCulture);
            }
        }
        
        internal static string InvalidTraceBufferSizeSyntax {
            get {
                return ResourceManager.GetString("InvalidTraceBufferSizeSyntax", resourceCulture);
            }
        }
        
        internal static string InvalidTriggerLevel {
            get {
                return ResourceManager.GetString("InvalidTriggerLevel", resourceCulture);
            }
        }
        
        internal static string InvalidTriggerLevelType {
            get {
                return ResourceManager.GetString("InvalidTriggerLevelType", resourceCulture);
            }
        }
        
        internal static string LineTypeLine {
            get {
                return ResourceManager.GetString("LineTypeLine", resourceCulture);
            }
        }
        
        internal static string LineTypeNone {
            get {
                return ResourceManager.GetString("LineTypeNone", resourceCulture);
            }
        }
        
        internal static string LineTypeStep {
            get {
                return ResourceManager.GetString("LineTypeStep", resourceCulture);
            }
        }
        
        internal static string LoadingFile {
            get {
                return ResourceManager.GetString("LoadingFile", resourceCulture);
            }
        }
        
        internal static string LoadingFileEntry {
            get {
                return ResourceManager.GetString("LoadingFileEntry", resourceCulture);
            }
        }
        
        internal static string LoadingValues {
            get {
                return ResourceManager.GetString("LoadingValues", resourceCulture);
            }
        }
        
        internal static string LoadTraceDescription {
            get {
                return ResourceManager.GetString("LoadTraceDescription", resourceCulture);
            }
        }
        
        internal static string LoadTraceMenueName {
            get {
                return ResourceManager.GetString("LoadTraceMenueName", resourceCulture);
            }
        }
        
        internal static string LowerLimitGTUpperLimit {
            get {
                return ResourceManager.GetString("LowerLimitGTUpperLimit", resourceCulture);
            }
        }
        
        internal static string MenuItemAddDiagram {
            get {
                return ResourceManager.GetString("MenuItemAddDiagram", resourceCulture);
            }
        }
        
        internal static string MenuItemAddExistingVariable {
            get {
                return ResourceManager.GetString("MenuItemAddExistingVariable", resourceCulture);
            }
        }
        
        internal static string MenuItemAddNewVariable {
            get {
                return ResourceManager.GetString("MenuItemAddNewVariable", resourceCulture);
            }
        }
        
        internal static string MenuItemAddVariable {
            get {
                return ResourceManager.GetString("MenuItemAddVariable", resourceCulture);
            }
        }
        
        internal static string MenuItemAssignToDiagram {
            get {
                return ResourceManager.GetString("MenuItemAssignToDiagram", resourceCulture);
            }
        }
        
        internal static string MenuItemCopy {
            get {
                return ResourceManager.GetString("MenuItemCopy", resourceCulture);
            }
        }
        
        internal static string MenuItemCut {
            get {
                return ResourceManager.GetString("MenuItemCut", resourceCulture);
            }
        }
        
        internal static string MenuItemDelete {
            get {
                return ResourceManager.GetString("MenuItemDelete", resourceCulture);
            }
        }
        
        internal static string MenuItemEnabled {
            get {
                return ResourceManager.GetString("MenuItemEnabled", resourceCulture);
            }
        }
        
        internal static string MenuItemPaste {
            get {
                return ResourceManager.GetString("MenuItemPaste", resourceCulture);
            }
        }
        
        internal static string MonitoringAttributeMissing {
            get {
                return ResourceManager.GetString("MonitoringAttributeMissing", resourceCulture);
            }
        }
        
        internal static string MultiChannel {
            get {
                return ResourceManager.GetString("MultiChannel", resourceCulture);
            }
        }
        
        internal static string NoDataRecorded {
            get {
                return ResourceManager.GetString("NoDataRecorded", resourceCulture);
            }
        }
        
        internal static string NoDownloadPossibleNoEnabledVariables {
            get {
                return ResourceManager.GetString("NoDownloadPossibleNoEnabledVariables", resourceCulture);
            }
        }
        
        internal static string NoTaskDefined {
            get {
                return ResourceManager.GetString("NoTaskDefined", resourceCulture);
            }
        }
        
        internal static string NotATraceVariable {
            get {
                return ResourceManager.GetString("NotATraceVariable", resourceCulture);
            }
        }
        
        internal static string NotATraceVariableUnicode {
            get {
                return ResourceManager.GetString("NotATraceVariableUnicode", resourceCulture);
            }
        }
        
        internal static string NoTraceOnline {
            get {
                return ResourceManager.GetString("NoTraceOnline", resourceCulture);
            }
        }
        
        internal static string NoTriggerLevelAllowedForBooleanTrigger {
            get {
                return ResourceManager.GetString("NoTriggerLevelAllowedForBooleanTrigger", resourceCulture);
            }
        }
        
        internal static string NumberedDiagramNamePattern {
            get {
                return ResourceManager.GetString("NumberedDiagramNamePattern", resourceCulture);
            }
        }
        
        internal static string NumericValueExpected {
            get {
                return ResourceManager.GetString("NumericValueExpected", resourceCulture);
            }
        }
        
        internal static string OnErrInvalidPacketHandle {
            get {
                return ResourceManager.GetString("OnErrInvalidPacketHandle", resourceCulture);
            }
        }
        
        internal static string OnlErrWatchError {
            get {
                return ResourceManager.GetString("OnlErrWatchError", resourceCulture);
            }
        }
        
        internal static string OnlErrWatchesNotRegistered {
            get {
                return ResourceManager.GetString("OnlErrWatchesNotRegistered", resourceCulture);
            }
        }
        
        internal static string OnlineListDescription {
            get {
                return ResourceManager.GetString("OnlineListDescription", resourceCulture);
            }
        }
        
        internal static string OnlineListName {
            get {
                return ResourceManager.GetString("OnlineListName", resourceCulture);
            }
        }
        
        internal static string OutOfViewRange {
            get {
                return ResourceManager.GetString("OutOfViewRange", resourceCulture);
            }
        }
        
        internal static string OverwriteExistingOnlineTrace {
            get {
                return ResourceManager.GetString("OverwriteExistingOnlineTrace", resourceCulture);
            }
        }
        
        internal static string Parameter {
            get {
                return ResourceManager.GetString("Parameter", resourceCulture);
            }
        }
        
        internal static string PointTypeCross {
            get {
                return ResourceManager.GetString("PointTypeCross", resourceCulture);
            }
        }
        
        internal static string PointTypeDot {
            get {
                return ResourceManager.GetString("PointTypeDot", resourceCulture);
            }
        }
        
        internal static string PointTypeNone {
            get {
                return ResourceManager.GetString("PointTypeNone", resourceCulture);
            }
        }
        
        internal static string PostTrigger {
            get {
                return ResourceManager.GetString("PostTrigger", resourceCulture);
            }
        }
        
        internal static string PromptConvertToSinglechannelLoosingInformation {
            get {
                return ResourceManager.GetString("PromptConvertToSinglechannelLoosingInformation", resourceCulture);
            }
        }
        
        internal static string Record {
            get {
                return ResourceManager.GetString("Record", resourceCulture);
            }
        }
        
        internal static string RecordCondition {
            get {
                return ResourceManager.GetString("RecordCondition", resourceCulture);
            }
        }
        
        internal static string RecordConditionContainsPointerDeRef {
            get {
                return ResourceManager.GetString("RecordConditionContainsPointerDeRef", resourceCulture);
            }
        }
        
        internal static string RecordConditionInvalidType_1 {
            get {
                return ResourceManager.GetString("RecordConditionInvalidType_1", resourceCulture);
            }
        }
        
        internal static string RecordConditionIsNotAVariable {
            get {
                return ResourceManager.GetString("RecordConditionIsNotAVariable", resourceCulture);
            }
        }
        
        internal static string RecordInEvery {
            get {
                return ResourceManager.GetString("RecordInEvery", resourceCulture);
            }
        }
        
        internal static string RedoZoom {
            get {
                return ResourceManager.GetString("RedoZoom", resourceCulture);
            }
        }
        
        internal static string RefreshRate {
            get {
                return ResourceManager.GetString("RefreshRate", resourceCulture);
            }
        }
        
        internal static string ResetScrollAndZoom {
            get {
                return ResourceManager.GetString("ResetScrollAndZoom", resourceCulture);
            }
        }
        
        internal static string ResetScrollAndZoomDescription {
            get {
                return ResourceManager.GetString("ResetScrollAndZoomDescription", resourceCulture);
            }
        }
        
        internal static string ResetTrigger {
            get {
                return ResourceManager.GetString("ResetTrigger", resourceCulture);
            }
        }
        
        internal static string SaveTraceDescription {
            get {
                return ResourceManager.GetString("SaveTraceDescription", resourceCulture);
            }
        }
        
        internal static string SaveTraceMenueName {
            get {
                return ResourceManager.GetString("SaveTraceMenueName", resourceCulture);
            }
        }
        
        internal static string Saving {
            get {
                return ResourceManager.GetString("Saving", resourceCulture);
            }
        }
        
        internal static string ScrollByMouse {
            get {
                return ResourceManager.GetString("ScrollByMouse", resourceCulture);
            }
        }
        
        internal static string SelectPeriod {
            get {
                return ResourceManager.GetString("SelectPeriod", resourceCulture);
            }
        }
        
        internal static string Set_ActivateMaxWarning {
            get {
                return ResourceManager.GetString("Set_ActivateMaxWarning", resourceCulture);
            }
        }
        
        internal static string Set_ActivateMinWarning {
            get {
                return ResourceManager.GetString("Set_ActivateMinWarning", resourceCulture);
            }
        }
        
        internal static string Set_Appearance {
            get {
                return ResourceManager.GetString("Set_Appearance", resourceCulture);
            }
        }
        
        internal static string Set_Color {
            get {
                return ResourceManager.GetString("Set_Color", resourceCulture);
            }
        }
        
        internal static string Set_CriticalLowerLimit {
            get {
                return ResourceManager.GetString("Set_CriticalLowerLimit", resourceCulture);
            }
        }
        
        internal static string Set_CriticalUpperLimit {
            get {
                return ResourceManager.GetString("Set_CriticalUpperLimit", resourceCulture);
            }
        }
        
        internal static string Set_Description {
            get {
                return ResourceManager.GetString("Set_Description", resourceCulture);
            }
        }
        
        internal static string Set_DiagColorBack {
            get {
                return ResourceManager.GetString("Set_DiagColorBack", resourceCulture);
            }
        }
        
        internal static string Set_DiagColorNormal {
            get {
                return ResourceManager.GetString("Set_DiagColorNormal", resourceCulture);
            }
        }
        
        internal static string Set_Diagram {
            get {
                return ResourceManager.GetString("Set_Diagram", resourceCulture);
            }
        }
        
        internal static string Set_DiagramName {
            get {
                return ResourceManager.GetString("Set_DiagramName", resourceCulture);
            }
        }
        
        internal static string Set_Diagrams {
            get {
                return ResourceManager.GetString("Set_Diagrams", resourceCulture);
            }
        }
        
        internal static string Set_DiagramVariable {
            get {
                return ResourceManager.GetString("Set_DiagramVariable", resourceCulture);
            }
        }
        
        internal static string Set_DiagramVariables {
            get {
                return ResourceManager.GetString("Set_DiagramVariables", resourceCulture);
            }
        }
        
        internal static string Set_DrawDescription {
            get {
                return ResourceManager.GetString("Set_DrawDescription", resourceCulture);
            }
        }
        
        internal static string Set_DrawGrid {
            get {
                return ResourceManager.GetString("Set_DrawGrid", resourceCulture);
            }
        }
        
        internal static string Set_EditorBufferSize {
            get {
                return ResourceManager.GetString("Set_EditorBufferSize", resourceCulture);
            }
        }
        
        internal static string Set_Enabled {
            get {
                return ResourceManager.GetString("Set_Enabled", resourceCulture);
            }
        }
        
        internal static string Set_EveryNCycles {
            get {
                return ResourceManager.GetString("Set_EveryNCycles", resourceCulture);
            }
        }
        
        internal static string Set_FixedSpacingForTickMarks {
            get {
                return ResourceManager.GetString("Set_FixedSpacingForTickMarks", resourceCulture);
            }
        }
        
        internal static string Set_Font {
            get {
                return ResourceManager.GetString("Set_Font", resourceCulture);
            }
        }
        
        internal static string Set_GridColor {
            get {
                return ResourceManager.GetString("Set_GridColor", resourceCulture);
            }
        }
        
        internal static string Set_LineType {
            get {
                return ResourceManager.GetString("Set_LineType", resourceCulture);
            }
        }
        
        internal static string Set_Max {
            get {
                return ResourceManager.GetString("Set_Max", resourceCulture);
            }
        }
        
        internal static string Set_Microseconds {
            get {
                return ResourceManager.GetString("Set_Microseconds", resourceCulture);
            }
        }
        
        internal static string Set_Min {
            get {
                return ResourceManager.GetString("Set_Min", resourceCulture);
            }
        }
        
        internal static string Set_OverrideRuntimeBufferSize {
            get {
                return ResourceManager.GetString("Set_OverrideRuntimeBufferSize", resourceCulture);
            }
        }
        
        internal static string Set_PersistentRecord {
            get {
                return ResourceManager.GetString("Set_PersistentRecord", resourceCulture);
            }
        }
        
        internal static string Set_PointType {
            get {
                return ResourceManager.GetString("Set_PointType", resourceCulture);
            }
        }
        
        internal static string Set_Range {
            get {
                return ResourceManager.GetString("Set_Range", resourceCulture);
            }
        }
        
        internal static string Set_RefreshRate {
            get {
                return ResourceManager.GetString("Set_RefreshRate", resourceCulture);
            }
        }
        
        internal static string Set_RuntimeBufferSize {
            get {
                return ResourceManager.GetString("Set_RuntimeBufferSize", resourceCulture);
            }
        }
        
        internal static string Set_ScaleMode {
            get {
                return ResourceManager.GetString("Set_ScaleMode", resourceCulture);
            }
        }
        
        internal static string Set_TickMarkFixedDistance {
            get {
                return ResourceManager.GetString("Set_TickMarkFixedDistance", resourceCulture);
            }
        }
        
        internal static string Set_TickMarksFixedSubdivisions {
            get {
                return ResourceManager.GetString("Set_TickMarksFixedSubdivisions", resourceCulture);
            }
        }
        
        internal static string Set_TimeAxis {
            get {
                return ResourceManager.GetString("Set_TimeAxis", resourceCulture);
            }
        }
        
        internal static string Set_Trigger {
            get {
                return ResourceManager.GetString("Set_Trigger", resourceCulture);
            }
        }
        
        internal static string Set_Variable {
            get {
                return ResourceManager.GetString("Set_Variable", resourceCulture);
            }
        }
        
        internal static string Set_Visible {
            get {
                return ResourceManager.GetString("Set_Visible", resourceCulture);
            }
        }
        
        internal static string Set_WarningMaxColor {
            get {
                return ResourceManager.GetString("Set_WarningMaxColor", resourceCulture);
            }
        }
        
        internal static string Set_WarningMinColor {
            get {
                return ResourceManager.GetString("Set_WarningMinColor", resourceCulture);
            }
        }
        
        internal static string Set_XAxis {
            get {
                return ResourceManager.GetString("Set_XAxis", resourceCulture);
            }
        }
        
        internal static string Set_YAxis {
            get {
                return ResourceManager.GetString("Set_YAxis", resourceCulture);
            }
        }
        
        internal static string Set_YAxisCommon {
            get {
                return ResourceManager.GetString("Set_YAxisCommon", resourceCulture);
            }
        }
        
        internal static string ShownVariables {
            get {
                return ResourceManager.GetString("ShownVariables", resourceCulture);
            }
        }
        
        internal static string Stat_Avg {
            get {
                return ResourceManager.GetString("Stat_Avg", resourceCulture);
            }
        }
        
        internal static string Stat_DeltaT_Avg {
            get {
                return ResourceManager.GetString("Stat_DeltaT_Avg", resourceCulture);
            }
        }
        
        internal static string Stat_DeltaT_Max {
            get {
                return ResourceManager.GetString("Stat_DeltaT_Max", resourceCulture);
            }
        }
        
        internal static string Stat_DeltaT_Median {
            get {
                return ResourceManager.GetString("Stat_DeltaT_Median", resourceCulture);
            }
        }
        
        internal static string Stat_DeltaT_Min {
            get {
                return ResourceManager.GetString("Stat_DeltaT_Min", resourceCulture);
            }
        }
        
        internal static string Stat_DeltaT_StdDev {
            get {
                return ResourceManager.GetString("Stat_DeltaT_StdDev", resourceCulture);
            }
        }
        
        internal static string Stat_Index {
            get {
                return ResourceManager.GetString("Stat_Index", resourceCulture);
            }
        }
        
        internal static string Stat_Integral {
            get {
                return ResourceManager.GetString("Stat_Integral", resourceCulture);
            }
        }
        
        internal static string Stat_Max {
            get {
                return ResourceManager.GetString("Stat_Max", resourceCulture);
            }
        }
        
        internal static string Stat_Median {
            get {
                return ResourceManager.GetString("Stat_Median", resourceCulture);
            }
        }
        
        internal static string Stat_Min {
            get {
                return ResourceManager.GetString("Stat_Min", resourceCulture);
            }
        }
        
        internal static string Stat_Rms {
            get {
                return ResourceManager.GetString("Stat_Rms", resourceCulture);
            }
        }
        
        internal static string Stat_Signal {
            get {
                return ResourceManager.GetString("Stat_Signal", resourceCulture);
            }
        }
        
        internal static string Stat_StdDev {
            get {
                return ResourceManager.GetString("Stat_StdDev", resourceCulture);
            }
        }
        
        internal static string StorageFormatUpgradeCancelledErrMsg {
            get {
                return ResourceManager.GetString("StorageFormatUpgradeCancelledErrMsg", resourceCulture);
            }
        }
        
        internal static string StretchTraceDescription {
            get {
                return ResourceManager.GetString("StretchTraceDescription", resourceCulture);
            }
        }
        
        internal static string StretchTraceName {
            get {
                return ResourceManager.GetString("StretchTraceName", resourceCulture);
            }
        }
        
        internal static string Task {
            get {
                return ResourceManager.GetString("Task", resourceCulture);
            }
        }
        
        internal static string TaskNotDefined {
            get {
                return ResourceManager.GetString("TaskNotDefined", resourceCulture);
            }
        }
        
        internal static string TaskNotFound_1 {
            get {
                return ResourceManager.GetString("TaskNotFound_1", resourceCulture);
            }
        }
        
        internal static string TextBoth {
            get {
                return ResourceManager.GetString("TextBoth", resourceCulture);
            }
        }
        
        internal static string TextNegative {
            get {
                return ResourceManager.GetString("TextNegative", resourceCulture);
            }
        }
        
        internal static string TextNone {
            get {
                return ResourceManager.GetString("TextNone", resourceCulture);
            }
        }
        
        internal static string TextPositive {
            get {
                return ResourceManager.GetString("TextPositive", resourceCulture);
            }
        }
        
        internal static string thCycle {
            get {
                return ResourceManager.GetString("thCycle", resourceCulture);
            }
        }
        
        internal static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        internal static string TimeAxis {
            get {
                return ResourceManager.GetString("TimeAxis", resourceCulture);
            }
        }
        
        internal static string Timestamp_1 {
            get {
                return ResourceManager.GetString("Timestamp_1", resourceCulture);
            }
        }
        
        internal static string TooltipRecordCondition {
            get {
                return ResourceManager.GetString("TooltipRecordCondition", resourceCulture);
            }
        }
        
        internal static string TooltipTraceVariable {
            get {
                return ResourceManager.GetString("TooltipTraceVariable", resourceCulture);
            }
        }
        
        internal static string TooltipTriggerLevel {
            get {
                return ResourceManager.GetString("TooltipTriggerLevel", resourceCulture);
            }
        }
        
        internal static string TooltipTriggerVariable {
            get {
                return ResourceManager.GetString("TooltipTriggerVariable", resourceCulture);
            }
        }
        
        internal static string Trace {
            get {
                return ResourceManager.GetString("Trace", resourceCulture);
            }
        }
        
        internal static string TraceBufferSmallerThanTwiceRTSBuffer {
            get {
                return ResourceManager.GetString("TraceBufferSmallerThanTwiceRTSBuffer", resourceCulture);
            }
        }
        
        internal static string TraceBufferTooSmall_1 {
            get {
                return ResourceManager.GetString("TraceBufferTooSmall_1", resourceCulture);
            }
        }
        
        internal static string TraceConditionCategory {
            get {
                return ResourceManager.GetString("TraceConditionCategory", resourceCulture);
            }
        }
        
        internal static string TraceDescription {
            get {
                return ResourceManager.GetString("TraceDescription", resourceCulture);
            }
        }
        
        internal static string TraceEntrySize {
            get {
                return ResourceManager.GetString("TraceEntrySize", resourceCulture);
            }
        }
        
        internal static string TraceLoadError {
            get {
                return ResourceManager.GetString("TraceLoadError", resourceCulture);
            }
        }
        
        internal static string TraceLoadErrorReadOnly {
            get {
                return ResourceManager.GetString("TraceLoadErrorReadOnly", resourceCulture);
            }
        }
        
        internal static string TraceLoadFileInvalid_2 {
            get {
                return ResourceManager.GetString("TraceLoadFileInvalid_2", resourceCulture);
            }
        }
        
        internal static string TraceManagerCommunicationError_3 {
            get {
                return ResourceManager.GetString("TraceManagerCommunicationError_3", resourceCulture);
            }
        }
        
        internal static string TraceMenu {
            get {
                return ResourceManager.GetString("TraceMenu", resourceCulture);
            }
        }
        
        internal static string TraceParameterCategory {
            get {
                return ResourceManager.GetString("TraceParameterCategory", resourceCulture);
            }
        }
        
        internal static string TraceRecord_Title {
            get {
                return ResourceManager.GetString("TraceRecord_Title", resourceCulture);
            }
        }
        
        internal static string Traces {
            get {
                return ResourceManager.GetString("Traces", resourceCulture);
            }
        }
        
        internal static string TraceSettings {
            get {
                return ResourceManager.GetString("TraceSettings", resourceCulture);
            }
        }
        
        internal static string TraceStopped {
            get {
                return ResourceManager.GetString("TraceStopped", resourceCulture);
            }
        }
        
        internal static string TraceTriggerLevelCategory {
            get {
                return ResourceManager.GetString("TraceTriggerLevelCategory", resourceCulture);
            }
        }
        
        internal static string TraceTriggersCategory {
            get {
                return ResourceManager.GetString("TraceTriggersCategory", resourceCulture);
            }
        }
        
        internal static string TraceVariablesCategory {
            get {
                return ResourceManager.GetString("TraceVariablesCategory", resourceCulture);
            }
        }
        
        internal static string TriggerEdge {
            get {
                return ResourceManager.GetString("TriggerEdge", resourceCulture);
            }
        }
        
        internal static string TriggerEdgeBoth {
            get {
                return ResourceManager.GetString("TriggerEdgeBoth", resourceCulture);
            }
        }
        
        internal static string TriggerEdgeNegative {
            get {
                return ResourceManager.GetString("TriggerEdgeNegative", resourceCulture);
            }
        }
        
        internal static string TriggerEdgePositive {
            get {
                return ResourceManager.GetString("TriggerEdgePositive", resourceCulture);
            }
        }
        
        internal static string TriggerIsPointerDeRef {
            get {
                return ResourceManager.GetString("TriggerIsPointerDeRef", resourceCulture);
            }
        }
        
        internal static string TriggerLevel {
            get {
                return ResourceManager.GetString("TriggerLevel", resourceCulture);
            }
        }
        
        internal static string TriggerNotFound {
            get {
                return ResourceManager.GetString("TriggerNotFound", resourceCulture);
            }
        }
        
        internal static string TriggerReached {
            get {
                return ResourceManager.GetString("TriggerReached", resourceCulture);
            }
        }
        
        internal static string TriggerStarted {
            get {
                return ResourceManager.GetString("TriggerStarted", resourceCulture);
            }
        }
        
        internal static string TriggerVariable {
            get {
                return ResourceManager.GetString("TriggerVariable", resourceCulture);
            }
        }
        
        internal static string UnableToReadTraceRecord {
            get {
                return ResourceManager.GetString("UnableToReadTraceRecord", resourceCulture);
            }
        }
        
        internal static string UndoZoom {
            get {
                return ResourceManager.GetString("UndoZoom", resourceCulture);
            }
        }
        
        internal static string UnknownCondition {
            get {
                return ResourceManager.GetString("UnknownCondition", resourceCulture);
            }
        }
        
        internal static string UnknownTraceParameter {
            get {
                return ResourceManager.GetString("UnknownTraceParameter", resourceCulture);
            }
        }
        
        internal static string UnknownTraceVariable {
            get {
                return ResourceManager.GetString("UnknownTraceVariable", resourceCulture);
            }
        }
        
        internal static string UnknownTriggerParameter {
            get {
                return ResourceManager.GetString("UnknownTriggerParameter", resourceCulture);
            }
        }
        
        internal static string UpdateTraceWatches {
            get {
                return ResourceManager.GetString("UpdateTraceWatches", resourceCulture);
            }
        }
        
        internal static string UploadTraceConfigurationDescription {
            get {
                return ResourceManager.GetString("UploadTraceConfigurationDescription", resourceCulture);
            }
        }
        
        internal static string UploadTraceConfigurationName {
            get {
                return ResourceManager.GetString("UploadTraceConfigurationName", resourceCulture);
            }
        }
        
        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        internal static string Values {
            get {
                return ResourceManager.GetString("Values", resourceCulture);
            }
        }
        
        internal static string Variables {
            get {
                return ResourceManager.GetString("Variables", resourceCulture);
            }
        }
        
        internal static string VisuTraceDoesNotSupportParameters {
            get {
                return ResourceManager.GetString("VisuTraceDoesNotSupportParameters", resourceCulture);
            }
        }
        
        internal static string WaitingForData {
            get {
                return ResourceManager.GetString("WaitingForData", resourceCulture);
            }
        }
        
        internal static string WaitingForTrigger {
            get {
                return ResourceManager.GetString("WaitingForTrigger", resourceCulture);
            }
        }
        
        internal static string Wrn_IntervalNotMultipleOfResolution_1 {
            get {
                return ResourceManager.GetString("Wrn_IntervalNotMultipleOfResolution_1", resourceCulture);
            }
        }
        
        internal static string Wrn_ResolutionTooLow_1 {
            get {
                return ResourceManager.GetString("Wrn_ResolutionTooLow_1", resourceCulture);
            }
        }
        
        internal static string Wrn_VariableNotPartOfAnyDiagram {
            get {
                return ResourceManager.GetString("Wrn_VariableNotPartOfAnyDiagram", resourceCulture);
            }
        }
        
        internal static string YAxis {
            get {
                return ResourceManager.GetString("YAxis", resourceCulture);
            }
        }
        
        internal static string ZoomByMouse {
            get {
                return ResourceManager.GetString("ZoomByMouse", resourceCulture);
            }
        }
    }
}
