// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IIoModuleReference
    {
        Guid ObjectGuid { get; }

        bool IsConnector { get; }

        IIoModuleEditorHelper CreateEditorHelper();
        object ProjectHandle { get; }
    }
}
