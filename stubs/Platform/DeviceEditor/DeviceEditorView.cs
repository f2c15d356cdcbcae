// Stand-in for the platform's device editor: the editor view of a device object. For each
// connector of the device it asks the loaded parts' connector editor factories
// (IConnectorEditorFactory) for the best matching editor, hands it this frame and shows the
// editor's pages as tabs; before them, the pages of the device editors that the device editor
// factories (IDeviceEditorFactory) with the best match give for the whole device (each factory at the
// top score, in the order the parts load), and before those, for a device that
// allows direct communication, the pages of the best matching communication editor
// (IDeviceCommunicationEditorFactory). After the connector editors' pages come the FDT view of a device
// that a DTM describes and the status page with the parts' additional controls, when there are some.
// The frame gives the editors the device's connectors: to read, the device as stored; to modify, a
// copy taken from the object manager and stored on Save.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public class DeviceEditorView  : UserControl, IEditorView, IEditor, IConnectorEditorFrame, IDeviceEditorFrame, PELTELOR.ElreVia.Core.Components.IEditorFrameBase, IParameterSetEditorFrame
    {
        private readonly TabControl _tabs = new TabControl();
        private readonly List<IConnectorEditor> _editors = new List<IConnectorEditor>();
        private readonly List<IDeviceEditor> _deviceEditors = new List<IDeviceEditor>();
        private ICommunicationEditor _communicationEditor;
        private PELTELOR.ElreVia.FdtIntegration.FdtView _fdtView;
        private StatusPage _statusPage;
        private int _nProjectHandle = -1;
        private Guid _objectGuid = Guid.Empty;
        private IMetaObject _metaToModify;

        public event ParameterChangedEventHandler ParameterChanged;

        public event EventHandler OnlineStateChanged;

        public DeviceEditorView()
        {
            _tabs.Dock = DockStyle.Fill;
            _tabs.SelectedIndexChanged += (sender, e) => ShowSelectedPage();
            Controls.Add(_tabs);
        }

        /// <summary>
        /// The connector editors the factories gave for the device.
        /// </summary>
        public IList<IConnectorEditor> ConnectorEditors
        {
            get { return _editors; }
        }

        /// <summary>
        /// The device editor the first best matching device editor factory gave, or null.
        /// </summary>
        public IDeviceEditor DeviceEditor
        {
            get { return _deviceEditors.FirstOrDefault(); }
        }

        /// <summary>
        /// The device editors of every device editor factory with the best match.
        /// </summary>
        public IList<IDeviceEditor> DeviceEditors
        {
            get { return _deviceEditors; }
        }

        /// <summary>
        /// The communication editor of a device that allows direct communication, or null.
        /// </summary>
        public ICommunicationEditor CommunicationEditor
        {
            get { return _communicationEditor; }
        }

        /// <summary>The page of the selected tab (null without pages).</summary>
        public IEditorPage GetActiveEditorPage()
        {
            return _tabs.SelectedTab == null ? null : (IEditorPage)_tabs.SelectedTab.Tag;
        }

        /// <summary>
        /// The pages shown, in tab order.
        /// </summary>
        public IList<IEditorPage> Pages
        {
            get { return _tabs.TabPages.Cast<TabPage>().Select(page => (IEditorPage)page.Tag).ToList(); }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            CreateEditors();
            Reload();
        }

        private static List<T> CreateFactories<T>()
        {
            var factories = new List<T>();
            foreach (Type type in ComponentManager.Singleton.Types.Where(t => typeof(T).IsAssignableFrom(t) && TypeGuidAttribute.FromType(t) != null))
            {
                try
                {
                    factories.Add((T)ComponentManager.Singleton.Create(type));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Could not create {0}: {1}", type.FullName, (ex.InnerException ?? ex).Message);
                }
            }
            return factories;
        }

        private void CreateEditors()
        {
            _editors.Clear();
            _deviceEditors.Clear();
            _communicationEditor = null;
            _fdtView = null;
            _statusPage = null;
            _tabs.TabPages.Clear();
            IDeviceObject device = GetDeviceObject(false);
            if (device == null)
                return;
            if (device.AllowsDirectCommunication)
            {
                PELTELOR.ElreVia.DeviceCommunicationEditor.IDeviceCommunicationEditorFactory bestCommunication = CreateFactories<PELTELOR.ElreVia.DeviceCommunicationEditor.IDeviceCommunicationEditorFactory>()
                    .Where(f => f.GetMatch(device) >= 0).OrderByDescending(f => f.GetMatch(device)).FirstOrDefault();
                if (bestCommunication != null)
                {
                    _communicationEditor = bestCommunication.Create(device);
                    if (_communicationEditor != null)
                        _communicationEditor.DeviceEditorFrame = this;
                }
            }
            var deviceFactories = CreateFactories<IDeviceEditorFactory>().Select(f => new { Factory = f, Match = f.GetMatch(device) }).Where(f => f.Match >= 0).ToList();
            foreach (var best in deviceFactories.Where(f => f.Match == deviceFactories.Max(g => g.Match)))
            {
                IDeviceEditor deviceEditor = best.Factory.Create(device, null);
                if (deviceEditor == null)
                    continue;
                deviceEditor.DeviceEditorFrame = this;
                _deviceEditors.Add(deviceEditor);
            }
            List<IConnectorEditorFactory> factories = CreateFactories<IConnectorEditorFactory>();
            foreach (IConnector connector in device.Connectors)
            {
                IConnectorEditorFactory best = null;
                int nBest = -1;
                foreach (IConnectorEditorFactory factory in factories)
                {
                    int nMatch = factory.GetMatch(device, connector);
                    if (nMatch > nBest)
                    {
                        nBest = nMatch;
                        best = factory;
                    }
                }
                if (best == null)
                    continue;
                IConnectorEditor editor = best.Create(device, connector, null);
                if (editor == null)
                    continue;
                editor.ConnectorId = connector.ConnectorId;
                editor.ConnectorEditorFrame = this;
                _editors.Add(editor);
            }
            if (PELTELOR.ElreVia.FdtIntegration.FdtView.IsDtmDevice(device))
                _fdtView = new PELTELOR.ElreVia.FdtIntegration.FdtView(this, device);
            var statusPage = new StatusPage(this, device, CreateFactories<IStatusPageAdditionalControlFactory>());
            if (statusPage.AdditionalControls.Count > 0)
                _statusPage = statusPage;
        }

        /// <summary>
        /// Reloads the device editor and each connector editor and shows their pages again.
        /// </summary>
        public void Reload()
        {
            _tabs.TabPages.Clear();
            if (_communicationEditor != null)
                _communicationEditor.Reload();
            foreach (IDeviceEditor deviceEditor in _deviceEditors)
                deviceEditor.Reload();
            IEnumerable<IEditorPage> devicePages = _deviceEditors.SelectMany(deviceEditor => deviceEditor.Pages ?? new IEditorPage[0]);
            if (_communicationEditor != null)
                devicePages = (_communicationEditor.Pages ?? new IEditorPage[0]).Concat(devicePages);
            foreach (IConnectorEditor editor in _editors)
                editor.Reload();
            IEnumerable<IEditorPage> morePages = new IEditorPage[] { _fdtView, _statusPage };
            if (_fdtView != null)
                _fdtView.AdditionalControls.ToList().ForEach(control => control.Value.ReloadCustomParameter());
            foreach (IEditorPage page in devicePages.Concat(_editors.SelectMany(editor => editor.Pages ?? new IEditorPage[0])).Concat(morePages))
            {
                if (page == null || page.Control == null)
                    continue;
                var tab = new TabPage(page.PageName ?? string.Empty) { Tag = page };
                page.Control.Dock = DockStyle.Fill;
                tab.Controls.Add(page.Control);
                _tabs.TabPages.Add(tab);
            }
            ShowSelectedPage();
        }

        /// <summary>
        /// Tells the pages that can be hidden which one is in front.
        /// </summary>
        private void ShowSelectedPage()
        {
            foreach (TabPage tab in _tabs.TabPages)
            {
                var property = tab.Tag == null ? null : tab.Tag.GetType().GetProperty("IsHidden");
                if (property != null && property.CanWrite && property.PropertyType == typeof(bool))
                    property.SetValue(tab.Tag, tab != _tabs.SelectedTab, null);
            }
        }

        /// <summary>
        /// Saves the communication editor, the device editors, each connector editor and the FDT view, then stores (bCommit) or gives up the device's copy.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_communicationEditor != null)
                _communicationEditor.Save(bCommit);
            foreach (IDeviceEditor deviceEditor in _deviceEditors)
                deviceEditor.Save(bCommit);
            foreach (IConnectorEditor editor in _editors)
                editor.Save(bCommit);
            if (_fdtView != null && bCommit)
                _fdtView.Save();
            if (_metaToModify != null)
            {
                IMetaObject meta = _metaToModify;
                _metaToModify = null;
                SystemInstances.ObjectMgr.SetObject(meta, bCommit, this);
            }
        }

        public IMetaObject GetObjectToRead()
        {
            return SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
        }

        public IMetaObject GetObjectToModify()
        {
            if (_metaToModify == null)
                _metaToModify = SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
            return _metaToModify;
        }

        public IDeviceObject GetDeviceObject(bool bToModify)
        {
            IMetaObject meta = bToModify ? GetObjectToModify() : (_metaToModify ?? GetObjectToRead());
            return meta == null ? null : meta.Object as IDeviceObject;
        }

        public IDeviceObject GetAssociatedDeviceObject(bool bToModify)
        {
            return GetDeviceObject(bToModify);
        }

        /// <summary>
        /// The device's connector with the id, from its copy to modify when asked for writing.
        /// </summary>
        public IConnector GetConnector(int connectorId, bool writable)
        {
            IDeviceObject device = GetDeviceObject(writable);
            return device == null ? null : device.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ConnectorId == connectorId);
        }

        /// <summary>
        /// Tells the editors that a parameter of the device changed.
        /// </summary>
        public void RaiseParameterChanged(IParameter parameter)
        {
            if (ParameterChanged != null)
                ParameterChanged(this, new ParameterChangedEventArgs { Parameter = parameter });
        }

        public IEditor Editor
        {
            get { return this; }
        }

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            get { return new Control[0]; }
        }

        public string Caption
        {
            get
            {
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
                return mos == null ? string.Empty : mos.Name;
            }
        }

        public string Description
        {
            get { return "Device editor"; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.MDI; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.MDI; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void Select(long lPosition, int nLength)
        {
        }

        public void GetSelection(out long pos, out int nLength)
        {
            pos = -1;
            nLength = 0;
        }

        public int ComparePositions(long posX, long posY)
        {
            return posX.CompareTo(posY);
        }
    }
}
