// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDataElement7 : IDataElement6
    {
    }
}
