// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceCatalogue5 : PELTELOR.ElreVia.DeviceObject.IDeviceCatalogue4
    {
        object[] SelectedDeviceIds { get; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification Context { get; set; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification[] AllowOnly { get; set; }

        PELTELOR.ElreVia.DeviceObject.IDeviceCatalogueFilter Filter { get; set; }

        System.Windows.Forms.Control Control { get; }

        event System.EventHandler CatalogueTreeDoubleClick;

        bool MultiSelect { get; set; }

        void EndUpdate();

        void BeginUpdate();

        PELTELOR.ElreVia.DeviceObject.IDeviceCatalogueFilter CreateChildConnectorFilter(string[] arg0);
    }
}
