namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public class FSPTypePluggableModuleTypeCode
    {
        public object VendorCode { get; set; }

        public bool VendorCodeSpecified { get; set; }

        public string ModuleRefId { get; set; }

        public bool IsSubBusSlave { get; set; }

        public string UsedInSlots { get; set; }

        public string FixedInSlots { get; set; }

        public string AllowedInSlots { get; set; }

        public string PluggableModuleTypeCode { get; set; }
    }
}
