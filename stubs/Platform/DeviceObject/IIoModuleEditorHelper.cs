// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IIoModuleEditorHelper : System.IDisposable
    {
        Guid ObjectGuid { get; }

        IConnector GetConnector(bool arg0);

        void Dispose();
    }
}
