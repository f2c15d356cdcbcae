using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A module that can be plugged into slots of a modular device.
    /// </summary>
    public class PluggableModule
    {
        public ulong _uiModuleTypeCode;
        public int iVendorCode;
        public bool bVendorCodeSpecified;
        public string stModuleRefId;
        public bool bIsSubModule;
        public List<int> _listFixedSlots = new List<int>();
        public List<int> _listAllowedSlots = new List<int>();
        public List<int> _listUsedSlots = new List<int>();
    }
}
