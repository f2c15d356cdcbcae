// Stand-in for the platform's generation of an application's IO configuration (a part of the device
// object plug-in, which this repo holds only a sliver of): when an application is compiled, each IO
// provider of the devices below the controller it runs on (each connector of each device) is offered
// to the parts' IFbInstanceFactory classes, each told the project and application first and cleaned
// up after. Each diagnosis function block a factory names becomes an instance named after its device
// (in the namespace of the library item the factory gives), declared in the IO configuration's
// global variable list that the compile gets as a late language model; the build messages list them.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceObject
{
    [SystemInterface("PELTELOR.ElreVia.DeviceObject.IoConfiguration")]
    public class IoConfiguration : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            SystemInstances.LanguageModelMgr.AddLateLanguageModel += OnAddLateLanguageModel;
        }

        void OnAddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            IMetaObjectStub controller = project == null ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, e.ApplicationGuid);
            while (controller != null && !typeof(IDeviceObject).IsAssignableFrom(controller.ObjectType))
                controller = controller.ParentObjectGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, controller.ParentObjectGuid);
            if (controller == null)
                return;
            List<IFbInstanceFactory> factories = ComponentManager.Singleton.CreateAll(typeof(IFbInstanceFactory)).Cast<IFbInstanceFactory>().ToList();
            var declarations = new List<string>();
            factories.ForEach(f => f.ReInit(project.Handle, e.ApplicationGuid));
            try
            {
                foreach (IMetaObject device in Devices(project.Handle, controller.ObjectGuid))
                {
                    foreach (IIoProvider provider in ((IDeviceObject)device.Object).Connectors.OfType<IIoProvider>())
                    {
                        foreach (IFbInstanceFactory factory in factories)
                        {
                            ILibManItem item;
                            string stFb = factory.FBInstanceDiagnosis(device, provider, out item);
                            if (!string.IsNullOrEmpty(stFb))
                                declarations.Add(string.Format("{0} : {1}{2};", device.Name, item == null || string.IsNullOrEmpty(item.Namespace) ? string.Empty : item.Namespace + ".", stFb));
                        }
                    }
                }
            }
            finally
            {
                factories.ForEach(f => f.CleanUp());
            }
            if (declarations.Count == 0)
                return;
            e.LanguageModelList.AddLanguageModel("VAR_GLOBAL\n\t" + string.Join("\n\t", declarations.Distinct()) + "\nEND_VAR\n");
            foreach (string stDeclaration in declarations.Distinct())
                SystemInstances.MessageStorage.AddMessage(new CompilerMessageCategory(), new OnlineMessage("IO configuration: " + stDeclaration, Severity.Information));
        }

        /// <summary>The device and the devices below it, depth first.</summary>
        static IEnumerable<IMetaObject> Devices(int nProjectHandle, Guid deviceGuid)
        {
            IMetaObject device = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
            yield return device;
            foreach (Guid child in device.SubObjectGuids.Where(g => typeof(IDeviceObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ObjectType)))
                foreach (IMetaObject below in Devices(nProjectHandle, child))
                    yield return below;
        }
    }
}
