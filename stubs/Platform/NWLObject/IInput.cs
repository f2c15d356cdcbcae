// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IInput
    {
        IODataTDataItem[] DataItem { get; }

        object Flags { get; }

        void Visit(object arg0);
    }
}
