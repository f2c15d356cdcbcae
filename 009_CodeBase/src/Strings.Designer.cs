namespace CodeBase {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    
    
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCodeAttribute()]
    public class Strings {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("CodeBase.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string CommonCode_VerifyIoMappingOutputConflicts {
            get {
                return ResourceManager.GetString("CommonCode_VerifyIoMappingOutputConflicts", resourceCulture);
            }
        }
        
        public static string ConstantVerifier_FullMessage {
            get {
                return ResourceManager.GetString("ConstantVerifier_FullMessage", resourceCulture);
            }
        }
        
        public static string ConstantVerifier_ShortMessage {
            get {
                return ResourceManager.GetString("ConstantVerifier_ShortMessage", resourceCulture);
            }
        }
        
        public static string DeviceDataGrid_CannotBeInserted {
            get {
                return ResourceManager.GetString("DeviceDataGrid_CannotBeInserted", resourceCulture);
            }
        }
        
        public static string DeviceDataGrid_CannotInsertEmptyValues {
            get {
                return ResourceManager.GetString("DeviceDataGrid_CannotInsertEmptyValues", resourceCulture);
            }
        }
        
        public static string DeviceDataGrid_DataType {
            get {
                return ResourceManager.GetString("DeviceDataGrid_DataType", resourceCulture);
            }
        }
        
        public static string DeviceDataGrid_DataTypeDoesNotMatch {
            get {
                return ResourceManager.GetString("DeviceDataGrid_DataTypeDoesNotMatch", resourceCulture);
            }
        }
        
        public static string DeviceDataGrid_DataTypeEmptyValues {
            get {
                return ResourceManager.GetString("DeviceDataGrid_DataTypeEmptyValues", resourceCulture);
            }
        }
        
        public static string DeviceDataGrid_NumericValuesOnly {
            get {
                return ResourceManager.GetString("DeviceDataGrid_NumericValuesOnly", resourceCulture);
            }
        }
        
        public static string DeviceDataGrid_OutOfRange {
            get {
                return ResourceManager.GetString("DeviceDataGrid_OutOfRange", resourceCulture);
            }
        }
        
        public static string DeviceDataGrid_WantToRemoveDevice {
            get {
                return ResourceManager.GetString("DeviceDataGrid_WantToRemoveDevice", resourceCulture);
            }
        }
        
        public static string DiagnosticsVerifierAttribute_VariableType {
            get {
                return ResourceManager.GetString("DiagnosticsVerifierAttribute_VariableType", resourceCulture);
            }
        }
        
        public static string EthernetHelper_ConflictingNets {
            get {
                return ResourceManager.GetString("EthernetHelper_ConflictingNets", resourceCulture);
            }
        }
        
        public static string EthernetHelper_InvalidGateway_FullMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_InvalidGateway_FullMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_InvalidGateway_ShortMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_InvalidGateway_ShortMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_InvalidIp_FullMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_InvalidIp_FullMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_InvalidIpOnField_FullMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_InvalidIpOnField_FullMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_InvalidIpOnField_ShortMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_InvalidIpOnField_ShortMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_InvalidSubnetMask_FullMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_InvalidSubnetMask_FullMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_InvalidSubnetMask_ShortMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_InvalidSubnetMask_ShortMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_IPGatewayNotSameNetwork_FullMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_IPGatewayNotSameNetwork_FullMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_IPGatewayNotSameNetwork_ShortMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_IPGatewayNotSameNetwork_ShortMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_LocalBroadcastError_FullMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_LocalBroadcastError_FullMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_LocalBroadcastError_ShortMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_LocalBroadcastError_ShortMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_SameIpAddress_FullMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_SameIpAddress_FullMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_SameIpAddress_ShortMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_SameIpAddress_ShortMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_SubnetIdentifierError_FullMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_SubnetIdentifierError_FullMessage", resourceCulture);
            }
        }
        
        public static string EthernetHelper_SubnetIdentifierError_ShortMessage {
            get {
                return ResourceManager.GetString("EthernetHelper_SubnetIdentifierError_ShortMessage", resourceCulture);
            }
        }
        
        public static string FB_Execute_All_VFinit {
            get {
                return ResourceManager.GetString("FB_Execute_All_VFinit", resourceCulture);
            }
        }
        
        public static string FileTransferHelper_Download {
            get {
                return ResourceManager.GetString("FileTransferHelper_Download", resourceCulture);
            }
        }
        
        public static string FileTransferHelper_Finish {
            get {
                return ResourceManager.GetString("FileTransferHelper_Finish", resourceCulture);
            }
        }
        
        public static string FileTransferHelper_Initialize {
            get {
                return ResourceManager.GetString("FileTransferHelper_Initialize", resourceCulture);
            }
        }
        
        public static string GVLVFInitText {
            get {
                return ResourceManager.GetString("GVLVFInitText", resourceCulture);
            }
        }
        
        public static string IPAddressVerifier_CannotZeroBroadcast {
            get {
                return ResourceManager.GetString("IPAddressVerifier_CannotZeroBroadcast", resourceCulture);
            }
        }
        
        public static string IPAddressVerifier_InvalidIPAddressFormat {
            get {
                return ResourceManager.GetString("IPAddressVerifier_InvalidIPAddressFormat", resourceCulture);
            }
        }
        
        public static string MappingVariableName_Address {
            get {
                return ResourceManager.GetString("MappingVariableName_Address", resourceCulture);
            }
        }
        
        public static string MappingVariableName_AmbiguousVariableName {
            get {
                return ResourceManager.GetString("MappingVariableName_AmbiguousVariableName", resourceCulture);
            }
        }
        
        public static string MappingVariableName_ApplicaitonNotAllowed {
            get {
                return ResourceManager.GetString("MappingVariableName_ApplicaitonNotAllowed", resourceCulture);
            }
        }
        
        public static string MappingVariableName_ArrayDimensions {
            get {
                return ResourceManager.GetString("MappingVariableName_ArrayDimensions", resourceCulture);
            }
        }
        
        public static string MappingVariableName_Constant {
            get {
                return ResourceManager.GetString("MappingVariableName_Constant", resourceCulture);
            }
        }
        
        public static string MappingVariableName_ConstantNonReplaced {
            get {
                return ResourceManager.GetString("MappingVariableName_ConstantNonReplaced", resourceCulture);
            }
        }
        
        public static string MappingVariableName_ConstantNotInitialize {
            get {
                return ResourceManager.GetString("MappingVariableName_ConstantNotInitialize", resourceCulture);
            }
        }
        
        public static string MappingVariableName_ConstantReplaced {
            get {
                return ResourceManager.GetString("MappingVariableName_ConstantReplaced", resourceCulture);
            }
        }
        
        public static string MappingVariableName_FullnameRequired {
            get {
                return ResourceManager.GetString("MappingVariableName_FullnameRequired", resourceCulture);
            }
        }
        
        public static string MappingVariableName_IdentifierExpected {
            get {
                return ResourceManager.GetString("MappingVariableName_IdentifierExpected", resourceCulture);
            }
        }
        
        public static string MappingVariableName_IndexOutOfRange {
            get {
                return ResourceManager.GetString("MappingVariableName_IndexOutOfRange", resourceCulture);
            }
        }
        
        public static string MappingVariableName_InvalidSintax {
            get {
                return ResourceManager.GetString("MappingVariableName_InvalidSintax", resourceCulture);
            }
        }
        
        public static string MappingVariableName_InvalidSintax_2 {
            get {
                return ResourceManager.GetString("MappingVariableName_InvalidSintax_2", resourceCulture);
            }
        }
        
        public static string MappingVariableName_IsNoComponentOf {
            get {
                return ResourceManager.GetString("MappingVariableName_IsNoComponentOf", resourceCulture);
            }
        }
        
        public static string MappingVariableName_IsNotAllowBitAddressing {
            get {
                return ResourceManager.GetString("MappingVariableName_IsNotAllowBitAddressing", resourceCulture);
            }
        }
        
        public static string MappingVariableName_IsNotArray {
            get {
                return ResourceManager.GetString("MappingVariableName_IsNotArray", resourceCulture);
            }
        }
        
        public static string MappingVariableName_IsNotVariableOrNumber {
            get {
                return ResourceManager.GetString("MappingVariableName_IsNotVariableOrNumber", resourceCulture);
            }
        }
        
        public static string MappingVariableName_Literal {
            get {
                return ResourceManager.GetString("MappingVariableName_Literal", resourceCulture);
            }
        }
        
        public static string MappingVariableName_MustBeConstant {
            get {
                return ResourceManager.GetString("MappingVariableName_MustBeConstant", resourceCulture);
            }
        }
        
        public static string MappingVariableName_Size {
            get {
                return ResourceManager.GetString("MappingVariableName_Size", resourceCulture);
            }
        }
        
        public static string MappingVariableName_Unsupported {
            get {
                return ResourceManager.GetString("MappingVariableName_Unsupported", resourceCulture);
            }
        }
        
        public static string MappingVariableName_VariableDoesNotExist {
            get {
                return ResourceManager.GetString("MappingVariableName_VariableDoesNotExist", resourceCulture);
            }
        }
        
        public static string MappingVariableName_VariableNotInitialized {
            get {
                return ResourceManager.GetString("MappingVariableName_VariableNotInitialized", resourceCulture);
            }
        }
        
        public static string MaxRangeVerifier_FullMessage {
            get {
                return ResourceManager.GetString("MaxRangeVerifier_FullMessage", resourceCulture);
            }
        }
        
        public static string MaxRangeVerifier_ShortMessage {
            get {
                return ResourceManager.GetString("MaxRangeVerifier_ShortMessage", resourceCulture);
            }
        }
        
        public static string MetaObjectExtension_PermissionNotGrantedException {
            get {
                return ResourceManager.GetString("MetaObjectExtension_PermissionNotGrantedException", resourceCulture);
            }
        }
        
        public static string MultilineTextBoxCell_Item {
            get {
                return ResourceManager.GetString("MultilineTextBoxCell_Item", resourceCulture);
            }
        }
        
        public static string MultilineTextBoxCell_MaximumElementsError {
            get {
                return ResourceManager.GetString("MultilineTextBoxCell_MaximumElementsError", resourceCulture);
            }
        }
        
        public static string MultilineTextBoxCell_MaximumElementsWarning {
            get {
                return ResourceManager.GetString("MultilineTextBoxCell_MaximumElementsWarning", resourceCulture);
            }
        }
        
        public static string OverlapIndexVerifier_FullMessage {
            get {
                return ResourceManager.GetString("OverlapIndexVerifier_FullMessage", resourceCulture);
            }
        }
        
        public static string OverlapIndexVerifier_ShortMessage {
            get {
                return ResourceManager.GetString("OverlapIndexVerifier_ShortMessage", resourceCulture);
            }
        }
        
        public static string PointsVerifier_LimitExceeded {
            get {
                return ResourceManager.GetString("PointsVerifier_LimitExceeded", resourceCulture);
            }
        }
        
        public static string QualityVerifier_SizeFullMesssage {
            get {
                return ResourceManager.GetString("QualityVerifier_SizeFullMesssage", resourceCulture);
            }
        }
        
        public static string QualityVerifier_SizeShortMesssage {
            get {
                return ResourceManager.GetString("QualityVerifier_SizeShortMesssage", resourceCulture);
            }
        }
        
        public static string QualityVerifier_TypeFullMesssage {
            get {
                return ResourceManager.GetString("QualityVerifier_TypeFullMesssage", resourceCulture);
            }
        }
        
        public static string QualityVerifier_TypeShortMesssage {
            get {
                return ResourceManager.GetString("QualityVerifier_TypeShortMesssage", resourceCulture);
            }
        }
        
        public static string RedundantMainPrgImplementation_ConverterCode {
            get {
                return ResourceManager.GetString("RedundantMainPrgImplementation_ConverterCode", resourceCulture);
            }
        }
        
        public static string VariableGenerator_IncorrectObjectType {
            get {
                return ResourceManager.GetString("VariableGenerator_IncorrectObjectType", resourceCulture);
            }
        }
        
        public static string VariableGenerator_OnlyOneObject {
            get {
                return ResourceManager.GetString("VariableGenerator_OnlyOneObject", resourceCulture);
            }
        }
        
        public static string VariableNameVerifier_VariableNameShouldBeInformed {
            get {
                return ResourceManager.GetString("VariableNameVerifier_VariableNameShouldBeInformed", resourceCulture);
            }
        }
    }
}
