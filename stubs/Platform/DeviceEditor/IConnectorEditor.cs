// Stand-in for the platform (declared from what its callers and implementers use): the editor of
// one connector of a device, shown by the device editor as its pages.
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IConnectorEditor
    {
        IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        int ConnectorId { get; set; }

        HideParameterDelegate GetParameterFilter();

        IEditorPage[] Pages { get; }

        bool HideGenericEditor { get; }

        void Reload();

        void Save(bool bCommit);
    }
}
