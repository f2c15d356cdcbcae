// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ICategory
    {
        object Name { get; }

        string GetArchiveItemDisplayName(string id);

        bool GetFlag(CategoryFlags subSignatures);
    }
}
