/*
 * Shows a device's objects and lets the user edit which user groups hold which rights on them. The
 * rights live in an IDeviceRightsManagement created by the device's online device. Initialize
 * starts a timer that retries setup until the editor's project is the primary project and the
 * rights object can be created. Reload then builds an objects tree model and a rights tree model
 * from XML stored on the device object. The refresh button toggles between offline mode, where
 * edits only set a changed flag, and synchronized mode, where each permission change is downloaded
 * to the device at once. Save stores the same XML back on the device object, the toolbar exchanges
 * it with files, and close handlers warn about unsaved offline edits.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.ComponentModel;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Platform;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Page that shows the device objects and the access rights of the user groups on them.
	/// </summary>
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_cds_edt_device_access_rights.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/access_rights.htm")]
	public class RightsManagementPage : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance, IPrintable
	{
		private DeviceCommunicationEditor _comEditor;
		private UserManagementPage _userMgmtPage;

		/// <summary>
		/// The online device of the current editor view.
		/// </summary>
		private IOnlineDevice5 _onlineDevice;

		/// <summary>
		/// Rights management of the online device of the current editor view.
		/// If this instance is null then the online device does NOT support rights management.
		/// </summary>
		private IDeviceRightsManagement _rightsMgmt;
		/// <summary>
		/// Models are rebuilt on every Reload; they stay null until the first successful
		/// initialization, which is why most users of them check for null.
		/// </summary>
		private ActionsTreeTableModel _objectsModel;
		private RightsTreeTableModel _rightsModel;
		
		/// <summary>
		/// True only while synchronized; set after SharedConnect succeeds, and cleared when the
		/// refresh button toggles off or the device logs out.
		/// </summary>
		private bool _bConnectionEstablished;
		/// <summary>
		/// Set only by offline permission edits; the view-closing and project-closing prompts ask
		/// only when it is true and the page is offline.
		/// </summary>
		private bool _bChanged;

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Ticks until InitializeRightsManagement finishes, which is the only place it is turned
		/// off; every failed attempt leaves it running so the next tick retries.
		/// </summary>
		private System.Windows.Forms.Timer _initTimer;
		private System.Windows.Forms.GroupBox _objectsGroupBox;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _objectsView;
		private System.Windows.Forms.SaveFileDialog _saveToDiskDialog;
		private System.Windows.Forms.OpenFileDialog _loadFromDiskDialog;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _refreshButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton _loadFromDiskButton;
		private System.Windows.Forms.ToolStripButton _saveToDiskButton;
		private PELTELOR.ElreVia.Controls.Controls.SplitContainerDpiAware splitContainer;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _rightsView;
		private System.Windows.Forms.GroupBox _rightsGroupBox;
		private System.Windows.Forms.ToolStripSeparator _separator1;
		private System.Windows.Forms.ToolStripLabel _label1;
		private System.Windows.Forms.ToolStripLabel _labelOnlineUser;
		private System.Windows.Forms.Label _labelMode;
		/// <summary>
		/// Enabled from construction with a 500 ms interval, so the online user label is refreshed
		/// about twice per second for the page's lifetime.
		/// </summary>
		private System.Windows.Forms.Timer _updateTimer;

		#region Init Control

		public RightsManagementPage()
		{
			InitializeComponent();

			_loadFromDiskButton.Image = Strings.IconLoadFromDisk.ToBitmap();
			_saveToDiskButton.Image = Strings.IconSaveToDisk.ToBitmap();

			_toolStrip.Renderer = new ProfessionalToolStripRenderer();

			_rightsView.ColumnWidthChanged += OnRightsViewColumnWidthChanged;
		}
		/// <summary>
		/// Stores all five rights column widths whenever any one changes; UpdateRightsColumns
		/// writes the same five values back, so indices 0 to 4 must match in both places.
		/// </summary>
		private void OnRightsViewColumnWidthChanged(Object sender, EventArgs e)
		{
			OptionsHelper.GroupColumnWidth = _rightsView.Columns2[0].Width;
			OptionsHelper.AddRemoveColumnWidth = _rightsView.Columns2[1].Width;
			OptionsHelper.ModifyColumnWidth = _rightsView.Columns2[2].Width;
			OptionsHelper.ViewColumnWidth = _rightsView.Columns2[3].Width;
			OptionsHelper.ExecuteColumnWidth = _rightsView.Columns2[4].Width;
		}

		/// <summary>
		/// The page stays disabled until the init timer completes setup. Both arguments are
		/// required, because the timer tick and most handlers dereference them without further
		/// checks.
		/// </summary>
		internal void Initialize(DeviceCommunicationEditor comEditor, UserManagementPage userMgmtPage)
		{
			if (comEditor == null) 
			{
				throw new ArgumentNullException("comEditor");
			}
			if (userMgmtPage == null)
			{
				throw new ArgumentNullException("userMgmtPage");
			}

			this._comEditor = comEditor;
			this._userMgmtPage = userMgmtPage;

			this.Enabled = false;

			_initTimer.Enabled = true;

			_labelMode.Text = Strings.ModeGetStarted;
		}

		/// <summary>
		/// Returning early keeps the timer running, so setup waits until the editor frame exists
		/// and its project handle equals the primary project's handle.
		/// </summary>
		private void _initTimer_Tick(object sender, EventArgs e)
		{
			if (_comEditor.DeviceEditorFrame == null || _comEditor.DeviceEditorFrame.Editor == null)
			{
				return;
			}

			// only initialize the rights mangement if the correct project is active

			if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != _comEditor.DeviceEditorFrame.Editor.ProjectHandle)
			{
				return;
			}

			InitializeRightsManagement();
		}

		/// <summary>
		/// Returns at once once _rightsMgmt exists, so repeated calls from the timer or from
		/// CreatePrintPainter are harmless. When there is no online device, or it returns no rights
		/// management, the page is disabled and the timer keeps retrying.
		/// </summary>
		private void InitializeRightsManagement()
		{
			if (_rightsMgmt != null)
			{
				return;
			}

			if (_comEditor.DeviceEditorFrame == null || _userMgmtPage.UserManagement == null)
			{
				return;
			}

			// get the online device and its rights management
            IDeviceObject deviceObject = this._comEditor.GetDeviceObject(false);
			Debug.Assert(deviceObject != null);
            _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice5;
			if (_onlineDevice == null)
			{
				this.Enabled = false;
				return;
			}
			// Removing the handler before adding it keeps retries from subscribing
			// AfterDeviceLogout more than once.
			_onlineDevice.AfterDeviceLogout -= _onlineDevice_AfterDeviceLogout;
			_onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;
			_rightsMgmt = _onlineDevice.CreateRightsManagement();
			if (_rightsMgmt == null)
			{
                this.Enabled = false;
                return;
			}

			// Models must exist before the page is enabled, since the toolbar handlers use them.
			Reload();

			_initTimer.Enabled = false;

			this.Enabled = true;
		}

		/// <summary>
		/// Derives the mode label and button states from whether the objects model has any
		/// top-level nodes and whether the page is synchronized. With three objects while
		/// connected, the label reads synchronized and saving is enabled. With no objects, the
		/// label shows the get-started text and saving and the split view are disabled, regardless
		/// of the connection.
		/// </summary>
		private void UpdateControlStates()
		{
			// just disable load from disk because when connected then we always are in sync mode,
			// 'LoadFromDisk' does not really make sense here
			_loadFromDiskButton.Enabled = !_bConnectionEstablished;

			if (_objectsModel != null && _objectsModel.Sentinel.ChildCount > 0)
			{
				if (_bConnectionEstablished)
				{
					_labelMode.Text = Strings.ModeSynchronized;
				}
				else
				{
					_labelMode.Text = Strings.ModeOffline;
				}
				_saveToDiskButton.Enabled = true;
				splitContainer.Enabled = true;
			}
			else
			{
				_saveToDiskButton.Enabled = false;
				splitContainer.Enabled = false;
				_labelMode.Text = Strings.ModeGetStarted;
			}
		}
		#endregion

		#region IEditorPage Members

		public string PageName
		{
			get
			{
				return Strings.RightsManagementPageName;
			}
		}

		public Icon Icon
		{
			get {return null;}
		}

		public Control Control
		{
			get {return this;}
		}
		#endregion


		/// <summary>
		/// Clicking while synchronized disconnects, clears both models and returns to offline mode.
		/// Otherwise it connects. When both models already hold nodes, the user is asked first:
		/// answer 1 downloads the page's rights to the device; answer 0, or no prompt at all,
		/// uploads the device's rights and refills the models; cancel (-1) stops before connecting.
		/// </summary>
		private void _refreshButton_Activate(object sender, EventArgs e)
		{
			bool _bOverwrite = false;
			if (_bConnectionEstablished)
			{	// switch from sync mode to offline mode
				_bConnectionEstablished = false;
				try
				{
					if (_onlineDevice != null && _onlineDevice.IsConnected)
					{
                        _onlineDevice.SharedDisconnect(this);
					}
				}
				catch {}
				_refreshButton.CheckState = CheckState.Unchecked;
				Clear();
				UpdateControlStates();
				return;
			}
			// else
			// switch from offline mode to sync mode
			if (_rightsModel != null && _rightsModel.Sentinel.ChildCount > 0 && _objectsModel != null && _objectsModel.Sentinel.ChildCount > 0)
			{
				int n = APEnvironment.MessageService.MultipleChoicePrompt(Strings.PromptSwitchToSyncMode, new string[] { Strings.PromptSwitchToSyncMode_Option0, Strings.PromptSwitchToSyncMode_Option1 }, 0, true, "Prompt_OverwriteConfiguration");
				switch(n)
				{
					case (-1): // prompt dialog was cancelled
						return;
					case (0): // the GUI settings shall prevail
						break;
					case (1):
						_bOverwrite = true;
						break;
				}
			}
			// set cursor and disable toolbar
			try
			{	
				Cursor = Cursors.WaitCursor;
				_toolStrip.Enabled = false;
				// connect to device
				try
				{
                    _onlineDevice.SharedConnect(this);
				}
				catch (ObjectDisposedException) // online device has been disposed after login failure
				{
					_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid) as IOnlineDevice5;
					_onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;
                    _onlineDevice.SharedConnect(this);
				}

				// set variable and graghic stuff
				_bConnectionEstablished = true;
				_refreshButton.CheckState = CheckState.Checked;

				// upload user list
				_userMgmtPage?.UserManagement?.Upload();

				// special case 
				// if the device only knows the administrator and the online user is someone else,
				// the user management has to be activated first, so sync mode is stopped again
				if (_userMgmtPage?.UserManagement?.UserList?.Count == 1)
				{ 
					string onlineUserName = UserManagementHelper.GetOnlineUserName(_onlineDevice);
					string userName = _userMgmtPage.UserManagement.UserList[0].Name;
					
					if (onlineUserName != userName && userName == "Administrator")
					{
						APEnvironment.MessageService.Information(string.Format(Strings.UserManagement_ActivateUserManagementFirst, Strings.UserManagementPageName), "Info_LoadUsersFirst");
						_refreshButton_Activate(this, e); // stop sync mode!
						return;
					}
				}

				if (_bOverwrite)
				{
					Download();	
				}
				else
				{
					_rightsMgmt.Upload();  
					_objectsModel.Refill();
					_rightsModel.Refill();
				}

				// After a successful sync, page and device agree, so no offline edits remain
				// pending.
				_bChanged = false;
				UpdateControlStates();
				return;
			}
			catch (Exception ex)
			{
				// Cancellations and login failures flagged to be handled silently produce no
				// message; every other exception is shown as an error.
				if (!(ex is OperationCanceledException || ex is CancelledByUserException))
				{
					InteractiveLoginFailedException lfe = ex as InteractiveLoginFailedException;
					if (lfe != null && lfe.ShouldBeHandledSilently)
					{
						return;
					}

					APEnvironment.MessageService.Error(ex.Message,"Error_UploadingUserMgrFailed");
				}
			}
			finally
			{	// restore toolbar and cursor
				Cursor = Cursors.Default;
				_toolStrip.Enabled = true;
			}	
		}

		/// <summary>
		/// Writes the current rights to the device. It is used when the user chose to overwrite at
		/// sync time and after every permission change while synchronized. It filters errors the
		/// same way the sync handler does.
		/// </summary>
		private void Download()
		{
			// set cursor and disable toolbar
			try
			{	
				Cursor = Cursors.WaitCursor;
				_toolStrip.Enabled = false;

				_rightsMgmt.Download();
				return;
			}
			catch (Exception ex)
			{
				if (!(ex is OperationCanceledException || ex is CancelledByUserException))
				{
					InteractiveLoginFailedException lfe = ex as InteractiveLoginFailedException;
					if (lfe != null && lfe.ShouldBeHandledSilently)
					{
						return;
					}

					APEnvironment.MessageService.Error(ex.Message,"Error_RightsDownloadFailed");
				}
			}
			finally
			{	// restore toolbar and cursor
				Cursor = Cursors.Default;
				_toolStrip.Enabled = true;
			}
		}

		internal void InvalidateGroups()
		{
		}

		/// <summary>
		/// Keeps only the selected nodes whose model node is an ObjectTreeTableNode and returns an
		/// empty list when nothing qualifies.
		/// </summary>
		private IEnumerable<ObjectTreeTableNode> GetSelectedObjectNodes()
		{
			List<ObjectTreeTableNode> objectNodes = new List<ObjectTreeTableNode>();
			foreach (TreeTableViewNode node in _objectsView.SelectedNodes)
			{
				ObjectTreeTableNode objectNode = _objectsView.GetModelNode(node) as ObjectTreeTableNode;
				if (objectNode != null)
				{
					objectNodes.Add(objectNode);
				}
			}
			return objectNodes;
		}

		private void _actionsView_SelectionChanged(object sender, EventArgs e)
		{
			// Makes the rights view show the permissions of whichever objects are selected in the
			// objects view.
			_rightsModel.SetSelectedObjectNodes(GetSelectedObjectNodes());
		}
		
		/// <summary>
		/// Passes three checks before reading a file. Without user management, it only shows a
		/// notice. Without groups, it offers to load users and groups from disk, refills the rights
		/// model if groups then exist, and returns without loading rights. When objects are already
		/// shown, the user must confirm overwriting them.
		/// </summary>
		private void _loadFromDiskButton_Activate(object sender, EventArgs e)
		{
			if (_userMgmtPage == null || _userMgmtPage.UserManagement == null)
			{
				APEnvironment.MessageService.Information(Strings.Error_NoUsersAndGroupsFound, "RightsManagement_Error_LoadFromDisk_NoUsers");
				return;
			}

			if (_userMgmtPage.UserManagement.GroupList == null || _userMgmtPage.UserManagement.GroupList.Count == 0)
			{
				if (PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.Prompt_NoUsersAndGroups_Load, PromptChoice.YesNo, PromptResult.Yes, "RightsManagement_Prompt_LoadFromDisk_NoUsers"))
				{	// load users and groups first
					_userMgmtPage.LoadUsersFromDisk();
					if (_userMgmtPage.UserManagement.GroupList != null && _userMgmtPage.UserManagement.GroupList.Count > 0)
					{
						_rightsModel.Refill();
					}
				}
				return;
			}
			if (_objectsModel != null && _objectsModel.Sentinel.ChildCount > 0)
			{
				if (PromptResult.OK != APEnvironment.MessageService.Prompt(Strings.PromptOverwriteConfiguration, PromptChoice.OKCancel, PromptResult.Cancel, "Prompt_OverwriteConfiguration"))
				{
					return;
				}
			}
			// This fixed guid is the key under which this dialog's last state is restored and
			// stored.
			Guid _guid = new Guid("{CCD086F2-84D7-4a9c-B2AD-7E51526575E4}");
			FileDialogHelper.RestoreState(_loadFromDiskDialog, _guid);
			if (_loadFromDiskDialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			FileDialogHelper.StoreState(_loadFromDiskDialog, _guid);
			try
			{
				Cursor = Cursors.WaitCursor;
				XmlDocument xml = new XmlDocument();
				// With no resolver, the XML document does not fetch external resources while
				// loading.
				xml.XmlResolver = null;
				using (AuthFileStream stream = AuthFile.OpenRead(_loadFromDiskDialog.FileName))
				{
					xml.Load(stream);
				}
				_rightsMgmt.Load(xml.DocumentElement);
				_objectsModel.Refill();
				_rightsModel.Refill();

				// Loaded rights replace the page's state, so earlier offline edits no longer count
				// as pending.
				_bChanged = false;
				UpdateControlStates();
				return;
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message,"Error_LoadFromDiskFailed");
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void _saveToDiskButton_Activate(object sender, EventArgs e)
		{
			SaveToDisk();
		}

		/// <summary>
		/// Returns true only when the file was written; a cancelled dialog or a write error returns
		/// false. Unlike Save, it writes a full XML document with a declaration.
		/// </summary>
		private bool SaveToDisk()
		{
			if (_saveToDiskDialog.ShowDialog(this) != DialogResult.OK)
			{
				return false;
			}
			try
			{
				Cursor = Cursors.WaitCursor;

				using (XmlTextWriter writer = new XmlTextWriter(AuthFile.OpenWrite(_saveToDiskDialog.FileName),null))
				{
					writer.Formatting = Formatting.Indented;
					writer.WriteStartDocument();
					_rightsMgmt.Save(writer);
					writer.WriteEndDocument();
				}
				return true;
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message,"Error_SaveToDiskFailed");
				return false;
			}
			finally
			{
				Cursor = Cursors.Default;
			}			
		}

		private void AcquireWriteAccess()
		{
			_comEditor.GetDeviceObject(true);
		}

		/// <summary>
		/// Does nothing until rights management exists. XML stored on the device object is loaded
		/// first; a parse error is reported, but the models are still built from whatever the
		/// rights object holds. Each call creates new models and subscribes to the new rights
		/// model's event.
		/// </summary>
		internal void Reload()
		{
			if (_rightsMgmt == null)
			{
				return;
			}
			
			IDeviceObject6 device = _comEditor.DeviceEditorFrame.GetDeviceObject(false) as IDeviceObject6;
			if (device != null && !string.IsNullOrEmpty(device.RightsManagement))
			{
				try
				{
					string xmlText = device.RightsManagement;
					XmlDocument xml = new XmlDocument();
					xml.XmlResolver = null;
					xml.LoadXml(xmlText);
					_rightsMgmt.Load(xml.DocumentElement);
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "Error_ReloadFailed");
				}
			}
			_objectsModel = new ActionsTreeTableModel(_objectsView, _rightsMgmt);
			_objectsView.Model = _objectsModel;
			_rightsModel = new RightsTreeTableModel(_objectsView, _rightsView, _userMgmtPage.UserManagement, _rightsMgmt);
			_rightsModel.PermissionsChangedEvent += _rightsModel_PermissionsChangedEvent;
			_rightsView.Model = _rightsModel;
			UpdateControlStates();
		}

		/// <summary>
		/// When synchronized, every change is pushed to the device immediately; offline, the change
		/// is only recorded for the close prompts.
		/// </summary>
		private void _rightsModel_PermissionsChangedEvent(object sender, EventArgs e)
		{
			if (_bConnectionEstablished)
			{
				Download();
			}
			else
			{
				_bChanged = true;
			}
		}

		/// <summary>
		/// Acts only on commit and only after initialization. It requests the device object with
		/// write access and stores the rights as indented XML without a declaration, which is the
		/// text Reload later parses.
		/// </summary>
		internal void Save(bool bCommit)
		{
			if (!bCommit || _rightsMgmt == null)
			{
				return;
			}

			IDeviceObject6 device = _comEditor.GetDeviceObject(true) as IDeviceObject6;
			if (device == null)
			{
				return;
			}

			StringWriter stringWriter = new StringWriter();
			using (XmlTextWriter writer = new XmlTextWriter(stringWriter))
			{
				writer.Formatting = Formatting.Indented;
				_rightsMgmt.Save(writer);
			}
			device.RightsManagement = stringWriter.GetStringBuilder().ToString();
		}

		public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			// Printing may happen before the timer has finished, so setup is attempted first.
			InitializeRightsManagement();
			return new RightsManagementPrintPainter(_userMgmtPage.UserManagement, _rightsMgmt);
		}

		public string PageIdentifier
		{
			get { return "UserManagementPage"; }
		}

		public bool HasOnlineMode
		{
			get { return true; }
		}

		void _rightsView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			TreeTableViewNode node = _rightsView.GetNodeAt(e.X, e.Y);
			if (node != null)
			{
				GroupPermissionsNode permissionsNode = node.View.GetModelNode(node) as GroupPermissionsNode;
			}
		}
 
		private void OnLoad(object sender, EventArgs e)
		{
			UpdateRightsColumns();
		}

		/// <summary>
		/// Column widths can only be applied once the handle exists, so calls made before that
		/// leave the widths at their defaults.
		/// </summary>
		private void UpdateRightsColumns()
		{
			if (IsHandleCreated)
			{
				_rightsView.Columns2[0].Width = OptionsHelper.GroupColumnWidth;
				_rightsView.Columns2[1].Width = OptionsHelper.AddRemoveColumnWidth;
				_rightsView.Columns2[2].Width = OptionsHelper.ModifyColumnWidth;
				_rightsView.Columns2[3].Width = OptionsHelper.ViewColumnWidth;
				_rightsView.Columns2[4].Width = OptionsHelper.ExecuteColumnWidth;
			}
		}

		/// <summary>
		/// Empties both models and drops the pending-change flag. It is used when leaving
		/// synchronized mode, either by the button or by device logout.
		/// </summary>
		private void Clear()
		{
			if (_rightsModel != null)
			{
				_rightsModel.Clear();
			}
			if (_objectsModel != null)
			{
				_objectsModel.Clear();
			}
			_bChanged = false;
		}

		#region Control 

		/// <summary>
		/// The frame and project-closing subscriptions follow the handle's lifetime and are removed
		/// again in OnHandleDestroyed.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			IFrame4 frame = APEnvironment.Engine.Frame as IFrame4;
			if (frame != null)
			{
				frame.ViewClosing += UserManagementPage_ViewClosing;
			}
			APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
		}

		/// <summary>
		/// Disconnects only when this page made the connection and the device is still connected.
		/// Exceptions are swallowed so that the remaining unsubscriptions still run.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			try
			{
				if (_onlineDevice != null)
				{
					_onlineDevice.AfterDeviceLogout -= _onlineDevice_AfterDeviceLogout;
					if (_bConnectionEstablished && _onlineDevice.IsConnected)
					{
						_onlineDevice.SharedDisconnect(this);
					}
				}
			}
			catch
			{ 
			}
			if (_rightsModel != null)
			{
				_rightsModel.PermissionsChangedEvent -= _rightsModel_PermissionsChangedEvent;
			}
			IFrame4 frame = APEnvironment.Engine.Frame as IFrame4;
			if (frame != null)
			{
				frame.ViewClosing -= UserManagementPage_ViewClosing;
			}
			APEnvironment.ObjectMgr.ProjectClosing -= ObjectMgr_ProjectClosing;
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// A logout from elsewhere returns the page to offline mode just as toggling the button
		/// would, but without calling SharedDisconnect.
		/// </summary>
		private void _onlineDevice_AfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			if (_bConnectionEstablished)
			{
				_bConnectionEstablished = false;
				_refreshButton.CheckState = CheckState.Unchecked;
				Clear();
				UpdateControlStates();
			}
		}

		private void UserManagementPage_ViewClosing(object sender, ViewCancelEventArgs e)
		{
			// Asks only for offline edits when this editor's view closes, and not if another
			// handler has already cancelled. Answering Yes clears the flag so a following
			// project-closing prompt does not ask again.
			if (_bChanged && !_bConnectionEstablished && !e.Cancel && e.View == _comEditor.DeviceEditorFrame)
			{
				if (PromptResult.Yes != APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.YesNo, PromptResult.Yes, "WarningProjectClosing")) 
				{
					e.Cancel = true;
					return;
				}
				_bChanged = false;
			}
		}
		/// <summary>
		/// Reacts only when the project being closed is this editor's and the closing has not
		/// already failed. Answering No cancels the close with a CancelledByUserException.
		/// Answering Yes clears the flag so the view-closing prompt does not ask again.
		/// </summary>
		private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			if (_comEditor == null || _comEditor.DeviceEditorFrame == null || _comEditor.DeviceEditorFrame.Editor == null || _comEditor.DeviceEditorFrame.Editor.ProjectHandle != e.ProjectHandle)
			{
				return;
			}
			if (_bChanged && !_bConnectionEstablished && e.Exception == null)
			{
				if (PromptResult.Yes != APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.YesNo, PromptResult.Yes, "WarningProjectClosing"))
				{
					e.Cancel(new CancelledByUserException());
					return;
				}
				_bChanged = false;
			}
		}

		#endregion

		#region Display logged in user

		/// <summary>
		/// A null user name hides the label, the name and their separator together; otherwise all
		/// three are shown and the name is updated.
		/// </summary>
		private void _updateTimer_Tick(object sender, EventArgs e)
		{
			string onlineUserName = UserManagementHelper.GetOnlineUserName(_onlineDevice);

			if (onlineUserName == null)
			{
				_label1.Visible = false;
				_labelOnlineUser.Visible = false;
				_separator1.Visible = false;
			}
			else
			{
				_label1.Visible = true;
				_labelOnlineUser.Visible = true;
				_separator1.Visible = true;
				_labelOnlineUser.Text = onlineUserName;
			}
		}

		#endregion


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. Besides placing the controls, it wires the init timer, the objects
		/// selection handler, the three toolbar buttons, the rights view mouse handler, the update
		/// timer and the Load handler that applies the stored column widths.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RightsManagementPage));
			this._initTimer = new System.Windows.Forms.Timer(this.components);
			this._objectsGroupBox = new System.Windows.Forms.GroupBox();
			this._objectsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._saveToDiskDialog = new System.Windows.Forms.SaveFileDialog();
			this._loadFromDiskDialog = new System.Windows.Forms.OpenFileDialog();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._refreshButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._loadFromDiskButton = new System.Windows.Forms.ToolStripButton();
			this._saveToDiskButton = new System.Windows.Forms.ToolStripButton();
			this._separator1 = new System.Windows.Forms.ToolStripSeparator();
			this._label1 = new System.Windows.Forms.ToolStripLabel();
			this._labelOnlineUser = new System.Windows.Forms.ToolStripLabel();
			this.splitContainer = new PELTELOR.ElreVia.Controls.Controls.SplitContainerDpiAware();
			this._rightsGroupBox = new System.Windows.Forms.GroupBox();
			this._rightsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._labelMode = new System.Windows.Forms.Label();
			this._updateTimer = new System.Windows.Forms.Timer(this.components);
			this._objectsGroupBox.SuspendLayout();
			this._toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this._rightsGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _initTimer
			// 
			this._initTimer.Tick += new System.EventHandler(this._initTimer_Tick);
			// 
			// _objectsGroupBox
			// 
			resources.ApplyResources(this._objectsGroupBox, "_objectsGroupBox");
			this._objectsGroupBox.Controls.Add(this._objectsView);
			this._objectsGroupBox.Name = "_objectsGroupBox";
			this._objectsGroupBox.TabStop = false;
			// 
			// _objectsView
			// 
			this._objectsView.AllowColumnReorder = false;
			resources.ApplyResources(this._objectsView, "_objectsView");
			this._objectsView.AutoRestoreSelection = false;
			this._objectsView.BackColor = System.Drawing.SystemColors.Window;
			this._objectsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._objectsView.DoNotShrinkColumnsAutomatically = false;
			this._objectsView.ForceFocusOnClick = false;
			this._objectsView.GridLines = false;
			this._objectsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._objectsView.HideSelection = false;
			this._objectsView.ImmediateEdit = false;
			this._objectsView.Indent = 20;
			this._objectsView.KeepColumnWidthsAdjusted = true;
			this._objectsView.Model = null;
			this._objectsView.MultiSelect = false;
			this._objectsView.Name = "_objectsView";
			this._objectsView.NoSearchStrings = false;
			this._objectsView.OnlyWhenFocused = false;
			this._objectsView.OpenEditOnDblClk = false;
			this._objectsView.ReadOnly = false;
			this._objectsView.Scrollable = true;
			this._objectsView.ShowLines = true;
			this._objectsView.ShowPlusMinus = true;
			this._objectsView.ShowRootLines = true;
			this._objectsView.ToggleOnDblClk = false;
			this._objectsView.SelectionChanged += new System.EventHandler(this._actionsView_SelectionChanged);
			// 
			// _saveToDiskDialog
			// 
			this._saveToDiskDialog.DefaultExt = "drm";
			resources.ApplyResources(this._saveToDiskDialog, "_saveToDiskDialog");
			// 
			// _loadFromDiskDialog
			// 
			this._loadFromDiskDialog.DefaultExt = "drm";
			resources.ApplyResources(this._loadFromDiskDialog, "_loadFromDiskDialog");
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._refreshButton,
            this.toolStripSeparator1,
            this._loadFromDiskButton,
            this._saveToDiskButton,
            this._separator1,
            this._label1,
            this._labelOnlineUser});
			this._toolStrip.Name = "_toolStrip";
			// 
			// _refreshButton
			// 
			this._refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._refreshButton.Image = Strings.IconRefresh;
			resources.ApplyResources(this._refreshButton, "_refreshButton");
			this._refreshButton.Name = "_refreshButton";
			this._refreshButton.Click += new System.EventHandler(this._refreshButton_Activate);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _loadFromDiskButton
			// 
			this._loadFromDiskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._loadFromDiskButton, "_loadFromDiskButton");
			this._loadFromDiskButton.Name = "_loadFromDiskButton";
			this._loadFromDiskButton.Click += new System.EventHandler(this._loadFromDiskButton_Activate);
			// 
			// _saveToDiskButton
			// 
			this._saveToDiskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._saveToDiskButton, "_saveToDiskButton");
			this._saveToDiskButton.Name = "_saveToDiskButton";
			this._saveToDiskButton.Click += new System.EventHandler(this._saveToDiskButton_Activate);
			// 
			// _separator1
			// 
			this._separator1.Name = "_separator1";
			resources.ApplyResources(this._separator1, "_separator1");
			// 
			// _label1
			// 
			resources.ApplyResources(this._label1, "_label1");
			this._label1.Name = "_label1";
			// 
			// _labelOnlineUser
			// 
			resources.ApplyResources(this._labelOnlineUser, "_labelOnlineUser");
			this._labelOnlineUser.Name = "_labelOnlineUser";
			// 
			// splitContainer
			// 
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.Name = "splitContainer";
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this._objectsGroupBox);
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this._rightsGroupBox);
			// 
			// _rightsGroupBox
			// 
			resources.ApplyResources(this._rightsGroupBox, "_rightsGroupBox");
			this._rightsGroupBox.Controls.Add(this._rightsView);
			this._rightsGroupBox.Name = "_rightsGroupBox";
			this._rightsGroupBox.TabStop = false;
			// 
			// _rightsView
			// 
			this._rightsView.AllowColumnReorder = false;
			resources.ApplyResources(this._rightsView, "_rightsView");
			this._rightsView.AutoRestoreSelection = false;
			this._rightsView.BackColor = System.Drawing.SystemColors.Window;
			this._rightsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._rightsView.DoNotShrinkColumnsAutomatically = false;
			this._rightsView.ForceFocusOnClick = false;
			this._rightsView.GridLines = true;
			this._rightsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._rightsView.ImmediateEdit = false;
			this._rightsView.Indent = 20;
			this._rightsView.KeepColumnWidthsAdjusted = false;
			this._rightsView.Model = null;
			this._rightsView.MultiSelect = false;
			this._rightsView.Name = "_rightsView";
			this._rightsView.NoSearchStrings = false;
			this._rightsView.OnlyWhenFocused = false;
			this._rightsView.OpenEditOnDblClk = true;
			this._rightsView.ReadOnly = false;
			this._rightsView.Scrollable = true;
			this._rightsView.ShowLines = true;
			this._rightsView.ShowPlusMinus = false;
			this._rightsView.ShowRootLines = false;
			this._rightsView.ToggleOnDblClk = false;
			this._rightsView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._rightsView_MouseUp);
			// 
			// _labelMode
			// 
			resources.ApplyResources(this._labelMode, "_labelMode");
			this._labelMode.Name = "_labelMode";
			// 
			// _updateTimer
			// 
			this._updateTimer.Enabled = true;
			this._updateTimer.Interval = 500;
			this._updateTimer.Tick += new System.EventHandler(this._updateTimer_Tick);
			// 
			// RightsManagementPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._labelMode);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this._toolStrip);
			resources.ApplyResources(this, "$this");
			this.Name = "RightsManagementPage";
			this.Load += new System.EventHandler(this.OnLoad);
			this._objectsGroupBox.ResumeLayout(false);
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this._rightsGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
