// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class ExtChannelAddValueItemT
    {
        public byte Id { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.ExtChannelAddValueDataItemTypeEnumT DataType { get; set; }
    }
}
