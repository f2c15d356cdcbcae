// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IConnectorEditorFrame
    {
        event ParameterChangedEventHandler ParameterChanged;

        IEditor Editor { get; }

        event EventHandler OnlineStateChanged;

        IConnector GetConnector(int connectorId, bool writable);

        IDeviceObject GetAssociatedDeviceObject(bool arg0);
    }
}
