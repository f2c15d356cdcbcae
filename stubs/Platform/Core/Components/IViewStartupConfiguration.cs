// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IViewStartupConfiguration
    {
        void RevertOpenViewInNextSession(Guid viewFactoryGuid, string sOriginator);

        void OpenViewInNextSession(Guid viewFactoryGuid, string sOriginator);

        bool WillOpenViewInNextSession(Guid viewFactoryGuid, string sOriginator);
    }
}
