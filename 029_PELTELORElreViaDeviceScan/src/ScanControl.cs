namespace PELTELOR.ElreVia.DeviceScan
{
	#region Usings

	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Utilities;

	#endregion

	/// <summary>
	/// The body of the scan dialog: the scanned devices in one tree table (name, type and the
	/// additional parameters), the devices configured below the root device in the project in
	/// another, a filter that shows only the scanned devices not in the project and a switch to the
	/// differences view, where the scanned devices are coloured by how they compare with the
	/// configuration.
	/// </summary>
	public class ScanControl : UserControl
	{
		#region Fields

		internal TreeTableView _parametersTree;
		internal TreeTableView _treeConfiguredDevices;
		private CheckBox _cbNotInProject;
		private CheckBox _cbShowDifferences;
		private SplitContainer _split;

		private DeviceScanModel _scanModel;
		private DeviceScanModel _configModel;
		private ScanDialogModel _viewModel;
		private LList<ScannedDevice> _scannedDevices = new LList<ScannedDevice>();
		private LList<ScannedDevice> _configDevices = new LList<ScannedDevice>();
		private DeviceFilter _filter = new DeviceFilter();

		#endregion

		#region Constructor

		public ScanControl()
		{
			_parametersTree = new TreeTableView();
			_treeConfiguredDevices = new TreeTableView();
			_cbNotInProject = new CheckBox();
			_cbShowDifferences = new CheckBox();
			_split = new SplitContainer();

			_parametersTree.Dock = DockStyle.Fill;
			_treeConfiguredDevices.Dock = DockStyle.Fill;
			_cbNotInProject.Dock = DockStyle.Bottom;
			_cbNotInProject.Text = "Show only devices not in the project";
			_cbShowDifferences.Dock = DockStyle.Bottom;
			_cbShowDifferences.Text = "Show differences to the project";
			_split.Dock = DockStyle.Fill;
			_split.Panel1.Controls.Add(_parametersTree);
			_split.Panel2.Controls.Add(_treeConfiguredDevices);
			Controls.Add(_split);
			Controls.Add(_cbNotInProject);
			Controls.Add(_cbShowDifferences);

			_scanModel = new DeviceScanModel(_parametersTree);
			_configModel = new DeviceScanModel(_treeConfiguredDevices);
			_parametersTree.Model = _scanModel;
			_treeConfiguredDevices.Model = _configModel;

			_cbNotInProject.CheckedChanged += delegate
			{
				_filter.NotInProject = _cbNotInProject.Checked;
				RefreshDeviceList();
			};
			_cbShowDifferences.CheckedChanged += delegate { RefreshDeviceList(); };
			_treeConfiguredDevices.SelectionChanged += delegate
			{
				if (_viewModel != null)
					_viewModel.UpdateSelectedConfiguredNodes(_treeConfiguredDevices);
			};
		}

		#endregion

		#region Properties

		public ScanDialogModel ViewModel
		{
			get { return _viewModel; }
			set { _viewModel = value; }
		}

		public IDeviceObject RootDevice { get; set; }

		public IDeviceScannerFactory ScanFactory { get; set; }

		public IExplicitConnector ExplicitCon { get; set; }

		public int ModuleType { get; set; }

		public bool MultiSelect
		{
			get { return _parametersTree.MultiSelect; }
			set { _parametersTree.MultiSelect = value; }
		}

		/// <summary>
		/// The filter "only devices not in the project".
		/// </summary>
		public CheckBox CheckNotInProject
		{
			get { return _cbNotInProject; }
		}

		public bool ShowDifferencesActive
		{
			get { return _cbShowDifferences.Checked; }
			set { _cbShowDifferences.Checked = value; }
		}

		/// <summary>
		/// The devices of the last scan; setting them gives each its position, its place in the scan's
		/// order (the scan leaves it 0), names each unnamed device after its type and hands them on to
		/// the view model.
		/// </summary>
		public LList<ScannedDevice> ScannedDevices
		{
			get { return _scannedDevices; }
			set
			{
				_scannedDevices = value ?? new LList<ScannedDevice>();
				int nIndex = 0;
				foreach (ScannedDevice device in _scannedDevices)
					device.iIndex = nIndex++;
				NameAfterType(_scannedDevices);
				if (_viewModel != null)
					_viewModel.ScannedDevicesInternal = ScanDialogModel.CreateScannerItemList(_scannedDevices);
			}
		}

		/// <summary>
		/// The devices configured below the root device, as read by GetActualDeviceConfig.
		/// </summary>
		public LList<ScannedDevice> ConfigDevices
		{
			get { return _configDevices; }
		}

		/// <summary>
		/// The scanned devices that the list shows (all, or only those not in the project).
		/// </summary>
		public LList<ScannedDevice> Devices
		{
			get
			{
				LList<ScannedDevice> devices = new LList<ScannedDevice>();
				foreach (ScannedDevice device in _scannedDevices)
				{
					if (!_filter.NotInProject || !device.bDeviceIsEqual)
						devices.Add(device);
				}
				return devices;
			}
		}

		public int NumberSelected
		{
			get { return _parametersTree.SelectedNodes.Count; }
		}

		/// <summary>
		/// The selected scanned devices, or null when none is selected.
		/// </summary>
		public LList<ScannedDevice> SelectedDevices
		{
			get { return NumberSelected == 0 ? null : GetSelectedDevices(); }
		}

		/// <summary>
		/// True when every scanned device matches the configured device at its position and both
		/// lists are equally long.
		/// </summary>
		public bool ConfigIsEqual
		{
			get
			{
				if (_scannedDevices.Count != _configDevices.Count)
					return false;
				foreach (ScannedDevice device in _scannedDevices)
				{
					if (!device.bDeviceIsEqual)
						return false;
				}
				return true;
			}
		}

		#endregion

		#region Methods

		public LList<ScannedDevice> GetSelectedDevices()
		{
			LList<ScannedDevice> devices = new LList<ScannedDevice>();
			foreach (TreeTableViewNode node in _parametersTree.SelectedNodes)
			{
				DeviceScanNode scanNode = _parametersTree.GetModelNode(node) as DeviceScanNode;
				if (scanNode != null)
					devices.Add(scanNode.ItemData);
			}
			return devices;
		}

		/// <summary>
		/// Reads the devices below the root device (or the explicit connector) from the project and
		/// marks each scanned device that matches the configured device at its position.
		/// </summary>
		public void GetActualDeviceConfig()
		{
			_configDevices = new LList<ScannedDevice>();
			if (RootDevice == null || RootDevice.MetaObject == null)
				return;

			IMetaObject parent = ExplicitCon != null ? ExplicitCon.MetaObject : RootDevice.MetaObject;
			foreach (Guid guid in parent.SubObjectGuids)
			{
				IMetaObject child = APEnvironment.ObjectMgr.GetObjectToRead(parent.ProjectHandle, guid);
				IDeviceObject device = child.Object as IDeviceObject;
				if (device == null)
					continue;

				ScannedDevice config = new ScannedDevice();
				config.DeviceName = child.Name;
				config.DeviceType = device.DeviceInfo.Name;
				config.DeviceID = device.DeviceIdentification.Id;
				config.iDeviceType = device.DeviceIdentification.Type;
				config.iIndex = child.Index;
				config.GuidDevice = guid;
				config.bDeviceIsEqual = true;
				_configDevices.Add(config);
			}

			foreach (ScannedDevice scanned in _scannedDevices)
			{
				ScannedDevice config = _configDevices.Find(c => c.iIndex == scanned.iIndex);
				scanned.bDeviceIsEqual = config != null
					&& config.DeviceType == scanned.DeviceType
					&& config.DeviceID == scanned.DeviceID;
				scanned.guidConfig = config != null ? config.GuidDevice : Guid.Empty;
			}
		}

		/// <summary>
		/// Gives each scanned device the device descriptions of the repository that match its
		/// name or id; a device that none matches is marked as an error.
		/// </summary>
		public void CheckForMultipleDevices()
		{
			if (RootDevice == null)
				return;
			IDeviceCollection all = APEnvironment.DeviceRepository.GetAllDevices(RootDevice.DeviceIdentification);
			CheckForMultipleDevices(_scannedDevices, all);
		}

		private static void CheckForMultipleDevices(LList<ScannedDevice> devices, IDeviceCollection all)
		{
			foreach (ScannedDevice device in devices)
			{
				if (device.DevDescCount == 0)
				{
					LList<IDeviceDescription> matching = new LList<IDeviceDescription>();
					foreach (IDeviceDescription desc in all)
					{
						if (desc.DeviceInfo.Name == device.DeviceType || desc.DeviceIdentification.Id == device.DeviceID)
							matching.Add(desc);
					}
					device.AddMultiDevDesc(matching);
					device.bDeviceError = matching.Count == 0;
				}
				CheckForMultipleDevices(device.subDevices, all);
			}
		}

		private static void NameAfterType(LList<ScannedDevice> devices)
		{
			foreach (ScannedDevice device in devices)
			{
				if (string.IsNullOrEmpty(device.DeviceName) && !string.IsNullOrEmpty(device.DeviceType))
					device.DeviceName = ScannedDevice.BuildIecIdentifier(device.DeviceType);
				NameAfterType(device.subDevices);
			}
		}

		/// <summary>
		/// Fills both trees again from the scanned and the configured devices.
		/// </summary>
		public void RefreshDeviceList()
		{
			bool bDifferences = ShowDifferencesActive;
			_scanModel.ClearRootNodes();
			foreach (ScannedDevice device in Devices)
			{
				device.bShowDifferencesActive = bDifferences;
				AddNode(_scanModel, device, null);
			}
			_configModel.ClearRootNodes();
			foreach (ScannedDevice device in _configDevices)
				AddNode(_configModel, device, null);
			_parametersTree.ExpandAll();
			_treeConfiguredDevices.ExpandAll();
		}

		private static void AddNode(DeviceScanModel model, ScannedDevice device, DeviceScanNode parent)
		{
			DeviceScanNode node = parent == null ? model.AddRootNode(device) : model.AddChild(device, parent);
			foreach (ScannedDevice sub in device.subDevices)
			{
				sub.bShowDifferencesActive = device.bShowDifferencesActive;
				AddNode(model, sub, node);
			}
		}

		#endregion
	}
}
