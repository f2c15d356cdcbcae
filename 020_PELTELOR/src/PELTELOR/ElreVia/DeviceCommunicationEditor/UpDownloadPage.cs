using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Summary description for UpDownload.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute(@"elrevia.chm::/_cds_edt_device_files.htm")] // UpDownload page
	[AssociatedOnlineHelpTopicAttribute(@"elrevia.chm::/Files.htm")] // Parameter editor: Files
	public class UpDownloadPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance2
	{
		#region Fields

		private DeviceCommunicationEditor _comEditor;
		private HostFSOModel _modelHost;
		private RuntimeRFSModel _modelRuntime;
		private System.Windows.Forms.Panel _hostPanel;
		private System.Windows.Forms.Panel _runtimePanel;
		private System.Windows.Forms.Button _uploadButton;
		private System.Windows.Forms.Button _downloadButton;
		private System.Windows.Forms.Panel _syncPanel;
		private IOnlineDevice3 _onlineDevice;
		private IDeviceObject _deviceObject;
		private AbstractFSONode[] _hostNodes;
		private AbstractRTFSNode[] _runtimeNodes;
		private System.Windows.Forms.Panel _messagePanel;
		private System.Windows.Forms.Label _messageLabel;
		private System.Windows.Forms.ToolStrip _hostToolBar;
		private System.Windows.Forms.ToolStripLabel _hostCaptionLabel;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripLabel _hostLocationLabel;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private StretchingToolStripComboBox _hostComboBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton _createHostDirectoryButton;
		private System.Windows.Forms.ToolStripButton _deleteHostItemButton;
		private System.Windows.Forms.ToolStripButton _hostRefreshButton;
		private System.Windows.Forms.ToolStrip _runtimeLocationComboBox;
		private System.Windows.Forms.ToolStripLabel _runtimeCaptionLabel;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripLabel _runtimeLocationLabel;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private StretchingToolStripComboBox _runtimeComboBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripButton _createRuntimeDirectoryButton;
		private System.Windows.Forms.ToolStripButton _deleteRuntimeItemButton;
		private System.Windows.Forms.ToolStripButton _runtimeRefreshButton;
		private TreeTableView _hostTreeTableView;
		private TreeTableView _runtimeTreeTableView;
		private System.ComponentModel.IContainer components;
		private bool _bDuringRuntimePathChange;
		private bool _bDuringDirectoryUpOperation;
		private bool _bDuringHostPathChange;
		private readonly string APPLY_TO_ALL_FILES = "ApplyToAllFiles";

		#endregion

		#region UpDownloadPage Constructor and Initialize;

		/// <summary>
		/// UpDownload Page constructor
		/// </summary>
		public UpDownloadPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			InitializeHostCombo();
			InitializeRuntimeCombo();

			_modelHost = new HostFSOModel();
			_modelRuntime = new RuntimeRFSModel(_runtimeTreeTableView);

			_hostTreeTableView.Model = _modelHost;
			_runtimeTreeTableView.Model = _modelRuntime;
			_downloadButton.Enabled = false;
			_uploadButton.Enabled = false;
			_createRuntimeDirectoryButton.Enabled = false;
			_createHostDirectoryButton.Enabled = false;

			_runtimeComboBox.ComboBox.Enabled = false;

			// init the combo box with image
			_hostComboBox.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			_hostComboBox.ComboBox.MeasureItem += new MeasureItemEventHandler(OnComboBoxMeasureItem);
			_hostComboBox.ComboBox.DrawItem += new DrawItemEventHandler(OnHostComboBoxDrawItem);
			_hostComboBox.ComboBox.SelectedValueChanged += new EventHandler(OnComboBoxSelectedItemChanged);

			_runtimeComboBox.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			_runtimeComboBox.ComboBox.MeasureItem += new MeasureItemEventHandler(OnComboBoxMeasureItem);
			_runtimeComboBox.ComboBox.DrawItem += new DrawItemEventHandler(OnRuntimeComboBoxDrawItem);
			_runtimeComboBox.ComboBox.SelectedValueChanged += new EventHandler(OnRuntimeComboBoxSelectedItemChanged);
		}

		private void OnRuntimeComboBoxSelectedItemChanged(object sender, System.EventArgs e)
		{
			// While a level-up navigation rewrites the combo, selection events are ignored so that
			// they do not start a second refill.
			if(this._bDuringDirectoryUpOperation)
			{
				return;
			}
			_deviceObject = _comEditor.GetDeviceObject(false);
			_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;

			//WaitCursor-Check is only used for Unittests
			bool bSetCursor=true;
			// If a wait cursor is already showing, the caller is already working; the drop-down
			// rebuild is then skipped and the controls stay disabled afterwards.
			if (System.Windows.Forms.Cursor.Current == System.Windows.Forms.Cursors.WaitCursor)
			{
				bSetCursor = false;
			}
			
			this.Cursor = Cursors.WaitCursor;		// start progess cursor

			// This flag guards against re-entry, because RefreshDropDownRuntime sets
			// SelectedIndex, which raises this event again.
			if(!_bDuringRuntimePathChange)
			{
				_bDuringRuntimePathChange = true;
				object connectHandle = new object();
				UpdateControlStates(false);
				try
				{
					string stPath = this._runtimeComboBox.ComboBox.SelectedItem.ToString();
					// if the Runtime is the root directory, then no path should be 
					//displayed
					if(stPath == "/")
					{
						stPath = string.Empty;
					}

					if(bSetCursor)
					{
						this.RefreshDropDownRuntime(stPath);
					}

					// The model switches to the selected path before the connection is opened and
					// the listing is refilled.
					this._modelRuntime.DropDownDestination(stPath);

					_onlineDevice.SharedConnect(connectHandle);
					_modelRuntime.RefillSync(_onlineDevice, _modelRuntime.CurrentPath);
					_runtimeComboBox.ComboBox.Enabled = true;
					_createRuntimeDirectoryButton.Enabled = true;
					return;
				}
				catch(Exception ex)
				{
					if(!(ex is CancelledByUserException) 
						&& !(ex is OperationCanceledException)
						)
					{
						if( !(ex is InteractiveLoginFailedException) || !(((InteractiveLoginFailedException)ex).ShouldBeHandledSilently))
						{
							APEnvironment.MessageService.Error(ex.Message, "Error_UpdatingRuntimeFailed", new object[0]);
						}
					}
					// Any failure that is not a cancel, including a failed login, clears the
					// runtime view and disables its controls.
					this.Reset();
				}
				finally
				{
					this.Cursor = Cursors.Default;
					_bDuringRuntimePathChange = false;
					try
					{
						_onlineDevice.SharedDisconnect(connectHandle);
					}
					catch{} // workaround for Core 2.34
					UpdateControlStates(bSetCursor);
				}
			}
		}

		/// <summary>
		/// RefreshDropDown of the runtime combo box
		/// </summary>
		/// <param name="currentPath"></param>
		private void RefreshDropDownRuntime(string currentPath)
		{
			string stRootDir = @"/";
			object rootDir = stRootDir;

			char[] seperator = {'\\', '/'};
			string[] dirs = currentPath.Split(seperator, StringSplitOptions.RemoveEmptyEntries );

			int iCount = dirs.Length;

			string stPath = string.Empty;
			int iIndex = -1;

			this._runtimeComboBox.Items.Clear();
			
			try
			{
				this._runtimeComboBox.Items.Add(rootDir);

				// The root "/" stays at index 0 with no selection (-1). Otherwise each prefix is
				// added in turn, e.g. "a/b" gives "/", "a", "a/b", and the last entry is selected.
				if(currentPath != stRootDir)
				{
					for(int i = 0; i < dirs.Length; i++)
					{
						// Path.Combine uses '\' on Windows, so the separators are turned back into
						// '/' for controller paths.
						stPath = System.IO.Path.Combine(stPath, dirs[i]).Replace("\\", "/");
						this._runtimeComboBox.Items.Add((object)stPath);
					}
					iIndex = this._runtimeComboBox.Items.Count-1;
				}

				this._runtimeComboBox.ComboBox.SelectedIndex = iIndex;
			}
			catch(Exception e)
			{
				throw e;
			}
			
			this._runtimeTreeTableView.DistributeColumnWidths(new int[] {2,1,1});
		}

		/// <summary>
		/// Draw the items of the runtime combobox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnRuntimeComboBoxDrawItem(object sender, DrawItemEventArgs e)
		{
			Image iconFolder = FileTransferHelper.GetImageFromCommonIcon(CommonIconNames.FOLDER_SMALL);
			Rectangle r = e.Bounds;
			int iPathOffset = 1;

			if ( e.Index < 0 )
				return;

			string stSelectedPath = this._runtimeComboBox.Items[e.Index].ToString();

			e.DrawBackground();
			e.DrawFocusRectangle();

			// show text center vertically
			StringFormat sf = new StringFormat();
			sf.LineAlignment = StringAlignment.Center;

			string stRoot = System.IO.Path.GetPathRoot(stSelectedPath);
			char[] seperator = {'\\', '/'};
			string[] path = stSelectedPath.Split(seperator, StringSplitOptions.RemoveEmptyEntries );

			int iCount = path.Length;
			if(iCount > 0)
			{
				if((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
				{
					stSelectedPath = path[iCount-1];

					// In the list, each item is indented 10 px per path level, so the entries look
					// like a tree. The edit portion always draws at offset 1.
					if(this._runtimeComboBox.ComboBox.Width > iCount)
					{
						iPathOffset = iCount*10;
					}
				}
			}

			if((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
			{
				iPathOffset = 1;
			}

			// new position considering Folder size
			Rectangle imgPos = new Rectangle(
				iPathOffset+r.Left+1, 
				r.Top+1, 
				_runtimeComboBox.ComboBox.ItemHeight-2, 
				_runtimeComboBox.ComboBox.ItemHeight);

			Size imgSize = imgPos.Size;

			Rectangle textPos = new Rectangle(
				iPathOffset+r.Left+1+imgSize.Width+3,
				r.Top, 
				r.Width-imgSize.Width-3,
				r.Height);

			// draw image once at new position
			e.Graphics.DrawImage(iconFolder, imgPos);

			e.Graphics.DrawString(
				stSelectedPath,
				e.Font,
				new SolidBrush(e.ForeColor),
				textPos,
				sf);
		}

		/// <summary>
		/// handle the selection changed event of the host comobo box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnComboBoxSelectedItemChanged(object sender, EventArgs e)
		{
			if(!_bDuringHostPathChange)
			{
				_bDuringHostPathChange = true;
				try
				{
					string stPath = this._hostComboBox.ComboBox.SelectedItem.ToString();
					this._modelHost.CurrentFolder = stPath;
					RefreshDropDownHost(this._modelHost.CurrentFolder);
				}
				finally
				{
					_bDuringHostPathChange = false;
				}
			}
		}

		[DllImport("Shell32.dll", CharSet=CharSet.Ansi)]
		[SuppressUnmanagedCodeSecurity]
		private static extern IntPtr SHGetFileInfo(string pszPath,uint dwFileAttributes,ref SHFILEINFO psfi,uint cbSizeFileInfo, uint uFlags);

		public static System.Drawing.Icon GetIconForFile(string stName)
		{
			return GetIconForFile( stName, 0);
		}

		/// <summary>
		/// Gets the icon for a file.
		/// </summary>
		public static System.Drawing.Icon GetIconForFile(string stName, uint nAdditionalFlags)
		{
			SHFILEINFO	shfi = new SHFILEINFO();

			// SHGFI_ICON - we want the icon returned in shfi.hIcon
			// SHGFI_SMALLICON - we want the small icon
			uint uFlags = 0x000000100 | /*SHGFI_ICON*/ 0x000000001 /*SHGFI_SMALLICON*/;

			uFlags |= nAdditionalFlags;

			// Retrieve the icon
			SHGetFileInfo( stName, 0, ref shfi, (uint)Marshal.SizeOf(shfi),  uFlags);

			System.Drawing.Icon icon = null;
			if( shfi.hIcon != IntPtr.Zero )
			{
				// Convert it to an .NET icon - this will copy the icon we need and not the full shell list of icons
				icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(shfi.hIcon).Clone();
	
				// Release the icon of the shell
				User32.DestroyIcon(shfi.hIcon);
			}
			return icon;
		}
		
		/// <summary>
		/// Draw the items of the host combobox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnHostComboBoxDrawItem(object sender, DrawItemEventArgs e)
		{
			Rectangle r = e.Bounds;

			if ( e.Index == -1 )
				return;

			string stSelectedPath = this._hostComboBox.Items[e.Index].ToString();
			string stPath = stSelectedPath;

			int iPathOffset = 1;

			e.DrawBackground();
			e.DrawFocusRectangle();

			// show text center vertically
			StringFormat sf = new StringFormat();
			sf.LineAlignment = StringAlignment.Center;

			string stRoot = System.IO.Path.GetPathRoot(stPath);
			char[] seperator = {'\\', '/'};
			string[] path = stPath.Split(seperator, StringSplitOptions.RemoveEmptyEntries );

			int iCount = path.Length;
			// The host needs more than one part before it indents, because the drive itself
			// ("C:\") is one part.
			if(iCount > 1)
			{
				if((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
				{
					stPath = path[iCount-1];
					if(this._hostComboBox.ComboBox.Width > iCount)
					{
						iPathOffset = iCount*10;
					}
					
				}
			}

			// position of image
			Rectangle imgPos = new Rectangle(
				iPathOffset+r.Left+1, 
				r.Top+1, 
				_hostComboBox.ComboBox.ItemHeight-2, 
				_hostComboBox.ComboBox.ItemHeight);

			Size imgSize = imgPos.Size;

			// position of text
			Rectangle textPos = new Rectangle(
				iPathOffset+r.Left+1+imgSize.Width+3,
				r.Top, 
				r.Width-imgSize.Width-3,
				r.Height);

			Icon iconFolder = GetIconForFile(stSelectedPath);
			if(iconFolder != null)
			{
				e.Graphics.DrawIcon(iconFolder, imgPos);
			}

			e.Graphics.DrawString(
				stPath,
				e.Font,
				new SolidBrush(e.ForeColor),
				textPos,
				sf);
		}

		/// <summary>
		/// Measure the items of the comobox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnComboBoxMeasureItem(object sender, MeasureItemEventArgs e)
		{
			const int driveHeight = 45;
			const int rootHeight = 20;
			const int folderHeight = 35;

			// Only indexes 0 to 2 get their own heights; the combos use OwnerDrawFixed, so these
			// measurements have no effect there.
			switch(e.Index)
			{
                case 0:  //  drives
					e.ItemHeight = driveHeight;
					break;
				case 1:  //  root
					e.ItemHeight = rootHeight;
					break;
				case 2:  //  folders
					e.ItemHeight = folderHeight;
					break;
			}

			e.ItemWidth = 260;
		}

		/// <summary>
		/// init runtime comboBox
		/// </summary>
		private void InitializeRuntimeCombo()
		{
			this._runtimeComboBox.Items.Add(@"/");
		}
		
		/// <summary>
		/// init Host comobo box
		/// </summary>
		private void InitializeHostCombo()
		{
			string [] logicalDrives = System.Environment.GetLogicalDrives();

			foreach(string stDrive in logicalDrives)
			{
				this._hostComboBox.Items.Add(stDrive);
			}
		}

		/// <summary>
		/// reset Runtime model
		/// </summary>
		public void Reset()
		{
			if (_runtimeTreeTableView.Model == null)
			{
				_runtimeTreeTableView.Model = new RuntimeRFSModel (_runtimeTreeTableView);
			}
			((RuntimeRFSModel) _runtimeTreeTableView.Model).Reset();
			_runtimeTreeTableView.AdjustColumnWidth(0, true);
			int iColumn = (_runtimeTreeTableView.Columns[0]).Width;
			
			int iWidth = this._runtimeTreeTableView.Width - iColumn - 4;
			if(iWidth < 0)
			{
				iWidth = 0;
			}
			_runtimeTreeTableView.Columns[1].Width = iWidth/2;
			_runtimeTreeTableView.Columns[2].Width = iWidth/2;

			this._runtimeComboBox.Items.Clear();

			this._runtimeComboBox.Enabled = false;
			_createRuntimeDirectoryButton.Enabled = false;
			this._deleteRuntimeItemButton.Enabled = false;
			this._downloadButton.Enabled = false;
			this._uploadButton.Enabled = false;
		}

		/// <summary>
		/// override Load event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			this.Reset();
		}

		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="comEditor"></param>
		public void Initialize(DeviceCommunicationEditor comEditor)
		{
			this._comEditor = comEditor;
		}

		#endregion

		#region Temporary code

		/// <summary>
		/// Override OnHandleCreated
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated (e);

			// Use half of the width for the first column and the rest for the other two
			_hostTreeTableView.DistributeColumnWidths(new int[] {2,1,1});
			_runtimeTreeTableView.DistributeColumnWidths(new int[] {2,1,1});

			this.SetResources();
		}

		/// <summary>
		/// set resource
		/// </summary>
		private void SetResources()
		{
			_createHostDirectoryButton.Image = Icons.FOLDER;
			_deleteHostItemButton.Image = Icons.DELETE;
			_hostRefreshButton.Image = Icons.REFRESH;
			_createRuntimeDirectoryButton.Image = Icons.FOLDER;
			_deleteRuntimeItemButton.Image = Icons.DELETE;
			_runtimeRefreshButton.Image = Icons.REFRESH;
		}
		
		/// <summary>
		/// Refresh host
		/// </summary>
		protected void RefreshHost()
		{}

		/// <summary>
		/// Override Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose( disposing );
		}

		/// <summary>
		/// Override OnSizeChanged
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			
			// The host and runtime panels each take half of the width that the sync panel leaves
			// free, and the message panel takes the bottom strip.
			this._hostPanel.Bounds = new Rectangle(0, 0, (this.Width-this._syncPanel.Width) / 2, this.Height - this._messagePanel.Height);
			this._runtimePanel.Bounds = new Rectangle(this._hostPanel.Width + this._syncPanel.Width, 0, (this.Width-this._syncPanel.Width) / 2, this.Height - this._messagePanel.Height);
			this._syncPanel.Bounds = new Rectangle((this.Width-this._syncPanel.Width) / 2, 0, this._syncPanel.Width, this.Height - this._messagePanel.Height);
			this._messagePanel.Bounds = new Rectangle(0, this._hostPanel.Height, this._runtimePanel.Width + this._hostPanel.Width + this._syncPanel.Width, this.Height - this._runtimePanel.Height); 
			// The two transfer buttons are placed one button height above and below the vertical
			// center.
			this._uploadButton.Top = (this.Height + 2 * this._downloadButton.Height) / 2;
			this._downloadButton.Top = (this.Height - 2 * this._uploadButton.Height) / 2;
		}

		#endregion
		#region Selection

		/// <summary>
		/// Get all selected host directories
		/// </summary>
		private string[] SelectedHostDirectories()
		{
			ArrayList list = new ArrayList();
			foreach(TreeTableViewNode node in _hostTreeTableView.SelectedNodes)
			{
				AbstractFSONode fsoNode = this._hostTreeTableView.GetModelNode(node) as AbstractFSONode;
				if(fsoNode != null && fsoNode is DirectoryNode)
				{
					list.Add(fsoNode.Name);
				}
			}
			string[] selected = new string[list.Count];
			list.CopyTo(selected);
			return selected;
		}

		/// <summary>
		/// Get all selected host files
		/// </summary>
		private string[] SelectedHostFiles()
		{
			ArrayList list = new ArrayList();
			foreach(TreeTableViewNode node in _hostTreeTableView.SelectedNodes)
			{
				AbstractFSONode fsoNode = this._hostTreeTableView.GetModelNode(node) as AbstractFSONode;
				if(fsoNode != null && fsoNode is FileNode)
				{
					list.Add(fsoNode.Name);
				}
			}
			string[] selected = new string[list.Count];
			list.CopyTo(selected);
			return selected;
		}

		/// <summary>
		/// Get all selected runtime directories
		/// </summary>
		private string[] SelectedRuntimeDirectories()
		{
			ArrayList list = new ArrayList();
			string[] selected = null;
			
			try
			{
				foreach(TreeTableViewNode node in _runtimeTreeTableView.SelectedNodes)
				{
					AbstractRTFSNode RTFSNode = this._runtimeTreeTableView.GetModelNode(node) as AbstractRTFSNode;
					if(RTFSNode != null && RTFSNode is DirectoryNodeRT)
					{
						list.Add(RTFSNode.Destination);
					}
				}
				selected = new string[list.Count];
				list.CopyTo(selected);
			} 
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "Error_SelectingRuntimeDirFailed", new object[0]);
			}
			// If an exception is raised and reported, this returns null instead of an empty array,
			// so callers have to check for null.
			return selected;
		}

		/// <summary>
		/// Get all selected runtime files
		/// </summary>
		private string[] SelectedRuntimeFiles()
		{
			ArrayList list = new ArrayList();
			string[] selected = null;
			
			try
			{
				foreach(TreeTableViewNode node in _runtimeTreeTableView.SelectedNodes)
				{
					AbstractRTFSNode RTFSNode = this._runtimeTreeTableView.GetModelNode(node) as AbstractRTFSNode;
					if(RTFSNode != null && RTFSNode is FileNodeRT)
					{
						list.Add(RTFSNode.Destination);
					}
				}
				selected = new string[list.Count];
				list.CopyTo(selected);
			} 
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "Error_SelectingRuntimeFilesFailed", new object[0]);
			}
			return selected;
		}

		/// <summary>
		/// Returns all selected nodes of the runtime tree view; is performance optimized
		/// </summary>
		private AbstractRTFSNode[] SelectedRuntimeNodes()
		{
			AbstractRTFSNode[] nodes = new AbstractRTFSNode[_runtimeTreeTableView.SelectedNodes.Count];
			int index = 0;
			foreach(TreeTableViewNode node in _runtimeTreeTableView.SelectedNodes)
			{
				nodes[index] = this._runtimeTreeTableView.GetModelNode(node) as AbstractRTFSNode;
				index++;
			}
			return(nodes);
		}

		/// <summary>
		/// Returns all selected nodes of the hoist tree view; is performance optimized
		/// </summary>
		private AbstractFSONode[] SelectedHostNodes()
		{
			AbstractFSONode[] nodes = new AbstractFSONode[_hostTreeTableView.SelectedNodes.Count];
			int index = 0;
			foreach(TreeTableViewNode node in _hostTreeTableView.SelectedNodes)
			{
				nodes[index] = this._hostTreeTableView.GetModelNode(node) as AbstractFSONode;
				index++;
			}
			return(nodes);
		}
		#endregion
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpDownloadPage));
			this._hostPanel = new System.Windows.Forms.Panel();
			this._hostTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._hostToolBar = new System.Windows.Forms.ToolStrip();
			this._hostCaptionLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._hostLocationLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._hostComboBox = new PELTELOR.ElreVia.DeviceCommunicationEditor.StretchingToolStripComboBox();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this._createHostDirectoryButton = new System.Windows.Forms.ToolStripButton();
			this._deleteHostItemButton = new System.Windows.Forms.ToolStripButton();
			this._hostRefreshButton = new System.Windows.Forms.ToolStripButton();
			this._runtimePanel = new System.Windows.Forms.Panel();
			this._runtimeTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._runtimeLocationComboBox = new System.Windows.Forms.ToolStrip();
			this._runtimeCaptionLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this._runtimeLocationLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this._runtimeComboBox = new PELTELOR.ElreVia.DeviceCommunicationEditor.StretchingToolStripComboBox();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this._createRuntimeDirectoryButton = new System.Windows.Forms.ToolStripButton();
			this._deleteRuntimeItemButton = new System.Windows.Forms.ToolStripButton();
			this._runtimeRefreshButton = new System.Windows.Forms.ToolStripButton();
			this._uploadButton = new System.Windows.Forms.Button();
			this._downloadButton = new System.Windows.Forms.Button();
			this._syncPanel = new System.Windows.Forms.Panel();
			this._messagePanel = new System.Windows.Forms.Panel();
			this._messageLabel = new System.Windows.Forms.Label();
			this._hostPanel.SuspendLayout();
			this._hostToolBar.SuspendLayout();
			this._runtimePanel.SuspendLayout();
			this._runtimeLocationComboBox.SuspendLayout();
			this._syncPanel.SuspendLayout();
			this._messagePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _hostPanel
			// 
			resources.ApplyResources(this._hostPanel, "_hostPanel");
			this._hostPanel.Controls.Add(this._hostTreeTableView);
			this._hostPanel.Controls.Add(this._hostToolBar);
			this._hostPanel.Name = "_hostPanel";
			// 
			// _hostTreeTableView
			// 
			this._hostTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._hostTreeTableView, "_hostTreeTableView");
			this._hostTreeTableView.AutoRestoreSelection = false;
			this._hostTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._hostTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._hostTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._hostTreeTableView.ForceFocusOnClick = false;
			this._hostTreeTableView.GridLines = false;
			this._hostTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._hostTreeTableView.ImmediateEdit = false;
			this._hostTreeTableView.Indent = 20;
			this._hostTreeTableView.KeepColumnWidthsAdjusted = false;
			this._hostTreeTableView.Model = null;
			this._hostTreeTableView.MultiSelect = true;
			this._hostTreeTableView.Name = "_hostTreeTableView";
			this._hostTreeTableView.NoSearchStrings = false;
			this._hostTreeTableView.OnlyWhenFocused = false;
			this._hostTreeTableView.OpenEditOnDblClk = false;
			this._hostTreeTableView.ReadOnly = false;
			this._hostTreeTableView.Scrollable = true;
			this._hostTreeTableView.ShowLines = false;
			this._hostTreeTableView.ShowPlusMinus = false;
			this._hostTreeTableView.ShowRootLines = false;
			this._hostTreeTableView.ToggleOnDblClk = false;
			this._hostTreeTableView.SelectionChanged += new System.EventHandler(this.OnHostSelectionChanged);
			this._hostTreeTableView.Load += new System.EventHandler(this._hostTreeTableView_Load);
			this._hostTreeTableView.DoubleClick += new System.EventHandler(this.OnHostTreeTableViewDoubleClick);
			this._hostTreeTableView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnHostTreeTableViewKeyDown);
			this._hostTreeTableView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnHostTreeTableViewKeyUp);
			// 
			// _hostToolBar
			// 
			resources.ApplyResources(this._hostToolBar, "_hostToolBar");
			this._hostToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._hostToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._hostCaptionLabel,
            this.toolStripSeparator1,
            this._hostLocationLabel,
            this.toolStripSeparator2,
            this._hostComboBox,
            this.toolStripSeparator3,
            this._createHostDirectoryButton,
            this._deleteHostItemButton,
            this._hostRefreshButton});
			this._hostToolBar.Name = "_hostToolBar";
			// 
			// _hostCaptionLabel
			// 
			resources.ApplyResources(this._hostCaptionLabel, "_hostCaptionLabel");
			this._hostCaptionLabel.Name = "_hostCaptionLabel";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _hostLocationLabel
			// 
			this._hostLocationLabel.Name = "_hostLocationLabel";
			resources.ApplyResources(this._hostLocationLabel, "_hostLocationLabel");
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// _hostComboBox
			// 
			this._hostComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._hostComboBox.Name = "_hostComboBox";
			resources.ApplyResources(this._hostComboBox, "_hostComboBox");
			this._hostComboBox.StretchToParent = false;
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// _createHostDirectoryButton
			// 
			this._createHostDirectoryButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._createHostDirectoryButton, "_createHostDirectoryButton");
			this._createHostDirectoryButton.Name = "_createHostDirectoryButton";
			this._createHostDirectoryButton.Click += new System.EventHandler(this.OnHostCreateDirectoryButtonClick);
			// 
			// _deleteHostItemButton
			// 
			this._deleteHostItemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._deleteHostItemButton, "_deleteHostItemButton");
			this._deleteHostItemButton.Name = "_deleteHostItemButton";
			this._deleteHostItemButton.Click += new System.EventHandler(this.OnHostDeleteButtonActivate);
			// 
			// _hostRefreshButton
			// 
			this._hostRefreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._hostRefreshButton, "_hostRefreshButton");
			this._hostRefreshButton.Name = "_hostRefreshButton";
			this._hostRefreshButton.Click += new System.EventHandler(this._hostRefreshButton_Activate);
			// 
			// _runtimePanel
			// 
			resources.ApplyResources(this._runtimePanel, "_runtimePanel");
			this._runtimePanel.Controls.Add(this._runtimeTreeTableView);
			this._runtimePanel.Controls.Add(this._runtimeLocationComboBox);
			this._runtimePanel.Name = "_runtimePanel";
			// 
			// _runtimeTreeTableView
			// 
			this._runtimeTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._runtimeTreeTableView, "_runtimeTreeTableView");
			this._runtimeTreeTableView.AutoRestoreSelection = false;
			this._runtimeTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._runtimeTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._runtimeTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._runtimeTreeTableView.ForceFocusOnClick = false;
			this._runtimeTreeTableView.GridLines = false;
			this._runtimeTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._runtimeTreeTableView.ImmediateEdit = false;
			this._runtimeTreeTableView.Indent = 20;
			this._runtimeTreeTableView.KeepColumnWidthsAdjusted = false;
			this._runtimeTreeTableView.Model = null;
			this._runtimeTreeTableView.MultiSelect = true;
			this._runtimeTreeTableView.Name = "_runtimeTreeTableView";
			this._runtimeTreeTableView.NoSearchStrings = false;
			this._runtimeTreeTableView.OnlyWhenFocused = false;
			this._runtimeTreeTableView.OpenEditOnDblClk = false;
			this._runtimeTreeTableView.ReadOnly = false;
			this._runtimeTreeTableView.Scrollable = true;
			this._runtimeTreeTableView.ShowLines = false;
			this._runtimeTreeTableView.ShowPlusMinus = false;
			this._runtimeTreeTableView.ShowRootLines = false;
			this._runtimeTreeTableView.ToggleOnDblClk = false;
			this._runtimeTreeTableView.SelectionChanged += new System.EventHandler(this.OnRuntimeSelectionChanged);
			this._runtimeTreeTableView.DoubleClick += new System.EventHandler(this.OnRuntimeTreeTableViewDoubleClick);
			this._runtimeTreeTableView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnRuntimeTreeTableViewKeyDown);
			this._runtimeTreeTableView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnRuntimeTreeTableViewKeyUp);
			// 
			// _runtimeLocationComboBox
			// 
			resources.ApplyResources(this._runtimeLocationComboBox, "_runtimeLocationComboBox");
			this._runtimeLocationComboBox.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._runtimeLocationComboBox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._runtimeCaptionLabel,
            this.toolStripSeparator4,
            this._runtimeLocationLabel,
            this.toolStripSeparator5,
            this._runtimeComboBox,
            this.toolStripSeparator6,
            this._createRuntimeDirectoryButton,
            this._deleteRuntimeItemButton,
            this._runtimeRefreshButton});
			this._runtimeLocationComboBox.Name = "_runtimeLocationComboBox";
			// 
			// _runtimeCaptionLabel
			// 
			resources.ApplyResources(this._runtimeCaptionLabel, "_runtimeCaptionLabel");
			this._runtimeCaptionLabel.Name = "_runtimeCaptionLabel";
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// _runtimeLocationLabel
			// 
			this._runtimeLocationLabel.Name = "_runtimeLocationLabel";
			resources.ApplyResources(this._runtimeLocationLabel, "_runtimeLocationLabel");
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// _runtimeComboBox
			// 
			this._runtimeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._runtimeComboBox.Name = "_runtimeComboBox";
			resources.ApplyResources(this._runtimeComboBox, "_runtimeComboBox");
			this._runtimeComboBox.StretchToParent = false;
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// _createRuntimeDirectoryButton
			// 
			this._createRuntimeDirectoryButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._createRuntimeDirectoryButton, "_createRuntimeDirectoryButton");
			this._createRuntimeDirectoryButton.Name = "_createRuntimeDirectoryButton";
			this._createRuntimeDirectoryButton.Click += new System.EventHandler(this.OnRuntimeCreateDirectoryButtonClick);
			// 
			// _deleteRuntimeItemButton
			// 
			this._deleteRuntimeItemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._deleteRuntimeItemButton, "_deleteRuntimeItemButton");
			this._deleteRuntimeItemButton.Name = "_deleteRuntimeItemButton";
			this._deleteRuntimeItemButton.Click += new System.EventHandler(this.OnRuntimeDeleteButtonActivate);
			// 
			// _runtimeRefreshButton
			// 
			this._runtimeRefreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._runtimeRefreshButton, "_runtimeRefreshButton");
			this._runtimeRefreshButton.Name = "_runtimeRefreshButton";
			this._runtimeRefreshButton.Click += new System.EventHandler(this.OnRuntimeRefreshButtonActivate);
			// 
			// _uploadButton
			// 
			resources.ApplyResources(this._uploadButton, "_uploadButton");
			this._uploadButton.Name = "_uploadButton";
			this._uploadButton.Click += new System.EventHandler(this.OnUploadButtonClick);
			// 
			// _downloadButton
			// 
			resources.ApplyResources(this._downloadButton, "_downloadButton");
			this._downloadButton.Name = "_downloadButton";
			this._downloadButton.Click += new System.EventHandler(this.OnDownloadButtonClick);
			// 
			// _syncPanel
			// 
			this._syncPanel.Controls.Add(this._downloadButton);
			this._syncPanel.Controls.Add(this._uploadButton);
			resources.ApplyResources(this._syncPanel, "_syncPanel");
			this._syncPanel.Name = "_syncPanel";
			// 
			// _messagePanel
			// 
			this._messagePanel.AccessibleRole = System.Windows.Forms.AccessibleRole.StatusBar;
			this._messagePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._messagePanel.Controls.Add(this._messageLabel);
			resources.ApplyResources(this._messagePanel, "_messagePanel");
			this._messagePanel.Name = "_messagePanel";
			// 
			// _messageLabel
			// 
			this._messageLabel.AccessibleRole = System.Windows.Forms.AccessibleRole.StatusBar;
			resources.ApplyResources(this._messageLabel, "_messageLabel");
			this._messageLabel.Name = "_messageLabel";
			// 
			// UpDownloadPage
			// 
			this.Controls.Add(this._messagePanel);
			this.Controls.Add(this._runtimePanel);
			this.Controls.Add(this._hostPanel);
			this.Controls.Add(this._syncPanel);
			resources.ApplyResources(this, "$this");
			this.Name = "UpDownloadPage";
			this._hostPanel.ResumeLayout(false);
			this._hostPanel.PerformLayout();
			this._hostToolBar.ResumeLayout(false);
			this._hostToolBar.PerformLayout();
			this._runtimePanel.ResumeLayout(false);
			this._runtimePanel.PerformLayout();
			this._runtimeLocationComboBox.ResumeLayout(false);
			this._runtimeLocationComboBox.PerformLayout();
			this._syncPanel.ResumeLayout(false);
			this._messagePanel.ResumeLayout(false);
			this._messagePanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Browsing of host folders

		/// <summary>
		/// BrowseToSelection
		/// </summary>
		private void BrowseToSelection()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				UpdateControlStates(false);

				TreeTableViewNode node = _hostTreeTableView.FocusedNode;
				AbstractFSONode fsoNode = this._hostTreeTableView.GetModelNode(node) as AbstractFSONode; 
				if(fsoNode == null)
				{
					return;
				}

				if (!(fsoNode is FileNode))
				{
					_hostTreeTableView.BeginUpdate();
					// BeginUpdate is paired with EndUpdate in the finally block. An early return
					// before this point still calls EndUpdate without a BeginUpdate.
					this._modelHost.CurrentFolder = fsoNode.Name;
					
					if (_hostTreeTableView.Nodes.Count > 0)
					{
						_hostTreeTableView.Nodes[ 0 ].Selected = true;
						_hostTreeTableView.Nodes[ 0 ].Focus(0);
					}
				}
			}
			finally
			{
				try
				{
					// The flag stops OnComboBoxSelectedItemChanged from feeding back into itself
					// while the drop-down is rebuilt.
					if(!_bDuringHostPathChange)
					{
						_bDuringHostPathChange = true;
						this.RefreshDropDownHost(this._modelHost.CurrentFolder);
					}
					_hostComboBox.ComboBox.SelectedItem = this._modelHost.CurrentFolder;
				}
				finally
				{
					_bDuringHostPathChange = false;
				}
				
				_hostTreeTableView.EndUpdate();
				this.Cursor = Cursors.Default;
				// During an online operation the runtime model still owns the controls, so they
				// stay disabled.
				if(!((RuntimeRFSModel) this._runtimeTreeTableView.Model).IsInOnlineOperation)
				{
					UpdateControlStates(true);
				}
			}
		}

		/// <summary>
		/// event handler for refreshing the runtime host
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnRuntimeRefreshButtonActivate (object sender, System.EventArgs e)
		{
			bool bFocusHost = this._hostTreeTableView.ContainsFocus;

			try
			{
				this.UpdateControlStates(false);
				this.RefreshDropDownRuntime(_modelRuntime.CurrentPath);
			}
			catch(Exception e2)
			{
				if(!(e2 is OperationCanceledException))
				{
					APEnvironment.MessageService.Error(e2.Message, "Error_RefreshRuntimeFailed", new object[0]);
				}
			}
			finally
			{
				if(!((RuntimeRFSModel) this._runtimeTreeTableView.Model).IsInOnlineOperation)
				{
					this.UpdateControlStates(true);
					if(bFocusHost)
					{
						this._hostTreeTableView.Focus();
						this.OnHostSelectionChanged(this, System.EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Refresh DropDown of host
		/// </summary>
		/// <param name="currentPath">current path</param>
		private void RefreshDropDownHost(string currentPath)
		{
			int iIndex = -1; // index of item which displays currentPath
			string stPath = string.Empty;
			string stRoot = string.Empty;

			if(currentPath!=string.Empty)
			{
				// path of root-directory
				stRoot = System.IO.Path.GetPathRoot(currentPath); 
			}
			char[] seperator = {'\\', '/'};
			string[] dirs = currentPath.Split(seperator, StringSplitOptions.RemoveEmptyEntries );

			int iCount = dirs.Length;

			string[] aLogicalDrives = System.Environment.GetLogicalDrives();

			try
			{
				this._hostComboBox.Items.Clear();
			
				foreach(string item in aLogicalDrives)
				{
					this._hostComboBox.Items.Add(item);
					if(item == stRoot)
					{
						stPath = stRoot;
						// This starts at index 1 because dirs[0] is the drive part, which is
						// already in stRoot. The full path of each level is listed just after the
						// matching drive.
						for (int i = 1; i < iCount; i++)
						{
							stPath = System.IO.Path.Combine(stPath, dirs[i]);
							this._hostComboBox.Items.Add(System.IO.Path.GetFullPath(stPath));
						}
						iIndex = this._hostComboBox.Items.Count-1;
					}
				}

				// Folder creation needs a drive that has been resolved in the list.
				this._createHostDirectoryButton.Enabled = (iIndex != -1);
				// If no item is selected disable the delete button
				if (iIndex == -1)
				{
					this._deleteHostItemButton.Enabled = false; 
				}

				this._hostComboBox.ComboBox.SelectedIndex = iIndex;
			}
			catch(Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "Error_RefreshHostFailed", new object[0]);
			}
		}

		#endregion

		#region Browsing of runtime folders

		private void BrowseToRTSelection()
		{
			_deviceObject = _comEditor.GetDeviceObject(false);
			_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
			object connectHandle = new object();

			try
			{
				this.Cursor = Cursors.WaitCursor;
				UpdateControlStates(false);

				TreeTableViewNode node = this._runtimeTreeTableView.FocusedNode;
				AbstractRTFSNode RTFSNode = this._runtimeTreeTableView.GetModelNode(node) as AbstractRTFSNode;
				if(RTFSNode == null || RTFSNode is RefreshNodeRT)
				{
					return;
				}

				_onlineDevice.SharedConnect(connectHandle);
				if(!(RTFSNode is FileNodeRT))
				{
					if(RTFSNode is DirectoryLevelUpRTNode)
					{
						// This flag blocks the combo's selection handler during the level-up
						// refill; the finally block clears it again if the refill throws.
						this._bDuringDirectoryUpOperation = true;
						this._modelRuntime.LevelUpDestination();
						this._modelRuntime.RefillSync(_onlineDevice, _modelRuntime.CurrentPath);
						this._bDuringDirectoryUpOperation = false;
					}
					else
					{
						this._modelRuntime.Destination(RTFSNode.Destination);
						this._modelRuntime.RefillSync(_onlineDevice, _modelRuntime.CurrentPath);
					}
					if(!_bDuringRuntimePathChange)
					{
						_bDuringRuntimePathChange = true;
						this.RefreshDropDownRuntime(_modelRuntime.CurrentPath);
					}
					this._deleteRuntimeItemButton.Enabled = false;
				}
			}
			finally
			{
				_bDuringRuntimePathChange = false;
				this._bDuringDirectoryUpOperation = false;
				this.Cursor = Cursors.Default;
				try
				{
					_onlineDevice.SharedDisconnect(connectHandle);
				}
				catch{} // workaround for Core 2.34
				if(!((RuntimeRFSModel) this._runtimeTreeTableView.Model).IsInOnlineOperation)
				{
					UpdateControlStates(true);
				}
			}
		}

		#endregion

		#region Event Handler
		/// <summary>
		/// event handler for keyUp on host treeview control
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">KeyEventArgs</param>
		private void OnHostTreeTableViewKeyUp(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				if (this._hostNodes.Length>0 && this._deleteHostItemButton.Enabled)
				{
					if (APEnvironment.MessageService.Prompt(Strings.FileDeleteAreYouSure, PromptChoice.YesNo, PromptResult.Cancel, "Prompt_FileDeleteAreYouSure", new object[0]) == PromptResult.Yes)
					{
						this.DeleteHostItem();
					}
				}
			}
			else if(e.KeyCode == Keys.F5)
			{
				this.RefreshDropDownHost(_modelHost.CurrentFolder);
			}
		}

		/// <summary>
		/// event handler for keydown event on tree table host control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnHostTreeTableViewKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				this.BrowseToSelection();
			}
		}

		/// <summary>
		/// event handler for DoubleCLick event on host control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnHostTreeTableViewDoubleClick(object sender, EventArgs e)
		{
			this.BrowseToSelection();
		}

		/// <summary>
		/// Update Control States
		/// </summary>
		/// <param name="bEnable"></param>
		private void UpdateControlStates(bool bEnable)
		{
			this._runtimePanel.Enabled = bEnable;
			this._hostPanel.Enabled = bEnable;
			this._syncPanel.Enabled = bEnable;
		}
		#endregion

		#region IEditorPage Members

		#region IEditorPage Members

		/// <summary>
		/// Control
		/// </summary>
		public Control Control 
		{
			get	{ return this; }
		}

		#endregion

		#region IEditorPageAppearance Members

		/// <summary>
		/// Icon
		/// </summary>
		public System.Drawing.Icon Icon 
		{
			get { return null; }
		}

		/// <summary>
		/// PageName
		/// </summary>
		public string PageName 
		{
			get 
			{
				return Strings.DownloadUploadPageName;
			}
		}

		#endregion

		#endregion
		#region Double click for runtime control

		private void OnRuntimeTreeTableViewDoubleClick(object sender, EventArgs e)
		{
			try
			{
				AbstractRTFSNode[] nodes = this.SelectedRuntimeNodes();
				// Only a single directory or level-up node is browsed; files and multiple
				// selections are ignored.
				if(nodes.Length > 1
					|| nodes.Length == 0
					|| !(nodes[0] is DirectoryNodeRT || nodes[0] is DirectoryLevelUpRTNode))
				{
					return;
				}
				this.BrowseToRTSelection();
			}
			catch(Exception ex)
			{
				if(!(ex is OperationCanceledByUserNotificationFromPlc))
				{
					APEnvironment.MessageService.Error(ex.Message, "Error_BrowseToRtSelectionFailed", new object[0]);
				}
			}
		}
		#endregion

		#region Upload


		/// <summary>
		/// this is a recursive method, it is used for uploading directories
		/// </summary>
		/// <param name="stPathHost">the dir path of host</param>
		/// <param name="stPathRts">the dir path of runtime</param>
		/// <param name="cb">a progress callback, for storing information of progress</param>
		/// <param name="bVerboseMode">verbose mode, bool value</param>
		/// <returns>whether it is success</returns>
		private bool UploadDirectoriesRecursively(string stPathHost, string stPathRts, IProgressCallback cb, bool bVerboseMode)
		{
			string stPathHostLocal = stPathHost;
			//check whether local dir exist
			if(!System.IO.Directory.Exists(stPathHost))
			{
				cb.NextTask(stPathHostLocal, -1, string.Empty);
				// create the directory in local
				try
				{
					// create
					System.IO.Directory.CreateDirectory(stPathHostLocal);
				}
				catch(Exception e)
				{
					if(!(e is OperationCanceledByUserNotificationFromPlc))
					{
						APEnvironment.MessageService.Error(e.Message, "Error_CreatingDirOnHostFailed", new object[0]);
					}
					return false;
				}
			}
			else
			{
				if(bVerboseMode)
				{
					if(PELTELOR.ElreVia.Core.PromptResult.Cancel == APEnvironment.MessageService.Prompt(
						string.Format(Strings.Prompt_DirectoryExists, stPathHostLocal),
						PELTELOR.ElreVia.Core.PromptChoice.OKCancel,
						PELTELOR.ElreVia.Core.PromptResult.Cancel,
						"Prompt_DirectoryExists",
						new object[0]))
					{
						return false;
					}
				}
			}
			
			// On cancel this returns null, and the foreach below then throws
			// NullReferenceException. UploadFileFromRT is not on that path, so the exception goes
			// up to OnUploadButtonClick, whose bare catch swallows it.
			IDirInfo[] dirInfoRuntime = GetDirectoryInfosRT(stPathRts, cb);

			
			// start recursion
			foreach(IDirInfo info in dirInfoRuntime)
			{
				// skip the entries '.' and '..'
				if(info.Name == "." || info.Name == "..")
				{
					continue;
				}
				// this is a dir
				string stLocalDirName = System.IO.Path.Combine(stPathHostLocal, info.Name);
				// entries must stay inside the local target directory
				if(!IsPathInsideFolder(stPathHostLocal, stLocalDirName))
				{
					continue;
				}
				string stRTDirName = stPathRts;
				if(stPathRts.EndsWith("/"))
				{
					stRTDirName += info.Name;
				}
				else
				{
					stRTDirName += "/" + info.Name;
				}
				
				// Only entries whose Flag is 0x02 are treated as directories and recursed into;
				// every other flag is transferred as a file. The same 0x02 test marks directories
				// in the download and delete paths.
				if(info.Flag == RuntimeRFSModel.DIRFLAG_DIR)
				{
					if(!this.UploadDirectoriesRecursively(stLocalDirName, stRTDirName, cb, false))
					{
						return false;
					}
				}
				else
				{
					if(!this.UploadFileFromRT(stLocalDirName, stRTDirName, cb, false))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// checks whether a path lies below the given folder
		/// </summary>
		private static bool IsPathInsideFolder(string stFolder, string stPath)
		{
			try
			{
				// The trailing separator is trimmed and then put back once, so "C:\Data" and
				// "C:\Data\" both become "C:\Data\". Without it, "C:\Data2\x" would pass the
				// prefix test for "C:\Data". The compare ignores case because Windows paths do.
				string stBase = System.IO.Path.GetFullPath(stFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
				string stFull = System.IO.Path.GetFullPath(stPath);
				return stFull.StartsWith(stBase, StringComparison.OrdinalIgnoreCase);
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// upload a file from the runtime
		/// </summary>
		/// <param name="stPathHost">the path of the host</param>
		/// <param name="stPathRts">the path of the runtime system</param>
		/// <param name="cb">a progresscallback, is used for recording the process of the transfering</param>
		/// <param name="bVerboseMode">a boolean value, to indicate whether in the verbose mode</param>
		/// <returns>whether it is success</returns>
		private bool UploadFileFromRT(string stPathHost, string stPathRts, IProgressCallback cb, bool bVerboseMode)
		{
			AuthFileStream fileStream = null;
			UploadProgress uploadProgress = default(UploadProgress);
			try
			{
				// obtain the file attribute (is it out-dated)
				if(AuthFile.Exists(stPathHost))
				{
					string stMessage = string.Format(Strings.Prompt_FileExists, stPathHost);
					if(bVerboseMode)
					{
						// overwrite prompt
						if(PromptResult.Cancel == APEnvironment.MessageService.Prompt(stMessage, PromptChoice.OKCancel, PromptResult.Cancel, Strings.ApplyToAllFiles, this.APPLY_TO_ALL_FILES, "Prompt_FileExists", new object[0]))
						{
							return false;
						}
					}
					// A read-only target raises an error instead of being overwritten. The outer
					// catch reports it and the whole upload stops.
					System.IO.FileInfo fi = new System.IO.FileInfo(stPathHost);
					if(fi.IsReadOnly)
					{
						throw new Exception(string.Format(Strings.FileIsReadOnly, stPathHost));
					}
					// The existing file is deleted before a new one is created with
					// FileMode.Create. Cancelling the overwrite prompt returns false, which ends
					// the whole batch.
					AuthFile.Delete(stPathHost);
				}
				
				// create a Stream, is used for transferring the files
				fileStream = new AuthFileStream(stPathHost, System.IO.FileMode.Create);
				long lBytesTransferred = 0;
				long lTotalFileSize = -1;
				long oldBytes = 0;
				bool bInitializePhase = true;
				
				// get a filefunctionservice
				IFileUpload2 fileUpload = this._onlineDevice.CreateFileUpload(fileStream, stPathRts) as IFileUpload2;
				IFileUpload3 fileUpload3 = fileUpload as IFileUpload3;
				if(fileUpload3 != null)
				{
					fileUpload3.SetHostPath(stPathHost);
				}
				if(fileUpload is ICheckedFileTransfer)
				{
					((ICheckedFileTransfer)fileUpload).DisableCheckedFileTransfer();
				}
				// get an asynchronous result
				IAsyncResult result = fileUpload.BeginUpload(true, null, null);
					
				try
				{
					// inform the editor about the new task and tell the task to the user
					cb.NextTask(stPathRts, 1, "");
					// check for running completing flag
					while(!result.AsyncWaitHandle.WaitOne(10, false))
					{
						// during the formation of file operation
						
						// obtain the process
						fileUpload.GetProgress(result, out uploadProgress, out lBytesTransferred, out lTotalFileSize);
						switch(uploadProgress)
						{
							case UploadProgress.ReadingFileInfo:
								// count the time for reading
								cb.TaskProgress(Strings.ReadingFileInfo, 0);
								break;
							case UploadProgress.InitDownload:
								cb.TaskProgress(Strings.FileTransferInitialize, 0);
								break;
							case UploadProgress.Download:
								// prompt the total size, do this only once!
								if(bInitializePhase)
								{
									// size is given in bytes
									cb.NextTask(stPathRts, (int)lTotalFileSize , " bytes");
									bInitializePhase = false;
								}
								// TaskProgress takes the increment since the last poll, not the
								// running total. For example, totals of 4096 then 10240 report
								// 4096 then 6144.
								cb.TaskProgress(Strings.FileTransferUpload, (int)(lBytesTransferred -
									oldBytes));
								oldBytes = lBytesTransferred;
								break;
							case UploadProgress.Finished:
								cb.TaskProgress(Strings.FileTansferFinish, 0);
								break;
						}
														
						// if the user want to cancel the operation
						if(cb.Aborting)
						{
							// cancel the upload
							fileUpload.CancelUpload(result);
							APEnvironment.MessageService.Error(Strings.UploadCancel, "Error_UploadCancel",
								new object[0]);
							// close the stream
							try
							{
								// delete the incompleted file
								if(fileStream != null && AuthFile.Exists(stPathHost))
								{
									fileStream.Close();
									fileStream = null;
									AuthFile.Delete(stPathHost);
								}
							}
							catch
							{}
							return false;
						}
						System.Windows.Forms.Application.DoEvents();
					}
				}
					// performing the operation failed
				catch(Exception ex)
				{
					// avoid the AssertException
					result = null;
					throw ex;
				}
				finally
				{
					if(fileStream != null)
					{
						fileStream.Close();
					}
				}
				fileUpload.EndUpload(result);
			}
			catch(Exception ex262)
			{	
				if(!cb.Aborting && !(ex262 is CancelledByUserException) && !(ex262 is OperationCanceledByUserNotificationFromPlc))
				{
					APEnvironment.MessageService.Error(ex262.Message, "Error_UploadFileFromRtFailed", new object[0]);
				}
				return false;
			}
			return true;
		}
		#endregion

		#region Download
		
		/// <summary>
		/// Takes the two path strings and combines them to a full path with the
		/// directory seperator char '/'
		/// </summary>
		/// <param name="stDir">Name of the directory</param>
		/// <param name="stFile">Name of the File</param>
		private string ConstructSafeRuntimePath(string stDir, string stFile)
		{
			string stRTPath = System.IO.Path.Combine(stDir,stFile);

			// check whether the destination is a host path
			if(!stRTPath.Contains(":"))
			{
				stRTPath = stRTPath.Replace("\\", "/");
			}

			return stRTPath;
		}

		/// <summary>
		/// OnUploadButtonClick
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnUploadButtonClick(object sender, System.EventArgs e)
		{
			string[] selectedFiles = this.SelectedRuntimeFiles();
			string[] selectedDirs = this.SelectedRuntimeDirectories();
			// If listing files failed (null), the upload goes on only when there are selected
			// directories. A null selectedDirs with non-null files would throw in the foreach
			// below.
			if(selectedFiles == null)
			{
				if(selectedDirs == null || selectedDirs.Length == 0) return;
			}

			string filePathRts = string.Empty; // path , where the source files are
			string filePathHost = string.Empty; // path , where the source dirs are 

			string stBackupHost = _modelHost.CurrentFolder;

			_deviceObject = _comEditor.GetDeviceObject(false);

			IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation(); // transfer the information about the process of the transfering
			cb.NextTask(Strings.FileOperationPreparing, -1, string.Empty);

			if(!_onlineDevice.IsConnected)
			{
				cb.NextTask(Strings.TryToConnect, -1, string.Empty);
			}

			object connectHandle = new object();
			try
			{
				// This onlineDevice may be accessed from multiple threads
				// We avoid exception in this situation by calling SharedConnect
				_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
				_onlineDevice.SharedConnect(connectHandle);
			}
			catch(Exception e2)
			{
				cb.Finish();
				if(!(e2 is CancelledByUserException) && !(e2 is OperationCanceledByUserNotificationFromPlc))
				{
					APEnvironment.MessageService.Error (e2.Message, "Error_FileUploadFailed", new object[0]);
					this.Reset();
				}
				return;
			}

			// We call the Finish method to close the progress callback inside a finally block

			cb.Abortable = true;
			try
			{
				APEnvironment.MessageService.ResetStoredResult(APPLY_TO_ALL_FILES);
				//1. Upload dirs recursively
				bool bSuccess = true;
				foreach(string dirFile in selectedDirs)
				{
					// 2. construct the full path on the host
					filePathHost = System.IO.Path.Combine(_modelHost.CurrentFolder, dirFile);;
					// 3 , construct the save rts path
					filePathRts = this.ConstructSafeRuntimePath(_modelRuntime.CurrentPath, dirFile);

					bSuccess = this.UploadDirectoriesRecursively(filePathHost, filePathRts, cb, true);
					if(!bSuccess)
					{
						// Do not process further
						break;
					}
				}
				//2. Upload Files
				if(bSuccess)
				{
					foreach(string file in selectedFiles)
					{
						// 2. construct the full path on the host
						filePathHost = System.IO.Path.Combine(_modelHost.CurrentFolder, file);
						// 3 , construct the save rts path
						filePathRts = this.ConstructSafeRuntimePath(_modelRuntime.CurrentPath, file);
						
						// upload the file from runtime
						bSuccess = this.UploadFileFromRT(filePathHost, filePathRts, cb, true);
						if(!bSuccess)
						{
							// Do not process further
							break;
						}
					}
				}
			}
			catch
			{
				return;
			}
			finally
			{
				try
				{
					_onlineDevice.SharedDisconnect(connectHandle);
				}
				catch{} // workaround for Core 2.34
				// workaround for refresh problem
				this._modelHost.CurrentFolder = stBackupHost;
				cb.Finish();
			}
		}

		#endregion

		#region Download

		/// <summary>
		/// download file
		/// </summary>
		/// <param name="stPathAndFileNameHost"></param>
		/// <param name="stPathRts"></param>
		private bool DownloadFileToRT(string stPathAndFileNameHost, string stPathRts, IDirInfo[] dirInfosRts, IProgressCallback cb, bool bVerboseMode)
		{
			bool bFileIsReadOnly = false;
			bool bOverrideAll = false;
			string stFileName = System.IO.Path.GetFileName(stPathAndFileNameHost);
			DownloadProgress downloadProgress = default(DownloadProgress);
			try
			{
				System.IO.FileInfo fi = new System.IO.FileInfo(stPathAndFileNameHost);
				// check whether the file exists
				if(!fi.Exists)
				{
					throw new Exception(Strings.NoFile);
				}
				cb.NextTask(stPathAndFileNameHost, -1, string.Empty);
			
				// check for overriding the file and asking the user
				if(bVerboseMode && dirInfosRts != null)
				{
					foreach(IDirInfo info in dirInfosRts)
					{
						// are both in the same path?
						if(info.Name.ToUpperInvariant() == System.IO.Path.GetFileName(stFileName.ToUpperInvariant()))
						{
							string stMessage = string.Format(Strings.Prompt_FileExists, stFileName);
							// overwrite prompt
							if(APEnvironment.MessageService.Prompt(stMessage, PromptChoice.OKCancel, PromptResult.Cancel, Strings.ApplyToAllFiles, this.APPLY_TO_ALL_FILES, "Prompt_FileExists", new object[0]) == PromptResult.Cancel)
							{
								bOverrideAll = true;
								break;
							}
						}
					}
				}

				if(!bOverrideAll)
				{
					// begin the Transfer
			
					long lBytesTransferred = 0;
					long lTotalFileSize = -1;
					long simBytesSum = 0;
			
					System.IO.FileAccess access = System.IO.FileAccess.ReadWrite;

					// check wether the file is read only and remember this
					bFileIsReadOnly = fi.IsReadOnly;
				
					// open with readwrite-access
					if(bFileIsReadOnly)
					{
						access = System.IO.FileAccess.Read;
						fi.IsReadOnly = false;
					}
					AuthFileStream stHost = new AuthFileStream(stPathAndFileNameHost, System.IO.FileMode.Open, access);
					cb.NextTask(stPathAndFileNameHost, (int)(stHost.Length), " bytes");
					// An empty runtime path means the controller root, so the bare file name is
					// used without a leading slash.
					if(stPathRts != string.Empty)
					{
						stPathRts = stPathRts + @"/" + stFileName;
					}
					else
					{
						stPathRts = stFileName;
					}

					// dump fileTransfer object
					IFileDownload2 fileDownload = null;
					try
					{
						fileDownload = this._onlineDevice.CreateFileDownload(stHost, stPathRts) as IFileDownload2;
						if(fileDownload is ICheckedFileTransfer)
						{
							((ICheckedFileTransfer) fileDownload).DisableCheckedFileTransfer();
						}
					}
					catch
					{
						if(stHost != null)
						{
							stHost.Close();
						}
						throw;
					}
					
					IAsyncResult result = fileDownload.BeginDownload(true, null, null);
					try // for ending the Transfer immediately
					{
						// check for running completing flag
						while(!result.AsyncWaitHandle.WaitOne(10, false) && !bOverrideAll)
						{
							// during the formation of file operation
							fileDownload.GetProgress(result, out downloadProgress, out lBytesTransferred, 
								out lTotalFileSize);
							switch(downloadProgress)
							{
								case DownloadProgress.ReadingFileInfo:
									// count the time for reading
									cb.TaskProgress(Strings.ReadingFileInfo, 0);
									break;
								case DownloadProgress.InitDownload:
									cb.TaskProgress(Strings.FileTransferInitialize, 0);
									break;
								case DownloadProgress.Download:
									cb.TaskProgress(Strings.FileTransferDownload, (int)(lBytesTransferred - simBytesSum));
									simBytesSum = lBytesTransferred;
									break;
								case DownloadProgress.Finished:
									cb.TaskProgress(Strings.FileTansferFinish, 0);
									break;
							}
	
							// if the user want to cancel the operation
							if(cb.Aborting)
							{
								bOverrideAll = true;
								fileDownload.CancelDownload(result);
								APEnvironment.MessageService.Error(Strings.DownloadCancel, "Error_DownloadCancel", new object[0]);
								return false;
							}
							System.Windows.Forms.Application.DoEvents();
						}
					}
					catch(Exception e)
					{
						// report that operation failed
						APEnvironment.MessageService.Error(e.Message, "Error_DownloadFailedDuringOperation", new object[0]);

						// A transfer error on a live connection falls through to EndDownload. A
						// lost connection returns false instead, which ends the batch.
						if(!_onlineDevice.IsConnected)
						{
							return false;
						}
					}
					finally
					{
						// Always close stream!
						stHost.Close();
					}

					fileDownload.EndDownload(result);
				}
				return true;
			}
			catch(Exception ex)
			{
				if(!cb.Aborting && !(ex is CancelledByUserException) && !(ex is OperationCanceledByUserNotificationFromPlc))
				{
					APEnvironment.MessageService.Error(ex.Message, "Error_DownloadFailedNotStarted", new object[0]);
				}
				return false;
			}
			finally
			{
				if(bFileIsReadOnly)
				{
					System.IO.FileInfo fi = new System.IO.FileInfo(stPathAndFileNameHost);
					fi.IsReadOnly = true;
				}
			}
		}

		/// <summary>
		/// Download Dirs recursive to the rutime
		/// </summary>
		/// <param name="stPathHost"></param>
		/// <param name="stPathRts"></param>
		/// <param name="infos"></param>
		private bool DownloadDirectoriesRecursively(string stPathHost, string stPathRts, IDirInfo[] infos, IProgressCallback cb, bool bVerboseMode)
		{
			bool bDirExists = false;
			// dir part of the file-path
			string stDirName = System.IO.Path.GetFileName(stPathHost);
			if(infos != null)
			{
				foreach(IDirInfo info in infos)
				{
					// The match counts only when the entry is a directory (flag 2). An existing
					// directory is reused after the prompt and is not created again.
					if((System.IO.Path.GetFileName(info.Name).Replace("\\", "/") == stDirName)&&(info.Flag == RuntimeRFSModel.DIRFLAG_DIR))
					{
						if(bVerboseMode && PELTELOR.ElreVia.Core.PromptResult.Cancel == APEnvironment.MessageService.Prompt(
						string.Format(Strings.Prompt_DirectoryExists, info.Name),
						PELTELOR.ElreVia.Core.PromptChoice.OKCancel,
						PELTELOR.ElreVia.Core.PromptResult.Cancel,
						"Prompt_DirectoryExists",
						new object[0]))
						{
							return false;
						}
						else
						{
							bDirExists = true;
						}

						break;
					}
				}
			}
			// create a new Directory on the controller
			if(!bDirExists)
			{
				cb.NextTask(stPathRts, -1, string.Empty);
				if(!this.CreateRuntimeDirectoryNoUI(stPathRts))
				{
					return false;
				}
			}

			// obtain the content of the directory
			string[] dirs = System.IO.Directory.GetDirectories(stPathHost);
			IDirInfo[] rtDirInfo = GetDirectoryInfosRT(stPathRts, cb);
			// Jump into the dirs , enter the directory
			foreach(string dir in dirs)
			{
				string fileName = System.IO.Path.Combine(stPathHost, dir);
				// Runtime paths are built with '/' regardless of the host separator.
				// Directory.GetDirectories returns full paths, so the Combine on the line above
				// just gives back dir.
				string stNewRtsPath = stPathRts + "/" + System.IO.Path.GetFileName(dir);
				// A null listing, which means the user cancelled, stops the recursion.
				if(rtDirInfo == null || !this.DownloadDirectoriesRecursively(fileName, stNewRtsPath, rtDirInfo, cb, false))
				{
					return false;
				}
			}
		
			// is now a file transfer
			foreach(string file in System.IO.Directory.GetFiles(stPathHost))
			{
				if(!this.DownloadFileToRT(file, stPathRts, rtDirInfo, cb, false))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// get the rt dir list
		/// </summary>
		/// <param name="stPathRT"></param>
		private IDirInfo[] GetDirectoryInfosRT(string stPathRT, IProgressCallback cb)
		{
			IDirectoryFunctionService dirService = this._onlineDevice.CreateDirFunctionService();
			cb.TaskProgress(Strings.ReadingFileInfo);
			
			IAsyncResult result = dirService.BeginGetDirectoryInfos(null, null, stPathRT, true);
			// This polls every 100 ms and pumps the message loop so the progress dialog stays live
			// and can set Aborting. A null result means the user cancelled, and every caller must
			// handle that.
			while (!result.IsCompleted)
			{
				if(cb.Aborting)
				{
					dirService.CancelGetDirectoryInfo(result);
					return null;
				}
				Application.DoEvents();
				System.Threading.Thread.Sleep(100);
			} 
			return dirService.EndGetDirectoryInfo(result);
		}

		/// <summary>
		/// OnHostDownloadClick
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnDownloadButtonClick(object sender, System.EventArgs e)
		{
			string[] selectedFiles = this.SelectedHostFiles();
			string[] selectedDirs = this.SelectedHostDirectories();

			// preparing finished, start the process

			_deviceObject = _comEditor.GetDeviceObject(false);

			IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation(); // transfer the information about the process of the transfering
			cb.NextTask(Strings.FileOperationPreparing, -1, string.Empty);

			if(!_onlineDevice.IsConnected)
			{
				cb.NextTask(Strings.TryToConnect, -1, string.Empty);
			}

			object connectHandle = new object();
			try
			{
				// This onlineDevice may be accessed from multiple threads
				// We avoid error in this situation by calling SharedConnect
				_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
				_onlineDevice.SharedConnect(connectHandle);
			}
			catch(Exception e2)
			{
				cb.Finish();
				if(!(e2 is CancelledByUserException) && !(e2 is OperationCanceledByUserNotificationFromPlc))
				{
					APEnvironment.MessageService.Error(e2.Message, "Error_DownloadFailedNoConnection", new object[0]);
					this.Reset();
				}
				return;
			}

			cb.Abortable = true;
			try
			{
				APEnvironment.MessageService.ResetStoredResult(APPLY_TO_ALL_FILES);
				IDirInfo[] dirInfosRts = this.GetDirectoryInfosRT(_modelRuntime.CurrentPath, cb);
				if(dirInfosRts != null)
				{
					//1. Download dirs recursively
					bool bSuccess = true;
					foreach(string dirFile in selectedDirs)
					{
						string dirName = System.IO.Path.GetFileName(dirFile);
						// compose a safe and correct path string
						if(_modelRuntime.CurrentPath != string.Empty)
						{
							if(_modelRuntime.CurrentPath.EndsWith("/"))
							{
								dirName = this._modelRuntime.CurrentPath + dirName;
							}
							else
							{
								dirName = this._modelRuntime.CurrentPath + "/" + dirName;
							}
						}
						bSuccess = this.DownloadDirectoriesRecursively(dirFile, dirName, dirInfosRts, cb, true);
						if(!bSuccess)
						{
							// Do not process further
							break;
						}
					}

					//2. Download files
					if(bSuccess)
					{
						foreach(string fileItem in selectedFiles)
						{
							if(!this.DownloadFileToRT(fileItem, _modelRuntime.CurrentPath, dirInfosRts, cb, true))
							{
								// Reassigning the current folder refills the host listing after a
								// failure.
								this._modelHost.CurrentFolder = this._modelHost.CurrentFolder;
								break;
							}
						}
					}
				}
			}
			catch
			{
				return;
			}
			finally
			{
				// After a download the runtime listing is refilled only while still connected, so
				// that the new entries show up.
				if(_onlineDevice.IsConnected)
				{
					this._modelRuntime.RefillSync(_onlineDevice, this._modelRuntime.CurrentPath);
				}
				try
				{
					_onlineDevice.SharedDisconnect(connectHandle);
				}
				catch{} // workaround for Core 2.34
				cb.Finish();
			}
		}
		#endregion

		#region Delete



		/// <summary>
		/// on the runtime-Button "Delete" has clicked -> delete the item
		/// </summary>
		/// <param name="sender">objet that initiate the action</param>
		/// <param name="e">event handler</param>
		private void OnRuntimeDeleteButtonActivate(object sender, System.EventArgs e)
		{
			IProgressCallback cb = null;
			bool isDirSelected = false; 
				// says if a selected directory is not empty
			string fileMarkedForRemoval;
			try
			{
				// Is it necessary to delete something?
				if(this._runtimeTreeTableView.SelectedNodes.Count == 0)
				{
					return;
				}

				AbstractRTFSNode[] rtNodes = SelectedRuntimeNodes();

				// Ask the user, if he is sure
				PELTELOR.ElreVia.Core.PromptResult result = APEnvironment.MessageService.Prompt(Strings.FileDeleteAreYouSure, PromptChoice.YesNo, PromptResult.Cancel, "Prompt_FileDeleteAreYouSure", new object[0]);
				if(result != PELTELOR.ElreVia.Core.PromptResult.Yes)
				{
					return;
				}
				cb = APEnvironment.Engine.StartLengthyOperation();
				cb.NextTask(Strings.FileOperationPreparing, -1, string.Empty);
				cb.Abortable = true;

				string stPath = ((RuntimeRFSModel)(this._runtimeTreeTableView.Model)).CurrentPath;
				bool bTimedOut = false;
				foreach(AbstractRTFSNode rtNode in rtNodes)
				{
					// if it is a dir, then, check whether there is a file/dir inside
					if(rtNode is DirectoryNodeRT)
					{
						if(cb.Aborting)
						{
							break;
						}
						
						// compute the complete path of the node
						fileMarkedForRemoval = rtNode.EntryInfo.Name;
						if(stPath != string.Empty)
						{
							if(stPath.EndsWith("/"))
							{
								fileMarkedForRemoval = stPath + fileMarkedForRemoval;
							}
							else
							{
								fileMarkedForRemoval = stPath + "/" + fileMarkedForRemoval;
							}
							// Same trailing-slash rule as in DeleteRuntimeItems, so the listing
							// request names the directory without a slash at the end.
							if(fileMarkedForRemoval.EndsWith("/")) fileMarkedForRemoval = fileMarkedForRemoval.Substring(0, fileMarkedForRemoval.Length - 1);
						}
						IDirInfo[] innerNodes = ((RuntimeRFSModel)(this._runtimeTreeTableView.Model)).GetDirectoryEntriesSync(cb, this._onlineDevice, fileMarkedForRemoval, out  bTimedOut);
						if(bTimedOut)
						{
							break;
						}
						if(innerNodes != null)
						{
							foreach(IDirInfo info in innerNodes)
							{
								// Any subdirectory other than "." and "..", or any file (flag 0),
								// counts as content, and the user is asked a second time before
								// anything is removed.
								if((info.Flag == RuntimeRFSModel.DIRFLAG_DIR) && (info.Name != ".") && (info.Name != ".."))
								{
									isDirSelected = true;
									break;
								}
								else if(info.Flag == RuntimeRFSModel.DIRFLAG_FILE)
								{
									isDirSelected = true;
									break;
								}
							}
						}
					}
					if(isDirSelected)
					{
						break;
					}
				}
				// A cancel or a listing timeout during the emptiness check stops the operation
				// before anything is deleted.
				if(cb.Aborting | bTimedOut) return;

				if(isDirSelected)
				{
					result = APEnvironment.MessageService.Prompt(Strings.FileDeleteDirectorieNotEmpty, PromptChoice.YesNo, PromptResult.Cancel, "Prompt_FileDeleteDirectorieNotEmpty", new object[0]);
				}
				else
				{
					result = PromptResult.Yes;
				}
				if(result == PELTELOR.ElreVia.Core.PromptResult.Yes)
				{
					this.DeleteRuntimeItems(cb, rtNodes, stPath);
				}
			}
			finally
			{
				if(cb != null) cb.Finish();
			}
			
		}


		/// <summary>
		/// delete a file , synchronous
		/// </summary>
		/// <param name="stFilePath">path of the file</param>
		private void DeleteRuntimeFileSync(IOnlineDevice onldev, string stFilePath, bool bIsDirectory)
		{
			// asynch Prozess
			IDirectoryFunctionService dirService = this._onlineDevice.CreateDirFunctionService();
			// maybe a failed file delete operation will end with a null-reference, initialize the value with
			// null as default
			IAsyncResult result = null;
			// file delete is exec, with synchonous feauture
			try
			{
				// we can`t apply a timeout parameter when we use the BeginDeleteFile method
				// this may lead to a problem if no answer is delived by the control
				DirServiceStateInformation dirSatet = new DirServiceStateInformation(this._onlineDevice.CreateDirFunctionService());

				// The path must use forward slashes
				string stPath = stFilePath.Replace("\\", "/");
				if(bIsDirectory)
				{
					result = dirService.BeginDeleteDir(new AsyncCallback(this.CallbackDeleteRuntimeSync), dirSatet,
						stPath);
					// When the service finishes synchronously, the callback is run here directly
					// so that Infos still gets set.
					if(result.CompletedSynchronously)
					{
						this.CallbackDeleteRuntimeSync(result);
					}
				}
				else
				{
					// the delete operation is asynchonous, so dont use the 
					// internal method, create a callback to receive result
					// after the control has finished the operation
					result = dirService.BeginDeleteFile(new AsyncCallback(this.CallbackDeleteRuntimeSync), dirSatet,
						stPath);
					if(result.CompletedSynchronously)
					{
						this.CallbackDeleteRuntimeSync(result);
					}
				}
				// synchonous behavior (so, dont use asynchronous / callback feature)
				// the timeout is 30 sec

				long time = System.DateTime.Now.Ticks;
				// The delete is issued asynchronously, and the callback sets Infos when it
				// finishes. This loop busy-waits, pumping messages, until that happens or 30
				// seconds pass: 300,000,000 ticks of 100 ns each. A timeout is not reported.
				while(dirSatet.Infos == null)
				{
					Application.DoEvents();

					// 30 seconds loop timeout (1 tick is 100 nanoseconds)
					if(System.DateTime.Now.Ticks - time > RuntimeRFSModel.MAX_INTERVAL)
					{
						break;
					}
				}
			}
			catch(Exception e2)
			{
				if(!(e2 is OperationCanceledByUserNotificationFromPlc))
				{
					APEnvironment.MessageService.Error(e2.Message, "Error_DeleteRuntimeSyncFailed", new object[0]);
				}
			}
		}

		/// <summary>
		/// callback method when you want to delete a file, synchronous
		/// </summary>
		/// <param name="result"></param>
		private void CallbackDeleteRuntimeSync(IAsyncResult result)
		{
			// unpack the DirSarviceStat-Object
			DirServiceStateInformation state = result.AsyncState as DirServiceStateInformation;

			try
			{
				// finish the file service
				state.DirService.EndDeleteFile(result);
			}
			catch(Exception e2)
			{
				if(!(e2 is OperationCanceledByUserNotificationFromPlc))
				{
					APEnvironment.MessageService.Error(Strings.FileDeletingFailed, "Error_FileDeletingCallbackFailed", new object[0]);
				}
			}
			finally
			{
				// mark glag , that operation has finished - to avoid timeout
				// management
				if(state != null) state.Infos= new IDirInfo[0];;
			}
		}

		/// <summary>
		/// delete a directory, recusive , synchronous
		/// </summary>
		/// <param name="stDirPath">path, to the file</param>
		private void DeleteRuntimeItemsRecursivelySync(IProgressCallback cb, IOnlineDevice3 onlineDevice, string stDirPath)
		{
			bool bTimedOut = false;

			// delete all subsequent files and - recursionally all dirs
			IDirInfo[] dirInfos = ((RuntimeRFSModel)(this._runtimeTreeTableView.Model)).GetDirectoryEntriesSync(null, this._onlineDevice, stDirPath, out  bTimedOut);
			if(dirInfos != null)
			{
				foreach(IDirInfo info in dirInfos)
				{
					if(cb != null && cb.Aborting)
					{
						return;
					}
				
					// flag = 0 is a file
					if(info.Flag == RuntimeRFSModel.DIRFLAG_FILE)
					{
						
						this.DeleteRuntimeFileSync(onlineDevice, stDirPath + "/" + info.Name, false);
					}
					// flag = 2 is a directory
					else if((info.Flag == RuntimeRFSModel.DIRFLAG_DIR) && (info.Name != ".") && (info.Name != ".."))
					{
						
						// proceed with recursion
						this.DeleteRuntimeItemsRecursivelySync(cb, onlineDevice, stDirPath + "/" + info.Name);
					}
				}
			}
			// has a timeout occured, we must stop the action
			if(bTimedOut || (cb != null && cb.Aborting))
			{
				return;
			}
			this.DeleteRuntimeFileSync(onlineDevice, stDirPath, true);
			// after no child files remain, delete directories, is normal file action
			return;
		}

		/// <summary>
		/// deletes the described item (file or directory with all inner elements)
		/// </summary>
		/// <param name="stDirPath">path of the items</param>
		private void DeleteRuntimeItems(IProgressCallback cb, AbstractRTFSNode[] selectedNodes, string stDirPath)
		{

			object connectHandle = null; // pairs for Shared-Connect and Shared-Dissconnect
			//try to connect with the controller
			IOnlineDevice3 onlineDevice = null;
			string stPath = this._modelRuntime.CurrentPath;
			try
			{
				bool bIsCountFiles = false; // flag: remember if its the first selectedNode or not
				onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(((IEditorView)_comEditor.DeviceEditorFrame).Editor.ObjectGuid) as IOnlineDevice3;
				if(cb != null && !onlineDevice.IsConnected)
				{
					cb.NextTask(Strings.TryToConnect, selectedNodes.Length, string.Empty);
				}
				connectHandle = new object();
				onlineDevice.SharedConnect(connectHandle);

				cb.NextTask(Strings.FileDeleting, selectedNodes.Length, string.Empty);

				for(int i = selectedNodes.GetLowerBound(0); i <= selectedNodes.GetUpperBound( 0 ); i++ )
				{
					AbstractRTFSNode node;
					if(cb != null && cb.Aborting)
					{
						break;
					}
					node = selectedNodes[i];
					
					string stFileMarkForRemoval = node.EntryInfo.Name;
					if(cb != null)
					{
						// The first item only changes the progress text. Each later item also
						// advances the count by one, which matches the total of
						// selectedNodes.Length set above.
						if(!bIsCountFiles)
						{
							cb.TaskProgress(stFileMarkForRemoval);
						}
						else
						{
							cb.TaskProgress(stFileMarkForRemoval, 1);
						}
					}
					// append name of directory to path, prepare for deleting an item
					if(stDirPath != string.Empty)
					{
						// compose a fine and safe path string
						if(stDirPath.EndsWith("/"))
						{
							stFileMarkForRemoval = stDirPath + stFileMarkForRemoval;
						}
						else
						{
							stFileMarkForRemoval = stDirPath + "/" + stFileMarkForRemoval;
						}
						// not allow a tailing slash in the rts path
						if(stFileMarkForRemoval.EndsWith("/")) stFileMarkForRemoval = stFileMarkForRemoval.Substring(0, stFileMarkForRemoval.Length - 1);
					}
					// which operation should be performed , depending on flag
					if(node is DirectoryNodeRT)
					{
						bool bTimedOut = false;
						IDirInfo[] infos = ((RuntimeRFSModel)(this._runtimeTreeTableView.Model)).GetDirectoryEntriesSync(null, this._onlineDevice, stFileMarkForRemoval, out  bTimedOut);
						if(infos != null)
						{
							foreach(IDirInfo info in infos)
							{
								// break, if user pressed cancel
								if(cb != null && cb.Aborting)
								{
									break;
								}

								if(info.Flag == RuntimeRFSModel.DIRFLAG_FILE)
								{
									DeleteRuntimeFileSync(onlineDevice, stFileMarkForRemoval + "/" + info.Name, false);
								}

								else if((info.Flag == RuntimeRFSModel.DIRFLAG_DIR) && (info.Name != ".") && (info.Name != ".."))
								{
									this.DeleteRuntimeItemsRecursivelySync(cb, onlineDevice, stFileMarkForRemoval + "/" + info.Name);
								}
							}
						}
						if(!bTimedOut)
						{
							DeleteRuntimeFileSync(onlineDevice, stFileMarkForRemoval, true);
						}
					}
					else if(node is FileNodeRT)
					{
						DeleteRuntimeFileSync(onlineDevice, stFileMarkForRemoval, false);
					}
					// after you finish list first file, just add file counter to the tasklist
					bIsCountFiles = true;
				}
				// update the current path for display changes
				// refresh the dir , the path should be the current

				this._modelRuntime.RefillSync(onlineDevice, stPath);
			}
			catch(Exception e2)
			{
				APEnvironment.MessageService.Error(e2.Message, "Error_DeleteRuntimeItemsFailed", new object[0]);
				this.Reset();
				return;
			}
			finally
			{
				if(onlineDevice != null && connectHandle != null)
				{
					onlineDevice.SharedDisconnect(connectHandle);
				}
			}
			// fine, all files are delete successfull
			return;			
		}
		#endregion

		#region Directory creation


		/// <summary>
		/// create a directory without the UI
		/// </summary>
		/// <param name="stDirName"></param>
		private bool CreateRuntimeDirectoryNoUI(string stDirName)
		{
			// create a new directory on the runtime
			// get the device object of the runtime (to obtain the communictaion to it)
			_deviceObject = _comEditor.GetDeviceObject(false);
			_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;

			// create a new instance of the deviceservice
			IDirectoryFunctionService service = _onlineDevice.CreateDirFunctionService();

			try
			{
				// The service object serves as the SharedConnect handle, so the SharedDisconnect
				// in the finally block must be given the same instance.
				_onlineDevice.SharedConnect(service);

				stDirName = stDirName.Replace('\\', '/');
				service.CreateDirectory(stDirName);
			}
			catch(Exception e)
			{
				if(!(e is CancelledByUserException))
				{
					APEnvironment.MessageService.Error(e.Message, "Error_CreateRuntimeDirFailed", new object[0]);
				}
				return false;
			}
			finally
			{
				try
				{
					_onlineDevice.SharedDisconnect(service);
				}
				catch{} // workaround for Core 2.34
			}
			
			return true;
		}

		/// <summary>
		/// create a directory
		/// </summary>
		/// <param name="stDirname"></param>
		private void CreateRuntimeDirectory(string stDirname)
		{
			IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
			cb.NextTask(Strings.FileOperationPreparing, -1, string.Empty);

			// create a new directory on the runtime
			// get the device object of the runtime (to obtain the communictaion to it)
			_deviceObject = _comEditor.GetDeviceObject(false);
			_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
			if(!_onlineDevice.IsConnected)
			{
				cb.NextTask(Strings.TryToConnect, -1, string.Empty);
			}
			
			// create a new instance of the deviceservice
			IDirectoryFunctionService service = _onlineDevice.CreateDirFunctionService();

			try
			{
				_onlineDevice.SharedConnect(service);
				cb.NextTask(Strings.CreatingDirectory, 1, string.Empty);
				cb.TaskProgress(stDirname);

				string stNewDirInRuntime = stDirname;
				// Path.Combine joins with '\'; the separators are then changed to '/' for the
				// controller.
				string stCurrentPath = System.IO.Path.Combine(this._modelRuntime.CurrentPath, stNewDirInRuntime);

				stCurrentPath = stCurrentPath.Replace('\\', '/');
				
                service.CreateDirectory(stCurrentPath);

				// refresh (repaint) the tree view
				this._modelRuntime.RefillSync(this._onlineDevice, this._modelRuntime.CurrentPath);
			}
			catch(Exception e)
			{
				if(!(e is CancelledByUserException))
				{
					this.Reset();
					APEnvironment.MessageService.Error(e.Message, "Error_CreateRuntimeDirFailed", new object[0]);
				}
			}
			finally
			{
				try
				{
					_onlineDevice.SharedDisconnect(service);
				}
				catch{} // workaround for Core 2.34
				cb.Finish();
			}
		}
		#endregion

		#region KeyEvents of runtime control

		/// <summary>
		/// applies for a selection changed event on the runtime host
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnRuntimeSelectionChanged(object sender, System.EventArgs e)
		{
			bool bContainLevelUp = false;

			// The model is at the root but the combo shows a subpath, so the drop-down is rebuilt
			// to "/" to match.
			if(this._runtimeComboBox.ComboBox.SelectedItem != null
				&& this._modelRuntime.CurrentPath == ""
				&& !(_runtimeComboBox.ComboBox.SelectedItem as string).Equals("/")
				)
			{ // there are children, deselect was done somehow, refresh dropdown
				RefreshDropDownRuntime("");
			}
			
			try
			{
				this._messageLabel.Text = "";
				this._runtimeNodes = this.SelectedRuntimeNodes();

				// performance optimized
				if(this._runtimeNodes.Length > 0)
				{
					// if order of rows changes with new model, please change also the citeria
					if(this._runtimeNodes[0] is DirectoryLevelUpRTNode // may be the client frees some memory after some time, if a children from LevelUp should be shown
						|| (this._runtimeTreeTableView.Nodes.Count > 0 && this._runtimeTreeTableView.GetModelNode(_runtimeTreeTableView.Nodes[0]) is RefreshNodeRT)
						)
					{
						this._deleteRuntimeItemButton.Enabled = false;
						this._uploadButton.Enabled = false; //NOTE: disabled, because, during the user browse into the folder, the control doesnt know what the selected folder is
						return;
					}
					else
					{
						this._deleteRuntimeItemButton.Enabled = true;
					}
				}
				
				for(int i = this._runtimeNodes.GetLowerBound(0); i <= this._runtimeNodes.GetUpperBound( 0 ); i++ )
				{
					// disable delete button, if it is a implicit or placeholder node 
					if(this._runtimeNodes[i] is DirectoryImplicitNodeRT || this._runtimeNodes[i] is DirectoryPlaceHolderNodeRT)
					{
						this._deleteRuntimeItemButton.Enabled = false;
						this._uploadButton.Enabled = false; //NOTE: disabled, because, during the user browse into the folder, the control doesnt know what the selected folder is
						return;
					}
					else if(this._runtimeNodes[i] is DirectoryLevelUpRTNode)
					{
						bContainLevelUp = true;
					}
				}
				// An upload needs a host target folder and no level-up node in the selection.
				// Selecting in one pane always disables the transfer and delete buttons of the
				// other pane.
				if(this._modelHost.CurrentFolder != string.Empty && !bContainLevelUp && this._runtimeTreeTableView.SelectedNodes.Count > 0)
				{
					this._uploadButton.Enabled = true;
				}
				else if(this._runtimeTreeTableView.SelectedNodes.Count == 0)
				{
					this._uploadButton.Enabled = false;
					this._deleteRuntimeItemButton.Enabled = false;
				}
				else
				{
					this._uploadButton.Enabled = false;
				}
				this._downloadButton.Enabled = false;
				this._deleteHostItemButton.Enabled = false;
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Error_NavigatingRuntime", new object[0]);
			}
		}

		#endregion

		#region KeyEvents of host control

		/// <summary>
		/// evenh handler for selecting an entry on the host tretreeview
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnHostSelectionChanged(object sender, System.EventArgs e)
		{
			bool bContainLevelUp = false;
			try
			{
				this._messageLabel.Text = "";
				this._hostNodes = this.SelectedHostNodes();
				if(this._hostNodes.Length > 0)
				{
					if(this._hostNodes[0] is DirectoryLevelUpNode)
					{
						this._deleteHostItemButton.Enabled = false;
						this._downloadButton.Enabled = false;
						return;
					}
					else if (this._hostComboBox.ComboBox.SelectedIndex != -1) // one of the roots are selected?
					{
						this._deleteHostItemButton.Enabled = true;
					}
				}
				for(int i = this._hostNodes.GetLowerBound(0); i <= this._hostNodes.GetUpperBound( 0 ); i++ )
				{
					if(this._hostNodes[i] is DirectoryLevelUpNode)
					{
						bContainLevelUp = true;
					}
				}
				if(!bContainLevelUp && (this._hostTreeTableView.SelectedNodes.Count > 0) &&
					!(this._runtimeTreeTableView.Nodes.Count > 0 && this._runtimeTreeTableView.GetModelNode(_runtimeTreeTableView.Nodes[0]) is RefreshNodeRT))
				{
					this._downloadButton.Enabled = true;
				}
				else if(this._hostTreeTableView.SelectedNodes.Count == 0)
				{
					this._downloadButton.Enabled = false;
					this._deleteHostItemButton.Enabled = false;
				}
				else
				{
					this._downloadButton.Enabled = false;
				}
				this._uploadButton.Enabled = false;
				this._deleteRuntimeItemButton.Enabled = false;
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Error_HostSelectionChangeFailed", new object[0]);
			}
		}


		#endregion
		#region Create directories

		/// <summary>
		/// applies for the runtime-Button "Create folder" has clicked
		/// </summary>
		/// <param name="sender">object that invokes the event</param>
		/// <param name="e">event itself</param>
		private void OnRuntimeCreateDirectoryButtonClick(object sender, System.EventArgs e)
		{
			try 
			{
				DirectoryForm directoryForm = new DirectoryForm();
				if(directoryForm.ShowDialog() == DialogResult.OK)
				{
					// create a new directory on the controller
					this.CreateRuntimeDirectory(directoryForm.DirectoryName);
				}
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Error_CreateRuntimeDirButtonFailed", new object[0]);
			}
		}

		#endregion

		#region Delete button host

		/// <summary>
		/// handler for the "delete button" of the host
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnHostDeleteButtonActivate(object sender, System.EventArgs e)
		{
			if(this._hostTreeTableView.SelectedNodes.Count == 0)
			{
				return;
			}
			else
			{
				//ask user if he is sure !
				if(APEnvironment.MessageService.Prompt(Strings.FileDeleteAreYouSure, PromptChoice.YesNo, PromptResult.Cancel, "Prompt_HostFileDeleteAreYouSure", new object[0]) == PromptResult.Yes)
				{
					this.DeleteHostItem();
				}
				else
				{
					return;
				}
			}
		}

		/// <summary>
		/// deletes the Host item
		/// </summary>
		private void DeleteHostItem()
		{
			bool bIsReadOnly = false;
			this._hostNodes = this.SelectedHostNodes();
			this._hostPanel.Enabled = false;
			this._runtimePanel.Enabled = false;

			try
			{
				this.UpdateControlStates(false);
				foreach(AbstractFSONode node in this._hostNodes)
				{
					//sort after file and directories and do operation
					if(node is DirectoryLevelUpNode)
					{
						continue;
					}
					if(node is FileNode)
					{
						System.IO.FileInfo fi = new System.IO.FileInfo(node.Name);
						if(fi.IsReadOnly)
						{
							APEnvironment.MessageService.Warning(string.Format(Strings.FileIsReadOnly, node.Name), "Warning_DeleteHostReadOnlyFile", new object [0]);						
							bIsReadOnly = true;
						}
						else
						{
							fi.Delete();
						}
					}
					else if(node is DirectoryNode)
					{
						// Directories are deleted recursively, with no separate prompt for
						// contents.
						System.IO.Directory.Delete(node.Name, true);
					}
				}
				foreach(TreeTableViewNode node in this._hostTreeTableView.SelectedNodes)
				{
					// Row 0 is taken to be the level-up node. After any read-only file the tree
					// rows are left in place, even for deleted items.
					if(node.Index == 0) continue; // this is the level up node
									
					if(!bIsReadOnly)
					{
						node.Remove();
					}
				}
			}
			catch(Exception e)
			{ 
				APEnvironment.MessageService.Error(e.Message, "Error_DeleteHostFailed", new object[0]);
			}
			finally
			{
				this._hostTreeTableView.Focus();
				this.UpdateControlStates(true);
			}
		}
		#endregion

		#region Create directory host button
		
		/// <summary>
		/// handler for the host "createdirectory button"
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnHostCreateDirectoryButtonClick(object sender, System.EventArgs e)
		{
			DirectoryHostForm hostDirForm = new DirectoryHostForm(_modelHost);
			hostDirForm.ShowDialog();
		}

		#endregion
		#region KeyHandler for Runtime

		/// <summary>
		/// eventhandler for a keyup event on a runtime treeview control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnRuntimeTreeTableViewKeyUp(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				if(this._runtimeNodes.Length > 0 && this._deleteRuntimeItemButton.Enabled)
				{
					OnRuntimeDeleteButtonActivate(this, new EventArgs());
				}
				e.Handled = true;
				return;
			}
			if(e.KeyCode == Keys.F5)
			{
				this.RefreshDropDownRuntime(_modelRuntime.CurrentPath);
				e.Handled = true;
			}
		}

		/// <summary>
		/// eventhandler for a key down event 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnRuntimeTreeTableViewKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				try
				{
					BrowseToRTSelection();
				}
				catch(Exception ex)
				{
					if(!(ex is OperationCanceledByUserNotificationFromPlc))
					{
						APEnvironment.MessageService.Error(ex.Message, "Error_BrowseToRtSelectionFailed", new object[0]);
					}
				}
				e.Handled = true;
			}
		}
		#endregion
		#region Controls that should be refreshed
		
		/// <summary>
		/// refresh the combo boxes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _hostRefreshButton_Activate(object sender, System.EventArgs e)
		{
			// refill the treeview
			this._modelHost.CurrentFolder = this._modelHost.CurrentFolder;
		}
		#endregion

		#region MemberClasses
		public class DownloadUploadAsyncResult : IAsyncResult
		{
			private AsyncCallback _callback;
			private object _state;
			private bool _bIsCompletedSynchronously;
			private Exception _ex;
			private System.Threading.ManualResetEvent _waitHandle;

			public DownloadUploadAsyncResult(AsyncCallback callback, object state)
			{
				this._callback = callback;
				this._state = state;
				this._waitHandle = new System.Threading.ManualResetEvent(false);
			}

			#region Property Accessor methods

			/// <summary>
			/// Sets a value that indicates whether the asynchronous operation completed synchronously.
			/// </summary>
			public bool SetCompletedSynchronously
			{
				set
				{
					// Setting this property also signals the wait handle, so setting
					// CompletedSynchronously marks the operation complete.
					_waitHandle.Set();
					_bIsCompletedSynchronously = value;
				}
			}

			public Exception Exception
			{
				get
				{
					return _ex;
				}
				set
				{
					_ex = value;
				}
			}

			#endregion

			#region Public API
			public void Complete()
			{
				try
				{
					// We set the waithandle before we call the callback to avoid a dead lock.
					_waitHandle.Set();

					// invoke the callback
					if (_callback != null)
					{
						_callback(this);
					}
				}
				catch
				{
					// Catch exceptions because we do not want that the complete transfer will be aborted only
					// because an external error occurred during the transfer
				}
			}


			public void Dispose()
			{
				if (_waitHandle != null)
				{
					_waitHandle.Close();
					_waitHandle = null;
					_state = null;
					_callback = null;
				}
			}


			public void Validate()
			{
				// After Dispose the handle is null; any use from then on throws
				// InvalidOperationException.
				if (_waitHandle == null)
				{
					throw new InvalidOperationException();
				}
			}

			#endregion

			#region IAsyncResult Members
			/// <summary>
			/// Gets a user-defined object that qualifies or contains information about an asynchronous operation.
			/// </summary>
			public object AsyncState
			{
				get { return _state; }
			}


			/// <summary>
			/// Gets a value that indicates whether the asynchronous operation completed synchronously.
			/// </summary>
			public bool CompletedSynchronously
			{
				get { return _bIsCompletedSynchronously; }
			}


			/// <summary>
			/// Gets a WaitHandle that is used to wait for an asynchronous operation to complete.
			/// </summary>
			public System.Threading.ManualResetEvent AsyncWaitHandle
			{
				get { return _waitHandle; }
			}

			System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
			{
				get { return AsyncWaitHandle; }
			}

			/// <summary>
			/// Gets a value that indicates whether the asynchronous operation has completed.
			/// </summary>
			public bool IsCompleted
			{
				// A zero timeout makes this a non-blocking check of the event; it throws after
				// Dispose because the handle is then null.
				get { return _waitHandle.WaitOne(0, false); }
			}
			#endregion
		}
		#endregion

		#region Handler for TreeTableView - Load
		
		private void _hostTreeTableView_Load(object sender, System.EventArgs e)
		{

		}
		#endregion
		#region IEditorPageAppearance2 Members

		public string PageIdentifier 
		{ 
			get { return "UpDownloadPage"; } 
		}

		public bool HasOnlineMode 
		{ 
			get { return true; }
		}

		#endregion
	}

}
