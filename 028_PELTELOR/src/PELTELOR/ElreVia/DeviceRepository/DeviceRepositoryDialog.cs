/*
 * Shows the device repository in a dialog and lets the user change it. A location combo box picks
 * one repository source or the combined all-sources entry, and a vendor combo box and a search box
 * narrow the list. RefillTreeTableView rebuilds the DeviceRepositoryModel from those three choices
 * and keeps the selected devices and expanded categories. The install, DTM, reimport, download,
 * uninstall and export handlers work through APEnvironment.DeviceRepository and log per-file
 * progress into the shared DeviceInstallModel.Instance in the lower split panel; most then save
 * the device cache and refill navigator views. The cached _selectedDeviceIds array is dropped on
 * every selection change, and _bDontUpdateControlStates mutes UpdateControlStates while many nodes
 * are selected at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A dialog that lets install or remove device descriptions from the device repository.
	/// </summary>
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_device_repository.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("elrevia.chm::/Device_Repository.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core.DeviceRepository.Devices.chm::/Device_Repository....htm")]
	public class DeviceRepositoryDialog : Form
	{
		/// <summary>
		/// Base value of the Win32 edit control message range; EM_SETCUEBANNER below is this plus
		/// one.
		/// </summary>
		private const uint ECM_FIRST = 0x1500;      // Edit control messages

		/// <summary>
		/// Cache for SelectedDeviceIds, built on first read and set back to null whenever the tree
		/// selection changes.
		/// </summary>
		private IDeviceIdentification[] _selectedDeviceIds;
		/// <summary>
		/// While true, UpdateControlStates returns at once, so bulk selection of many nodes does
		/// not recompute button states per node.
		/// </summary>
		private bool _bDontUpdateControlStates;

		/// <summary>
		/// Sentinel entry appended last to the location combo box; code compares against it by
		/// reference to mean "show every source".
		/// </summary>
		private static readonly AllRepositorySource ALL_REPOSITORY_SOURCE = new AllRepositorySource();
		private static readonly IComparer REPOSITORYSOURCE_COMPARER = new RepositorySourceComparer();
		/// <summary>
		/// Sentinel first entry of the vendor combo box; SelectedVendor maps it to null, meaning no
		/// vendor filter.
		/// </summary>
		private static readonly VendorObject ALL_VENDORS = new VendorObject(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EntryAllVendors"));
		private ComboBox _locationComboBox;
		private Button _editLocationsButton;
		private Button _installButton;
		private Button _uninstallButton;
		private Label _locationLabel;
		private Button _detailsButton;
		private Button _closeButton;
		private Label _locationPathLabel;
		private Label _divider2;
		private Label _divider;
		private Label _installedDeviceDescriptionsLabel;
		private TreeTableView _treeTableView;
		private ProgressBar _progressBar;
		private ProgressBar _progressBar2;
		private Button _installDTMButton;
		private SplitContainer splitContainer1;
		private TreeTableView _treetableFiles;
		private System.ComponentModel.IContainer components;
		private Button _btDownload;
		private Button _btReimport;
		private Button _btExport;
		private TextBox _tbSearch;
		/// <summary>
		/// Project devices whose descriptions are absent from the repository, rebuilt by
		/// CheckMissingDescriptions; stays null when device download is not supported.
		/// </summary>
		private LList<DeviceDownloadItem> _liMissingDevices;
		/// <summary>
		/// Current search text, passed into each new DeviceRepositoryModel.
		/// </summary>
		string _stSearchText = string.Empty;
		string _stVendor = string.Empty;
		private ComboBox _vendorComboBox;
		private Label _vendorLabel;
		/// <summary>
		/// Win32 message that sets the grey hint text an edit control shows while it is empty.
		/// </summary>
		private const UInt32 EM_SETCUEBANNER = ECM_FIRST + 1;

		/// <summary>
		/// Sends EM_SETCUEBANNER with a Unicode string as lParam, which is why the string is
		/// marshalled as LPWStr.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string lParam);


		#region Lifecylce

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public DeviceRepositoryDialog()
		{
			// All controls must exist before the DTM button's visibility is set below.
			this.InitializeComponent();

			// The DTM install button appears only when an FDT integration exists and the
			// customization setting does not forbid DTM installation.
			_installDTMButton.Visible = CheckDtmSupport() != null;
		}

		protected override void Dispose(bool disposing)
		{
			// The form holds no resources of its own, so disposal goes straight to the base class.
			base.Dispose(disposing);
		}
		/// <summary>
		/// Initializes the dialog and displays all repository files.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The saved location and size are applied before the on-screen check, so a position
			// stored for a monitor that is gone gets moved back into view.
			this.Location = OptionsHelper.DeviceRepositoryDialogWindowLocation;
			this.Size = OptionsHelper.DeviceRepositoryDialogWindowSize;
			UIHelper.AssureFormIsVisibleOnScreen(this);
			// The missing-device list is built first because UpdateControlStates, run through the
			// source selection below, reads it to enable the download button.
			CheckMissingDescriptions();

			// Selecting a source raises SelectedIndexChanged, which builds the tree before the
			// vendors are loaded; RefillVendors then selects a vendor, which rebuilds it with the
			// vendor filter.
			this.RefillSources();
			this.RefillVendors();
			this.UpdateControlStates();
			// The lower panel with install messages stays hidden until an install or reimport
			// opens it.
			splitContainer1.Panel2Collapsed = true;
			_treetableFiles.Model = DeviceInstallModel.Instance;
			// Reading Handle creates the text box window if needed, so the cue text can be sent
			// here.
			SendMessage(_tbSearch.Handle, EM_SETCUEBANNER, 0, Strings.SearchCue);
		}


		/// <summary>
		/// Checks the device properties - if a device identification is present in a project.
        /// Checks every DeviceObject, so also DeviceProperties in Devices that derive from DeviceObject!
		/// </summary>
		/// <param name="mos">The MOS.</param>
		/// <param name="devId">The dev id.</param>
		/// <returns></returns>
		public static bool CheckDeviceProperties(IMetaObjectStub mos, out IDeviceIdentification devId)
		{
			// The out value is reset first, so a caller's earlier identification is replaced by
			// null when no property matches.
			devId = null;
			// Returns the first IDeviceProperty whose identification is set; later device
			// properties on the same stub are not looked at.
			foreach (IObjectProperty prop in mos.Properties)
			{
				if (prop is IDeviceProperty &&
					((prop as IDeviceProperty).DeviceIdentification != null))
				{
					devId = (prop as IDeviceProperty).DeviceIdentification;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks, if the project references device description, which are not in the repository and show an information. This information can be clicked
		/// and then references to the devices are missing are shown.
		/// </summary>
		internal void CheckMissingDescriptions()
		{
			// When download is not supported, the list and the download button are left as they
			// are.
			if (!OptionsHelper.DeviceDownloadNotSupported)
            {
				// A fresh list each call, so descriptions installed since the last call drop out
				// of it.
				_liMissingDevices = new LList<DeviceDownloadItem>();

				IProject activeProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (activeProject != null)
				{
					int projecthandle = activeProject.Handle;
					// Walks every object of the primary project, not only devices, and filters by
					// the stub's object type.
					foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projecthandle))
					{
						IDeviceIdentification devIdent = null;
						IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projecthandle, guid);

						// The stub's properties are checked first because they are cheaper to
						// read; only when they give no identification is the full object loaded
						// for reading.
						if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !CheckDeviceProperties(mos, out devIdent)) //sourcecode doesn't yet exist if object exists only on server, so we need to compile
						{
							IDeviceObject5 device = APEnvironment.ObjectMgr.GetObjectToRead(projecthandle, guid).Object as IDeviceObject5;
							if (device != null)
							{
								devIdent = device.DeviceIdentificationNoSimulation;
							}
						}
						// Slot devices carry their identification on the device object returned by
						// GetDeviceObject, so the same fallback is applied to that object.
						if (typeof(ISlotDeviceObject).IsAssignableFrom(mos.ObjectType) && !CheckDeviceProperties(mos, out devIdent)) //sourcecode doesn't yet exist if object exists only on server, so we need to compile
						{
							IDeviceObject5 device = (APEnvironment.ObjectMgr.GetObjectToRead(projecthandle, guid).Object as ISlotDeviceObject).GetDeviceObject() as IDeviceObject5;
							if (device != null)
							{
								devIdent = device.DeviceIdentificationNoSimulation;
							}
						}
						
						// An entry is kept only when the type is above zero (built-in devices are
						// excluded), the repository has no description for it and its version
						// string parses.
						if (devIdent != null && devIdent.Type > 0 && //only add non-built-in devices
								APEnvironment.DeviceRepository.GetDevice(devIdent) == null &&
								DeviceIdentification.ParseVersion(devIdent.Version) != null) //project refereces device, but description is missing in repository
						{
							// The object is loaded again because DeviceInfo is needed for the
							// download item, even when the identification came from the stub.
							IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(projecthandle, guid);
							if (metaObj.Object is IDeviceObject)
							{
								//It also may be that the object is not a device object, but a spezial device object. For example POUs (with pragma attribute)
								IDeviceObject devObj = metaObj.Object as IDeviceObject;
								if (devObj.DeviceInfo != null)
								{
									DeviceDownloadItem ddi = new DeviceDownloadItem(devIdent, devObj.DeviceInfo);
									bool found = false;
									// Duplicate check by Equals on the identification, so a device
									// used by ten project objects gives one download entry.
									foreach (DeviceDownloadItem ddiListe in _liMissingDevices) //avoid double entries
									{
										if(ddiListe.DeviceIdentification.Equals(devIdent))
											found = true;
									}
									if(found == false)
										_liMissingDevices.Add(ddi);
								}
							}
						}
					}
				}
				// The download button is shown only when at least one description is missing.
				_btDownload.Visible = _liMissingDevices.Count > 0;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);

			// The location is saved in every window state, but the size only in the normal state.
			OptionsHelper.DeviceRepositoryDialogWindowLocation = this.Location;
			if (this.WindowState == FormWindowState.Normal)
				OptionsHelper.DeviceRepositoryDialogWindowSize = this.Size;
			else
				OptionsHelper.DeviceRepositoryDialogWindowSize = this.RestoreBounds.Size;
		}


        #endregion



        #region Local members

        /// <summary>
        /// Fills the list of device repository locations.
        /// </summary>
        private void RefillSources()
		{
			// The current choice is read before the items are cleared, so it can be chosen again
			// after the refill.
			IRepositorySource selectedSource = this.SelectedSource;
			try
			{
				_locationComboBox.BeginUpdate();
				_locationComboBox.Items.Clear();


				// Display all device location  
				bool wasSelectedSourceRemained = false;
				foreach (IRepositorySource source in APEnvironment.DeviceRepository.Sources)
				{
					// A source counts as still present when both its location URL and its
					// repository name match an entry in the new list.
					if (selectedSource != null && selectedSource.LocationUrl == source.LocationUrl && selectedSource.RepositoryName == source.RepositoryName)
						wasSelectedSourceRemained = true;
					_locationComboBox.Items.Add(source);
				}

				// Forget the previously selected source, if it has been removed
				if (!wasSelectedSourceRemained && selectedSource != null && selectedSource.RepositoryName != ALL_REPOSITORY_SOURCE.RepositoryName)
					selectedSource = null;

				// The all-sources entry always goes last, after the real sources.
				_locationComboBox.Items.Add(ALL_REPOSITORY_SOURCE);
			}
			finally
			{
				// EndUpdate runs even if reading Sources throws, so the combo box is never left
				// frozen.
				_locationComboBox.EndUpdate();
				// With no prior choice, the first item is chosen: the first real source, or the
				// all-sources entry when no sources exist.
				if (selectedSource == null && _locationComboBox.Items.Count > 0)
					selectedSource = (IRepositorySource)_locationComboBox.Items[0];
				if (selectedSource != null) _locationComboBox.SelectedItem = selectedSource;
			}
		}


		/// <summary>
		/// Updates the enabled states of the dialog controls.
		/// </summary>
		private void UpdateControlStates()
		{
			// Set during bulk selection in the install handlers; those handlers call
			// UpdateControlStates or let later events do it.
			if (_bDontUpdateControlStates)
				return;

			IRepositorySource source = this.SelectedSource;

			// Installing needs one concrete source, because imported descriptions go into
			// SelectedSource.
			_installButton.Enabled = source != null && source != ALL_REPOSITORY_SOURCE;
			_uninstallButton.Enabled = source != null && source != ALL_REPOSITORY_SOURCE && this.SelectedDeviceIds.Length > 0;
			// Export works on exactly one selected description from a concrete source.
			_btExport.Enabled = source != null && source != ALL_REPOSITORY_SOURCE && this.SelectedDeviceIds.Length == 1;
			// Details works in every source view, the all-sources one too, as long as exactly one
			// description is selected.
			_detailsButton.Enabled = this.SelectedDeviceIds.Length == 1;
			_btDownload.Enabled = source != null && _liMissingDevices != null && (source != ALL_REPOSITORY_SOURCE) && (_liMissingDevices.Count > 0);
			if (source != null && source != ALL_REPOSITORY_SOURCE)
			{
				Uri uri = new Uri(source.LocationUrl);
				if (uri.IsFile)
					_locationPathLabel.Text = "(" + uri.LocalPath + ")";
				else
					_locationPathLabel.Text = "(" + source.LocationUrl + ")";
				return;
			}
			// The all-sources entry or no selection leaves the path label empty.
			_locationPathLabel.Text = string.Empty;
		}


		/// <summary>
		/// Gets the currently selected repository source.
		/// </summary>
		private IRepositorySource SelectedSource
		{
			// Null when the combo box has nothing selected.
			get { return (IRepositorySource)_locationComboBox.SelectedItem; }
		}


		/// <summary>
		/// Gets or sets an array of the IDs of the currently selected device descriptions in the tree table view.
		/// </summary>
		private IDeviceIdentification[] SelectedDeviceIds
		{
			get
			{
				// Builds the array once per selection state; OnTreeTableViewSelectionChanged sets
				// the cache back to null.
				if (_selectedDeviceIds == null)
				{
					LList<IDeviceIdentification> idList = new LList<IDeviceIdentification>();
					foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes)
					{
						// Only description nodes count; selected category or group nodes are
						// skipped, so the array can be empty while rows are selected.
						DeviceDescriptionNode deviceDescriptionNode = _treeTableView.GetModelNode(viewNode) as DeviceDescriptionNode;
						if (deviceDescriptionNode != null)
							idList.Add(deviceDescriptionNode.DeviceDescription.DeviceIdentification);
					}
					_selectedDeviceIds = new IDeviceIdentification[idList.Count];
					idList.CopyTo(_selectedDeviceIds);
				}
				return _selectedDeviceIds;
			}
			// Clears the whole selection first, then selects every view node that the current
			// model shows for each given identification.
			set
			{
				// Select device nodes
				try
				{
					_treeTableView.BeginUpdate();
					_treeTableView.DeselectAll();
					if (value != null)
						foreach (IDeviceIdentification deviceId in value)
						{
							// One identification can map to several nodes, for example when it
							// appears under more than one category, and all of them are selected.
							DeviceDescriptionNode[] deviceNodes = ((DeviceRepositoryModel)_treeTableView.Model).GetDeviceNodes(deviceId);
							if (deviceNodes != null)
								foreach (DeviceDescriptionNode deviceNode in deviceNodes)
								{
									TreeTableViewNode viewNode = _treeTableView.GetViewNode(deviceNode);
									if (viewNode != null)
									{
										viewNode.Selected = true;
										// In a streamlined environment, the focus can not be set when a different device 
										// repository is selected before the freshly created tree view node has been drawn the first time.
										// Hence if the tree table is not visible the following lines will fire no events.
										viewNode.Focus(0);
										viewNode.EnsureVisible(0);
									}
								}
						}
				}
				finally
				{
					_treeTableView.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Gets or sets an array of the currently expanded device category nodes in the tree table view.
		/// </summary>
		private IDeviceCategory[] ExpandedDeviceCategories
		{
			get
			{
				LList<IDeviceCategory> list = new LList<IDeviceCategory>();
				// Only visible rows are scanned, so an expanded category inside a collapsed parent
				// is not recorded.
				int viewNodeCount = _treeTableView.VisibleRowCount;
				for (int i = 0; i < viewNodeCount; ++i)
				{
					TreeTableViewNode viewNode = _treeTableView.GetNodeAtRow(i);
					Debug.Assert(viewNode != null);
					if (viewNode.Expanded)
					{
						AbstractDeviceGroupNode groupNode = _treeTableView.GetModelNode(viewNode) as AbstractDeviceGroupNode;
						if (groupNode != null && groupNode.DeviceCategory != null)
							list.Add(groupNode.DeviceCategory);
					}
				}
				// The result is a plain array, so later model changes do not alter it.
				IDeviceCategory[] categories = new IDeviceCategory[list.Count];
				list.CopyTo(categories);
				return categories;
			}
			set
			{
				// Collapses everything first, so only the given categories are open afterwards.
				try
				{
					_treeTableView.BeginUpdate();
					_treeTableView.CollapseAll();
					if (value != null)
						foreach (IDeviceCategory category in value)
						{
							// Categories are looked up in the current model, so states taken from
							// an old model carry over to the new one.
							AbstractDeviceGroupNode groupNode = ((DeviceRepositoryModel)_treeTableView.Model).GetDeviceCategoryNode(category);
							TreeTableViewNode viewNode = _treeTableView.GetViewNode(groupNode);
							if (viewNode != null)
								viewNode.Expand();
						}
				}
				finally
				{
					_treeTableView.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Restores the TreeTableView to contain all description of the selected repository.
		/// </summary>
		private void RefillTreeTableView()
        {
            // The selection and expanded categories are read before the model is replaced, because
            // the new model builds new nodes and the old view state would be lost.
            IRepositorySource source = this.SelectedSource;
			IDeviceIdentification[] selectedDeviceIds = this.SelectedDeviceIds;
			IDeviceCategory[] expandedDeviceCategories = this.ExpandedDeviceCategories;

			if (source == null)
			{
				_treeTableView.Model = null;
			}
			else if (source == ALL_REPOSITORY_SOURCE)
			{
				// Display descriptions of all repository sources
				_treeTableView.Model = new DeviceRepositoryModel(null, false, SelectedVendor, null, SelectedVendor != null, null, false, null, null, true, true, true, true, AddDeviceContext.None, _stSearchText);
			}
			else
			{
				// Display descriptions of the current repository source
				_treeTableView.Model = new DeviceRepositoryModel(source, true, SelectedVendor, null, SelectedVendor != null, null, false, null, null, true, true, true, true, AddDeviceContext.None, _stSearchText);
            }
            // Restores the expand states
			if (string.IsNullOrEmpty(_stSearchText) || _treeTableView.Model.Sentinel.ChildCount >= 2)
			{
				// The categories are expanded before the devices are selected, so selected nodes
				// inside them have view nodes to select.
				ExpandedDeviceCategories = expandedDeviceCategories;
				SelectedDeviceIds = selectedDeviceIds;
				// Focus moves to the tree only without a search, so typing in the search box is
				// not interrupted.
				if (string.IsNullOrEmpty(_stSearchText))
					_treeTableView.Focus();
			}
			else try //expand all groups, if immediately only one node appears (after search)
			{
				_treeTableView.BeginUpdate();
				_treeTableView.ExpandAll();
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
			// The reimport button follows the repository's advice on each refill.
			_btReimport.Visible = APEnvironment.DeviceRepository.ReimportDevicesAdvised;
		}


		/// <summary>
		/// Adds a view node for the given device identification.
        /// If the repository has not fired addition events (i.e. because descriptions were added onto another source than the selected one),
        /// the nodes are created explictly.
        /// The created nodes are returned in the createdViewNodeListToFill.
        /// </summary>
		private void AddDeviceViewNodes(IDeviceIdentification deviceId, LList<TreeTableViewNode> createdViewNodeListToFill)
		{
			// The tree can have no model, and the device may not be found; in either case nothing
			// is added.
			DeviceRepositoryModel model = _treeTableView.Model as DeviceRepositoryModel;
			IDeviceDescription desc = APEnvironment.DeviceRepository.GetDevice(deviceId);
			if (model == null || desc == null)
				return;

			// Nodes are created for the currently selected source, which is passed as the target.
			DeviceDescriptionNode[] createdModelNodes = model.AddDeviceNodes(null, desc, SelectedSource, true);
            if (createdModelNodes == null || createdModelNodes.Length == 0)
                return;
            
            // Only the first created node's view node is collected, even when the model created
            // several.
            TreeTableViewNode viewNode = _treeTableView.GetViewNode(createdModelNodes[0]);
            if (viewNode != null && createdViewNodeListToFill != null)
				createdViewNodeListToFill.Add(viewNode);
        }


		/// <summary>
		/// Displays the details for currently selected device description.
		/// </summary>
		private void DisplayDetails()
		{
			// Works from the cached selection, so a double-click on a category row with no
			// description selected does nothing.
			IDeviceIdentification[] ids = this.SelectedDeviceIds;
			Debug.Assert(ids != null);
			if (ids.Length != 1)
				return;

			// The description is looked up again from the repository instead of taken from the
			// tree node.
			IDeviceDescription description = APEnvironment.DeviceRepository.GetDevice(ids[0]);
			DeviceRepositoryDetailsDialog dialog = new DeviceRepositoryDetailsDialog();
			dialog.Initialize(description, false);
			// Modal, owned by this dialog.
			dialog.ShowDialog(this);
		}


		#endregion


		/// <summary>
		/// Initializes the control.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceRepositoryDialog));
            this._editLocationsButton = new System.Windows.Forms.Button();
            this._locationComboBox = new System.Windows.Forms.ComboBox();
            this._installButton = new System.Windows.Forms.Button();
            this._uninstallButton = new System.Windows.Forms.Button();
            this._locationLabel = new System.Windows.Forms.Label();
            this._installedDeviceDescriptionsLabel = new System.Windows.Forms.Label();
            this._detailsButton = new System.Windows.Forms.Button();
            this._divider2 = new System.Windows.Forms.Label();
            this._closeButton = new System.Windows.Forms.Button();
            this._divider = new System.Windows.Forms.Label();
            this._locationPathLabel = new System.Windows.Forms.Label();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._progressBar2 = new System.Windows.Forms.ProgressBar();
            this._installDTMButton = new System.Windows.Forms.Button();
            this._btReimport = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._tbSearch = new System.Windows.Forms.TextBox();
            this._treetableFiles = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btDownload = new System.Windows.Forms.Button();
            this._btExport = new System.Windows.Forms.Button();
            this._vendorComboBox = new System.Windows.Forms.ComboBox();
            this._vendorLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _editLocationsButton
            // 
            resources.ApplyResources(this._editLocationsButton, "_editLocationsButton");
            this._editLocationsButton.Name = "_editLocationsButton";
            this._editLocationsButton.Click += new System.EventHandler(this._editLocationsButton_Click);
            // 
            // _locationComboBox
            // 
            resources.ApplyResources(this._locationComboBox, "_locationComboBox");
            this._locationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._locationComboBox.Name = "_locationComboBox";
            this._locationComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLocationComboBoxSelectedIndexChanged);
            // 
            // _installButton
            // 
            resources.ApplyResources(this._installButton, "_installButton");
            this._installButton.Name = "_installButton";
            this._installButton.Click += new System.EventHandler(this.OnInstallButtonClick);
            // 
            // _uninstallButton
            // 
            resources.ApplyResources(this._uninstallButton, "_uninstallButton");
            this._uninstallButton.Name = "_uninstallButton";
            this._uninstallButton.Click += new System.EventHandler(this.OnUninstallButtonClick);
            // 
            // _locationLabel
            // 
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Name = "_locationLabel";
            // 
            // _installedDeviceDescriptionsLabel
            // 
            resources.ApplyResources(this._installedDeviceDescriptionsLabel, "_installedDeviceDescriptionsLabel");
            this._installedDeviceDescriptionsLabel.Name = "_installedDeviceDescriptionsLabel";
            // 
            // _detailsButton
            // 
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.Click += new System.EventHandler(this.OnDetailsButtonClick);
            // 
            // _divider2
            // 
            resources.ApplyResources(this._divider2, "_divider2");
            this._divider2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider2.Name = "_divider2";
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _locationPathLabel
            // 
            resources.ApplyResources(this._locationPathLabel, "_locationPathLabel");
            this._locationPathLabel.Name = "_locationPathLabel";
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            this._treeTableView.DoubleClick += new System.EventHandler(this.OnTreeTableViewDoubleClick);
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // _progressBar2
            // 
            resources.ApplyResources(this._progressBar2, "_progressBar2");
            this._progressBar2.Name = "_progressBar2";
            // 
            // _installDTMButton
            // 
            resources.ApplyResources(this._installDTMButton, "_installDTMButton");
            this._installDTMButton.Name = "_installDTMButton";
            this._installDTMButton.UseVisualStyleBackColor = true;
            this._installDTMButton.Click += new System.EventHandler(this.OnInstallDTMButtonClick);
            // 
            // _btReimport
            // 
            resources.ApplyResources(this._btReimport, "_btReimport");
            this._btReimport.Name = "_btReimport";
            this._btReimport.UseVisualStyleBackColor = true;
            this._btReimport.Click += new System.EventHandler(this._btReimport_Click);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._vendorComboBox);
            this.splitContainer1.Panel1.Controls.Add(this._tbSearch);
            this.splitContainer1.Panel1.Controls.Add(this._vendorLabel);
            this.splitContainer1.Panel1.Controls.Add(this._treeTableView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._treetableFiles);
            // 
            // _tbSearch
            // 
            resources.ApplyResources(this._tbSearch, "_tbSearch");
            this._tbSearch.Name = "_tbSearch";
            this._tbSearch.TextChanged += new System.EventHandler(this._tbSearch_TextChanged);
            // 
            // _treetableFiles
            // 
            this._treetableFiles.AllowColumnReorder = false;
            resources.ApplyResources(this._treetableFiles, "_treetableFiles");
            this._treetableFiles.AutoRestoreSelection = false;
            this._treetableFiles.BackColor = System.Drawing.SystemColors.Window;
            this._treetableFiles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treetableFiles.DoNotShrinkColumnsAutomatically = false;
            this._treetableFiles.ForceFocusOnClick = false;
            this._treetableFiles.GridLines = false;
            this._treetableFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._treetableFiles.HideSelection = false;
            this._treetableFiles.ImmediateEdit = false;
            this._treetableFiles.Indent = 20;
            this._treetableFiles.KeepColumnWidthsAdjusted = false;
            this._treetableFiles.Model = null;
            this._treetableFiles.MultiSelect = true;
            this._treetableFiles.Name = "_treetableFiles";
            this._treetableFiles.NoSearchStrings = false;
            this._treetableFiles.OnlyWhenFocused = false;
            this._treetableFiles.OpenEditOnDblClk = false;
            this._treetableFiles.ReadOnly = false;
            this._treetableFiles.Scrollable = true;
            this._treetableFiles.ShowLines = true;
            this._treetableFiles.ShowPlusMinus = true;
            this._treetableFiles.ShowRootLines = true;
            this._treetableFiles.ToggleOnDblClk = false;
            this._treetableFiles.SizeChanged += new System.EventHandler(this._treetableFiles_SizeChanged);
            // 
            // _btDownload
            // 
            resources.ApplyResources(this._btDownload, "_btDownload");
            this._btDownload.Name = "_btDownload";
            this._btDownload.UseVisualStyleBackColor = true;
            this._btDownload.Click += new System.EventHandler(this._btDownload_Click);
            // 
            // _btExport
            // 
            resources.ApplyResources(this._btExport, "_btExport");
            this._btExport.Name = "_btExport";
            this._btExport.Click += new System.EventHandler(this._btExport_Click);
            // 
            // _vendorComboBox
            // 
            resources.ApplyResources(this._vendorComboBox, "_vendorComboBox");
            this._vendorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._vendorComboBox.Name = "_vendorComboBox";
            this._vendorComboBox.SelectedIndexChanged += new System.EventHandler(this._vendorComboBox_SelectedIndexChanged);
            // 
            // _vendorLabel
            // 
            resources.ApplyResources(this._vendorLabel, "_vendorLabel");
            this._vendorLabel.Name = "_vendorLabel";
            // 
            // DeviceRepositoryDialog
            // 
            this.AcceptButton = this._closeButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._btExport);
            this.Controls.Add(this._btDownload);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this._btReimport);
            this.Controls.Add(this._installDTMButton);
            this.Controls.Add(this._progressBar2);
            this.Controls.Add(this._progressBar);
            this.Controls.Add(this._locationPathLabel);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._divider2);
            this.Controls.Add(this._detailsButton);
            this.Controls.Add(this._locationLabel);
            this.Controls.Add(this._installButton);
            this.Controls.Add(this._uninstallButton);
            this.Controls.Add(this._locationComboBox);
            this.Controls.Add(this._editLocationsButton);
            this.Controls.Add(this._installedDeviceDescriptionsLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceRepositoryDialog";
            this.ShowInTaskbar = false;
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}


        #region Events

        /// <summary>
        /// Refills the tree table view and updates the control states.
        /// </summary>
		private void OnLocationComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// The tree is rebuilt first so the button states are computed from the new model's
			// selection.
			this.RefillTreeTableView();
			this.UpdateControlStates();
		}


		/// <summary>
		/// Updates the control states.
		/// </summary>
		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			// Drops the cached array so the next SelectedDeviceIds read rebuilds it from the new
			// selection.
			_selectedDeviceIds = null;
			this.UpdateControlStates();
		}


		/// <summary>
		/// Opens the file dialog to select device description files to be added to the current
		/// repository location.
		/// </summary>
		private void OnInstallButtonClick(object sender, EventArgs e)
		{

			// Compose filter string
			OpenFileDialog dialog = new OpenFileDialog();
			// The default extension applies when a typed file name has none.
			dialog.DefaultExt = "devdesc.xml";
			// Sorted by filter text, so the filter list is in alphabetical order and FilterIndex
			// maps onto Values by position.
			SortedList<string, IDeviceDescriptionConverterFactory> converterFactories = new SortedList<string, IDeviceDescriptionConverterFactory>();
			foreach (IDeviceDescriptionConverterFactory factory in APEnvironment.CreateDeviceDescriptionConverterFactories())
			{
				// OEM: HideConverterFactory
				if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceRepository", "HideConverterFactory"))
				{
					HideConverterFactoryHandler hideConverterFactoryHandler = APEnvironment.Engine.OEMCustomization.GetValue("DeviceRepository", "HideConverterFactory") as HideConverterFactoryHandler;
					if (hideConverterFactoryHandler != null)
					{
						try
						{
							if (hideConverterFactoryHandler(factory))
								continue;
						}
						catch { }
					}
				}
				try
				{
					// Filters are display/pattern pairs; "A files|*.a|B files|*.b" splits into
					// four parts and gives two entries, and an odd last part is dropped.
					string[] filters = factory.FileFilter.Split('|');
					for (int i = 0; i < filters.Length / 2; i++)
					{
						// A filter text already added by another factory makes Add throw, and the
						// catch skips the rest of this factory's filters.
						converterFactories.Add(filters[i * 2] + "|" + filters[i * 2 + 1], factory);
					}
				}
				catch { }
			}

			LStringBuilder filter = new LStringBuilder();
			foreach (KeyValuePair<string, IDeviceDescriptionConverterFactory> pair in converterFactories)
			{
				filter.Append(pair.Key);
				filter.Append("|");
			}
			// Trim drops the separator after the last pair.
			dialog.Filter = filter.ToString().Trim('|');
			dialog.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstallDeviceDescriptionTitle");
			dialog.Multiselect = true;


			// Fixed key under which FileDialogHelper keeps this open dialog's state between uses.
			Guid key = new Guid("{E841843B-387A-4658-9C67-D72235315AF8}");
			FileDialogHelper.RestoreState(dialog, key);

			// Shown over the main frame window rather than this dialog.
			if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
                // Any chosen file whose path starts with the target location's path stops the
                // whole install with one error, before anything is imported.
                Uri repositoryLocationUri = new Uri(this.SelectedSource.LocationUrl);
                foreach (string selectedPath in dialog.FileNames)
                {
                    Uri selectedUri = new Uri(selectedPath);
                    if (selectedUri.AbsolutePath.StartsWith(repositoryLocationUri.AbsolutePath))
                    {
                        APEnvironment.MessageService.Error(Strings.ErrorInstallFromDeviceRepository, "WrongDirectory");
                        return;
                    }
                }

				// Import descriptions
				FileDialogHelper.StoreState(dialog, key);
				// FilterIndex is one-based; choosing the second filter picks the second factory in
				// sort order.
				IDeviceDescriptionConverterFactory factory = converterFactories.Values[dialog.FilterIndex - 1];
				Debug.Assert(factory != null);
				IDeviceDescriptionConverter converter = factory.Create();
				IDeviceDescriptionConverter2 converter2 = converter as IDeviceDescriptionConverter2;
                // The message panel is shown and emptied, so it holds only this run's results.
                splitContainer1.Panel2Collapsed = false;
                DeviceInstallModel.Instance.Clear();
				bool bImported = false;
				if (converter != null)
				{
					LList<IDeviceIdentification> deviceIdList = new LList<IDeviceIdentification>();
					try
					{
						this.Cursor = Cursors.WaitCursor;
						_progressBar.Visible = true;
						_progressBar.Value = 0;
						_progressBar.Minimum = 0;
						// Each file moves the bar twice, once after import and once after its
						// descriptions; additional files found later can push the value past this
						// estimate.
						_progressBar.Maximum = dialog.FileNames.Length * 2; //max is estimation
						_progressBar2.Visible = true;

						this.Refresh();
						LList<string> filesToInstall = new LList<string>();
						filesToInstall.AddRange(dialog.FileNames);

						// True once the current converter has processed a file, so it gets CleanUp
						// before being replaced by another converter.
						bool needToResetConverter = false;
						// Works as a queue: files named as dependencies of imported descriptions
						// are appended and handled after the ones already waiting.
						while (filesToInstall.Count > 0)
						{
							string fileName = filesToInstall[0];
							filesToInstall.RemoveAt(0);
							System.IO.FileStream fileStream = null;
							// Each file gets a root node in the message tree; later messages for
							// it go under LastRootNode.
							DeviceInstallNode applicationNode = DeviceInstallModel.Instance.AddNode(null, fileName, string.Empty, DeviceDescriptionMessageSeverity.Message);
							_treetableFiles.Update();
							_treetableFiles.FitToControl();
							
							try
							{
								bool ok = false;
								fileStream = FileSystemRepository.OpenRead(fileName);
								// A file ending in devdesc.xml always uses the native converter,
								// whatever filter was chosen.
								if (fileName.ToLowerInvariant().EndsWith("devdesc.xml"))
								{
									if (!(converter is NativeDeviceDescriptionConverter))
									{
										if (needToResetConverter && converter2 != null)
										{
											converter2.CleanUp();
											needToResetConverter = false;
										}
										converter = new NativeDeviceDescriptionConverter();
										converter2 = converter as IDeviceDescriptionConverter2;
									}
								}
								else if (converter is NativeDeviceDescriptionConverter)
								{
									if (needToResetConverter && converter2 != null)
									{
										converter2.CleanUp();
										needToResetConverter = false;
									}
									converter = factory.Create();
									converter2 = converter as IDeviceDescriptionConverter2;
								}
								
								// Converters with the second interface report notifications
								// through NotificationHandler, which shows them as warnings.
								if (converter2 != null)
								{
									ok = converter2.Import(fileStream, fileName, new DeviceConverterNotificationHandler(this.NotificationHandler));
								}
								else
								{
									ok = converter.Import(fileStream, fileName);
								}

								// A failed import marks the file's node as an error, yet the
								// descriptions the converter holds are still processed below.
								if (!ok)
								{
									applicationNode.Severity = DeviceDescriptionMessageSeverity.Error;
									DeviceInstallModel.Instance.RaiseChanged(new TreeTableModelEventArgs(null, -1, applicationNode));
									_treeTableView.Update();
								}
								// Grows the maximum by one file's worth when dependency files push
								// the value to the limit, so Value never exceeds Maximum.
								if (_progressBar.Maximum <= _progressBar.Value)
								{
									_progressBar.Maximum += 2;
								}
								_progressBar.Value++;
								_progressBar2.Value = 0;
								_progressBar2.Minimum = 0;
								_progressBar2.Maximum = converter.DeviceDescriptionCount;
								IDeviceDescriptionConverterFactory nextFactory = null;
								// Each description the converter produced from this file is
								// written to a stream and imported into the repository one by one.
								for (int i = 0; i < converter.DeviceDescriptionCount; ++i)
								{
									ChunkedMemoryStream deviceDescriptionStream = new ChunkedMemoryStream();
									converter.GetDeviceDescription(i, deviceDescriptionStream);
									// An empty stream means no description at this index; the
									// converter's messages are logged and the index is skipped.
									if (deviceDescriptionStream.Length == 0)
									{
										if (converter is IDeviceDescriptionConverterMessages)
										{
											foreach (ConverterMessage msg in (converter as IDeviceDescriptionConverterMessages).Messages)
											{
												DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, msg.Message, msg.Tooltip, msg.Severity);
											}
											(converter as IDeviceDescriptionConverterMessages).Messages.Clear();
										}
										continue;
									}
										
									// The copy holds exactly the written bytes, from the start up
									// to the write position, for ImportDevice to read.
									ChunkedMemoryStream deviceDescriptionStreamCopy = new ChunkedMemoryStream(deviceDescriptionStream.ToArray(), 0, (int)deviceDescriptionStream.Position);
									if (deviceDescriptionStreamCopy.Length == 0)
										continue;

									// The repository is told which factory produced the
									// description; the factory type must carry a
									// TypeGuidAttribute, or the indexer throws.
									APEnvironment.DeviceRepository.ConverterFactoryGuid = ((TypeGuidAttribute)factory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
									// The description goes into the selected source; a null result
									// means nothing was imported for this index.
									IDeviceIdentification id = APEnvironment.DeviceRepository.ImportDevice(deviceDescriptionStreamCopy, this.SelectedSource, fileName, false);
									// Each dependency named by the last import is queued by file
									// name, taken relative to the imported file's folder.
									foreach (KeyValuePair<string, Guid> o in DeviceDescriptionFile.AdditionalFiles)
									{ //file dependency
										filesToInstall.Add(LongPath.Combine(LongPath.GetDirectoryName(fileName), o.Key));
										Guid lastfactory = o.Value;
										// An empty factory Guid means the native converter
										// factory.
										if (lastfactory == Guid.Empty) //fallback: default
											lastfactory = ((TypeGuidAttribute)typeof(NativeDeviceDescriptionConverterFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
										foreach (IDeviceDescriptionConverterFactory listNextFactory in converterFactories.Values)
										{
											Guid searchFactory = ((TypeGuidAttribute)listNextFactory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
											// Only a factory other than the one just used is
											// switched to, so the converter is replaced for the
											// dependency's format once the current loop has read
											// all its descriptions.
											if (searchFactory != APEnvironment.DeviceRepository.ConverterFactoryGuid && lastfactory == searchFactory)
											{//use the factory that works for this additional file
												nextFactory = listNextFactory;
											}
										}
									}
									deviceDescriptionStream.Close();
									if (id != null)
									{
										deviceIdList.Add(id);
									}
									_progressBar2.Value++;
									if (converter is IDeviceDescriptionConverterMessages)
									{
										foreach (ConverterMessage msg in (converter as IDeviceDescriptionConverterMessages).Messages)
										{
											DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, msg.Message, msg.Tooltip, msg.Severity);
										}
										(converter as IDeviceDescriptionConverterMessages).Messages.Clear();
									}
									// Only descriptions found again in the repository and not
									// hidden from the catalogue get a "device installed" message.
									IDeviceDescription desc = APEnvironment.DeviceRepository.GetDevice(id);
									if (desc != null && !desc.HideInCatalogue)
									{
										string message = string.Format(Strings.DeviceInstalledMessage, desc.DeviceInfo.Name);
										// The tooltip is built from type, id and version.
										string tooltip = string.Format(Strings.DeviceInstalledToolTip, desc.DeviceIdentification.Type.ToString(), desc.DeviceIdentification.Id, desc.DeviceIdentification.Version);
										DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, message, tooltip, DeviceDescriptionMessageSeverity.Message);
									}
								}
								// When the file produced no descriptions at all, the converter's
								// messages are still logged under the file's node.
								if (converter.DeviceDescriptionCount == 0 && converter is IDeviceDescriptionConverterMessages)
								{
									foreach (ConverterMessage msg in (converter as IDeviceDescriptionConverterMessages).Messages)
									{
										DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, msg.Message, msg.Tooltip, msg.Severity);
									}
									(converter as IDeviceDescriptionConverterMessages).Messages.Clear();
								}
								// After a file has been handled, the current converter needs
								// CleanUp before it is swapped for another one.
								needToResetConverter = true;
								_progressBar.Value++;
								// A factory chosen for dependencies takes over, and the queued
								// files are handled with a new converter from it.
								if (nextFactory != null)
								{
									if (converter2 != null)
										converter2.CleanUp();
									needToResetConverter = false;
									factory = nextFactory;
									converter = factory.Create();
									converter2 = converter as IDeviceDescriptionConverter2;
								}
							}
							catch (Exception ex)
							{
								// Any exception marks the file's node as an error and adds a child
								// with the file name and the messages; the loop moves on to the
								// next file.
								string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotImportDeviceDescription");
								applicationNode.Severity = DeviceDescriptionMessageSeverity.Error;
								DeviceInstallModel.Instance.RaiseChanged(new TreeTableModelEventArgs(null, -1, applicationNode));
								string exceptionMsg = ex.Message;
								// For example "Access denied" with an inner "File locked" becomes
								// "Access denied. Innerexception: File locked".
								if (ex.InnerException != null)
									exceptionMsg += ". Innerexception: " + ex.InnerException.Message;
						
								DeviceInstallModel.Instance.AddNode(applicationNode, string.Format(message, fileName, exceptionMsg), string.Empty, DeviceDescriptionMessageSeverity.Error);
                                _treetableFiles.Update();
							}
							finally
							{
								// The stream is closed whether the file imported or failed.
								if (fileStream != null)
									fileStream.Close();
							}
						}
					}
					finally
					{
						// The progress bars and wait cursor are reset even when the loop throws.
						_progressBar.Visible = false;
						_progressBar2.Visible = false;
						this.Cursor = Cursors.Default;
					}
					// Every file node is expanded so all messages can be read after the run.
					_treetableFiles.ExpandAll();
					_treetableFiles.FitToControl();
					_treetableFiles.Update();
					// This and the save below test whether any of the files imported a
					// description.
					bImported = deviceIdList.Count > 0;
					if (bImported)
					{
						
						try
						{
							this.Cursor = Cursors.WaitCursor;
							// Set before new nodes are added to the tree.
							_treeTableView.AutoRestoreSelection = true;
							_treeTableView.BeginUpdate();
							_treeTableView.DeselectAll();
							// Keeps UpdateControlStates from running for every node selected
							// below; the finally block clears the flag again.
							_bDontUpdateControlStates = true;
							LList<TreeTableViewNode> createdViewNodeList = new LList<TreeTableViewNode>();
							foreach (IDeviceIdentification id in deviceIdList)
							{
								// Nodes are added by hand, because the repository may not have
								// raised add events for the selected model.
								AddDeviceViewNodes(id, createdViewNodeList);
							}
							// Display and select all added device nodes
							foreach (TreeTableViewNode node in createdViewNodeList)
							{
								node.Selected = true;
								// In a streamlined environment, the focus can not be set when a different device repository
								// is selected before the freshly created tree view node has been drawn the first time.
								// Hence if the tree table is not visible the following lines will fire no events.
								node.Focus(0);
								node.EnsureVisible(0);
							}
							((DeviceRepositoryModel)_treeTableView.Model).Sort();
						}
						finally
						{
							_bDontUpdateControlStates = false;
							_treeTableView.EndUpdate();
							_treeTableView.Focus();
							this.Cursor = Cursors.Default;
						}			
					}
				}
				// The last converter in use is cleaned up, also when nothing was imported.
				if(converter2 != null)
					converter2.CleanUp();
				// The cache, missing list and navigator are refreshed only when at least one
				// description was imported.
				if (bImported)
				{
					APEnvironment.DeviceRepository.SaveDeviceCache();
					CheckMissingDescriptions();
					RefillNavigator();
				}
			}
			// Runs after any outcome, the cancelled dialog included.
			this.UpdateControlStates();
		}

		/// <summary>
		/// Shows a notification of the device description converter as a warning.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PELTELOR.ElreVia.DeviceObject.DeviceConverterNotificationEventArgs"/> instance containing the event data.</param>
		private void NotificationHandler(object sender, DeviceConverterNotificationEventArgs e)
		{
			// The resource string takes the file name as argument 0 and the converter message as
			// argument 1.
			string stMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportDeviceDescriptionNotification"),
                e.FileName, e.Message);
            APEnvironment.MessageService.Warning(stMessage, "NotifcationMessage");
		}

		/// <summary>
		/// Deletes the currently selected device descriptions from the current repository location.
		/// </summary>
		private void OnUninstallButtonClick(object sender, EventArgs e)
		{
			try
			{
				_treeTableView.BeginUpdate();
				this.Cursor = Cursors.WaitCursor;
				IDeviceIdentification[] ids = this.SelectedDeviceIds;
				Debug.Assert(ids != null);
				// Singular or plural prompt by count; answering No returns here, the finally still
				// runs, and the cache save after the try block is skipped.
				if(APEnvironment.MessageService.Prompt(ids.Length == 1 ? Strings.PromptDeleteDevice : Strings.PromptDeleteDevices, PromptChoice.YesNo, PromptResult.Yes, "PromptDeleteDevice") != PromptResult.Yes)
					return;
				
				// Delete descriptions
				_progressBar.Visible = true;
				_progressBar.Value = 0;
				_progressBar.Minimum = 0;
				// One step per selected identification.
				_progressBar.Maximum = ids.Length;
				foreach (IDeviceIdentification id in ids)
				{
					try
					{
						LList<IDeviceIdentification> removedIds = new LList<IDeviceIdentification>();
						// The repository reports every identification it removed, and each has its
						// nodes taken out of the model.
						APEnvironment.DeviceRepository.RemoveDevices(id, this.SelectedSource, removedIds, false);
						foreach(IDeviceIdentification removedId in removedIds)
						{
							((DeviceRepositoryModel)_treeTableView.Model).RemoveDeviceNodes(removedId);
						}	
					}
					catch (Exception ex)
					{
						// A failure on one device is shown and the loop goes on with the rest.
						APEnvironment.MessageService.Error(ex.Message, "Exception");
					}
					_progressBar.Value++;
				}
			}
			finally
			{
				this.Cursor = Cursors.Default;
				_treeTableView.EndUpdate();
                _progressBar.Visible = false;
			}
            // Reached only when the user confirmed, after the tree has been redrawn.
            APEnvironment.DeviceRepository.SaveDeviceCache();
            CheckMissingDescriptions();
            RefillNavigator();
        }

		/// <summary>
		/// Fills the navigator to reflect the current state of the device repository.
		/// </summary>
		internal static void RefillNavigator()
		{
			// Without a frame there are no views to refill.
			if (APEnvironment.Engine.Frame != null)
			{
				IView[] views = APEnvironment.Engine.Frame.GetViews();
				if (views != null)
				{
					foreach (IView view in views)
					{
						// Every open view that is a navigator control is refilled, not only the
						// first.
						if (view is PELTELOR.ElreVia.NavigatorControl.INavigatorControl)
						{
							(view as PELTELOR.ElreVia.NavigatorControl.INavigatorControl).Refill();
						}
					}
				}
			}
		}

        /// <summary>
        /// Displays the details of the currently selected device description.
        /// </summary>
        private void OnDetailsButtonClick(object sender, EventArgs e)
		{
			this.DisplayDetails();
		}


		/// <summary>
		/// Displays the details of the currently selected device description.
		/// </summary>
		private void OnTreeTableViewDoubleClick(object sender, EventArgs e)
		{
			this.DisplayDetails();
		}


		/// <summary>
		/// Allows installation of a DTM files via the FDT integration component.
		/// </summary>
		private void OnInstallDTMButtonClick(object sender, EventArgs e)
		{
			// Checked again here, since the customization setting may differ from when the button
			// was shown.
			IFdtIntegration fdtIntegration = CheckDtmSupport();
			Debug.Assert(fdtIntegration != null);

			// A null result means nothing was installed and the tree is left unchanged.
			IDeviceIdentification[] installedDeviceIds = fdtIntegration.SelectAndInstallDtms(this);
			if (installedDeviceIds != null)
			{
				try
				{
					this.Cursor = Cursors.WaitCursor;
					_treeTableView.BeginUpdate();
					_treeTableView.DeselectAll();
					_bDontUpdateControlStates = true;
					LList<TreeTableViewNode> createdViewNodeList = new LList<TreeTableViewNode>();
					foreach (IDeviceIdentification id in installedDeviceIds)
					{
						AddDeviceViewNodes(id, createdViewNodeList);
					}
					// The expand state is stored first, because the full expansion below is needed
					// only to reach the new nodes.
					_treeTableView.StoreExpandedNodes();
					// Expand all to find the updated nodes of the newly installed descriptions
					_treeTableView.ExpandAll();
					// Select all added device nodes
					foreach(TreeTableViewNode node in createdViewNodeList)
					{
						node.Selected = true;
						node.Focus(0);
					}
					// The earlier expand state comes back after the new nodes are selected.
					_treeTableView.RestoreExpandedNodes();

					((DeviceRepositoryModel)_treeTableView.Model).Sort();
				}
				finally
				{
					// The cache is saved and the navigator refilled in the finally, so this
					// happens even when adding nodes throws.
					APEnvironment.DeviceRepository.SaveDeviceCache();
					RefillNavigator();
					_bDontUpdateControlStates = false;
					_treeTableView.EndUpdate();
					_treeTableView.Focus();
					this.Cursor = Cursors.Default;
				}
			}
		}


		private static IFdtIntegration CheckDtmSupport()
		{
			// Null when no FDT integration is present.
			IFdtIntegration fdtIntegration = APEnvironment.FdtIntegrationOrNull;

			// OEM: AllowDtmInstallation
			if (fdtIntegration != null && APEnvironment.Engine.OEMCustomization.HasValue("FDT", "AllowDtmInstallation"))
			{
				object o = APEnvironment.Engine.OEMCustomization.GetValue("FDT", "AllowDtmInstallation");
				// allow FDT integration only if [OEMCustomization] section does not have a
				// "AllowDtmInstallation" entry or has an entry containing "true"
				if (o is bool && !((bool)o))
					return null;  // DTM import temporarily forbidden
			}

			return fdtIntegration;
		}

		private void _btReimport_Click(object sender, EventArgs e)
		{
			try
			{
				// Disabled during the run so a second click cannot start another reimport;
				// re-enabled in the finally.
				_btReimport.Enabled = false;
				Cursor = Cursors.WaitCursor;
				splitContainer1.Panel2Collapsed = false;
				DeviceInstallModel.Instance.Clear();
				// The reimport writes its progress into the files tree, which was shown and
				// emptied just before.
				APEnvironment.DeviceRepository.ReImportDeviceRepository(_treetableFiles);
                Cursor = Cursors.Default;
				_btReimport.Visible = APEnvironment.DeviceRepository.ReimportDevicesAdvised;
				// The description tree is rebuilt so it shows the reimported repository.
				RefillTreeTableView();
                _treetableFiles.ExpandAll();
				_treetableFiles.FitToControl();
				_treetableFiles.Update();
				RefillNavigator();

            }
			finally
			{
				_btReimport.Enabled = true;
			}
        }

        private void _editLocationsButton_Click(object sender, EventArgs e)
        {
            // Modal, without an owner window.
            EditRepositoryLocationsDialog dlg = new EditRepositoryLocationsDialog();
            dlg.ShowDialog();
            // Locations are reloaded first, so added or removed sources show in the combo box
            // before the device cache is rebuilt.
            this.RefillSources();
            APEnvironment.DeviceRepository.InitializeDeviceCache();
        }

		/// <summary>
		/// Shows a message in the Device Repositories message box
		/// </summary>
		public void AddMessage(DeviceDescriptionMessageSeverity severity, string stMessage, string stTooltip)
		{
			// Appended under the last root node of the message tree, that is the most recently
			// added file entry.
			DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, stMessage, stTooltip, severity);
		}

		private void _treetableFiles_SizeChanged(object sender, EventArgs e)
		{
			// Columns are fitted again whenever the panel is resized.
			_treetableFiles.FitToControl();
		}

		private void _btDownload_Click(object sender, EventArgs e)
		{
			// The device count before and after the download dialog shows whether anything was
			// installed, for example 120 before and 123 after.
			int anz = APEnvironment.DeviceRepository.GetAllDevices().Count;
			// The current missing list is handed over, with the selected source as the download
			// target.
			DeviceDownloadDialog dialog = new DeviceDownloadDialog(_liMissingDevices.ToArray(), this.SelectedSource);
			dialog.ShowDialog(this);

			if(anz != APEnvironment.DeviceRepository.GetAllDevices().Count)
			{
				APEnvironment.DeviceRepository.SaveDeviceCache();
				CheckMissingDescriptions();
				RefillTreeTableView();
			}
		}

		private void _btExport_Click(object sender, EventArgs e)
		{
			IDeviceIdentification[] ids = this.SelectedDeviceIds;
			Debug.Assert(ids != null);
			// The default file name joins type, id and version with underscores, for example type
			// 4096, id "X1", version "1.0" gives "4096_X1_1.0".
			string stFile = string.Format("{0}_{1}_{2}", ids[0].Type.ToString(), ids[0].Id, ids[0].Version);

            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Title = Strings.ExportDeviceDescription;
            saveDialog.FileName = stFile;
            saveDialog.Filter = Strings.DeviceDescriptionArchive;
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
				// An empty path means no folder is known for the device, and no archive is
				// written.
				string stPath = ProjectArchiveCategory.GetDevicePath(ids[0]);
				if (stPath != string.Empty)
				{
					// Every file under the device folder, subfolders included, goes into the
					// archive.
					string[] stFiles = LongPathDirectory.GetFiles(stPath, "*.*", SearchOption.AllDirectories);
					string[] stNames = new string[stFiles.Length];
					for (int i = 0; i < stFiles.Length; i++)
					{
						// Archive entries use only the file name, with no folder part.
						stNames[i] = LongPath.GetFileName(stFiles[i]);
						if (string.Compare(stNames[i], "device.xml", StringComparison.OrdinalIgnoreCase) == 0)
							stNames[i] = stFile + ".devdesc.xml";
					}

					try
					{
						AuthFile.PackIntoZip(saveDialog.FileName, stFiles, stNames);
					}
					catch
					{
					}
				}
            }
        }


		private void _tbSearch_TextChanged(object sender, EventArgs e)
		{
			try
			{
				_treeTableView.BeginUpdate();
				// Every text change rebuilds the whole model with the new search text.
				_stSearchText = _tbSearch.Text;
				RefillTreeTableView();

				
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		#endregion

		private void _vendorComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				_treeTableView.BeginUpdate();
				// The tree is rebuilt with the new vendor filter, then focus goes back to the
				// search box for typing.
				RefillTreeTableView();
				_tbSearch.Focus();
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		private void RefillVendors()
		{
			try
			{
				this._vendorComboBox.BeginUpdate();
				this._vendorComboBox.Items.Clear();
			
				// Used as a set: each vendor name is stored once as a key with a null value.
				LDictionary<string, object> liVendors = new LDictionary<string, object>(); 
				//create unique list of available vendors
				System.Collections.IEnumerable deviceDescriptions = APEnvironment.DeviceRepository.GetAllDevices();
				Debug.Assert(deviceDescriptions != null);
				foreach (IDeviceDescription deviceDescription in deviceDescriptions)
				{
					// Descriptions with no vendor are left out of the list.
					if (deviceDescription.DeviceInfo.Vendor != null)
						liVendors[deviceDescription.DeviceInfo.Vendor] = null;
				}
				string[] vendorKeys = new string[liVendors.Count];
				liVendors.Keys.CopyTo(vendorKeys, 0);
				// Names are sorted with the default string comparer before they are added.
				Array.Sort(vendorKeys);
				foreach (string vendor in vendorKeys)
				{
					this._vendorComboBox.Items.Add(new VendorObject(vendor));
				}
				// The all-vendors entry is placed first, above the sorted names.
				_vendorComboBox.Items.Insert(0, ALL_VENDORS);
				// The vendor saved in OptionsHelper is selected, which raises the combo box event
				// and rebuilds the tree.
				this.SelectedVendor = OptionsHelper.SelectedVendor;
            }
			finally
			{
				this._vendorComboBox.EndUpdate();
			}
		}

		private string SelectedVendor
		{
			get
			{
				VendorObject vendorObject = (VendorObject)_vendorComboBox.SelectedItem;
				// No selection and the all-vendors entry both mean no vendor filter.
				if (vendorObject == null || vendorObject == ALL_VENDORS)
					return null;
				return vendorObject.Vendor;
			}
			set
			{
				// Null selects the all-vendors entry.
				if (value == null)
					_vendorComboBox.SelectedItem = ALL_VENDORS;
				else
					_vendorComboBox.SelectedItem = new VendorObject(value);

				// When no combo box item matches the assigned vendor, the all-vendors entry is
				// selected instead.
				if (_vendorComboBox.SelectedItem == null)
					_vendorComboBox.SelectedItem = ALL_VENDORS;
			}
		}
	}
}
