/*
 * Hosts a WinForms editor page that shows and edits a device's users and groups through an
 * IDeviceUserManagement obtained from the device's online connection. An init timer retries setup
 * until the online device and its user management exist, and then two list models feed the users
 * and groups tree views. Each add, edit, import or delete button opens a dialog, wraps the result
 * in an undoable action and runs it through ExecuteAction. That method records the action for undo
 * and, while the refresh toggle holds a shared connection, downloads straight away. Offline edits
 * only set a changed flag, which the view-closing and project-closing handlers warn about. The
 * toolbar also saves and loads the configuration as XML files, and a half-second timer shows the
 * user currently logged in online.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	using System;
	using System.Xml;
	using System.Drawing;
    using System.Diagnostics;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Linq;
	using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.UserManagement;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Breakpoints;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.DeviceEditor;
	using PELTELOR.ElreVia.Controls.Common;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Controls;

	/// <summary>
	/// Editor page registered for two online help topics; it implements the editor page members
	/// below and IPrintable, whose painter prints the current user management.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_users_and_groups.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Users_and_Groups.htm")]
	public class UserManagementPage : UserControl, IEditorPage3, IPrintable
	{
		/// <summary>
		/// Command identifiers compared in CanExecuteStandardCommand and ExecuteStandardCommand to
		/// route the host's undo and redo commands to _undoMgr.
		/// </summary>
		private static readonly Guid GUID_EDITUNDOCOMMAND = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		private static readonly Guid GUID_EDITREDOCOMMAND = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");

		/// <summary>
		/// When connecting, a single remaining user with this name, who is not the one logged in
		/// online, triggers the activation prompt.
		/// </summary>
		private const string USER_ADMIN = "Administrator";
		/// <summary>
		/// Any group with this name is moved to the front of the list offered by the add-user
		/// dialog.
		/// </summary>
		private const string DEFAULTGROUPNAME_ADMINISTRATIONS = "Administrator";

		/// <summary>
		/// Set by Initialize; InitializeUserManagement, migration and the closing handlers read its
		/// frame and device object.
		/// </summary>
		private DeviceCommunicationEditor _comEditor;
		/// <summary>
		/// May stay null; it is passed to the group actions and told to invalidate its groups after
		/// old project data is loaded.
		/// </summary>
		private RightsManagementPage _rightsMgmtPage;
		/// <summary>
		/// Replaced when SharedConnect finds it disposed; its AfterDeviceLogout event is hooked
		/// during setup and unhooked in OnHandleDestroyed.
		/// </summary>
		private IOnlineDevice5 _onlineDevice;
		/// <summary>
		/// Created once from the online device; a non-null value makes InitializeUserManagement
		/// return at once.
		/// </summary>
		private IDeviceUserManagement _userMgmt;
		private UserListModel _userListModel;
		private GroupListModel _groupListModel;
		/// <summary>
		/// Created in Initialize, so Undo, Redo and ExecuteAction rely on Initialize having run
		/// first.
		/// </summary>
		private IUndoManager _undoMgr;
		/// <summary>
		/// True while this page holds a shared connection opened by the refresh toggle; it decides
		/// whether edits are downloaded at once or only marked as changed.
		/// </summary>
		private bool _bConnectionEstablished;
		/// <summary>
		/// Set by offline edits and by old-data migration; reset by Clear, loads from disk and the
		/// end of a connect. Only the closing handlers read it.
		/// </summary>
		private bool _bChanged;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox _groupsGroupBox;
		private System.Windows.Forms.Button _editGroupButton;
		private System.Windows.Forms.Button _addGroupButton;
		private System.Windows.Forms.Button _deleteGroupButton;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _groupsView;
		private System.Windows.Forms.Timer _initTimer;
		private System.Windows.Forms.Button _importGroupsButton;
		private System.Windows.Forms.SaveFileDialog _saveToDiskDialog;
		private System.Windows.Forms.OpenFileDialog _loadFromDiskDialog;
		private System.Windows.Forms.GroupBox _usersGroupBox;
		private System.Windows.Forms.Button _importUsersButton;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _usersView;
		private System.Windows.Forms.Button _deleteUserButton;
		private System.Windows.Forms.Button _editUserButton;
		private System.Windows.Forms.Button _addUserButton;
		private System.Windows.Forms.Timer _updateTimer;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _refreshButton;
		private System.Windows.Forms.ToolStripButton _loadFromDiskButton;
		private System.Windows.Forms.ToolStripButton _saveToDiskButton;
		private System.Windows.Forms.ToolStripLabel _label1;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private System.Windows.Forms.ToolStripLabel _labelOnlineUser;
		private System.Windows.Forms.ToolStripSeparator _separator1;
		private System.Windows.Forms.ToolStripSeparator _separator0;
		private System.Windows.Forms.Label _labelMode;

		public UserManagementPage()
		{
			InitializeComponent();

			// The images are set after InitializeComponent because the buttons exist only once it
			// has run.
			_loadFromDiskButton.Image = Strings.IconLoadFromDisk.ToBitmap();
			_saveToDiskButton.Image = Strings.IconSaveToDisk.ToBitmap();
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();
		}

		internal void Initialize(DeviceCommunicationEditor comEditor)
		{
			if (comEditor == null)
			{
				throw new ArgumentNullException("comEditor");
			}

			_comEditor = comEditor;

			// The page stays disabled until InitializeUserManagement succeeds on a timer tick, so
			// setup is deferred instead of done here.
			Enabled = false;

			_initTimer.Enabled = true;

			_undoMgr = APEnvironment.CreateUndoMgr();

			_labelMode.Text = Strings.ModeGetStarted;
		}

		internal void SetRightsManagementPage(RightsManagementPage rightsMgmtPage)
		{
			_rightsMgmtPage = rightsMgmtPage;
		}

		internal IDeviceUserManagement UserManagement
		{
			get { return _userMgmt; }
		}

		#region Implementation of IEditorPage

		public string PageName
		{
			get { return Strings.UserManagementPageName; }
		}

		public Icon Icon
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		public string PageIdentifier
		{
			get { return "UserManagementPage"; }
		}

		public bool HasOnlineMode
		{
			get { return true; }
		}

		#endregion	// Implementation of IEditorPage

		#region Overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Brings the buttons and the mode label in line with the still empty models before the
			// page is first shown.
			UpdateControlStates();
		}

		#endregion

		#region Event Handler

		private void _initTimer_Tick(object sender, EventArgs e)
		{
			// Called on every tick until setup succeeds, because InitializeUserManagement turns
			// the timer off only after the user management is created.
			InitializeUserManagement();
		}

		private void _refreshButton_Click(object sender, EventArgs e)
		{
			// Toggles synchronized mode: when connected it disconnects and empties both lists;
			// otherwise it connects and reconciles the local lists with the device.
			bool bKeepUserNames = false;
			if (_bConnectionEstablished)
			{
				// Clear
				_bConnectionEstablished = false;
				
				// Disconnect
				try
				{
					// Disconnect errors are swallowed, so the page always returns to the offline
					// state.
					if (_onlineDevice != null && _onlineDevice.IsConnected)
					{
						_onlineDevice.SharedDisconnect(this);
					}
				}
				catch
				{
				}

				_refreshButton.CheckState = CheckState.Unchecked;

				Clear();

				UpdateControlStates();
			}
			else
			{
				// Asks only when both lists already hold data; otherwise bKeepUserNames stays
				// false and the UploadAction path runs without a prompt.
				if (_groupListModel != null && _groupListModel.Sentinel.ChildCount > 0 && _userListModel != null && _userListModel.Sentinel.ChildCount > 0)
				{
					int nAnswer = APEnvironment.MessageService.MultipleChoicePrompt(
						Strings.PromptSwitchToSyncMode,
						new string[]
						{
							Strings.PromptSwitchToSyncMode_Option0,
							Strings.PromptSwitchToSyncMode_Option1
						},
						0,
						true,
						"Prompt_OverwriteConfiguration");

					// -1 means the prompt was dismissed, so no connection is attempted.
					if (nAnswer == -1)
					{
						return;
					}
				
					// Answer 1 keeps the local lists and hands them to Download; answer 0 takes
					// the UploadAction path below.
					bKeepUserNames = (nAnswer == 1);	//Offline version is prefered
				}

				try
				{
					Cursor = Cursors.WaitCursor;
					// The toolbar is locked during the connect so the toggle can't be clicked
					// again; finally re-enables it on every path.
					_toolStrip.Enabled = false;

					try
					{
						// The cached online device may have been disposed since setup; the catch
						// then fetches a fresh one for the editor's object, hooks its logout event
						// and connects once more.
						_onlineDevice.SharedConnect(this);
					}
					catch (ObjectDisposedException)
					{
						// Re-create online device
						_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid) as IOnlineDevice5;
						_onlineDevice.AfterDeviceLogout += new AfterDeviceLogoutEventHandler(_onlineDevice_AfterDeviceLogout);

						_onlineDevice.SharedConnect(this);
					}

					// Set before the sync work, so that later edits see synchronized mode.
					_bConnectionEstablished = true;

					_refreshButton.CheckState = CheckState.Checked;

					if (bKeepUserNames)
					{
						Download();
					}
					else
					{
						UploadAction action = new UploadAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt);
						action.Redo();

						// Failures in this activation check are swallowed, so a connect that
						// already succeeded is kept.
						try
						{
							// Case with exactly one user, named Administrator, who is not the user
							// logged in online: the prompt offers to download the local
							// configuration.
							if (_userListModel.Sentinel.ChildCount == 1)
							{
								string onlineUserName = UserManagementHelper.GetOnlineUserName(_onlineDevice);
								string userName = ((_userListModel.Sentinel.GetChild(0) as UserNode).User.Name);
								if (onlineUserName != userName && userName == USER_ADMIN)
								{
									if (PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.Prompt_ActivateUserManagement, PromptChoice.YesNo, PromptResult.Yes, "Prompt_ActivateUserManagement"))
									{
										Download();
										// After the download the connection is forcibly closed
										// where IOnlineDevice11 is supported. IOnlineDevice19 also
										// allows clearing the logged-on user, reconnecting and
										// uploading again; without it the page drops back to
										// offline with empty lists.
										if (_onlineDevice is IOnlineDevice11)
										{
											_bConnectionEstablished = false;  //is set automatically on reconnect..
											(_onlineDevice as IOnlineDevice11).ForceDisconnect();
											if (_onlineDevice is IOnlineDevice19)
											{
												(_onlineDevice as IOnlineDevice19).ResetLoggedOnUser();
												_onlineDevice.SharedConnect(this);
												UploadAction reuploadAction = new UploadAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt);
												reuploadAction.Redo();
												_bConnectionEstablished = true;
											}
											else
											{
												_refreshButton.CheckState = CheckState.Unchecked;
												Clear();
											}
										}
									}
									else
									{
										// Clear
										_bConnectionEstablished = false;

										// Disconnect
										try
										{
											// Declining the activation prompt leaves synchronized
											// mode the same way as the toggle-off branch.
											if (_onlineDevice != null && _onlineDevice.IsConnected)
											{
												_onlineDevice.SharedDisconnect(this);
											}
										}
										catch
										{
										}
										_refreshButton.CheckState = CheckState.Unchecked;
										Clear();
									}
								}
							}
						}
						catch
						{
						}
					}
	
					// Both sync paths end here, so nothing is treated as an unsaved offline
					// change.
					_bChanged = false;

					UpdateControlStates();
				}
				catch (Exception ex)
				{
					// User cancellation stays silent, as do login failures flagged
					// ShouldBeHandledSilently; every other error is shown with the upload-failed
					// id.
					if (!(ex is OperationCanceledException || ex is CancelledByUserException))
					{
						if (!(ex is InteractiveLoginFailedException) || !(ex as InteractiveLoginFailedException).ShouldBeHandledSilently)
						{
							APEnvironment.MessageService.Error(ex.Message, "Error_UploadingUserMgrFailed");
						}
					}
				}
				finally
				{
					Cursor = Cursors.Default;
					_toolStrip.Enabled = true;
				}
			}
		}

		private void Download()
		{
			// Hands the current configuration to _userMgmt.Download with a wait cursor and a
			// locked toolbar. Errors are reported here and never rethrown, so callers carry on
			// after a failed download.
			try
			{
				Cursor = Cursors.WaitCursor;
				_toolStrip.Enabled = false;

				_userMgmt.Download();
			}
			catch (Exception ex)
			{
				if (!(ex is OperationCanceledException))
				{
					if (!(ex is InteractiveLoginFailedException) || !(ex as InteractiveLoginFailedException).ShouldBeHandledSilently)
					{
						APEnvironment.MessageService.Error(ex.Message, "Error_DownloadingUserMgrFailed");
					}
				}
			}
			finally
			{
				Cursor = Cursors.Default;
				_toolStrip.Enabled = true;
			}
		}

		private void _usersView_DoubleClick(object sender, EventArgs e)
		{
			// A double-click reuses the edit handler and its selection and flag checks.
			_editUserButton_Click(sender, e);
		}

		private void _usersView_SelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _addUserButton_Click(object sender, EventArgs e)
		{
			// Users can be added only when the user list has every bit of AddRemove set.
			if ((_userMgmt.UserList.Flags & DeviceUserManagementFlags.AddRemove) != DeviceUserManagementFlags.AddRemove)
			{
				APEnvironment.MessageService.Error(Strings.AddingUsersNotSupported, "Error_AddingUsersNotSupported");
				return;
			}

			string password = null;
			string context = null;

			bool canChangePassword = true;
			bool mustChangePasswordAtNextLogin = false;
			int passwordMinimumAge = 0;

			string[] groupNames = null;
			List<string> orderedGroupNames = null;
			// Builds the group names offered by the dialog with groups named Administrator moved
			// to the front. For example, Dev, Administrator, Service becomes Administrator, Dev,
			// Service. With no groups the dialog gets null.
			if (_userMgmt != null && _userMgmt.GroupList != null && _userMgmt.GroupList.Count > 0)
			{
				orderedGroupNames = new List<string>(_userMgmt.GroupList.Count);
				for (int i = 0; i < _userMgmt.GroupList.Count; i++)
				{
					if (_userMgmt.GroupList[i].Name == DEFAULTGROUPNAME_ADMINISTRATIONS)
					{
						orderedGroupNames.Insert(0, _userMgmt.GroupList[i].Name);
					}
					else
					{
						orderedGroupNames.Add(_userMgmt.GroupList[i].Name);
					}
				}
				groupNames = orderedGroupNames.ToArray();
			}

			string userName = APEnvironment.X509UIService3.ServeUserConfigurationDialog(null, groupNames, Strings.AddUser, true, true, ref canChangePassword, ref mustChangePasswordAtNextLogin, out password, out context, out passwordMinimumAge);

			// A null or empty name back from the dialog means it was cancelled.
			if (string.IsNullOrEmpty(userName))
			{
				return;
			}

			try
			{
				// Starts with all eight low bits set, and the dialog answers can only clear bits,
				// never add them.
				DeviceUserManagementFlags flags = (DeviceUserManagementFlags)0xff;

				if (!canChangePassword)
					flags &= ~DeviceUserManagementFlags.CanChangePassword;
				if (mustChangePasswordAtNextLogin)
					flags &= ~DeviceUserManagementFlags.MustChangePasswordAtNextLogin;

				// Exceptions from the action, including from its Redo inside ExecuteAction, end in
				// the generic cannot-add message.
				ExecuteAction(new AddUserAction(_groupListModel, _userListModel, _userMgmt, userName, password, context, flags), true);	
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.CannotAddUser, "Error_CannotAddUser");
			}
		}

		private void _importUsersButton_Click(object sender, EventArgs e)
		{
			if ((_userMgmt.UserList.Flags & DeviceUserManagementFlags.AddRemove) != DeviceUserManagementFlags.AddRemove)
			{
				APEnvironment.MessageService.Error(Strings.AddingUsersNotSupported, "Error_ImportingUsersNotSupported");
				return;
			}

			ImportUsersDialog dlg = new ImportUsersDialog();
			if (dlg.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}

			Guid[] userSids;
			string[] userNames;
			string[][] userGroupNames;
			// The selection comes back as arrays of SIDs, names and group-name lists, which are
			// passed unchanged to ImportUsersAction.
			dlg.GetSelection(out userSids, out userNames, out userGroupNames);

			ExecuteAction(new ImportUsersAction(this, _usersView, _groupListModel, _userListModel, _userMgmt, userSids, userNames, userGroupNames), true);		
		}

		private void _editUserButton_Click(object sender, EventArgs e)
		{
			// Edit and delete act only on a single selected row that maps to a UserNode; anything
			// else is ignored silently.
			if (_usersView.SelectedNodes.Count != 1)
			{
				return;
			}

			TreeTableViewNode node = _usersView.SelectedNodes[0];
			UserNode userNode = _usersView.GetModelNode(node) as UserNode;
			if (userNode == null)
			{
				return;
			}

			// Users without the Writeable flag are refused before the dialog opens.
			if ((userNode.User.Flags & DeviceUserFlags.Writeable) != DeviceUserFlags.Writeable)
			{
				APEnvironment.MessageService.Error(Strings.EditingUserNotSupported, "Error_EditingUserNotSupported");
				return;
			}

			string password = null;
			string context = null;
			int passwordMinimumAge = 0;

			// The two check boxes are seeded from the user's current flags and passed by ref, so
			// they come back holding the dialog's choices.
			bool canChangePassword = (userNode.User.Flags & DeviceUserFlags.CantChangePasswordWhenOnline) == DeviceUserFlags.CantChangePasswordWhenOnline;
			bool mustChangePasswordAtNextLogin = (userNode.User.Flags & DeviceUserFlags.NoChangePasswordWhenOnline) == 0;
            
			// The existing name is passed with no group list; the returned name is used only to
			// detect cancel, since EditUserAction does not receive it.
			string userName = APEnvironment.X509UIService3.ServeUserConfigurationDialog(userNode.User.Name, null, string.Format(Strings.EditUser, userNode.User.Name), false, true, ref canChangePassword, ref mustChangePasswordAtNextLogin, out password, out context, out passwordMinimumAge);

			if (string.IsNullOrEmpty(userName))
			{
				return;
			}

			try
			{
				DeviceUserManagementFlags flags = (DeviceUserManagementFlags)0xff;

				if (!canChangePassword)
					flags &= ~DeviceUserManagementFlags.CanChangePassword;
				if (mustChangePasswordAtNextLogin)
					flags &= ~DeviceUserManagementFlags.MustChangePasswordAtNextLogin;

				ExecuteAction(new EditUserAction(userNode, _groupListModel, _userListModel, password, context, flags), true);
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.CannotEditUser, "Error_CannotEditUserButtonClick");
			}
		}

		private void _deleteUserButton_Click(object sender, EventArgs e)
		{
			if (_usersView.SelectedNodes.Count != 1)
			{
				return;
			}

			TreeTableViewNode node = _usersView.SelectedNodes[0];
			UserNode userNode = _usersView.GetModelNode(node) as UserNode;
			if (userNode == null)
			{
				return;
			}

			// Owner group rule: when the user belongs to an Owner group that lacks the
			// AdministratorGroup flag, deletion is refused only if the user is its last member. In
			// that case the DeleteAllowed and online-user checks below are skipped.
			IDeviceGroup adminGroup = _userMgmt.GroupList["Owner"];
			if (adminGroup != null && adminGroup.UserMembers.Contains(userNode.User.Name) && (adminGroup.Flags & DeviceUserManagementFlags.AdministratorGroup) != DeviceUserManagementFlags.AdministratorGroup)
			{
				if (adminGroup.UserMembers.Count == 1)
				{
					APEnvironment.MessageService.Error(Strings.DeletingUserNotSupported, "Error_DeletingUserNotSupportedButtonClickOnlyOneGroupLeft");
					return;
				}
			}
			else
			{
				if ((userNode.User.Flags & DeviceUserFlags.DeleteAllowed) != DeviceUserFlags.DeleteAllowed)
				{
					APEnvironment.MessageService.Error(Strings.DeletingUserNotSupported, "Error_DeletingUserNotSupportedButtonClick");
					return;
				}

				// Deleting the user shown as logged in online needs confirmation; the comparison
				// uses the toolbar label that the update timer fills.
				if (userNode.User.Name == _labelOnlineUser.Text)
				{
					if (APEnvironment.MessageService.Prompt(string.Format(Strings.PromptDeletingCurrentOnlineUser, userNode.User.Name), PromptChoice.OK_Cancel, PromptResult.Cancel, "Prompt_DeletingCurrentOnlineUser") != PromptResult.OK)
					{
						return;
					}					
				}
			}

			try
			{
				ExecuteAction(new DeleteUserAction(_groupListModel, _userListModel, _userMgmt, userNode.User.Name), true);
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.CannotDeleteUser, "Error_DeletingUserFailed");
			}
		}

		private void _groupsView_DoubleClick(object sender, EventArgs e)
		{
			_editGroupButton_Click(sender, e);
		}

		private void _groupsView_SelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _addGroupButton_Click(object sender, EventArgs e)
		{
			// Groups can be added only when the group list has every bit of AddRemove set.
			if ((_userMgmt.GroupList.Flags & DeviceUserManagementFlags.AddRemove) != DeviceUserManagementFlags.AddRemove)
			{
				APEnvironment.MessageService.Error(Strings.AddingGroupsNotSupported, "Error_AddingGroupsNotSupportedButtonClick");
				return;
			}

			// The dialog starts with an empty name; its collected name, user members and group
			// members become the AddGroupAction arguments.
			AddEditGroupDialog dialog = new AddEditGroupDialog();
			dialog.Initialize(Strings.AddGroup, string.Empty, true, _userMgmt);
			if (dialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}

			try
			{
				ExecuteAction(new AddGroupAction(
					_groupListModel,
					_userListModel,
                    _rightsMgmtPage,
					_userMgmt,
					dialog.GroupName,
					dialog.UserMembers.ToArray(),
					dialog.GroupMembers.ToArray()), true);
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.CannotAddGroup, "Error_CannotAddGroupButtonClick");
			}
		}

		private void _importGroupsButton_Click(object sender, EventArgs e)
		{
			if ((_userMgmt.GroupList.Flags & DeviceUserManagementFlags.AddRemove) != DeviceUserManagementFlags.AddRemove)
			{
				APEnvironment.MessageService.Error(Strings.AddingGroupsNotSupported, "Error_ImportingGroupsNotSupportedButtonClick");
				return;
			}

			ImportGroupsDialog dlg = new ImportGroupsDialog();
			if (dlg.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}

			string[] groupNames;
			string[][] userNames;
			dlg.GetSelection(out groupNames, out userNames);

			try
			{
				ExecuteAction(new ImportGroupsAction(_groupsView, _groupListModel, _userListModel, _rightsMgmtPage, _userMgmt, groupNames, userNames), true);
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.CannotAddGroup, "Error_CannotAddGroupRedo");
			}
		}

		private void _editGroupButton_Click(object sender, EventArgs e)
		{
			// Only a single selected row that maps to a GroupNode is edited; the group must also
			// carry the Writeable flag.
			if (_groupsView.SelectedNodes.Count != 1)
			{
				return;
			}

			TreeTableViewNode   node = _groupsView.SelectedNodes[0];
			GroupNode           groupNode = _groupsView.GetModelNode(node) as GroupNode;
			
			if (groupNode == null)
				return;
			
			if ((groupNode.Group.Flags & DeviceGroupFlags.Writeable) != DeviceGroupFlags.Writeable)
			{
				APEnvironment.MessageService.Error(Strings.EditingGroupNotSupported, "Error_EditingGroupNotSupportedButtonCLick");
				return;
			}

			bool                fixedGroup = (groupNode.Group.Flags & DeviceGroupFlags.Fixed) == DeviceGroupFlags.Fixed;
			AddEditGroupDialog  dialog = new AddEditGroupDialog();
			
			// The current name and the Fixed flag of the group are handed to the dialog.
			dialog.Initialize(string.Format(Strings.EditGroup, groupNode.Group.Name), groupNode.Group.Name, fixedGroup, _userMgmt);
			if (dialog.ShowDialog(this) != DialogResult.OK)
				return;

			try
			{
				ExecuteAction(new EditGroupAction(groupNode, _groupListModel, _userListModel, _rightsMgmtPage, dialog.GroupName, dialog.UserMembers.ToArray(), dialog.GroupMembers.ToArray()), true);
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.CannotEditGroup, "Error_EditingGroupFailed");
			}
		}

		private void _deleteGroupButton_Click(object sender, EventArgs e)
		{
			if (_groupsView.SelectedNodes.Count != 1)
			{
				return;
			}

			TreeTableViewNode node = _groupsView.SelectedNodes[0];
			GroupNode groupNode = _groupsView.GetModelNode(node) as GroupNode;
			if (groupNode == null)
			{
				return;
			}

			// Deletion needs the DeleteAllowed flag and a confirmation whose default answer is
			// Yes.
			if ((groupNode.Group.Flags & DeviceGroupFlags.DeleteAllowed) != DeviceGroupFlags.DeleteAllowed)
			{
				APEnvironment.MessageService.Error(Strings.DeletingGroupNotSupported, "Error_DeletingGroupNotSupported");
				return;
			}

			if (APEnvironment.MessageService.Prompt(string.Format(Strings.DeleteGroup, groupNode.Group.Name), PromptChoice.YesNo, PromptResult.Yes, "Prompt_DeleteGroup") != PromptResult.Yes)
			{
				return;
			}

			try
			{
				ExecuteAction(new DeleteGroupAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt, groupNode.Group.Name), true);
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.CannotDeleteGroup, "Error_DeletingGroupFailed");
			}
		}

		private void _saveToDiskButton_Click(object sender, EventArgs e)
		{
			SaveToDisk();
		}

		/// <summary>
		/// Save to disk
		/// </summary>
		/// <returns>
		/// True if the whole process finished successfully;
		/// False if the save dialog has been cancelled or saving failed.
		/// </returns>
		private bool SaveToDisk()
		{
			// A cancelled dialog returns false without touching any file.
			if (_saveToDiskDialog.ShowDialog(this) != DialogResult.OK)
			{
				return false;
			}

			try
			{
				Cursor = Cursors.WaitCursor;

				// XmlTextWriter with a null encoding writes UTF-8 and omits the encoding
				// attribute; the using block closes the stream from AuthFile.OpenWrite even if
				// Save throws.
				using (XmlTextWriter writer = new XmlTextWriter(AuthFile.OpenWrite(_saveToDiskDialog.FileName), null))
				{
					writer.Formatting = Formatting.Indented;
					writer.WriteStartDocument();
					_userMgmt.Save(writer);
					writer.WriteEndDocument();
				}

				return true;
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Error_SavingToDiskFailed");

				return false;
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void _loadFromDisk_Click(object sender, EventArgs e)
		{
			// The overwrite warning appears only when both lists hold data, and its default answer
			// is No.
			if (_groupListModel != null && _groupListModel.Sentinel.ChildCount > 0 && _userListModel != null && _userListModel.Sentinel.ChildCount > 0)
			{
				if (APEnvironment.MessageService.Prompt(Strings.PromptOverwriteConfiguration, PromptChoice.YesNo, PromptResult.No, "Prompt_OverwriteConfiguration") != PromptResult.Yes)
				{
					return;
				}
			}

			LoadUsersFromDisk();
		}

		#endregion	// Event Handler

		private void InitializeUserManagement()
		{
			// Once set up, later calls from OnHandleCreated or CreatePrintPainter do nothing.
			if (_userMgmt != null)
				return;

			// The editor frame is not ready yet; the init timer stays on and retries on the next
			// tick.
			if (_comEditor.DeviceEditorFrame == null)
				return;

			try
			{
				IDeviceObject deviceObject = _comEditor.GetDeviceObject(false);
				Debug.Assert(deviceObject != null);

				_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice5;
				// With no online device or no user management the page stays disabled while the
				// timer keeps retrying.
				if (_onlineDevice == null)
				{
					Enabled = false;
					return;
				}

				_onlineDevice.AfterDeviceLogout += new AfterDeviceLogoutEventHandler(_onlineDevice_AfterDeviceLogout);

				_userMgmt = _onlineDevice.CreateUserManagement();
				if (_userMgmt == null)
				{
					Enabled = false;					
					return;
				}

				Reload();

				// The timer is stopped only here, after both models have been built.
				_initTimer.Enabled = false;
				Enabled = true;

				UpdateControlStates();	
			}
			catch
			{
				// Any setup failure leaves the page disabled, and the timer stays on for another
				// attempt.
				Enabled = false;
			}
		}

		private void UpdateControlStates()
		{
			_loadFromDiskButton.Enabled = !_bConnectionEstablished;

			// Every list operation needs both lists non-empty. Otherwise the whole table panel is
			// disabled and the mode label shows the get-started text.
			if (_groupListModel != null && _groupListModel.Sentinel.ChildCount > 0 &&
				_userListModel != null && _userListModel.Sentinel.ChildCount > 0)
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

				_tableLayoutPanel.Enabled = true;

				int nUserNodeCount = SelectedUserNodeCount;

				_addUserButton.Enabled = true;
				_importUsersButton.Enabled = true;
				_editUserButton.Enabled = (nUserNodeCount == 1);
				_deleteUserButton.Enabled = (nUserNodeCount == 1);

				int nGroupNodeCount = SelectedGroupNodeCount;

				_addGroupButton.Enabled = true; 

				// Group import is enabled only while the users view shows at least one row.
				_importGroupsButton.Enabled = (_usersView.Nodes != null && _usersView.Nodes.Count > 0);
				_editGroupButton.Enabled = (nGroupNodeCount == 1);
				_deleteGroupButton.Enabled = (nGroupNodeCount == 1);
			}
			else
			{
				_saveToDiskButton.Enabled = false;

				_tableLayoutPanel.Enabled = false;

				_labelMode.Text = Strings.ModeGetStarted;
			}
		}

		/// <summary>
		/// Counts only top-level selected rows (Parent null), so selecting a nested row gives 0 and
		/// disables edit and delete.
		/// </summary>
		private int SelectedUserNodeCount
		{
			get
			{
				int nResult = 0;
				foreach (TreeTableViewNode node in _usersView.SelectedNodes)
				{
					if (node.Parent == null)
					{
						nResult++;
					}
				}
				return nResult;
			}
		}

		private int SelectedGroupNodeCount
		{
			get
			{
				int nResult = 0;
				foreach (TreeTableViewNode node in _groupsView.SelectedNodes)
				{
					if (node.Parent == null)
					{
						nResult++;
					}
				}
				return nResult;
			}
		}

		internal void LoadUsersFromDisk()
		{
			// Fixed key under which FileDialogHelper keeps the open dialog's state between uses;
			// the state is stored only after OK.
			Guid guidDialogState = new Guid("{64141B3B-E5BC-475d-8A20-7E47F768AB71}");

			FileDialogHelper.RestoreState(_loadFromDiskDialog, guidDialogState);
			if (_loadFromDiskDialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			FileDialogHelper.StoreState(_loadFromDiskDialog, guidDialogState);

			try
			{
				Cursor = Cursors.WaitCursor;
                // The action is run directly instead of through ExecuteAction, so it never goes on
                // the undo stack and nothing is downloaded.
                LoadFromDiscAction action = new LoadFromDiscAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt, _loadFromDiskDialog.FileName);
                action.Redo();

					_bChanged = false;

					UpdateControlStates();
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "Error_LoadingFromDiskFailed");
				}
				finally
				{
					Cursor = Cursors.Default;
				}
        }

		internal void Reload()
        {
			if (_userMgmt == null)
            {
                return;
			}

			// New models replace any earlier ones and are bound to the views, so both lists are
			// rebuilt from _userMgmt.
			_userListModel = new UserListModel(_usersView, _userMgmt);
			_usersView.Model = _userListModel;

			_groupListModel = new GroupListModel(_groupsView, _userMgmt);
			_groupsView.Model = _groupListModel;

			UpdateControlStates();
        }

        
        internal void Save(bool bCommit)
        {
        }

		#region Implementation of IPrintable

		public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			// Position and length are ignored; setup is tried first so the painter is built over
			// the current _userMgmt.
			InitializeUserManagement();

			return new UserManagementPrintPainter(_userMgmt);
		}

		#endregion

		#region Implementation of IPanelPrintable

		private void _updateTimer_Tick(object sender, EventArgs e)
		{
			// Runs every 500 ms, as set in the designer; a null name hides the caption, the name
			// label and the separator together.
			string user = UserManagementHelper.GetOnlineUserName(_onlineDevice);
			if (user == null)
			{
				_label1.Visible = false;
				_labelOnlineUser.Visible = false;
				_separator1.Visible = false;
				return;
			}

			_label1.Visible = true;
			_labelOnlineUser.Visible = true;
			_separator1.Visible = true;
			_labelOnlineUser.Text = user;
		}

		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(object tag)
		{
		}

		public void Select(long nPosition, int nLength)
		{
		}

		#endregion

		#region Implementation of IStandardCommandExtender

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Only the two undo and redo command GUIDs are handled; any other command reports
			// false.
			if (commandGuid == GUID_EDITUNDOCOMMAND)
			{
				return CanUndo;
			}
			if (commandGuid == GUID_EDITREDOCOMMAND)
			{
				return CanRedo;
			}
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GUID_EDITUNDOCOMMAND)
			{
				Undo();
			}
			if (commandGuid == GUID_EDITREDOCOMMAND)
			{
				Redo();
			}
		}

		#endregion

		public void GetSelection(out long lPosition, out short sOffset, out int nLength)
		{
			lPosition = 0;
			sOffset = 0;
			nLength = 0;
		}

        private bool CanUndo
        {
            get
            {
                return _undoMgr.CanUndo;
            }
        }

        private bool CanRedo
        {
            get
            {
                return _undoMgr.CanRedo;
            }
        }

		private void ExecuteAction(IUndoableAction action, bool bPerform)
		{
			// Applies the action first and records it only once Redo has returned, so a throwing
			// action never reaches the undo stack and its exception goes to the caller's catch.
			// When connected the change is downloaded at once; offline it marks the page changed
			// for the closing prompts.
			Debug.Assert(action != null);

			action.Redo();

			_undoMgr.AddAction(action);

			if (_bConnectionEstablished)
			{
				Download();
			}
			else
			{
				_bChanged = true;
			}

			UpdateControlStates();
		}

		private void Undo()
		{
			// Downloads when connected, like ExecuteAction, but leaves _bChanged as it is.
			_undoMgr.Undo();

			if (_bConnectionEstablished)
			{
				Download();
			}

			UpdateControlStates();
		}

		private void Redo()
		{
			_undoMgr.Redo();

			if (_bConnectionEstablished)
			{
				Download();
			}

			UpdateControlStates();
		}

		private void Clear()
		{
			// Either model may still be null before setup; dropping the pending-change flag stops
			// the closing prompts.
			if (_groupListModel != null)
			{
				_groupListModel.Clear();
			}
			if (_userListModel != null)
			{
				_userListModel.Clear();
			}

			_bChanged = false;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// These subscriptions are removed in OnHandleDestroyed with new but equal delegates,
			// and C# delegate removal matches them by target and method.
			if (APEnvironment.Engine.Frame is IFrame4)
			{
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing += new ViewCancelEventHandler(UserManagementPage_ViewClosing);
			}

			APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(ObjectMgr_ProjectClosing);

			// Load user management data stored in the project by older versions
			if (_comEditor != null)
			{
				IDeviceObject6 deviceObj = _comEditor.GetDeviceObject(false) as IDeviceObject6;
				// Migration runs only when the device object carries a non-empty UserManagement
				// string; setup is forced first because Load needs _userMgmt.
				if (deviceObj != null && !string.IsNullOrEmpty(deviceObj.UserManagement))
				{
					try
					{
						string          userMgrXml = deviceObj.UserManagement;
						XmlDocument     doc = new XmlDocument();

						doc.LoadXml(userMgrXml);

						if (_userMgmt == null)
							InitializeUserManagement();

						_userMgmt.Load(doc.DocumentElement);

						// Prompts only when the parsed data contains users; a dismissed prompt
						// (-1) leaves the models as they were, although the XML was already loaded
						// into _userMgmt.
						if (_userMgmt.UserList != null && _userMgmt.UserList.Count > 0)
						{
							int nAnswer = APEnvironment.MessageService.MultipleChoicePrompt(
								Strings.Prompt_ExistingOldUserDataFound,
								new string[]
								{
									Strings.Prompt_ExistingOldUserDataFound_Option0,
									Strings.Prompt_ExistingOldUserDataFound_Option1
								},
								0,
								true,
								"Prompt_LoadOldUserManagement");

							if (nAnswer > -1)
							{
								try
								{
									// Both models are refilled from _userMgmt and the change is
									// marked unsaved.
									_userListModel.Refill();
									_groupListModel.Refill();

									if (_rightsMgmtPage != null)
									{
										_rightsMgmtPage.InvalidateGroups();
									}

									_bChanged = true;

									UpdateControlStates();

									if (nAnswer == 0)
									{
										// Choice 0 also empties the string stored on the device
										// object, so the IsNullOrEmpty check above skips migration
										// next time.
										deviceObj = _comEditor.GetDeviceObject(true) as IDeviceObject6;
										deviceObj.UserManagement = string.Empty;
									}
								}
								catch (Exception ex)
								{
									APEnvironment.MessageService.Error(ex.Message, "Error_RemovingOldProjectData");
								}
								finally
								{
									Cursor = Cursors.Default;
								}
							}
						}
					}
					catch (Exception ex)
					{
						APEnvironment.MessageService.Error(ex.Message, "Error_ReloadingOrParsingUserMgrFailed");
					}
				}
			}	
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			try
			{
				// Disconnects only when this page opened the connection; teardown errors are
				// swallowed so the base handler still runs.
				if (_onlineDevice != null)
				{
					_onlineDevice.AfterDeviceLogout -= new AfterDeviceLogoutEventHandler(_onlineDevice_AfterDeviceLogout);

					if (_bConnectionEstablished && _onlineDevice.IsConnected)
					{
						_onlineDevice.SharedDisconnect(this);
					}
				}
			}
			catch
            {
			}

			if (APEnvironment.Engine.Frame is IFrame4)
			{
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= new ViewCancelEventHandler(UserManagementPage_ViewClosing);
			}

			APEnvironment.ObjectMgr.ProjectClosing -= new ProjectClosingEventHandler(ObjectMgr_ProjectClosing);

			base.OnHandleDestroyed(e);
		}

		private void _onlineDevice_AfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			// A device logout ends synchronized mode the same way the manual disconnect does: the
			// toggle is unchecked and both lists are emptied.
			if (_bConnectionEstablished)
			{
				_bConnectionEstablished = false;
				_refreshButton.CheckState = CheckState.Unchecked;
				Clear();
				UpdateControlStates();
			}
		}

		/// <summary>
		/// Warns only about offline changes when this editor's view closes; in synchronized mode
		/// every change has already been downloaded. Once the user confirms, the flag is reset so
		/// the project-closing handler does not ask a second time.
		/// </summary>
		private void UserManagementPage_ViewClosing(object sender, ViewCancelEventArgs e)
		{
			// Only this editor's own frame counts, and a close that is already cancelled is left
			// alone.
			if (_bChanged && !_bConnectionEstablished && !e.Cancel && e.View == _comEditor.DeviceEditorFrame)
			{
				if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.OK_Cancel, PromptResult.OK, "WarningProjectClosing") != PromptResult.OK)
				{
					e.Cancel = true;
					return;
				}
				_bChanged = false;
			}
		}

		private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			// Ignores the closing of any project other than the one this editor belongs to.
			if (_comEditor == null || _comEditor.DeviceEditorFrame == null || _comEditor.DeviceEditorFrame.Editor == null || _comEditor.DeviceEditorFrame.Editor.ProjectHandle != e.ProjectHandle)
			{
				return;
			}

			// No prompt when the close comes with an exception; a refusal cancels it with
			// CancelledByUserException.
			if (_bChanged && !_bConnectionEstablished && e.Exception == null)
			{
				if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.OK_Cancel, PromptResult.OK, "WarningProjectClosing") != PromptResult.OK)
				{
					e.Cancel(new CancelledByUserException());
					return;
				}
				_bChanged = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserManagementPage));
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._usersGroupBox = new System.Windows.Forms.GroupBox();
			this._importUsersButton = new System.Windows.Forms.Button();
			this._usersView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._deleteUserButton = new System.Windows.Forms.Button();
			this._editUserButton = new System.Windows.Forms.Button();
			this._addUserButton = new System.Windows.Forms.Button();
			this._groupsGroupBox = new System.Windows.Forms.GroupBox();
			this._importGroupsButton = new System.Windows.Forms.Button();
			this._groupsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._deleteGroupButton = new System.Windows.Forms.Button();
			this._editGroupButton = new System.Windows.Forms.Button();
			this._addGroupButton = new System.Windows.Forms.Button();
			this._initTimer = new System.Windows.Forms.Timer(this.components);
			this._saveToDiskDialog = new System.Windows.Forms.SaveFileDialog();
			this._loadFromDiskDialog = new System.Windows.Forms.OpenFileDialog();
			this._updateTimer = new System.Windows.Forms.Timer(this.components);
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._refreshButton = new System.Windows.Forms.ToolStripButton();
			this._separator0 = new System.Windows.Forms.ToolStripSeparator();
			this._loadFromDiskButton = new System.Windows.Forms.ToolStripButton();
			this._saveToDiskButton = new System.Windows.Forms.ToolStripButton();
			this._separator1 = new System.Windows.Forms.ToolStripSeparator();
			this._label1 = new System.Windows.Forms.ToolStripLabel();
			this._labelOnlineUser = new System.Windows.Forms.ToolStripLabel();
			this._labelMode = new System.Windows.Forms.Label();
			this._tableLayoutPanel.SuspendLayout();
			this._usersGroupBox.SuspendLayout();
			this._groupsGroupBox.SuspendLayout();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._usersGroupBox, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._groupsGroupBox, 0, 1);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _usersGroupBox
			// 
			this._usersGroupBox.Controls.Add(this._importUsersButton);
			this._usersGroupBox.Controls.Add(this._usersView);
			this._usersGroupBox.Controls.Add(this._deleteUserButton);
			this._usersGroupBox.Controls.Add(this._editUserButton);
			this._usersGroupBox.Controls.Add(this._addUserButton);
			resources.ApplyResources(this._usersGroupBox, "_usersGroupBox");
			this._usersGroupBox.Name = "_usersGroupBox";
			this._usersGroupBox.TabStop = false;
			// 
			// _importUsersButton
			// 
			resources.ApplyResources(this._importUsersButton, "_importUsersButton");
			this._importUsersButton.Name = "_importUsersButton";
			this._importUsersButton.UseVisualStyleBackColor = true;
			this._importUsersButton.Click += new System.EventHandler(this._importUsersButton_Click);
			// 
			// _usersView
			// 
			resources.ApplyResources(this._usersView, "_usersView");
			this._usersView.AllowColumnReorder = false;
			this._usersView.AutoRestoreSelection = false;
			this._usersView.BackColor = System.Drawing.SystemColors.Window;
			this._usersView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._usersView.DoNotShrinkColumnsAutomatically = false;
			this._usersView.ForceFocusOnClick = false;
			this._usersView.GridLines = false;
			this._usersView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._usersView.HideSelection = false;
			this._usersView.ImmediateEdit = false;
			this._usersView.Indent = 20;
			this._usersView.KeepColumnWidthsAdjusted = true;
			this._usersView.Model = null;
			this._usersView.MultiSelect = false;
			this._usersView.Name = "_usersView";
			this._usersView.NoSearchStrings = false;
			this._usersView.OnlyWhenFocused = false;
			this._usersView.OpenEditOnDblClk = false;
			this._usersView.ReadOnly = false;
			this._usersView.Scrollable = true;
			this._usersView.ShowLines = true;
			this._usersView.ShowPlusMinus = true;
			this._usersView.ShowRootLines = true;
			this._usersView.ToggleOnDblClk = false;
			this._usersView.SelectionChanged += new System.EventHandler(this._usersView_SelectionChanged);
			this._usersView.DoubleClick += new System.EventHandler(this._usersView_DoubleClick);
			// 
			// _deleteUserButton
			// 
			resources.ApplyResources(this._deleteUserButton, "_deleteUserButton");
			this._deleteUserButton.Name = "_deleteUserButton";
			this._deleteUserButton.UseVisualStyleBackColor = true;
			this._deleteUserButton.Click += new System.EventHandler(this._deleteUserButton_Click);
			// 
			// _editUserButton
			// 
			resources.ApplyResources(this._editUserButton, "_editUserButton");
			this._editUserButton.Name = "_editUserButton";
			this._editUserButton.UseVisualStyleBackColor = true;
			this._editUserButton.Click += new System.EventHandler(this._editUserButton_Click);
			// 
			// _addUserButton
			// 
			resources.ApplyResources(this._addUserButton, "_addUserButton");
			this._addUserButton.Name = "_addUserButton";
			this._addUserButton.UseVisualStyleBackColor = true;
			this._addUserButton.Click += new System.EventHandler(this._addUserButton_Click);
			// 
			// _groupsGroupBox
			// 
			this._groupsGroupBox.Controls.Add(this._importGroupsButton);
			this._groupsGroupBox.Controls.Add(this._groupsView);
			this._groupsGroupBox.Controls.Add(this._deleteGroupButton);
			this._groupsGroupBox.Controls.Add(this._editGroupButton);
			this._groupsGroupBox.Controls.Add(this._addGroupButton);
			resources.ApplyResources(this._groupsGroupBox, "_groupsGroupBox");
			this._groupsGroupBox.Name = "_groupsGroupBox";
			this._groupsGroupBox.TabStop = false;
			// 
			// _importGroupsButton
			// 
			resources.ApplyResources(this._importGroupsButton, "_importGroupsButton");
			this._importGroupsButton.Name = "_importGroupsButton";
			this._importGroupsButton.UseVisualStyleBackColor = true;
			this._importGroupsButton.Click += new System.EventHandler(this._importGroupsButton_Click);
			// 
			// _groupsView
			// 
			resources.ApplyResources(this._groupsView, "_groupsView");
			this._groupsView.AllowColumnReorder = false;
			this._groupsView.AutoRestoreSelection = false;
			this._groupsView.BackColor = System.Drawing.SystemColors.Window;
			this._groupsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._groupsView.DoNotShrinkColumnsAutomatically = false;
			this._groupsView.ForceFocusOnClick = false;
			this._groupsView.GridLines = false;
			this._groupsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._groupsView.HideSelection = false;
			this._groupsView.ImmediateEdit = false;
			this._groupsView.Indent = 20;
			this._groupsView.KeepColumnWidthsAdjusted = true;
			this._groupsView.Model = null;
			this._groupsView.MultiSelect = false;
			this._groupsView.Name = "_groupsView";
			this._groupsView.NoSearchStrings = false;
			this._groupsView.OnlyWhenFocused = false;
			this._groupsView.OpenEditOnDblClk = false;
			this._groupsView.ReadOnly = false;
			this._groupsView.Scrollable = true;
			this._groupsView.ShowLines = true;
			this._groupsView.ShowPlusMinus = true;
			this._groupsView.ShowRootLines = true;
			this._groupsView.ToggleOnDblClk = false;
			this._groupsView.SelectionChanged += new System.EventHandler(this._groupsView_SelectionChanged);
			this._groupsView.DoubleClick += new System.EventHandler(this._groupsView_DoubleClick);
			// 
			// _deleteGroupButton
			// 
			resources.ApplyResources(this._deleteGroupButton, "_deleteGroupButton");
			this._deleteGroupButton.Name = "_deleteGroupButton";
			this._deleteGroupButton.UseVisualStyleBackColor = true;
			this._deleteGroupButton.Click += new System.EventHandler(this._deleteGroupButton_Click);
			// 
			// _editGroupButton
			// 
			resources.ApplyResources(this._editGroupButton, "_editGroupButton");
			this._editGroupButton.Name = "_editGroupButton";
			this._editGroupButton.UseVisualStyleBackColor = true;
			this._editGroupButton.Click += new System.EventHandler(this._editGroupButton_Click);
			// 
			// _addGroupButton
			// 
			resources.ApplyResources(this._addGroupButton, "_addGroupButton");
			this._addGroupButton.Name = "_addGroupButton";
			this._addGroupButton.UseVisualStyleBackColor = true;
			this._addGroupButton.Click += new System.EventHandler(this._addGroupButton_Click);
			// 
			// _initTimer
			// 
			this._initTimer.Tick += new System.EventHandler(this._initTimer_Tick);
			// 
			// _saveToDiskDialog
			// 
			this._saveToDiskDialog.DefaultExt = "dum";
			resources.ApplyResources(this._saveToDiskDialog, "_saveToDiskDialog");
			// 
			// _loadFromDiskDialog
			// 
			this._loadFromDiskDialog.DefaultExt = "dum";
			resources.ApplyResources(this._loadFromDiskDialog, "_loadFromDiskDialog");
			// 
			// _updateTimer
			// 
			this._updateTimer.Enabled = true;
			this._updateTimer.Interval = 500;
			this._updateTimer.Tick += new System.EventHandler(this._updateTimer_Tick);
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._refreshButton,
            this._separator0,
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
			this._refreshButton.Click += new System.EventHandler(this._refreshButton_Click);
			// 
			// _separator0
			// 
			this._separator0.Name = "_separator0";
			resources.ApplyResources(this._separator0, "_separator0");
			// 
			// _loadFromDiskButton
			// 
			this._loadFromDiskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._loadFromDiskButton, "_loadFromDiskButton");
			this._loadFromDiskButton.Name = "_loadFromDiskButton";
			this._loadFromDiskButton.Click += new System.EventHandler(this._loadFromDisk_Click);
			// 
			// _saveToDiskButton
			// 
			this._saveToDiskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._saveToDiskButton, "_saveToDiskButton");
			this._saveToDiskButton.Name = "_saveToDiskButton";
			this._saveToDiskButton.Click += new System.EventHandler(this._saveToDiskButton_Click);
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
			// _labelMode
			// 
			resources.ApplyResources(this._labelMode, "_labelMode");
			this._labelMode.Name = "_labelMode";
			// 
			// UserManagementPage
			// 
			this.Controls.Add(this._labelMode);
			this.Controls.Add(this._toolStrip);
			this.Controls.Add(this._tableLayoutPanel);
			resources.ApplyResources(this, "$this");
			this.Name = "UserManagementPage";
			this._tableLayoutPanel.ResumeLayout(false);
			this._usersGroupBox.ResumeLayout(false);
			this._groupsGroupBox.ResumeLayout(false);
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
}
