// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IInteractiveLoginHandler
    {
        bool CancelledByUser { get; }

        void EndInteractiveLogin(bool arg0, PELTELOR.ElreVia.Core.Online.InteractiveLoginFailedException logex);

        void BeginInteractiveLogin(PELTELOR.ElreVia.Core.InteractiveLoginMode mode, int iTimeout, string stMessage, System.Guid guidDeviceObject, ref string stServerID);

        bool SkipInteractiveLogin(System.Guid guidDeviceObject);
    }
}
