// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class ObjectTypeFlags
    {
        public PELTELOR.ElreVia.Core.Objects.ObjectTypeFlagsPdoMapping PdoMapping { get; set; }

        public bool PdoMappingSpecified { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IAccess Access { get; set; }

        public string Attribute { get; set; }
    }
}
