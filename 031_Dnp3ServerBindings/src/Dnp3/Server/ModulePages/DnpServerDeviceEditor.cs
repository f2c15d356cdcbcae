namespace Dnp3.Server.ModulePages
{
    using CodeBaseUI.DeviceEditor;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Editor pages for DNP3 server devices: the general parameters page.
    /// </summary>
    [TypeGuid("{1bb76db4-1a63-4abf-8c65-25b83536b1bc}")]
    public class DnpServerDeviceEditor : AbstractDeviceEditor
    {
        protected override void CreatePages()
        {
            AddEditorPages(new DnpServerGeneralParametersPage(DeviceEditorFrame));
        }
    }

    /// <summary>
    /// Factory of DNP3 server device editors: claims the server device (id "1026 8001").
    /// </summary>
    [TypeGuid("{2022a920-1383-48fc-a98d-6908ff807eda}")]
    public class DnpServerDeviceEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new DnpServerDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            if (deviceObject.DeviceIdentification.Id != "1026 8001" || deviceObject.DeviceIdentification is PELTELOR.ElreVia.Core.Device.IModuleIdentification)
                return -1;
            return 1000;
        }
    }
}
