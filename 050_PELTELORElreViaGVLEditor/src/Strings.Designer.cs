namespace PELTELOR.ElreVia.GVLEditor {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.GVLEditor.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Command_AddAllInstancePaths_Desc {
            get {
                return ResourceManager.GetString("Command_AddAllInstancePaths_Desc", resourceCulture);
            }
        }
        
        internal static string Command_AddAllInstancePaths_Name {
            get {
                return ResourceManager.GetString("Command_AddAllInstancePaths_Name", resourceCulture);
            }
        }
        
        internal static string Command_AddAllInstancePathsVarCfg_Name {
            get {
                return ResourceManager.GetString("Command_AddAllInstancePathsVarCfg_Name", resourceCulture);
            }
        }
        
        internal static string Command_AddAllInstancePathsVarVfg_Desc {
            get {
                return ResourceManager.GetString("Command_AddAllInstancePathsVarVfg_Desc", resourceCulture);
            }
        }
        
        internal static string Command_ClearList_Desc {
            get {
                return ResourceManager.GetString("Command_ClearList_Desc", resourceCulture);
            }
        }
        
        internal static string Command_ClearList_Name {
            get {
                return ResourceManager.GetString("Command_ClearList_Name", resourceCulture);
            }
        }
        
        internal static string Command_GVLCategory {
            get {
                return ResourceManager.GetString("Command_GVLCategory", resourceCulture);
            }
        }
        
        internal static string Command_GVLDescription {
            get {
                return ResourceManager.GetString("Command_GVLDescription", resourceCulture);
            }
        }
        
        internal static string Command_PersistentCategory {
            get {
                return ResourceManager.GetString("Command_PersistentCategory", resourceCulture);
            }
        }
        
        internal static string Command_PersistentDescription {
            get {
                return ResourceManager.GetString("Command_PersistentDescription", resourceCulture);
            }
        }
        
        internal static string Command_ReorganizePersistents_Desc {
            get {
                return ResourceManager.GetString("Command_ReorganizePersistents_Desc", resourceCulture);
            }
        }
        
        internal static string Command_ReorganizePersistents_Name {
            get {
                return ResourceManager.GetString("Command_ReorganizePersistents_Name", resourceCulture);
            }
        }
        
        internal static string Command_Restore_Desc {
            get {
                return ResourceManager.GetString("Command_Restore_Desc", resourceCulture);
            }
        }
        
        internal static string Command_Restore_Name {
            get {
                return ResourceManager.GetString("Command_Restore_Name", resourceCulture);
            }
        }
        
        internal static string Command_Save_Desc {
            get {
                return ResourceManager.GetString("Command_Save_Desc", resourceCulture);
            }
        }
        
        internal static string Command_Save_Name {
            get {
                return ResourceManager.GetString("Command_Save_Name", resourceCulture);
            }
        }
        
        internal static string Command_ShowDummyGaps_Desc {
            get {
                return ResourceManager.GetString("Command_ShowDummyGaps_Desc", resourceCulture);
            }
        }
        
        internal static string Command_ShowDummyGaps_Name {
            get {
                return ResourceManager.GetString("Command_ShowDummyGaps_Name", resourceCulture);
            }
        }
        
        internal static string DefaultValuePattern {
            get {
                return ResourceManager.GetString("DefaultValuePattern", resourceCulture);
            }
        }
        
        internal static string ErrMes_Restore_Failed {
            get {
                return ResourceManager.GetString("ErrMes_Restore_Failed", resourceCulture);
            }
        }
        
        internal static string ErrMes_Save_Failed {
            get {
                return ResourceManager.GetString("ErrMes_Save_Failed", resourceCulture);
            }
        }
        
        internal static string ErrMess_Save_Cancelled {
            get {
                return ResourceManager.GetString("ErrMess_Save_Cancelled", resourceCulture);
            }
        }
        
        internal static string GVLEditorFactory_Description {
            get {
                return ResourceManager.GetString("GVLEditorFactory_Description", resourceCulture);
            }
        }
        
        internal static string GVLEditorFactory_Name {
            get {
                return ResourceManager.GetString("GVLEditorFactory_Name", resourceCulture);
            }
        }
        
        internal static string InstPathComment {
            get {
                return ResourceManager.GetString("InstPathComment", resourceCulture);
            }
        }
        
        internal static string InstPathCommentVarConfig {
            get {
                return ResourceManager.GetString("InstPathCommentVarConfig", resourceCulture);
            }
        }
        
        internal static string IntegerConstantExpected {
            get {
                return ResourceManager.GetString("IntegerConstantExpected", resourceCulture);
            }
        }
        
        internal static string MaxInterval {
            get {
                return ResourceManager.GetString("MaxInterval", resourceCulture);
            }
        }
        
        internal static string MinInterval {
            get {
                return ResourceManager.GetString("MinInterval", resourceCulture);
            }
        }
        
        internal static string NetworkPropertiesControlFactory_Description {
            get {
                return ResourceManager.GetString("NetworkPropertiesControlFactory_Description", resourceCulture);
            }
        }
        
        internal static string NetworkPropertiesControlFactory_Name {
            get {
                return ResourceManager.GetString("NetworkPropertiesControlFactory_Name", resourceCulture);
            }
        }
        
        internal static string NetworkProtocolNotDefined {
            get {
                return ResourceManager.GetString("NetworkProtocolNotDefined", resourceCulture);
            }
        }
        
        internal static string Node_KeyValueFormatString {
            get {
                return ResourceManager.GetString("Node_KeyValueFormatString", resourceCulture);
            }
        }
        
        internal static string Node_NetVarProperties {
            get {
                return ResourceManager.GetString("Node_NetVarProperties", resourceCulture);
            }
        }
        
        internal static string Node_NVP_Acknowledge {
            get {
                return ResourceManager.GetString("Node_NVP_Acknowledge", resourceCulture);
            }
        }
        
        internal static string Node_NVP_Checksum {
            get {
                return ResourceManager.GetString("Node_NVP_Checksum", resourceCulture);
            }
        }
        
        internal static string Node_NVP_Enabled {
            get {
                return ResourceManager.GetString("Node_NVP_Enabled", resourceCulture);
            }
        }
        
        internal static string Node_NVP_EventVariable {
            get {
                return ResourceManager.GetString("Node_NVP_EventVariable", resourceCulture);
            }
        }
        
        internal static string Node_NVP_ImportFileName {
            get {
                return ResourceManager.GetString("Node_NVP_ImportFileName", resourceCulture);
            }
        }
        
        internal static string Node_NVP_Interval {
            get {
                return ResourceManager.GetString("Node_NVP_Interval", resourceCulture);
            }
        }
        
        internal static string Node_NVP_ListIdentifier {
            get {
                return ResourceManager.GetString("Node_NVP_ListIdentifier", resourceCulture);
            }
        }
        
        internal static string Node_NVP_MinimumGap {
            get {
                return ResourceManager.GetString("Node_NVP_MinimumGap", resourceCulture);
            }
        }
        
        internal static string Node_NVP_PackVariables {
            get {
                return ResourceManager.GetString("Node_NVP_PackVariables", resourceCulture);
            }
        }
        
        internal static string Node_NVP_ProtocolName {
            get {
                return ResourceManager.GetString("Node_NVP_ProtocolName", resourceCulture);
            }
        }
        
        internal static string Node_NVP_TaskEndSlot {
            get {
                return ResourceManager.GetString("Node_NVP_TaskEndSlot", resourceCulture);
            }
        }
        
        internal static string Node_NVP_TaskName {
            get {
                return ResourceManager.GetString("Node_NVP_TaskName", resourceCulture);
            }
        }
        
        internal static string Node_NVP_TaskStartSlot {
            get {
                return ResourceManager.GetString("Node_NVP_TaskStartSlot", resourceCulture);
            }
        }
        
        internal static string Node_NVP_TransmitCyclic {
            get {
                return ResourceManager.GetString("Node_NVP_TransmitCyclic", resourceCulture);
            }
        }
        
        internal static string Node_NVP_TransmitOnChange {
            get {
                return ResourceManager.GetString("Node_NVP_TransmitOnChange", resourceCulture);
            }
        }
        
        internal static string Node_NVP_TransmitOnEvent {
            get {
                return ResourceManager.GetString("Node_NVP_TransmitOnEvent", resourceCulture);
            }
        }
        
        internal static string Node_ParameterList {
            get {
                return ResourceManager.GetString("Node_ParameterList", resourceCulture);
            }
        }
        
        internal static string Node_Properties {
            get {
                return ResourceManager.GetString("Node_Properties", resourceCulture);
            }
        }
        
        internal static string Node_Subsequent {
            get {
                return ResourceManager.GetString("Node_Subsequent", resourceCulture);
            }
        }
        
        internal static string NoNetworkProtocolDefined {
            get {
                return ResourceManager.GetString("NoNetworkProtocolDefined", resourceCulture);
            }
        }
        
        internal static string NoTaskDefined {
            get {
                return ResourceManager.GetString("NoTaskDefined", resourceCulture);
            }
        }
        
        internal static string Query_ProjectNeedsToBeCompiled {
            get {
                return ResourceManager.GetString("Query_ProjectNeedsToBeCompiled", resourceCulture);
            }
        }
        
        internal static string Query_ReorderPersistentVariables {
            get {
                return ResourceManager.GetString("Query_ReorderPersistentVariables", resourceCulture);
            }
        }
        
        internal static string TaskNotDefined {
            get {
                return ResourceManager.GetString("TaskNotDefined", resourceCulture);
            }
        }
        
        internal static string TextDefaultValue {
            get {
                return ResourceManager.GetString("TextDefaultValue", resourceCulture);
            }
        }
        
        internal static string TextParameter {
            get {
                return ResourceManager.GetString("TextParameter", resourceCulture);
            }
        }
        
        internal static string TextValue {
            get {
                return ResourceManager.GetString("TextValue", resourceCulture);
            }
        }
        
        internal static string TimeConstantExpected {
            get {
                return ResourceManager.GetString("TimeConstantExpected", resourceCulture);
            }
        }
        
        internal static string VarOfTypeBOOLExpected {
            get {
                return ResourceManager.GetString("VarOfTypeBOOLExpected", resourceCulture);
            }
        }
        
        internal static string VarPersistentConfigEditorDescription {
            get {
                return ResourceManager.GetString("VarPersistentConfigEditorDescription", resourceCulture);
            }
        }
        
        internal static string VarPersistentConfigEditorName {
            get {
                return ResourceManager.GetString("VarPersistentConfigEditorName", resourceCulture);
            }
        }
    }
}
