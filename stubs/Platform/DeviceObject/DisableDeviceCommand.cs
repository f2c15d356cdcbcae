// Stand-in for the platform's command that disables a device of a project, or enables a disabled
// one again (batch words "device disable", on the device selected in the primary project's Devices
// view). The part's factory (IHideDeviceDisableFactory) that matches the device best may hide the
// switch: then the command is disabled (and left out of a context menu) for that device and refuses
// to run on it.
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{dcb65290-2973-4603-8800-b6182b8b53d1}")]
    public class DisableDeviceCommand : IStandardCommand
    {
        public Guid Category
        {
            get { return new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}"); }
        }

        public string Name
        {
            get { return "Disable Device"; }
        }

        public string Description
        {
            get { return "Disables the selected device, or enables it again"; }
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
            get
            {
                IMetaObject device = SelectedDevice();
                return device != null && !Hidden(device);
            }
        }

        public string[] BatchCommand
        {
            get { return new[] { "device", "disable" }; }
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>In the main menu always; in a context menu only where it may run.</summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu || Enabled;
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public void ExecuteBatch(string[] arguments)
        {
            IMetaObject device = SelectedDevice();
            if (device == null)
                throw new InvalidOperationException("Select a device in the Devices view.");
            if (Hidden(device))
                throw new InvalidOperationException(string.Format("The device {0} cannot be disabled or enabled.", device.Name));
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(device.ProjectHandle, device.ObjectGuid);
            ((IDeviceObject)meta.Object).Disable = !((IDeviceObject)meta.Object).Disable;
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
        }

        /// <summary>The device selected in the primary project, or null.</summary>
        private static IMetaObject SelectedDevice()
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            ISVNode[] nodes = project == null ? null : project.SelectedSVNodes;
            if (nodes == null || nodes.Length != 1)
                return null;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(nodes[0].ProjectHandle, nodes[0].ObjectGuid);
            return meta != null && meta.Object is IDeviceObject ? meta : null;
        }

        /// <summary>Whether the factory that matches the device best hides its switch.</summary>
        private static bool Hidden(IMetaObject device)
        {
            var best = ComponentManager.Singleton.Types.Where(t => typeof(IHideDeviceDisableFactory).IsAssignableFrom(t) && !t.IsAbstract && TypeGuidAttribute.FromType(t) != null)
                .Select(t => (IHideDeviceDisableFactory)ComponentManager.Singleton.Create(t))
                .Select(f => new { Factory = f, Match = f.GetMatch(device) }).Where(f => f.Match > 0).OrderByDescending(f => f.Match).FirstOrDefault();
            return best != null && best.Factory.HideDisableDevice(device);
        }
    }
}
