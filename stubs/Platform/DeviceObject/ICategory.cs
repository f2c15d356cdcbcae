// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ICategory
    {
        object Name { get; }

        string GetArchiveItemDisplayName(string id);

        bool GetFlag(PELTELOR.ElreVia.InputAssistant.CategoryFlags subSignatures);
    }
}
