/*
 * Shows the applications stored on the online device in a one-column tree table and lets the user
 * refresh that list, remove selected or all applications, and open detail or content dialogs for a
 * single selected application. OnLoad and every ActivePathChanged event call Reset, which installs
 * a fresh ApplicationsModel holding only a hint row. The Refresh button rebuilds the model and has
 * it read the names over a shared device connection. The remove buttons prompt the user and then
 * run standard commands by GUID. Each action disables the buttons via UpdateControlStates(true)
 * and re-evaluates them via UpdateControlStates(false) in a finally block.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_applications.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Applications.htm")]
	public class ApplicationsPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance2
	{
		/// <summary>
		/// Identifies the standard command that the Remove All button executes through the command
		/// manager.
		/// </summary>
		private static readonly Guid GUID_REMOVEAPPLICATIONS_CMD = 
			new Guid("{F6818F3A-4BB9-43E5-98B9-F122EE191717}");
		
		/// <summary>
		/// Identifies the standard command that the Remove button executes.
		/// </summary>
		private static readonly Guid GUID_REMOVEAPPLICATION_CMD = 
			new Guid("{03178CC9-C563-4066-9D26-3F374ADBBAE4}");

		/// <summary>
		/// Assigned only by Initialize and dereferenced without a null check by OnHandleDestroyed,
		/// RefreshList, UpdateControlStates and the lookups, so Initialize must run before the
		/// handle is destroyed or any button is used.
		/// </summary>
		private DeviceCommunicationEditor _comEditor;

		private Label _label;
		private TreeTableView _applicationsListView;
		private Button _removeButton;
		private Button _removeAllButton;
		private Button _refreshListButton;
		private Button _detailsButton;
		private Button _contentButton;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ApplicationsPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Subscribes to path changes so that switching the communication path discards a list read
		/// over the old path and shows the hint row again.
		/// </summary>
		public void Initialize(DeviceCommunicationEditor comEditor)
		{
			_comEditor = comEditor;
			if (_comEditor.ClassicComPage != null)
				_comEditor.ClassicComPage.ActivePathChanged += new ActivePathChangedEventHandler(OnActivePathChanged);
		}
		/// <summary>
		/// Unsubscribing with a new delegate instance works because delegates compare equal by
		/// target and method.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			if (_comEditor.ClassicComPage != null)
				_comEditor.ClassicComPage.ActivePathChanged -= new ActivePathChangedEventHandler(OnActivePathChanged);
			
			base.OnHandleDestroyed(e);
		}
		private void OnActivePathChanged(object sender, EventArgs e)
		{
			Reset();
		}
		/// <summary>
		/// A new model replaces the old one, so its only row is the refresh hint; since that row is
		/// not an ApplicationNode, both remove buttons end up disabled.
		/// </summary>
		public void Reset()
		{
			_applicationsListView.Model = new ApplicationsModel();
			Model.Reset();
			UpdateControlStates(false);
		}

		/// <summary>
		/// The wait cursor and disabled buttons are restored in finally even if the read fails.
		/// Device errors are turned into rows inside Model.Refresh, but a null device object makes
		/// Refresh throw ArgumentNullException past this method.
		/// </summary>
		protected void RefreshList()
		{
			try
			{
				UpdateControlStates(true);
				this.Cursor = Cursors.WaitCursor;
				// Model reads its value back from the view, so the view must hold the new model
				// before Model.Refresh is called.
				_applicationsListView.Model = new ApplicationsModel();
				IDeviceObject devObj = _comEditor.GetDeviceObject(false);
				Debug.Assert(devObj != null);
				Model.Refresh(devObj);
			}
			finally
			{
				UpdateControlStates(false);
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Reset();
		}

		/// <summary>
		/// Returns null until the first Reset, because the designer sets the view's model to null.
		/// </summary>
		private ApplicationsModel Model
		{
			get{ return (ApplicationsModel)_applicationsListView.Model; }
		}
		/// <summary>
		/// Collects the column-0 text of the selected rows that are ApplicationNode instances.
		/// Hint, error and "no applications" rows are skipped, so selecting only such a row yields
		/// an empty array.
		/// </summary>
		private string[] SelectedApplications
		{
			get
			{
				ArrayList arrApps = new ArrayList(); 
				foreach (TreeTableViewNode viewNode in _applicationsListView.SelectedNodes)
				{
					ApplicationNode appNode = _applicationsListView.GetModelNode(viewNode) as ApplicationNode;
					if (appNode != null)
						arrApps.Add(appNode.GetValue(0).ToString());
				}
				string[] sa = new string[arrApps.Count];
				arrApps.CopyTo(sa);
				return sa;
			}
		}
		/// <summary>
		/// Same as SelectedApplications but over all top-level rows, giving the names Remove All
		/// would delete.
		/// </summary>
		private string[] ExistingApplications
		{
			get
			{
				ArrayList arrApps = new ArrayList(); 
				foreach (TreeTableViewNode viewNode in _applicationsListView.Nodes)
				{
					ApplicationNode appNode = _applicationsListView.GetModelNode(viewNode) as ApplicationNode;
					if (appNode != null)
						arrApps.Add(appNode.GetValue(0).ToString());
				}
				string[] sa = new string[arrApps.Count];
				arrApps.CopyTo(sa);
				return sa;
			}
		}
		/// <summary>
		/// With true, all five buttons are disabled. With false, Refresh is enabled, Remove needs
		/// at least one selected application, Remove All needs at least one listed, and Details
		/// needs exactly one. The Content button stays hidden unless the target's runtime version
		/// is at least 3.5.0.0.
		/// </summary>
		private void UpdateControlStates(bool bDisableAll)
		{
			if (bDisableAll)
			{
				_refreshListButton.Enabled = false;
				_removeButton.Enabled = false;
				_removeAllButton.Enabled = false;
				_detailsButton.Enabled = false;
				_contentButton.Enabled = false;
			}
			else
			{
				_refreshListButton.Enabled = true;
				_removeButton.Enabled = SelectedApplications.Length > 0;
				_removeAllButton.Enabled = ExistingApplications.Length > 0;
				_detailsButton.Enabled = SelectedApplications.Length == 1;
				_contentButton.Visible = false;

				IDeviceObject devObj = _comEditor.GetDeviceObject(false);
				// Returning here leaves the Content button hidden and skips the column width
				// adjustment.
				if (devObj == null)
					return;

				ITargetSettings targSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
				if (targSettings == null)
					return;

				string sRuntimeVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(targSettings);
				try
				{
					if (new Version(sRuntimeVersion) >= new Version("3.5.0.0"))
					{
						_contentButton.Visible = true;
						_contentButton.Enabled = SelectedApplications.Length == 1;
					}
				}
				catch{}

				// Sizes the single column to the widest visible text plus 6 pixels, with a minimum
				// of 100. Texts measuring 80 and 150 give 156. Any failure falls back to a width
				// of 1000.
				if (_applicationsListView != null && _applicationsListView.Columns.Count == 1)
				{
					try
					{
						using (Graphics g =_applicationsListView.CreateGraphics())
						{
							int maxWidth = 100;
							for (int i = 0; i < _applicationsListView.VisibleRowCount; i++)
							{
								TreeTableViewNode node = _applicationsListView.GetNodeAtRow(i);
								int actWidth = g.MeasureString(node.CellValues[0].ToString(), _applicationsListView.Font).ToSize().Width + 6;
								if (actWidth > maxWidth)
									maxWidth = actWidth;
							}
							_applicationsListView.Columns[0].Width = maxWidth;
						}
					}
					catch { _applicationsListView.Columns[0].Width = 1000; }
				}
			}
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationsPage));
			this._label = new System.Windows.Forms.Label();
			this._applicationsListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._removeButton = new System.Windows.Forms.Button();
			this._removeAllButton = new System.Windows.Forms.Button();
			this._refreshListButton = new System.Windows.Forms.Button();
			this._detailsButton = new System.Windows.Forms.Button();
			this._contentButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _label
			// 
			resources.ApplyResources(this._label, "_label");
			this._label.Name = "_label";
			// 
			// _applicationsListView
			// 
			resources.ApplyResources(this._applicationsListView, "_applicationsListView");
			this._applicationsListView.BackColor = System.Drawing.SystemColors.Window;
			this._applicationsListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._applicationsListView.DoNotShrinkColumnsAutomatically = false;
			this._applicationsListView.GridLines = false;
			this._applicationsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._applicationsListView.HideSelection = false;
			this._applicationsListView.ImmediateEdit = false;
			this._applicationsListView.Indent = 20;
			this._applicationsListView.KeepColumnWidthsAdjusted = true;
			this._applicationsListView.Model = null;
			this._applicationsListView.MultiSelect = true;
			this._applicationsListView.Name = "_applicationsListView";
			this._applicationsListView.OpenEditOnDblClk = false;
			this._applicationsListView.ReadOnly = false;
			this._applicationsListView.Scrollable = true;
			this._applicationsListView.ShowLines = false;
			this._applicationsListView.ShowPlusMinus = false;
			this._applicationsListView.ShowRootLines = false;
			this._applicationsListView.SelectionChanged += new System.EventHandler(this.OnApplicationsListViewSelectionChanged);
			// 
			// _removeButton
			// 
			resources.ApplyResources(this._removeButton, "_removeButton");
			this._removeButton.Name = "_removeButton";
			this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
			// 
			// _removeAllButton
			// 
			resources.ApplyResources(this._removeAllButton, "_removeAllButton");
			this._removeAllButton.Name = "_removeAllButton";
			this._removeAllButton.Click += new System.EventHandler(this.OnRemoveAllButtonClick);
			// 
			// _refreshListButton
			// 
			resources.ApplyResources(this._refreshListButton, "_refreshListButton");
			this._refreshListButton.Name = "_refreshListButton";
			this._refreshListButton.Click += new System.EventHandler(this.OnRefreshListButtonClick);
			// 
			// _detailsButton
			// 
			resources.ApplyResources(this._detailsButton, "_detailsButton");
			this._detailsButton.Name = "_detailsButton";
			this._detailsButton.Click += new System.EventHandler(this._detailsButton_Click);
			// 
			// _contentButton
			// 
			resources.ApplyResources(this._contentButton, "_contentButton");
			this._contentButton.Name = "_contentButton";
			this._contentButton.Click += new System.EventHandler(this._contentButton_Click);
			// 
			// ApplicationsPage
			// 
			this.Controls.Add(this._contentButton);
			this.Controls.Add(this._detailsButton);
			this.Controls.Add(this._refreshListButton);
			this.Controls.Add(this._removeAllButton);
			this.Controls.Add(this._removeButton);
			this.Controls.Add(this._applicationsListView);
			this.Controls.Add(this._label);
			this.Name = "ApplicationsPage";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void OnApplicationsListViewSelectionChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates(false);
		}

		private void OnRefreshListButtonClick(object sender, EventArgs e)
		{
			RefreshList();
		}
		/// <summary>
		/// Deletes the currently selected applications on the device through the model, which
		/// refreshes the list afterwards.
		/// </summary>
		public void RemoveApplications()
		{
			IDeviceObject devObj = _comEditor.GetDeviceObject(false);
			Model.RemoveApplications(devObj, SelectedApplications);
		}
		/// <summary>
		/// Deletes every listed application name through the model, which refreshes the list
		/// afterwards.
		/// </summary>
		public void RemoveAllApplications()
		{
			IDeviceObject devObj = _comEditor.GetDeviceObject(false);
			Model.RemoveApplications(devObj, ExistingApplications);
		}

		/// <summary>
		/// Any prompt result other than OK aborts, and Cancel is the default choice. The cursor and
		/// button states are restored even if the command throws.
		/// </summary>
		private void OnRemoveButtonClick(object sender, EventArgs e)
		{
			if (APEnvironment.MessageService.Prompt(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "PromptRemoveApplication"), PromptChoice.OKCancel, PromptResult.Cancel, "Prompt_RemoveApplication", null) != PromptResult.OK)
				return;
			
			try
			{
				UpdateControlStates(true);
				this.Cursor = Cursors.WaitCursor;
				((ICommandManager2)((IEngine)APEnvironment.Engine).CommandManager).ExecuteStandardCommand(GUID_REMOVEAPPLICATION_CMD, false);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				UpdateControlStates(false);
			}
		}

		/// <summary>
		/// Same flow as the Remove button, with its own prompt text and command GUID.
		/// </summary>
		private void OnRemoveAllButtonClick(object sender, EventArgs e)
		{
			if (APEnvironment.MessageService.Prompt(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "PromptRemoveAllApplications"), PromptChoice.OKCancel, PromptResult.Cancel, "Prompt_RemoveAllApplications") != PromptResult.OK)
				return;
			
			try
			{
				UpdateControlStates(true);
				this.Cursor = Cursors.WaitCursor;
				((ICommandManager2)((IEngine)APEnvironment.Engine).CommandManager).ExecuteStandardCommand(GUID_REMOVEAPPLICATIONS_CMD, false);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				UpdateControlStates(false);
			}
		}

		public Control Control
		{
			get{ return this; }
		}
		public Icon Icon
		{
			get{ return null; }
		}
		public string PageName
		{
			get{ return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "ApplicationsPageName"); }
		}
		public string PageIdentifier
		{
			get{ return "ApplicationsPage"; }
		}
		public bool HasOnlineMode
		{
			get{ return true; }
		}

		/// <summary>
		/// Every failure path shows the same error and returns, and finally re-enables the buttons.
		/// The single selected name is resolved to a project object, and its online counterpart
		/// must support IOnlineApplication10 to read the application info.
		/// </summary>
		private void _detailsButton_Click(object sender, EventArgs e)
		{
			try
			{
				UpdateControlStates(true);

				// Repeats the enable rule for Details because the code below relies on exactly one
				// selected name.
				if (SelectedApplications.Length != 1)
				{
					APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}

				string stApp = SelectedApplications[0];
				Guid appGuid = FindAppByName(stApp);
				if (appGuid == Guid.Empty)
				{
					APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}

				IOnlineApplication10 onlineApp = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication10;
				if (onlineApp == null)
				{
					APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}
				IOnlineApplicationInfo onlineAppInfo = onlineApp.ReadApplicationInfo();
				if (onlineAppInfo == null)
				{
					APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}

				IOnlineApplicationInfo2 onlineAppInfo2 = onlineAppInfo as IOnlineApplicationInfo2;
				// The compiler version is passed as null when the info object does not implement
				// IOnlineApplicationInfo2.
				string stCompilerVersion = onlineAppInfo2 == null ? null : onlineAppInfo2.CompilerVersion;

				IOnlineApplication14 onlineApp14 = onlineApp as IOnlineApplication14;
				// The content is read here, but its return value is not used.
				if (onlineApp14 != null)
					onlineApp14.ReadApplicationContent();

				ApplicationDetailsDialog dlg = new ApplicationDetailsDialog();
				// The modification time is formatted in the current culture as a long date
				// followed by a short time.
				dlg.Initialize(
					onlineAppInfo.ProjectName,
					onlineAppInfo.LastModification.ToLongDateString() + " " + onlineAppInfo.LastModification.ToShortTimeString(),
					onlineAppInfo.Profile,
					onlineAppInfo.Author,
					onlineAppInfo.Version,
					stCompilerVersion,
					onlineAppInfo.Description);
				dlg.ShowDialog(this);
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
			}
			finally
			{
				UpdateControlStates(false);
			}
		}
		/// <summary>
		/// Starts the search at the device object edited in the frame. Returns Guid.Empty when
		/// there is no frame or editor.
		/// </summary>
		Guid FindAppByName(string stName)
		{
			if (_comEditor.DeviceEditorFrame != null && _comEditor.DeviceEditorFrame.Editor != null)
			{
				IMetaObjectStub moDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(_comEditor.DeviceEditorFrame.Editor.ProjectHandle, _comEditor.DeviceEditorFrame.Editor.ObjectGuid);
				Debug.Assert(moDevice != null);
				return FindAppByName(moDevice, stName);
			}
			return Guid.Empty;
		}
		/// <summary>
		/// Searches depth-first: each child is tested as an application object with an exactly
		/// equal name, and then its subtree is searched before the next sibling. The first match in
		/// that order wins when names repeat.
		/// </summary>
		Guid FindAppByName(IMetaObjectStub mosParent, string stName)
		{
			foreach (Guid guidChild in mosParent.SubObjectGuids)
			{
				IMetaObjectStub moSub = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, guidChild);
				Debug.Assert(moSub != null);
				if (typeof(IApplicationObject).IsAssignableFrom(moSub.ObjectType) && moSub.Name == stName)
					return guidChild;
				
				Guid guid = FindAppByName(moSub, stName);
				if (guid != Guid.Empty)
					return guid;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Reads the application content from the device and the offline content from the compile
		/// context, falling back to the reference context. Both are shown side by side, and
		/// failures are handled as in the details handler.
		/// </summary>
		private void _contentButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				UpdateControlStates(true);
				
				if (SelectedApplications.Length != 1)
				{
					APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}
				
				string stApp = SelectedApplications[0];
				Guid appGuid = FindAppByName(stApp);
				if (appGuid == Guid.Empty)
				{
					APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}
				
				IOnlineApplication14 onlineApp = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication14;
				if (onlineApp == null)
				{
					APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}
				IApplicationContent appContentOnline = onlineApp.ReadApplicationContent();
				if (appContentOnline == null)
				{
					APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}
				IApplicationContent appContentOffline = null;
				ICompileContext9 cc = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) as ICompileContext9;
				if (cc != null)
					appContentOffline = cc.GetApplicationContent();
				// If neither context yields content, null is passed to the dialog as the offline
				// side. cc then holds the result of the last lookup and may also be null.
				if (appContentOffline == null)
				{
					cc = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(appGuid) as ICompileContext9;
					if (cc != null)
						appContentOffline = cc.GetApplicationContent();
				}
				ApplicationContentDialog dlg = new ApplicationContentDialog();
				dlg.Initialize(stApp, appContentOnline, appContentOffline, cc);
				dlg.ShowDialog(this);
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
			}
			finally
			{
				UpdateControlStates(false);
			}
		}
	}

	#region classes ApplicationsModel, AbstractApplicationsModelNode, ApplicationNode, ExceptionNode, NoApplicationsPresentNode, RefreshApplicationsNode

	/// <summary>
	/// Holds one leaf row per application name, or a single placeholder row. The only column has an
	/// empty header.
	/// </summary>
	class ApplicationsModel : AbstractTreeTableModel
	{
		public ApplicationsModel()
		{
			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}
		public void Reset()
		{
			UnderlyingModel.ClearRootNodes();
			UnderlyingModel.AddRootNode(new RefreshApplicationsNode());
		}
		/// <summary>
		/// Clears the rows, connects with a fresh cookie, and adds one ApplicationNode per name
		/// read. Any exception becomes one ExceptionNode row. If the device is not available as
		/// IOnlineDevice3, or the list is null or empty, no rows are added and the "no
		/// applications" row is shown.
		/// </summary>
		public void Refresh(IDeviceObject deviceObject)
		{
			if (deviceObject == null)
				throw new ArgumentNullException("deviceObject");

			IOnlineDevice3 onlineDevice = null; 
			object objSharingCookie = null;
			try
			{
				UnderlyingModel.ClearRootNodes();
				onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
				if (onlineDevice != null)
				{
					// The cookie identifies this user of the shared connection and must be the
					// same object passed to SharedDisconnect. It is set before SharedConnect, so a
					// disconnect is attempted even when the connect throws.
					objSharingCookie = new object();
					onlineDevice.SharedConnect(objSharingCookie);

					string[] applicationList = ((IOnlineDevice)onlineDevice).ReadApplicationList();
					if (applicationList != null)
					{
						foreach (string name in applicationList)
							UnderlyingModel.AddRootNode(new ApplicationNode(name));
					}
				}
			}
			catch (Exception exception)
			{
				UnderlyingModel.AddRootNode(new ExceptionNode(exception));
			}
			finally
			{
				if (objSharingCookie != null)
				{
					// Disconnect errors are ignored so they cannot replace the rows already added.
					try { onlineDevice.SharedDisconnect(objSharingCookie); }
					catch {}
				}
			}
			// The sentinel's children are the root rows, so this adds the placeholder only when
			// nothing else was added, including no exception row.
			if (UnderlyingModel.Sentinel.ChildCount == 0)
				UnderlyingModel.AddRootNode(new NoApplicationsPresentNode());
		}
		/// <summary>
		/// For each name, connects if needed, deletes the application, logs out of the matching
		/// project applications, and disconnects only if it had to connect. The connection state is
		/// checked again on every pass. An exception stops the loop for the remaining names and is
		/// reported unless the PLC signals a user cancel. Refresh always runs last.
		/// </summary>
		public void RemoveApplications(IDeviceObject deviceObject, string[] applications)
		{
			bool bIsConnected = false;

			if (deviceObject == null)
				throw new ArgumentNullException("deviceObject");
			if (applications == null)
				throw new ArgumentNullException("applications");
			try
			{
				IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid);
				int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if (onlineDevice != null)
				{
					foreach (string applicationName in applications)
					{
						bIsConnected = onlineDevice.IsConnected;
						if (!onlineDevice.IsConnected)      
						{
							onlineDevice.Connect();			// if we're not already connected, connect now
							bIsConnected = false;
						}
						onlineDevice.DeleteApplication(applicationName);	
						try
						{
							// Project applications are looked up as device name, dot, application
							// name; for example, "PLC" and "App1" give "PLC.App1". Lookup and
							// logout errors are swallowed so they do not stop the loop.
							Guid guidApp = APEnvironment.LanguageModelMgr.GetApplicationGuidByName(deviceObject.MetaObject.Name + "." + applicationName);
							if (guidApp != Guid.Empty)
								LogoutFromRemovedApplication(guidApp, nProjectHandle);
						}
						catch{}
						if (!bIsConnected)            
							onlineDevice.Disconnect();	// if we didn't have a connection at start, we disconnect now
					}
				}
			}
			catch (Exception exc)
			{
				if(!(exc is OperationCanceledByUserNotificationFromPlc))
					APEnvironment.MessageService.Error(exc.Message, "Error_RemoveAppsFailed");
			}
			Refresh(deviceObject);
		}
		/// <summary>
		/// Logs out of the application if it is logged in, then recurses into each sub-object that
		/// is itself an online application, so nested applications are logged out too.
		/// </summary>
		private void LogoutFromRemovedApplication(Guid guidApp, int nProjectHandle)
		{
			IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(guidApp);
			if (oa != null)
			{
				if (oa.IsLoggedIn)
					oa.Logout();
				foreach (Guid guidObj in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApp).SubObjectGuids)
					if (APEnvironment.OnlineMgr.GetApplication(guidObj) != null)
						LogoutFromRemovedApplication(guidObj, nProjectHandle);
			}
		}
	}

	/// <summary>
	/// A read-only leaf with no parent and a single text column. Any other column index throws
	/// ArgumentOutOfRangeException, and SetValue always throws.
	/// </summary>
	abstract class AbstractApplicationsModelNode : ITreeTableNode
	{
		private string _stText;

		public AbstractApplicationsModelNode(string stText)
		{
			_stText = stText;
		}
		public bool HasChildren { get { return false; } }
		public int ChildCount { get{ return 0; } }
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex != 0) throw new ArgumentOutOfRangeException("nColumnIndex");
			return _stText; 
		}
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only."); 
		}
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException();
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}
		public bool IsEditable(int nColumnIndex)
		{
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");
			return false;
		}
		public ITreeTableNode Parent { get { return null; } }
	} // class AbstractApplicationsModelNode

	class ApplicationNode : AbstractApplicationsModelNode
	{
		public ApplicationNode(string stApplication) :
			base (stApplication)
		{}
	} // class ApplicationNode

	/// <summary>
	/// Shows the message in angle brackets, so "Timeout" becomes "&lt;Timeout&gt;".
	/// </summary>
	class ExceptionNode : AbstractApplicationsModelNode
	{
		public ExceptionNode(Exception exception) :
			base ("<" + exception.Message + ">")
		{}
	} // class ExceptionNode

	class NoApplicationsPresentNode : AbstractApplicationsModelNode
	{
		public NoApplicationsPresentNode() :
			base (((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "NoApplicationsPresent"))
		{}
	} // class NoApplicationsPresentNode

	class RefreshApplicationsNode : AbstractApplicationsModelNode
	{
		public RefreshApplicationsNode() :
			base (((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "ApplicationsRefreshListMessage"))
		{}
	} // class RefreshApplicationsNode

	#endregion
} // namespace PELTELOR.ElreVia.DeviceCommunicationEditor
