// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement8 : IDataElement7
    {

        void SetName(object arg0);

        void SetAccessRight(bool arg0, AccessRight read);

        void SetDescription(object arg0);

        void SetDefaultValue(string stDefaultValue);
    }
}
