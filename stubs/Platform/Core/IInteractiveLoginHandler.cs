// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IInteractiveLoginHandler
    {
        bool CancelledByUser { get; }

        void EndInteractiveLogin(bool arg0, InteractiveLoginFailedException logex);

        void BeginInteractiveLogin(InteractiveLoginMode mode, int iTimeout, string stMessage, Guid guidDeviceObject, ref string stServerID);

        bool SkipInteractiveLogin(Guid guidDeviceObject);
    }
}
