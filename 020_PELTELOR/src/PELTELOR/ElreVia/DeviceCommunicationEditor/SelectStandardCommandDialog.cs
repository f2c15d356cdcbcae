/*
 * A modal dialog that lets the user pick a shell command from a list. If it is built with
 * bGetCommands and a device, then on Shown it connects when needed, sends "getcmdlist" through a
 * PLC shell handler asynchronously, and fills the list from the CRLF-separated reply in
 * CBExecuteBrowserCommand. Otherwise the caller supplies the commands through BrowserCommands and
 * Initialize. _asyncResult marks the outstanding request, so closing can cancel it and the
 * callback can tell a stale result from the current one. The shared connection is released after
 * the reply or on close, whichever comes first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region class SelectStandardCommandDialog

	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_plc_shell.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/plc_shell.htm")]
	public class SelectStandardCommandDialog : Form
	{
		#region member

		/// <summary>
		/// Commands shown in the list, set by the caller or replaced by the device reply.
		/// </summary>
		private string[] _astCommands;
		/// <summary>
		/// Stays true until a non-empty reply has filled the list.
		/// </summary>
		private bool _bGetCommands;
		private IOnlineDevice9 _onlineDevice;
		/// <summary>
		/// The request still awaited, or null when none is pending; the callback compares against
		/// it.
		/// </summary>
		private IAsyncResult _asyncResult;
		private IPLCShellServiceHandler _plcShellServiceHandler;

		private IContainer components;
		private ListBox _standardCommandsListBox;
		private Button _okButton;
		private Button _cancelButton;

		#endregion

		#region public members

		public string[] BrowserCommands
		{
			get { return _astCommands; }
			set { _astCommands = value; }
		}

		public string ErrorMessage
		{
			get { return _stErrorMessage; }
		}
		private string _stErrorMessage = String.Empty;

		#endregion

		#region konstruction & initialisation

		public SelectStandardCommandDialog(bool bGetCommands, IOnlineDevice9 onlineDevice)
		{
			InitializeComponent();

			_bGetCommands = bGetCommands;
			_onlineDevice = onlineDevice;
			// OK stays disabled until the list selection first changes.
			_okButton.Enabled = false;

			// Fetching starts on Shown rather than in the constructor, so the placeholder text and
			// wait cursor are visible while connecting.
			Shown += new EventHandler(OnDialogShown);
			FormClosed += new FormClosedEventHandler(OnDialogFormClosed);
		}

		private void OnDialogShown(object sender, EventArgs e)
		{
			if (_bGetCommands	&& (_onlineDevice != null))
			{
				// All controls are locked while connecting; the list and Cancel are enabled again
				// once the request is sent or the callback runs.
				_standardCommandsListBox.Enabled = false;
				_okButton.Enabled = false;
				_cancelButton.Enabled = false;
				this.Cursor = Cursors.WaitCursor;
				if (_onlineDevice.IsConnected == false)
				{
					try
					{
						_standardCommandsListBox.Items.Clear();
						_standardCommandsListBox.Items.Add(Strings.TryToConnect);
						// Uses this dialog as owner; it is paired with SharedDisconnect(this) in
						// the callback or on close.
						_onlineDevice.SharedConnect(this);
					}
					catch (Exception ex)
					{
						this.Cursor = Cursors.Default;
						// A failed connect aborts and closes the dialog; login failures flagged
						// ShouldBeHandledSilently produce no error message.
						DialogResult = DialogResult.Abort;
						Close();
						if (!(ex is InteractiveLoginFailedException) ||
							!((InteractiveLoginFailedException)ex).ShouldBeHandledSilently)
						{
							APEnvironment.MessageService.Error(ex.Message, "Error_NoConnectionToDevice");
						}
						return;
					}
				}

				_plcShellServiceHandler = _onlineDevice.CreatePLCShellServiceHandler();
				_standardCommandsListBox.Items.Clear();
				_standardCommandsListBox.Items.Add(Strings.PlcShellInfo_ReadCommands);
				// The handler is passed as async state, so the callback ends the call on the same
				// handler that began it.
				_asyncResult = _plcShellServiceHandler.BeginExecuteShellCommand(new AsyncCallback(CBExecuteBrowserCommand), _plcShellServiceHandler, "getcmdlist");
				_cancelButton.Enabled = true;
				// When the result reports synchronous completion, the callback is run here
				// directly.
				if (_asyncResult.CompletedSynchronously)
				{
					CBExecuteBrowserCommand(_asyncResult);
				}
			}
		}

		private void OnDialogFormClosed(object sender, FormClosedEventArgs e)
		{
			this.Cursor = Cursors.Default;
			// Cancels only a request that may still be pending; clearing _asyncResult sends any
			// late callback down its stale branch.
			if (_bGetCommands
				&& (_onlineDevice != null)
				&& (_onlineDevice.IsConnected)
				&& (_plcShellServiceHandler != null))
			{
				_plcShellServiceHandler.CancelCommand(_asyncResult);
				_asyncResult = null;
			}

			// Releases the shared connection if the callback has not already done so.
			if (_onlineDevice != null && _onlineDevice.IsConnected)
			{
				_onlineDevice.SharedDisconnect(this);
			}

			Shown -= new EventHandler(OnDialogShown);
			FormClosed -= new FormClosedEventHandler(OnDialogFormClosed);
		}

		/// <summary>
		/// Adds commands previously assigned through BrowserCommands; it does nothing when none
		/// were set.
		/// </summary>
		internal void Initialize()
		{
			if (_astCommands == null)
			{
				return;
			}

			_standardCommandsListBox.Items.AddRange(_astCommands);
		}

		/// <summary>
		/// A null array keeps the existing commands; an empty array is stored but adds nothing to
		/// the list.
		/// </summary>
		internal void Initialize(string stDialogTitel, string[] astCommands)
		{
			this.Text = stDialogTitel;
			if (astCommands == null)
			{
				return;
			}
			_astCommands = astCommands;
			if (_astCommands.Length <= 0)
			{
				return;
			}

			_standardCommandsListBox.Items.AddRange(_astCommands);
		}
		#endregion

		#region member functions
		/// <summary>
		/// Null when nothing is selected or the selected item is not a string.
		/// </summary>
		internal string SelectedCommand
		{
			get
			{
				return _standardCommandsListBox.SelectedItem as String;
			}
		}
		#endregion

		#region Asynccallback
		private void CBExecuteBrowserCommand(IAsyncResult asyncResult)
		{
			_standardCommandsListBox.Enabled = true;
			_cancelButton.Enabled = true;
			// cancelled?
			if (asyncResult != _asyncResult)
			{
				// A stale result is still ended to complete that call, and any error from it is
				// ignored.
				try
				{
					(asyncResult.AsyncState as IPLCShellServiceHandler).EndExecuteShellCommand(asyncResult);
				}
				catch
				{
					// ignore problems occured after cancelling
				}
				return;
			}

			try
			{
				IPLCShellServiceHandler plcShellServiceHandler = asyncResult.AsyncState as IPLCShellServiceHandler;

				String stResult = String.Empty;
				stResult = plcShellServiceHandler.EndExecuteShellCommand(asyncResult);

				// An empty reply leaves the placeholder text in place and keeps _bGetCommands
				// true.
				if (stResult != String.Empty)
				{
					ArrayList arrayList = new ArrayList();
					// StringSplitOptions.None keeps empty entries, so "help\r\nreset\r\n" yields
					// "help", "reset" and "".
					arrayList.AddRange(stResult.Split(new String[] { "\r\n" }, StringSplitOptions.None));
					_astCommands = new String[arrayList.Count];
					arrayList.CopyTo(_astCommands);

					_standardCommandsListBox.Items.Clear();
					_standardCommandsListBox.Items.AddRange(_astCommands);
					_standardCommandsListBox.Refresh();

					_bGetCommands = false;
				}
				_asyncResult = null;
			}
			catch (Exception ex)
			{
				// On failure the dialog aborts and closes before the error is shown.
				DialogResult = DialogResult.Abort;
				Close();
				APEnvironment.MessageService.Error(ex.Message, "Error_CallbackBrowserCommand");
				_asyncResult = null;
			}
			finally
			{
				this.Cursor = Cursors.Default;
				// The connection is released after each current reply, whether it succeeded or
				// failed.
				if ((_onlineDevice != null) && (_onlineDevice.IsConnected))
				{
					_onlineDevice.SharedDisconnect(this);
				}
			}
		}
		#endregion

		private void OnCommandListBoxSelectedValueChanged(object sender, EventArgs e)
		{
			if (_okButton.Enabled == false)
			{
				_okButton.Enabled = true;
			}
		}

		#region designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectStandardCommandDialog));
			_standardCommandsListBox = new ListBox();
			_okButton = new Button();
			_cancelButton = new Button();
			this.SuspendLayout();
			// 
			// _standardCommandsListBox
			// 
			_standardCommandsListBox.FormattingEnabled = true;
			resources.ApplyResources(_standardCommandsListBox, "_standardCommandsListBox");
			_standardCommandsListBox.Name = "_standardCommandsListBox";
			_standardCommandsListBox.SelectedValueChanged += new EventHandler(OnCommandListBoxSelectedValueChanged);
			// 
			// _okButton
			// 
			_okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.Name = "_okButton";
			_okButton.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			_cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			// 
			// SelectStandardCommandDialog
			// 
			AcceptButton = _okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			this.Controls.Add(_cancelButton);
			this.Controls.Add(_okButton);
			this.Controls.Add(_standardCommandsListBox);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			this.Name = "SelectStandardCommandDialog";
			ShowInTaskbar = false;
			this.ResumeLayout(false);
		}

		#endregion
	}

	#endregion
}
