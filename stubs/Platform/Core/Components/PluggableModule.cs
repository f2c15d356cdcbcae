// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PluggableModule
    {
        public PluggableModule()
        {
        }
        public ulong _uiModuleTypeCode { get; set; }

        public object iVendorCode { get; set; }

        public bool bVendorCodeSpecified { get; set; }

        public System.Collections.Generic.IList<int> _listFixedSlots { get; set; }

        public System.Collections.Generic.IList<int> _listAllowedSlots { get; set; }

        public System.Collections.Generic.IEnumerable<int> _listUsedSlots { get; set; }

        public string stModuleRefId { get; set; }

        public object bIsSubModule { get; set; }
    }
}
