// Stand-in for the platform's device object factory: it makes the device of a project from the
// description that the device repository holds for the identification in the batch arguments
// (type, id, version), as a GenericDeviceObject with that description's identification,
// information, connectors and parameters (its additional files beside its file); a device added at the top of a project (a controller) gets its PLC
// logic node when the factory is told of it. Its wizard page lists the repository's devices: the one
// chosen there gives the batch arguments.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
    public class DeviceObjectFactory : IObjectFactory2
    {
        ListBox _page;

        public Type ObjectType
        {
            get { return typeof(GenericDeviceObject); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return new Type[0]; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return "Device"; }
        }

        public string Description
        {
            get { return "A device of the device repository"; }
        }

        public string ObjectBaseName
        {
            get { return "Device"; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>The devices of the repository, listed again whenever the page is shown.</summary>
        public Control WizardPage
        {
            get
            {
                if (_page == null || _page.IsDisposed)
                {
                    _page = new ListBox { Size = new Size(520, 300), Sorted = true };
                    _page.VisibleChanged += delegate
                    {
                        if (!_page.Visible)
                            return;
                        _page.Items.Clear();
                        IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
                        foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>())
                            _page.Items.Add(new DeviceItem(description));
                    };
                }
                return _page;
            }
        }

        /// <summary>A device of the page: its name, vendor and identification.</summary>
        class DeviceItem
        {
            public readonly IDeviceIdentification Identification;
            readonly string _stText;

            public DeviceItem(IDeviceDescription description)
            {
                Identification = description.DeviceIdentification;
                _stText = string.Format("{0} ({1})  {2} {3} {4}", description.DeviceInfo.Name, description.DeviceInfo.Vendor, Identification.Type, Identification.Id, Identification.Version);
            }

            public string[] Arguments
            {
                get { return new[] { Identification.Type.ToString(), Identification.Id, Identification.Version }; }
            }

            public override string ToString()
            {
                return _stText;
            }
        }

        /// <summary>Type, id and version of the device chosen on the page; none when none is chosen.</summary>
        public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
        {
            var item = ((ListBox)wizardPage).SelectedItem as DeviceItem;
            return item == null ? new string[0] : item.Arguments;
        }

        public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] arguments)
        {
            var page = (ListBox)wizardPage;
            page.SelectedItem = page.Items.OfType<DeviceItem>().FirstOrDefault(i => i.Arguments.Take(3).SequenceEqual(arguments.Take(3)));
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] arguments)
        {
            ObjectCreated(nProjectHandle, guidObject);
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }

        public IObject Create()
        {
            throw new InvalidOperationException("A device needs its identification: type, id and version.");
        }

        /// <summary>
        /// The device with the identification type, id, version (the arguments after them, module
        /// id, position, project and parent, are not needed here).
        /// </summary>
        public IObject Create(params string[] stBatchArguments)
        {
            if (stBatchArguments == null || stBatchArguments.Length < 3)
                throw new ArgumentException("A device needs its identification: type, id and version.");
            var identification = new DeviceIdentificationData(int.Parse(stBatchArguments[0]), stBatchArguments[1], stBatchArguments[2]);
            IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            IDeviceDescription description = repository == null ? null : repository.GetDevice(identification);
            if (description == null)
                throw new ArgumentException(string.Format("No device description {0} {1} {2} is installed.", identification.Type, identification.Id, identification.Version));
            XElement device = XElement.Parse(Describe(description));
            // The stored description's attributes (e.g. allows-direct-communication) go with the device.
            var stored = repository as PELTELOR.ElreVia.Core.Device.IDeviceRepository2;
            XElement target = device.DescendantsAndSelf().First(e => e.Name.LocalName == "Device");
            using (System.Xml.XmlReader reader = stored == null ? null : stored.GetXmlDeviceDescription(identification))
                if (reader != null && !target.Elements().Any(e => e.Name.LocalName == "Attributes"))
                    target.Add(XElement.Load(reader).Descendants().Where(e => e.Name.LocalName == "Attributes" && e.Parent.Name.LocalName == "Device").Take(1));
            return GenericDeviceObject.FromDescriptionText(device.ToString(), FolderOf(description));
        }

        /// <summary>The folder of the description's file in the repository, where its additional files lie (null without any).</summary>
        internal static string FolderOf(IDeviceDescription description)
        {
            IRepositoryFileReferenceCollection files = description.DeviceInfo.AdditionalFiles;
            return files == null ? null : files.FileRefKeys.Select(k => files[k] as IRepositoryFileReference2)
                .Where(f => f != null && f.GetFilePath != null).Select(f => System.IO.Path.GetDirectoryName(f.GetFilePath)).FirstOrDefault();
        }

        /// <summary>
        /// The device's explicit connectors stand below it as objects of their own; a device at the
        /// top of the project is a controller: it gets its PLC logic node.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidNewObj)
        {
            IMetaObjectStub device = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidNewObj);
            if (!device.SubObjectGuids.Any(g => typeof(IExplicitConnector).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ObjectType)))
                foreach (IConnector connector in ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, guidNewObj).Object).Connectors.Cast<IConnector>().Where(c => c.IsExplicit))
                    SystemInstances.ObjectMgr.AddObject(nProjectHandle, guidNewObj, Guid.NewGuid(), new ExplicitConnector(connector.ConnectorId), connector.VisibleInterfaceName, -1);
            if (device.ParentObjectGuid != Guid.Empty || device.SubObjectGuids.Any(g => typeof(IPlcLogicObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ObjectType)))
                return;
            var plcLogic = (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}"));
            SystemInstances.ObjectMgr.AddObject(nProjectHandle, guidNewObj, Guid.NewGuid(), plcLogic, "Plc Logic", -1);
        }

        public bool AcceptsParentObject(IObject objPar)
        {
            return objPar == null || objPar is IDeviceObject || objPar is IExplicitConnector;
        }

        /// <summary>
        /// The description's file as the repository holds it (its types and parameters), with the
        /// texts of its information as the repository resolves them; else its identification,
        /// information and connectors.
        /// </summary>
        static string Describe(IDeviceDescription description)
        {
            IDeviceInfo info = description.DeviceInfo;
            var raw = description as IDeviceDescription6;
            string stRaw = raw == null ? null : raw.ReadRawXml();
            if (!string.IsNullOrEmpty(stRaw))
            {
                XElement root = XElement.Parse(stRaw);
                XElement infoElement = root.Descendants().FirstOrDefault(e => e.Name.LocalName == "DeviceInfo");
                if (infoElement != null)
                {
                    foreach (var text in new[] { Tuple.Create("Name", info.Name), Tuple.Create("Vendor", info.Vendor), Tuple.Create("Description", info.Description), Tuple.Create("OrderNumber", info.OrderNumber) })
                    {
                        infoElement.Elements().Where(e => e.Name.LocalName == text.Item1).Remove();
                        infoElement.Add(new XElement(text.Item1, text.Item2));
                    }
                }
                return root.ToString();
            }
            var device = new XElement("Device",
                new XElement("DeviceIdentification",
                    new XElement("Type", description.DeviceIdentification.Type),
                    new XElement("Id", description.DeviceIdentification.Id),
                    new XElement("Version", description.DeviceIdentification.Version)),
                new XElement("DeviceInfo",
                    new XElement("Name", info.Name), new XElement("Vendor", info.Vendor),
                    new XElement("Description", info.Description), new XElement("OrderNumber", info.OrderNumber)));
            if (description.Connectors != null)
            {
                foreach (IConnector connector in description.Connectors.Cast<IConnector>())
                {
                    device.Add(new XElement("Connector",
                        new XAttribute("connectorId", connector.ConnectorId), new XAttribute("moduleType", connector.ModuleType),
                        new XAttribute("role", connector.ConnectorRole), new XAttribute("interface", connector.Interface ?? string.Empty),
                        new XAttribute("hostpath", connector.HostPath), new XAttribute("explicit", connector.IsExplicit)));
                }
            }
            return new XElement("DeviceDescription", device).ToString();
        }
    }
}
