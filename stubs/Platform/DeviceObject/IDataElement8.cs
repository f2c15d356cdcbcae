// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement8 : IDataElement7
    {

        void SetName(object name);

        void SetAccessRight(bool arg0, AccessRight read);

        void SetDescription(object description);

        void SetDefaultValue(string stDefaultValue);
    }
}
