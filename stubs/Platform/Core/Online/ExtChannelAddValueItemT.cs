// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProfinetIO;

namespace PELTELOR.ElreVia.Core.Online
{
    public class ExtChannelAddValueItemT
    {
        public byte Id { get; set; }

        public ExtChannelAddValueDataItemTypeEnumT DataType { get; set; }
    }
}
