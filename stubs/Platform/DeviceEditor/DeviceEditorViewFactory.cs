// Stand-in for the platform's device editor: the factory of the editor view that opens on device
// objects.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    [TypeGuid("{8e3f5a6c-2b71-4c0d-9f18-5a4d3e2c1b07}")]
    public class DeviceEditorViewFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            return new DeviceEditorView();
        }

        public string Name
        {
            get { return "Device editor"; }
        }

        public string Description
        {
            get { return "Edits the connectors and parameters of a device"; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null && typeof(IDeviceObject).IsAssignableFrom(objectType);
        }
    }
}
