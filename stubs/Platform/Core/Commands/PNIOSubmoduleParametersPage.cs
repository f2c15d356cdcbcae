// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public class PNIOSubmoduleParametersPage
    {
        public PNIOSubmoduleParametersPage()
        {
        }
        public event System.Action Disposed;

        public void Save(bool bCommit)
        {
            throw new System.NotImplementedException();
        }

        public void Reload()
        {
            throw new System.NotImplementedException();
        }

        public void register(PELTELOR.ElreVia.DeviceEditor.IConnectorEditor arg0)
        {
            throw new System.NotImplementedException();
        }
        public void unregister(PELTELOR.ElreVia.DeviceEditor.IConnectorEditor arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
