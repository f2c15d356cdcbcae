// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IIoModuleEditorHelper  : IDisposable
    {
        Guid ObjectGuid { get; }

        IConnector GetConnector(bool arg0);
    }
}
