/*
 * Acts as an external editor view factory that claims any object type implementing IPOUObject.
 * When asked to create a view, it reads the object from the object manager and shows a message box
 * with the stub's name instead of opening an editor.
 */
using System;
using System.Drawing;
using System.Windows;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;

namespace EvreZo.Common.Plugin
{
    public class DoubleClickSelectedCfcEditorViewFactory : IExternalEditorViewFactory
    {
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            var activeProfileName = ComponentManager.Singleton.ActiveProfileName;
            // Types not assignable to IPOUObject are declined; the embedded object types are not
            // consulted.
            if (!typeof(IPOUObject).IsAssignableFrom(objectType))
            {
                return false;
            }

            return true;
        }

        public string Description => string.Empty;

        public Icon LargeIcon => null;

        public string Name => string.Empty;

        public Icon SmallIcon => null;

        public void Create(IMetaObjectStub mos)
        {
            // The object is read through ObjectMgr using the stub's project handle and object
            // GUID; the as-cast yields null if the object is not an IPOUObject3.
            var pouObject = ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IPOUObject3;

            MessageBox.Show(mos.Name);
        }
    }
}
