using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// The connector editor of a CIP device: it reads the device of the connector (its EDS file and
	/// generic device options) and shows the pages of its kind. An EtherNet/IP remote adapter has
	/// the target, connection, assembly and parameter pages, a DeviceNet slave the connection and
	/// parameter pages, a module of a local adapter the module page.
	/// </summary>
	public class CIPTargetEditorBase : IConnectorEditor
	{
		public const int ENIP_REMOTE_ADAPTER = 101;
		public const int ENIP_LOCAL_MODULE = 102;
		public const int DEVICENET_SLAVE = 49;

		public CIPDeviceBase device;

		private readonly IConnector _connector;
		private readonly HideParameterDelegate _paramFilter;
		private readonly GenericDeviceOptions _options = new GenericDeviceOptions();
		private IEditorPage[] _pages;

		public CIPTargetEditorBase(IConnector connector, HideParameterDelegate paramFilter)
		{
			_connector = connector;
			_paramFilter = paramFilter;
			if (connector.ModuleType == DEVICENET_SLAVE)
				device = new DeviceNetDevice(connector);
			else
				device = new EtherNetIP.EthernetIPDevice(connector);
			_options.ReadGenericeDeviceOptions(connector);
		}

		public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

		public int ConnectorId { get; set; }

		public GenericDeviceOptions DeviceOptions
		{
			get { return _options; }
		}

		public bool HideGenericEditor
		{
			get { return true; }
		}

		public IEditorPage[] Pages
		{
			get
			{
				if (_pages == null)
					_pages = CreatePages();
				return _pages;
			}
		}

		private IEditorPage[] CreatePages()
		{
			var pages = new List<IEditorPage>();
			if (_connector.ModuleType == ENIP_LOCAL_MODULE)
			{
				ModuleEditorPage module = new ModuleEditorPage();
				module.Register(this);
				pages.Add(module);
				return pages.ToArray();
			}
			// Each page reads the connector through the frame, so it gets the frame before the id.
			if (_connector.ModuleType == ENIP_REMOTE_ADAPTER)
				pages.Add(new TargetEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId });
			pages.Add(new ConnectionEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId });
			if (_connector.ModuleType == ENIP_REMOTE_ADAPTER)
				pages.Add(new AssemblyEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId });
			if (_options._bShowUserParameterPage)
				pages.Add(new ParameterEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId });
			return pages.ToArray();
		}

		public HideParameterDelegate GetParameterFilter()
		{
			return _paramFilter;
		}

		public void Reload()
		{
			foreach (IEditorPage page in Pages)
			{
				if (page is TargetEditorPage) ((TargetEditorPage)page).Reload();
				else if (page is ConnectionEditorPage) ((ConnectionEditorPage)page).Reload();
				else if (page is AssemblyEditorPage) ((AssemblyEditorPage)page).Reload();
				else if (page is ParameterEditorPage) ((ParameterEditorPage)page).Reload();
				else if (page is ModuleEditorPage) ((ModuleEditorPage)page).Reload();
			}
		}

		public void Save(bool bCommit)
		{
			foreach (IEditorPage page in Pages)
			{
				if (page is TargetEditorPage) ((TargetEditorPage)page).Save(bCommit);
				else if (page is ConnectionEditorPage) ((ConnectionEditorPage)page).Save(bCommit);
				else if (page is AssemblyEditorPage) ((AssemblyEditorPage)page).Save(bCommit);
				else if (page is ParameterEditorPage) ((ParameterEditorPage)page).Save(bCommit);
				else if (page is ModuleEditorPage) ((ModuleEditorPage)page).Save(bCommit);
			}
		}
	}
}
