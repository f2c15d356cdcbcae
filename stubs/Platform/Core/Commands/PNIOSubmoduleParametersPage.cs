// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class PNIOSubmoduleParametersPage
    {
        public PNIOSubmoduleParametersPage()
        {
        }
        public event Action Disposed;

        public void Save(bool bCommit)
        {
            throw new NotImplementedException();
        }

        public void Reload()
        {
            throw new NotImplementedException();
        }

        public void register(IConnectorEditor arg0)
        {
            throw new NotImplementedException();
        }
        public void unregister(IConnectorEditor arg0)
        {
            throw new NotImplementedException();
        }
    }
}
