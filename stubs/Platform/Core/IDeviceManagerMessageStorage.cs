// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManagerMessageStorage
    {
        void AddMessage(System.Guid applicationGuid, System.Guid masterGuid, System.Guid typeGuid, object error);

        void ClearMessages(System.Guid applicationGuid, System.Guid typeGuid);

        void ClearMessages(System.Guid arg0, System.Guid hostGuid, System.Guid typeGuid);
    }
}
