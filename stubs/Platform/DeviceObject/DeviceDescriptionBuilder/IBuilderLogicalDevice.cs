// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderLogicalDevice
    {
        void AddMatchingLogicalDevice(int type, string deviceIdentification, string deviceVersion);

        void SetInsertAutoIndex(uint uiInsertAutoIndex);
    }
}
