// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice19 : IOnlineDevice18
    {

        void ResetLoggedOnUser();

        void SetLoggedOnUser(string stLoggedOnUser, string stLoggedOnPw);

        bool SendEchoService(bool arg0, out TimeSpan utRespTime, out int iPayload);
    }
}
