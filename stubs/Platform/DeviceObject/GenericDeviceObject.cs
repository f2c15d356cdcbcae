// Stand-in for the platform's device object: a device of a project made from a device description
// file on this machine. The description (XML: DeviceDescription with Types and a Device element
// holding DeviceIdentification, DeviceInfo with AdditionalFiles, Attributes, DeviceParameterSet and
// Connector elements with their HostParameterSet and Custom items) gives the identification, the information, the
// types and the connectors with their parameters; the device keeps its description and its
// parameters (values as edited, parameters added) when archived and read back, and is updated to
// another description with the update factories of the parts (Update). As an IO provider it
// stands above its parent connectors and below what its child connector plugs into.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{225bfe47-7336-4dbc-9419-4105a7c831fa}")]
    [StorageVersion("3.3.0.0")]
    public class GenericDeviceObject : GenericObject2, IDeviceObject16, IObject, IOrderedSubObjects, ILogicalDevice, IIoProvider
    {
        [DefaultSerialization("Description")]
        public string _stDescription = string.Empty;
        [DefaultSerialization("BaseFolder")]
        public string _stBaseFolder = string.Empty;
        [DefaultSerialization("Connectors")]
        public List<DeviceConnector> _liConnectors = new List<DeviceConnector>();
        [DefaultSerialization("DeviceParameterSet")]
        public DeviceParameterSet _deviceParameterSet = new DeviceParameterSet();
        [DefaultSerialization("Disable")]
        public bool _bDisable;
        [DefaultSerialization("Exclude")]
        public bool _bExclude;
        [DefaultSerialization("CreateBitChannels")]
        public bool _bCreateBitChannels;
        [DefaultSerialization("UseDeviceApplicationStructure")]
        public bool _bUseDeviceApplicationStructure;

        private XElement _device;
        private DeviceTypeTable _types;
        private readonly DeviceStringTable _stringTable = new DeviceStringTable();

        public GenericDeviceObject()
        {
        }

        /// <summary>
        /// A device made from the description file.
        /// </summary>
        public static GenericDeviceObject FromDescription(string stPath)
        {
            var device = new GenericDeviceObject();
            device._stDescription = File.ReadAllText(stPath);
            device._stBaseFolder = Path.GetDirectoryName(Path.GetFullPath(stPath));
            device.CreateFromDescription();
            return device;
        }

        private XElement DeviceElement
        {
            get
            {
                if (_device == null && !string.IsNullOrEmpty(_stDescription))
                {
                    XElement root = XDocument.Parse(_stDescription).Root;
                    _device = Element(root, "Device") ?? root;
                    _types = new DeviceTypeTable(Element(root, "Types"));
                }
                return _device;
            }
        }

        private DeviceTypeTable Types
        {
            get
            {
                if (DeviceElement == null)
                    _types = _types ?? new DeviceTypeTable();
                return _types;
            }
        }

        private static XElement Element(XElement parent, string stName)
        {
            return parent == null ? null : parent.Elements().FirstOrDefault(e => e.Name.LocalName == stName);
        }

        private static IEnumerable<XElement> Elements(XElement parent, string stName)
        {
            return parent == null ? Enumerable.Empty<XElement>() : parent.Elements().Where(e => e.Name.LocalName == stName);
        }

        private static string Text(XElement parent, string stName)
        {
            XElement element = Element(parent, stName);
            return element == null ? null : element.Value.Trim();
        }

        private static string Attribute(XElement element, string stName, string stDefault)
        {
            XAttribute attribute = element.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, stName, StringComparison.OrdinalIgnoreCase));
            return attribute == null ? stDefault : attribute.Value;
        }

        private void CreateFromDescription()
        {
            XElement device = DeviceElement;
            ReadParameters(Element(device, "DeviceParameterSet"), _deviceParameterSet);
            foreach (XElement element in Elements(device, "Connector"))
            {
                var connector = new DeviceConnector();
                connector._nConnectorId = int.Parse(Attribute(element, "connectorId", "0"));
                connector._nModuleType = int.Parse(Attribute(element, "moduleType", "0"));
                connector._nRole = (int)(ConnectorRole)Enum.Parse(typeof(ConnectorRole), Attribute(element, "role", "Child"), true);
                connector._stInterface = Attribute(element, "interface", string.Empty);
                connector._nHostPath = int.Parse(Attribute(element, "hostpath", "-1"));
                connector._bExplicit = bool.Parse(Attribute(element, "explicit", "false"));
                ReadParameters(Element(element, "HostParameterSet"), connector._hostParameterSet);
                connector._liCustomItems.AddRange(Elements(element, "Custom").SelectMany(custom => custom.Elements()).Select(item => item.ToString()));
                _liConnectors.Add(connector);
            }
            Link();
        }

        /// <summary>
        /// The parameters of a parameter set element: id, type, access, channel, download, name,
        /// description and default (a value, or one Element per sub-element by its name).
        /// </summary>
        private void ReadParameters(XElement set, DeviceParameterSet parameters)
        {
            parameters.Types = Types;
            int nIndex = 0;
            foreach (XElement element in ParameterElements(set))
            {
                XElement attributes = Element(element, "Attributes") ?? new XElement("Attributes");
                var parameter = (DeviceParameter)parameters.AddParameter(
                    long.Parse(Attribute(element, "ParameterId", "0")),
                    Text(element, "Name") ?? string.Empty,
                    ParseAccess(Attribute(attributes, "onlineaccess", "readwrite")),
                    ParseAccess(Attribute(attributes, "offlineaccess", "readwrite")),
                    (ChannelType)Enum.Parse(typeof(ChannelType), Attribute(attributes, "channel", "none"), true),
                    Attribute(element, "type", "std:INT"));
                parameter._bDownload = bool.Parse(Attribute(attributes, "download", "true"));
                parameter._stDescription = Text(element, "Description") ?? string.Empty;
                parameter._nIndexInDevDesc = nIndex++;
                ReadDefault(Element(element, "Default"), parameter);
            }
        }

        /// <summary>
        /// The parameters of a parameter set in document order, also those in its (nested)
        /// ParameterSection elements.
        /// </summary>
        private static IEnumerable<XElement> ParameterElements(XElement set)
        {
            if (set == null)
                yield break;
            foreach (XElement element in set.Elements())
            {
                if (element.Name.LocalName == "Parameter")
                    yield return element;
                else if (element.Name.LocalName == "ParameterSection")
                {
                    foreach (XElement parameter in ParameterElements(element))
                        yield return parameter;
                }
            }
        }

        private static void ReadDefault(XElement value, DeviceDataElement element)
        {
            if (value == null)
                return;
            List<XElement> children = Elements(value, "Element").ToList();
            if (children.Count == 0)
            {
                element.SetDefaultValue(value.Value.Trim());
                return;
            }
            foreach (XElement child in children)
            {
                var sub = element[Attribute(child, "name", string.Empty)] as DeviceDataElement;
                if (sub != null)
                    ReadDefault(child, sub);
            }
        }

        private static AccessRight ParseAccess(string stAccess)
        {
            switch (stAccess.Trim().ToLowerInvariant())
            {
                case "none": return AccessRight.None;
                case "read": return AccessRight.Read;
                case "write": return AccessRight.Write;
                default: return AccessRight.ReadWrite;
            }
        }

        /// <summary>The DriverInfo element of the description's connector (null: none).</summary>
        internal XElement DriverInfoElement(int nConnectorId)
        {
            return Element(ConnectorElement(nConnectorId), "DriverInfo");
        }

        /// <summary>The InterfaceName of the description's connector (null: none).</summary>
        internal string InterfaceName(int nConnectorId)
        {
            return Text(ConnectorElement(nConnectorId), "InterfaceName");
        }

        private XElement ConnectorElement(int nConnectorId)
        {
            return Elements(DeviceElement, "Connector").FirstOrDefault(c => Attribute(c, "connectorId", "0") == nConnectorId.ToString());
        }

        /// <summary>
        /// Ties the connectors and parameter sets to the device and its types.
        /// </summary>
        private void Link()
        {
            _deviceParameterSet.Types = Types;
            foreach (DeviceConnector connector in _liConnectors)
            {
                connector.Device = this;
                connector._hostParameterSet.Types = Types;
            }
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            _device = null;
            Link();
        }

        public override void AfterClone()
        {
            base.AfterClone();
            Link();
        }

        private IMetaObject _metaObject;

        /// <summary>
        /// Set by the object manager; the meta-object gets the device's identification as its
        /// device property.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set
            {
                _metaObject = value;
                if (value != null && DeviceElement != null && (value.Properties == null || !value.Properties.OfType<IDeviceProperty>().Any()))
                    value.AddProperty(new DeviceProperty(DeviceIdentification));
            }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        public bool CanRename
        {
            get { return true; }
        }

        public bool CheckName(string stName)
        {
            return !string.IsNullOrEmpty(stName);
        }

        public void HandleRenamed()
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return true;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }

        public IDeviceIdentification DeviceIdentification
        {
            get
            {
                XElement identification = Element(DeviceElement, "DeviceIdentification");
                if (Text(identification, "ModuleId") != null)
                    return new ModuleIdentificationData(int.Parse(Text(identification, "Type") ?? "0"), Text(identification, "Id"), Text(identification, "Version"), Text(identification, "ModuleId"));
                return new DeviceIdentificationData(int.Parse(Text(identification, "Type") ?? "0"), Text(identification, "Id"), Text(identification, "Version"));
            }
        }

        public IDeviceIdentification DeviceIdentificationNoSimulation
        {
            get { return DeviceIdentification; }
        }

        public IConnectorCollection Connectors
        {
            get { return new DeviceConnectorCollection(_liConnectors); }
        }

        public bool Disable
        {
            get { return _bDisable; }
            set { _bDisable = value; }
        }

        public bool Exclude
        {
            get { return _bExclude; }
            set { _bExclude = value; }
        }

        /// <summary>
        /// The description's information; its additional files lie beside the description.
        /// </summary>
        public IDeviceInfo DeviceInfo
        {
            get
            {
                XElement info = Element(DeviceElement, "DeviceInfo");
                var files = new Dictionary<string, string>();
                foreach (XElement file in Elements(Element(info, "AdditionalFiles"), "File"))
                    files[Attribute(file, "key", string.Empty)] = Path.Combine(_stBaseFolder, Attribute(file, "path", file.Value.Trim()));
                return new DeviceInfoData(Text(info, "Name"), Text(info, "Vendor"), Text(info, "Description"), Text(info, "OrderNumber"), files);
            }
        }

        public IDeviceAttributesCollection Attributes
        {
            get
            {
                var attributes = new Dictionary<string, string>();
                foreach (XElement attribute in Elements(Element(DeviceElement, "Attributes"), "Attribute"))
                    attributes[Attribute(attribute, "name", string.Empty)] = attribute.Value.Trim();
                return new DeviceAttributes(attributes);
            }
        }

        /// <summary>
        /// The device's communication settings: no gateway until one is set.
        /// </summary>
        public ICommunicationSettings CommunicationSettings
        {
            get { return _communicationSettings; }
        }

        /// <summary>
        /// A device is reached through a gateway of its own (a controller) when its description's
        /// attribute allows-direct-communication says true.
        /// </summary>
        public bool AllowsDirectCommunication
        {
            get
            {
                bool bAllows;
                return bool.TryParse(Attributes["allows-direct-communication"], out bAllows) && bAllows;
            }
        }

        public IParameterSet DeviceParameterSet
        {
            get { return _deviceParameterSet; }
        }

        public ICustomItemList CustomItems
        {
            get { return null; }
        }

        public void GetFiltersForDevice(bool bUpdate, List<string> filterList, List<IDeviceIdentification> allowedList)
        {
        }

        /// <summary>
        /// The interfaces of the parent connectors, which devices plugged below this one use.
        /// </summary>
        public string[] GetPossibleInterfacesForInsert(int usedPlaces)
        {
            return _liConnectors.Where(c => c.ConnectorRole == ConnectorRole.Parent).Select(c => c.Interface).ToArray();
        }

        public IDriverInfo DriverInfo
        {
            get { return new DriverInfo(false); }
        }

        /// <summary>A plain device maps no other devices: it is physical, not logical.</summary>
        public IList<IMappedDevice> MappedDevices
        {
            get { return new IMappedDevice[0]; }
        }

        public bool IsPhysical
        {
            get { return true; }
        }

        public bool IsLogical
        {
            get { return false; }
        }

        /// <summary>The module tree from the device's first connector (none without connectors).</summary>
        public IIoModuleIterator CreateModuleIterator()
        {
            return _liConnectors.Count == 0 ? null : _liConnectors[0].CreateModuleIterator();
        }

        public bool SimulationMode
        {
            get { return false; }
        }

        public string UserManagement { get; set; }

        public string RightsManagement { get; set; }

        public IStringTable2 StringTable
        {
            get { return _stringTable; }
        }

        private bool _bInUpdate;

        /// <summary>True while the device is updated to another description.</summary>
        public bool IsInUpdate
        {
            get { return _bInUpdate; }
        }

        /// <summary>
        /// Updates the device to another description (the text of its file): the device takes its
        /// identification, information, connectors and parameters (a connector keeps its bus cycle and
        /// mapping settings). The parameters of a connector
        /// that both have are merged as the update factories that match the old connector decide:
        /// each starts on the old connector; a parameter that both have keeps the value, comment
        /// and mapping that the user could write (one that is read-only offline takes the new
        /// description's), unless a factory merges it itself (then the old one stays as the factory
        /// left it); a new parameter is added unless a factory refuses it; one that the new
        /// description lacks stays; each factory ends on the new connector.
        /// </summary>
        public void Update(string stDescription, string stBaseFolder, IList<IUpdateDeviceParametersFactory> factories)
        {
            GenericDeviceObject updated = FromDescriptionText(stDescription, stBaseFolder);
            var ends = new List<KeyValuePair<IUpdateDeviceParametersFactory, DeviceConnector>>();
            _bInUpdate = true;
            try
            {
                foreach (DeviceConnector connector in updated._liConnectors)
                {
                    DeviceConnector old = _liConnectors.FirstOrDefault(c => c.ConnectorId == connector.ConnectorId);
                    if (old == null)
                        continue;
                    List<IUpdateDeviceParametersFactory> matching = factories.Where(f => f.GetMatch(this, old)).ToList();
                    matching.ForEach(f => f.StartUpdateParameters(this, old));
                    Merge(old._hostParameterSet, connector._hostParameterSet, matching);
                    connector._bNeedsBusCycle = old._bNeedsBusCycle;
                    connector._bAlwaysMapping = old._bAlwaysMapping;
                    ends.AddRange(matching.Select(f => new KeyValuePair<IUpdateDeviceParametersFactory, DeviceConnector>(f, connector)));
                }
                Merge(_deviceParameterSet, updated._deviceParameterSet, new List<IUpdateDeviceParametersFactory>());
                _stDescription = updated._stDescription;
                _stBaseFolder = updated._stBaseFolder;
                _device = null;
                _liConnectors = updated._liConnectors;
                _deviceParameterSet = updated._deviceParameterSet;
                Link();
                foreach (KeyValuePair<IUpdateDeviceParametersFactory, DeviceConnector> end in ends)
                    end.Key.EndUpdateParameters(this, end.Value);
            }
            finally
            {
                _bInUpdate = false;
            }
        }

        private static void Merge(DeviceParameterSet old, DeviceParameterSet updated, List<IUpdateDeviceParametersFactory> factories)
        {
            foreach (DeviceParameter parameter in updated._liParameters.ToList())
            {
                DeviceParameter previous = old._liParameters.FirstOrDefault(p => p.Id == parameter.Id);
                if (previous == null)
                {
                    if (!factories.All(f => f.AddParameter(updated, parameter)))
                        updated._liParameters.Remove(parameter);
                }
                else if (factories.All(f => f.MergeParameter(updated, previous, parameter)))
                    KeepValue(previous, parameter);
                else
                    updated._liParameters[updated._liParameters.IndexOf(parameter)] = previous;
            }
            updated._liParameters.AddRange(old._liParameters.Where(p => updated._liParameters.All(q => q.Id != p.Id)));
        }

        /// <summary>The value, comment and mapping of a writable element of the same type, and of its sub-elements by name.</summary>
        private static void KeepValue(DeviceDataElement previous, DeviceDataElement element)
        {
            if (previous._stType != element._stType || ((AccessRight)previous._nOfflineAccess & AccessRight.Write) != AccessRight.Write)
                return;
            element._stValue = previous._stValue;
            element._stUserComment = previous._stUserComment;
            element._ioMapping = previous._ioMapping;
            foreach (DeviceDataElement sub in element._liSubElements)
            {
                DeviceDataElement before = previous._liSubElements.FirstOrDefault(p => p._stIdentifier == sub._stIdentifier);
                if (before != null)
                    KeepValue(before, sub);
            }
        }

        public void UnplugDeviceFromSlot(Guid objectGuid)
        {
        }

        public List<IIOTaskUsage> GetTaskMappings(Guid io)
        {
            return new List<IIOTaskUsage>();
        }

        public bool CreateBitChannels
        {
            get { return _bCreateBitChannels; }
            set { _bCreateBitChannels = value; }
        }

        public void UpdateScanInformation(IScanInformation scaninfo)
        {
        }

        public InteractiveLoginMode LoginMode
        {
            get { return default(InteractiveLoginMode); }
        }

        public ITypeList TypeDefinitions
        {
            get { return null; }
        }

        public bool UseDeviceApplicationStructure
        {
            get { return _bUseDeviceApplicationStructure; }
            set { _bUseDeviceApplicationStructure = value; }
        }

        public bool AllowSymbolicVarAccessInSyncWithIecCycle
        {
            get { return false; }
        }

        /// <summary>
        /// No bus task is set for the stand-in's devices.
        /// </summary>
        public Guid GetBusTask(out long prio)
        {
            prio = 0;
            return Guid.Empty;
        }

        [DefaultSerialization("Children")]
        public List<Guid> _liChildren = new List<Guid>();

        /// <summary>
        /// A device made from the text of a description whose files lie in the folder.
        /// </summary>
        public static GenericDeviceObject FromDescriptionText(string stDescription, string stBaseFolder)
        {
            var device = new GenericDeviceObject();
            device._stDescription = stDescription;
            device._stBaseFolder = stBaseFolder ?? string.Empty;
            device.CreateFromDescription();
            return device;
        }

        /// <summary>
        /// The devices below this one stand in the order of their positions on it (a bus, slots).
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType, int nIndex)
        {
            return AcceptsChildObject(childObjectType);
        }

        public int GetChildIndex(Guid objectGuid)
        {
            return _liChildren.IndexOf(objectGuid);
        }

        public Guid GetChildAt(int nIndex)
        {
            return _liChildren[nIndex];
        }

        /// <summary>
        /// Puts the child at the position; -1 or a position past the end appends it.
        /// </summary>
        public void AddChild(Guid objectGuid, int nIndex)
        {
            _liChildren.Remove(objectGuid);
            if (nIndex < 0 || nIndex > _liChildren.Count)
                _liChildren.Add(objectGuid);
            else
                _liChildren.Insert(nIndex, objectGuid);
        }

        public void RemoveChild(IMetaObject moRemoved)
        {
            _liChildren.Remove(moRemoved.ObjectGuid);
        }

        IIoProvider IIoProvider.Parent
        {
            get
            {
                IIoProvider child = _liConnectors.FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child);
                return child == null ? null : child.Parent;
            }
        }

        IIoProvider[] IIoProvider.Children
        {
            get { return _liConnectors.Where(c => c.ConnectorRole == ConnectorRole.Parent).ToArray<IIoProvider>(); }
        }

        IParameterSet IIoProvider.ParameterSet
        {
            get { return DeviceParameterSet; }
        }

        int IIoProvider.TypeId
        {
            get { return DeviceIdentification.Type; }
        }

        bool IIoProvider.Disabled
        {
            get { return Disable; }
        }

        bool IIoProvider.Excluded
        {
            get { return Exclude; }
        }

        IMetaObject IIoProvider.GetMetaObject()
        {
            return MetaObject;
        }

        /// <summary>The stand-in assigns no IO addresses.</summary>
        void IIoProvider.GetModuleAddress(out uint devAddr, out uint bitNr)
        {
            devAddr = 0;
            bitNr = 0;
        }

        [DefaultSerialization("CommunicationSettings")]
        public DeviceCommunicationSettings _communicationSettings = new DeviceCommunicationSettings();
    }
}
