// Stand-in for the platform's command that updates a device of a project to another description of
// the device repository (batch words "device replace"; arguments: project handle, type, id, version
// and the device's object guid (or its full name), in the order the drive tool's device update passes them). The
// device update id providers (IUpdateDeviceIDProvider) may name another identification to update
// to; the device manager tells its listeners before (one may refuse) and after; the parameter update
// factories (IUpdateDeviceParametersFactory) take part in the merge of each connector's parameters.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{d46c186c-066b-408c-8aa9-8429a7020321}")]
    public class ReplaceDeviceCommand : IStandardCommand
    {
        public Guid Category
        {
            get { return new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}"); }
        }

        public string Name
        {
            get { return "Update Device"; }
        }

        public string Description
        {
            get { return "Updates a device to another description of the device repository"; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject != null; }
        }

        public string[] BatchCommand
        {
            get { return new[] { "device", "replace" }; }
        }

        /// <summary>The frame offers no choice of the description: the command runs by its batch words only.</summary>
        public string[] CreateBatchArguments()
        {
            return null;
        }

        public bool IsVisible(bool bContextMenu)
        {
            return false;
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null || arguments.Length != 5)
                throw new ArgumentException("Usage: device replace PROJECTHANDLE TYPE ID VERSION OBJECTGUID|PATH");
            int nProjectHandle = int.Parse(arguments[0]);
            Guid objectGuid;
            if (!Guid.TryParse(arguments[4], out objectGuid))
                objectGuid = SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle, arguments[4].Split('/')).FirstOrDefault();
            IDeviceIdentification target = new DeviceIdentificationData(int.Parse(arguments[1]), arguments[2], arguments[3]);
            foreach (IUpdateDeviceIDProvider provider in Create<IUpdateDeviceIDProvider>())
                target = provider.GetTargetDeviceID(nProjectHandle, objectGuid, target) ?? target;

            IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            IDeviceDescription6 description = repository == null ? null : repository.GetDevice(target) as IDeviceDescription6;
            string stDescription = description == null ? null : description.ReadRawXml();
            if (string.IsNullOrEmpty(stDescription))
                throw new ArgumentException(string.Format("No device description {0} {1} {2} is installed.", target.Type, target.Id, target.Version));

            var manager = (DeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>();
            Exception refusal = manager.RaiseDeviceUpdating(nProjectHandle, objectGuid, new DeviceManagerInfo(nProjectHandle, objectGuid, GenericDeviceObject.FromDescriptionText(stDescription, DeviceObjectFactory.FolderOf(description))));
            if (refusal != null)
                throw refusal;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
            bool bDone = false;
            try
            {
                ((GenericDeviceObject)meta.Object).Update(stDescription, DeviceObjectFactory.FolderOf(description), Create<IUpdateDeviceParametersFactory>());
                bDone = true;
            }
            finally
            {
                SystemInstances.ObjectMgr.SetObject(meta, bDone, null);
            }
            manager.RaiseDeviceUpdated(nProjectHandle, objectGuid, target);
        }

        private static List<T> Create<T>()
        {
            return ComponentManager.Singleton.Types.Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && TypeGuidAttribute.FromType(t) != null)
                .Select(t => (T)ComponentManager.Singleton.Create(t)).ToList();
        }
    }
}
