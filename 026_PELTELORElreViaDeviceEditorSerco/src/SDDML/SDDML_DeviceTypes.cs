namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    using System.Xml.Serialization;

    public class Device { }
    public class SDDML_VersionType { }
    public class DeviceInfoType { }
    public class DeviceInfoTypeUserName { }
    public class VendorRecommendationType { }
    public class VendorRecommendationTypeSimple { }
    public class VendorRecommendationTypeIDN { }
    public class SubDeviceTypeSCP { }
    public class SubDeviceTypeGDP { }
    public class SubDeviceTypeFSP { }
    public class SubDeviceVariantType { }
    public class SCPType { }
    public class SCP_SMP_StructureTypeContainer { }
    public class FSPType { }
    public class FSPTypeIOModulIOFG { }
    public class FSPTypeIOModulIOFGPropritaryParameterSet { }
    public class ConnectionType { }
    public class DataObjectQuantity { }
    public class DataObjectWidth { }
    public class DataObjectUniqueName { }
    public class DataObjectMultiplicity { }
    public class BitDescriptionTypePossibleValue { }
    public class BitDescriptionTypeSimple { }
    public class BitSectionType { }
    public class BitSectionTypeBitSection { }
    public class ParameterDataTypeBitSection { }
    public class ConditionType { }
    public class PhaseType { }
}
