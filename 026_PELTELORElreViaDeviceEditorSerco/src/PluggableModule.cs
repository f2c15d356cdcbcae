using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class PluggableModule
    {
        public PluggableModule()
        {
        }
        public ulong _uiModuleTypeCode { get; set; }

        public object iVendorCode { get; set; }

        public bool bVendorCodeSpecified { get; set; }

        public IList<int> _listFixedSlots { get; set; }

        public IList<int> _listAllowedSlots { get; set; }

        public IEnumerable<int> _listUsedSlots { get; set; }

        public string stModuleRefId { get; set; }

        public object bIsSubModule { get; set; }
    }
}
