// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public class SubmoduleItemBaseTIOData
    {
        public IOutput Output { get; set; }

        public PELTELOR.ElreVia.NWLObject.IInput Input { get; set; }
        public object F_IO_StructureDescVersion { get; set; }

        public object F_IO_StructureDescCRC { get; set; }

        public uint IOCS_Length { get; set; }

        public uint IOPS_Length { get; set; }
    }
}
