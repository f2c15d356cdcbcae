// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceCatalogue5 : IDeviceCatalogue4
    {
        IDeviceIdentification[] SelectedDeviceIds { get; }

        IDeviceIdentification Context { get; set; }

        IDeviceIdentification[] AllowOnly { get; set; }

        IDeviceCatalogueFilter Filter { get; set; }

        Control Control { get; }

        event EventHandler CatalogueTreeDoubleClick;

        bool MultiSelect { get; set; }

        void EndUpdate();

        void BeginUpdate();
    }
}
