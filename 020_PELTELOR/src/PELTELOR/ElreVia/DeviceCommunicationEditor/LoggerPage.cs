/*
 * Shows device log entries in a tree table and lets the user filter, refresh, clear, export and
 * import them. The entries come from a swappable logger model: an OnlineLoggerModel by default, or
 * an ElreViaLoggerModel while the ElreVia checkbox is ticked. Model events reach the page through
 * SetEventCallbacks and RemoveEventCallbacks, and the old model's handlers are detached before a
 * new model is assigned. The update toggle button starts and stops the model. The page presses it
 * itself when the tab becomes visible or the device logs in, and releases it on hide or
 * application logout when that start was implicit. Guard flags make the combo box and button
 * handlers ignore the events the code raises while it repopulates those controls.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// The host sets IsHidden to report tab visibility, and that setter drives OnVisibilityChanged
	/// and with it the automatic start and stop of logging.
	/// </summary>
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_cds_edt_device_log.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/Log_device.htm")]
	public class LoggerPage : UserControl, IEditorPage, IEditorPageAppearance2, IVisibleEditor
	{
		/// <summary>
		/// Read once from the resource strings when the class loads; UpdateShowButtons formats each
		/// with a single count argument to label the severity buttons.
		/// </summary>
		static readonly string ERROR_COUNT_PATTERN = Strings.ErrorCount;
		static readonly string WARNING_COUNT_PATTERN = Strings.WarningCount;
		static readonly string INFORMATION_COUNT_PATTERN = Strings.InformationCount;
		static readonly string EXCEPTION_COUNT_PATTERN = Strings.ExceptionCount;
		static readonly string DEBUG_COUNT_PATTERN = Strings.DebugCount;

		/// <summary>
		/// Set by Initialize. ReInitialize dereferences it without a null check, so Initialize must
		/// run before the control's handle is created.
		/// </summary>
		DeviceCommunicationEditor _comEditor;

		/// <summary>
		/// Null until ReInitialize runs, and replaced by OncheckBoxCheckedChanged. Several handlers
		/// check it for null, but UpdateShowButtons, ClearView and OnHandleDestroyed assume it is
		/// set.
		/// </summary>
		AbstractLoggerModel _loggerModel;

		/// <summary>
		/// While true, OnCmpIDComboBoxSelectedItemChanged ignores selection changes, so
		/// repopulating the component list does not call SetComponent.
		/// </summary>
		bool _bInUpdateComponents;
		/// <summary>
		/// While true, OnLoggerNameComboBoxSelectedItemChanged ignores selection changes, so
		/// rebuilding the logger list does not stop or switch the logger.
		/// </summary>
		bool _bInUpdateLoggers;
		/// <summary>
		/// While true, OnLoggerUpdateButtonActivate does nothing; it is set while
		/// OnLoggerModelDisconnected unchecks the button.
		/// </summary>
		bool _bInSetUpdateButton;
		/// <summary>
		/// Mirrors _chkUTC and is copied into every new OnlineLoggerModel, so swapping models keeps
		/// the chosen time format.
		/// </summary>
		bool _bUTCTime;
		bool _bTabIsVisible;
		/// <summary>
		/// True when the page, not the user, pressed the update button. Only such a start, or any
		/// start while automatic logging is disabled, is undone on hide or logout.
		/// </summary>
		bool _bIsActivatedImplicitly;
		/// <summary>
		/// Read from the OEM customization in ReInitialize. When true, the page never starts
		/// logging by itself, and on hide or logout it stops a running logger whoever started it.
		/// </summary>
		bool _bDisableAutomaticOnlineLogging;

		/// <summary>
		/// The online device that matches _PLCGuid, fetched again in OnVisibilityChanged. While the
		/// tab is visible the page listens to its AfterDeviceLogin event.
		/// </summary>
		IOnlineDevice _curOnlineDevice;

		ExceptionLogEntryCommonEventHandlers _exceptionLogentryEventHandler;

		/// <summary>
		/// Stays Guid.Empty until ReInitialize finds a device object with a MetaObject; while
		/// empty, OnVisibilityChanged looks up no online device.
		/// </summary>
		Guid _PLCGuid = Guid.Empty;


		public LoggerPage()
		{
			// This call is required by the Windows.Forms Designer
			InitializeComponent();
			// These handlers attach to the inner ComboBox controls directly, which
			// InitializeComponent does not do.
			_cmpIdComboBox.ComboBox.SelectedValueChanged += new EventHandler(OnCmpIDComboBoxSelectedItemChanged);
			_loggerComboBox.ComboBox.SelectedValueChanged += new EventHandler(OnLoggerNameComboBoxSelectedItemChanged);
			// The designer code never sets Checked, so the checkbox starts unchecked and the
			// logger combo is enabled for the online model.
			if (!_cbElreviaLogging.Checked)
			{
				_loggerComboBox.Enabled = true;
			}
            // Without a logging service the ElreVia model cannot be chosen, so only the online
            // model is reachable.
            if(APEnvironment.LoggingOrNull == null)
            {
                _cbElreviaLogging.Visible = false;
            }
            this._exceptionLogentryEventHandler = new ExceptionLogEntryCommonEventHandlers();
            // Mouse-up and double-click on the tree go to a shared handler object; ReInitialize
            // later gives it the device guid.
            this._loggerTreeTableView.MouseUp += new MouseEventHandler(_exceptionLogentryEventHandler.OnTreeTableViewMouseUp);
            this._loggerTreeTableView.DoubleClick += new EventHandler(_exceptionLogentryEventHandler.OnOpenSourcePositionForException);
		}


		private void ExportCurrentLogEntries()
		{
		}

		/// <summary>
		/// Stops the current logger first. For the online model it clears the component list,
		/// switches to the chosen logger, unchecks the update button and selects the first
		/// component, so the list must hold at least one item after SetLogger. Any other model is
		/// simply restarted and the button is checked.
		/// </summary>
		private void OnLoggerNameComboBoxSelectedItemChanged(object sender, System.EventArgs e)
		{
			if (!_bInUpdateLoggers)
			{
				LoggerInfo loggerInfo = (LoggerInfo)_loggerComboBox.ComboBox.SelectedItem;
				_loggerModel.StopLogger();
				if (_loggerModel is OnlineLoggerModel)
				{
					_cmpIdComboBox.ComboBox.Items.Clear();
					((OnlineLoggerModel)_loggerModel).SetLogger(loggerInfo);
					_LoggerUpdateButton.Checked = false;
					_cmpIdComboBox.ComboBox.SelectedIndex = 0;
				}
				else
				{
					_loggerModel.StartLogger();
					_LoggerUpdateButton.Checked = true;
				}
			}
		}

		/// <summary>
		/// The as-cast makes a null selection, or an item that is not an AbstractCategory, a no-op;
		/// nothing is passed to the model before it exists.
		/// </summary>
		private void OnCmpIDComboBoxSelectedItemChanged(object sender, System.EventArgs e)
		{
			if (!_bInUpdateComponents)
			{
				AbstractCategory componentInfo = _cmpIdComboBox.ComboBox.SelectedItem as AbstractCategory;
				if (componentInfo != null && _loggerModel != null)
				{
					_loggerModel.SetComponent(componentInfo);
				}
			}
		}

		/// <summary>
		/// Subscribes to path changes of the classic communication page when it exists;
		/// OnHandleDestroyed removes the subscription again.
		/// </summary>
		public void Initialize(DeviceCommunicationEditor comEditor)
		{
			this._comEditor = comEditor;
			if (this._comEditor.ClassicComPage != null)
			{
				this._comEditor.ClassicComPage.ActivePathChanged += new ActivePathChangedEventHandler(OnActivePathChanged);
			}
		}

		/// <summary>
		/// Called when the communication path changes. It stops polling, detaches and clears the
		/// model, resets the view and counts, and drops the device login subscription. With
		/// _curOnlineDevice left null, the next press of the update button runs ReInitialize and
		/// builds a fresh model.
		/// </summary>
		void OnActivePathChanged(object sender, EventArgs e)
		{
			if (this._timerLogger != null)
			{
				this._timerLogger.Stop();
			}

			if (_loggerModel != null)
			{
				RemoveEventCallbacks();
				_loggerModel.StopLogger();
				_loggerModel.Clear();
				ClearView();
				UpdateShowButtons();
			}
			if (this._curOnlineDevice != null)
			{
				this._curOnlineDevice.AfterDeviceLogin -= new AfterDeviceLoginEventHandler(onlineDevice_AfterDeviceLogin);
				this._curOnlineDevice = null;
			}
		}

		/// <summary>
		/// Detaches the same twelve handlers SetEventCallbacks attaches; delegate removal matches
		/// on target and method, so the new delegate instances still remove the stored ones. Safe
		/// to call when no model exists.
		/// </summary>
		private void RemoveEventCallbacks()
		{
			if (_loggerModel != null)
			{
				_loggerModel.BeginUpdateTreeNodes -= new EventHandler(OnLoggerModelBeginUpdateTreeNodes);
				_loggerModel.EndUpdateTreeNodes -= new EventHandler(OnLoggerModelEndUpdateTreeNodes);
				_loggerModel.LoggerNamesUpdated -= new LoggerNamesUpdatedHandler(OnLoggerModelLoggerNamesUpdated);
				_loggerModel.ComponentInfoAdded -= new ComponentHandler(OnLoggerModelComponentInfoAdded);
				_loggerModel.ComponentInfoChanged -= new ComponentHandler(OnLoggerModelComponentInfoChanged);
				_loggerModel.SeverityCounterChanged -= new EventHandler(OnLoggerModelSeverityCounterChanged);
				_loggerModel.Disconnected -= new EventHandler(OnLoggerModelDisconnected);
				_loggerModel.RemoveItems -= new RemoveCategoryItems(OnLoggerModelRemoveItems);
				_loggerModel.Inserted -= new TreeTableModelEventHandler(OnLogEntryInserted);
				_loggerModel.EnableTimer -= new EventHandler(OnLoggerModelEnableTimer);
				_loggerModel.LoggerConnectionStarted -= new EventHandler(OnLoggerModelLoggerGetLoggerEntriesStarted);
				_loggerModel.LoggerConnectionStopped -= new EventHandler(OnLoggerModelLoggerGetLoggerEntriesStopped);
			}
		}

		/// <summary>
		/// Has no null check, so _loggerModel must be set. Calling it twice on the same model would
		/// add every handler twice and double each UI update.
		/// </summary>
		private void SetEventCallbacks()
		{
			_loggerModel.BeginUpdateTreeNodes += new EventHandler(OnLoggerModelBeginUpdateTreeNodes);
			_loggerModel.EndUpdateTreeNodes += new EventHandler(OnLoggerModelEndUpdateTreeNodes);
			_loggerModel.LoggerNamesUpdated += new LoggerNamesUpdatedHandler(OnLoggerModelLoggerNamesUpdated);
			_loggerModel.ComponentInfoAdded += new ComponentHandler(OnLoggerModelComponentInfoAdded);
			_loggerModel.ComponentInfoChanged += new ComponentHandler(OnLoggerModelComponentInfoChanged);
			_loggerModel.SeverityCounterChanged += new EventHandler(OnLoggerModelSeverityCounterChanged);
			_loggerModel.Disconnected += new EventHandler(OnLoggerModelDisconnected);
			_loggerModel.RemoveItems += new RemoveCategoryItems(OnLoggerModelRemoveItems);
			_loggerModel.Inserted += new TreeTableModelEventHandler(OnLogEntryInserted);
			_loggerModel.EnableTimer += new EventHandler(OnLoggerModelEnableTimer);
			_loggerModel.LoggerConnectionStarted += new EventHandler(OnLoggerModelLoggerGetLoggerEntriesStarted);
			_loggerModel.LoggerConnectionStopped += new EventHandler(OnLoggerModelLoggerGetLoggerEntriesStopped);
		}

		/// <summary>
		/// The model raises the started and stopped events around a fetch, so the update button
		/// cannot be toggled while a fetch is in progress.
		/// </summary>
		void OnLoggerModelLoggerGetLoggerEntriesStopped(object sender, EventArgs e)
		{
			_LoggerUpdateButton.Enabled = true;
		}

		void OnLoggerModelLoggerGetLoggerEntriesStarted(object sender, EventArgs e)
		{
			_LoggerUpdateButton.Enabled = false;
		}

		/// <summary>
		/// The timer is only started here, on the model's request. Each tick, every 1000 ms, calls
		/// _loggerModel.Timer, and releasing the update button stops it.
		/// </summary>
		void OnLoggerModelEnableTimer(object sender, EventArgs e)
		{
			this._timerLogger.Enabled = true;
		}

		/// <summary>
		/// Export and clear are enabled only when the tree has entries and its first child is not a
		/// LoggerErrorNode with an error other than Ok. For example, an empty tree or a leading
		/// error node disables both, while a normal first entry enables both.
		/// </summary>
		void OnLogEntryInserted(object sender, TreeTableModelEventArgs e)
		{
			if (this._loggerModel.Sentinel.ChildCount > 0)
			{
				LoggerErrorNode node = this._loggerModel.Sentinel.GetChild(0) as LoggerErrorNode;
				if (node != null
					&& (node.ErrorType != LoggerError.Ok))
				{
					this._exportLogEntries.Enabled = false;
					this._clearLogEntries.Enabled = false;
				}
				else
				{
					this._exportLogEntries.Enabled = true;
					this._clearLogEntries.Enabled = true;
				}
			}
			else
			{
				this._exportLogEntries.Enabled = false;
				this._clearLogEntries.Enabled = false;
			}
		}

		/// <summary>
		/// The model asks for its categories to be dropped, so the component list is emptied to
		/// match.
		/// </summary>
		void OnLoggerModelRemoveItems(object sender, EventArgs arg)
		{
			this._cmpIdComboBox.ComboBox.Items.Clear();
		}

		/// <summary>
		/// Builds the first model once a handle exists. The logout subscription made here is
		/// removed in OnHandleDestroyed, so a recreated handle subscribes only once.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			this.SetResources();

			ReInitialize();

			APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
		}

		/// <summary>
		/// Only these three buttons get tooltips here; the severity buttons get their text later
		/// from UpdateShowButtons.
		/// </summary>
		private void SetResources()
		{
			this._clearLogEntries.Image = Icons.DELETE;
			this._importLogEntries.Image = Icons.IMPORTXML;
			this._exportLogEntries.Image = Icons.EXPORTXML;
			this._showWarningsButton.Image = Icons.WARNING;
			this._showErrorsButton.Image = Icons.ERROR;
			this._showMessagesButton.Image = Icons.INFORMATION;
			this._showDebugButton.Image = Icons.DEBUG;
			this._showExceptionButton.Image = Icons.EXECPTION;
			this._LoggerUpdateButton.Image = Icons.REFRESH;

			this._clearLogEntries.ToolTipText = Strings.ToolTipClearLoggerEntries;
			this._importLogEntries.ToolTipText = Strings.ToolTipImportButton;
			this._exportLogEntries.ToolTipText = Strings.ToolTipExportButton;
		}

		/// <summary>
		/// Rebuilds the page around a new online model. It reads the OEM flag, captures the device
		/// guid, creates the model with the current UTC setting and wires its events. It then opens
		/// the standard logger, refreshes the counts, binds the model to the view, creates the
		/// timer if needed, unchecks the ElreVia box and sizes the columns.
		/// </summary>
		private void ReInitialize()
		{
			try
			{
				// Any failure reading the option is swallowed, and the flag keeps its previous
				// value, which is false on the first run.
				this._bDisableAutomaticOnlineLogging = APEnvironment.Engine.OEMCustomization.GetBoolValue("DeviceCommunicationEditor", "DisableAutomaticOnlineLogging");
			}
			catch
            {
            }

			IDeviceObject deviceObject = this._comEditor.GetDeviceObject(false);

			if (deviceObject != null
				&& deviceObject.MetaObject != null)
			{
				this._PLCGuid = deviceObject.MetaObject.ObjectGuid;
			}

			// The model also receives the tree view, which it can use directly as well as through
			// the events.
			OnlineLoggerModel onlineLoggerModel = new OnlineLoggerModel(_comEditor, _loggerTreeTableView);
			onlineLoggerModel.UTCTimeFormat = _bUTCTime;
			_loggerModel = onlineLoggerModel;

			this.SetEventCallbacks();

			((OnlineLoggerModel)_loggerModel).InitializeLogger(new LoggerInfo("", Strings.Logger_StandardLogger, false));
				
			this.UpdateShowButtons();
			_cmpIdComboBox.ComboBox.SelectedIndex = 0;
			_exceptionLogentryEventHandler.PLCGuid = _PLCGuid;

			_loggerTreeTableView.Model = _loggerModel;

			// Created only once per handle: OnHandleDestroyed disposes the timer and sets it to
			// null, so a recreated handle builds a new one. The designer code does not create it.
			if (_timerLogger == null)
			{
				_timerLogger = new System.Windows.Forms.Timer();
				_timerLogger.Interval = 1000;
				_timerLogger.Tick += new EventHandler(OnTimerTick);
			}

			// If the box was ticked, unchecking it raises OncheckBoxCheckedChanged, which replaces
			// the model just built with another online model.
			_cbElreviaLogging.Checked = false;

			SetTreeTableColums();

		}
        /// <summary>
        /// Splits the view's width by fixed fractions that add up to the whole. At a width of 1200,
        /// four columns get 100, 200, 600 and 300; five columns get 100, 200, 500, 300 and 100.
        /// Integer division can leave a few pixels over. The method expects at least four columns
        /// whenever any exist.
        /// </summary>
        void SetTreeTableColums()
        {
            if (_loggerTreeTableView.Columns.Count > 0)
            {
                bool callSite = _loggerTreeTableView.Columns.Count == 5;
                int width = _loggerTreeTableView.Width;
                _loggerTreeTableView.Columns[0].Width = width / 12;
                _loggerTreeTableView.Columns[1].Width = width / 6;
                _loggerTreeTableView.Columns[2].Width = callSite ? 5 * width / 12 : width / 2;
                _loggerTreeTableView.Columns[3].Width = width / 4;
                if (callSite)
                {
                    _loggerTreeTableView.Columns[4].Width = width / 12;
                }
            }
        }
        /// <summary>
        /// Column widths are fractions of the current width, so they are recomputed on every
        /// resize.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetTreeTableColums();
        }

		/// <summary>
		/// Undoes what OnHandleCreated, Initialize and OnVisibilityChanged set up: the timer, the
		/// running model, and the device-login, path-change and logout subscriptions. It assumes
		/// ReInitialize has created a model.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
            if (_timerLogger != null)
            {
                _timerLogger.Tick -= new EventHandler(OnTimerTick);
                _timerLogger.Stop();
                _timerLogger.Dispose();
                _timerLogger = null;
            }

			_loggerModel.StopLogger();

			if (this._curOnlineDevice != null)
			{
				this._curOnlineDevice.AfterDeviceLogin -= new AfterDeviceLoginEventHandler(onlineDevice_AfterDeviceLogin);
			}
			
			this._curOnlineDevice = null;

			if (this._comEditor.ClassicComPage != null)
			{
				this._comEditor.ClassicComPage.ActivePathChanged -= new ActivePathChangedEventHandler(OnActivePathChanged);
			}

			APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
		}

		#region IEditorPage Members

		public Control Control
		{
			get
			{
				return this;
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Looked up from the resources on each read rather than cached.
		/// </summary>
		public string PageName
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LoggerPageName");
			}
		}
		#endregion

		/// <summary>
		/// Reflects a lost connection in the button. The guard flag keeps
		/// OnLoggerUpdateButtonActivate from stopping the model again, and the finally block clears
		/// the flag even if setting Checked throws.
		/// </summary>
		private void OnLoggerModelDisconnected(object sender, System.EventArgs e)
		{
			this._bInSetUpdateButton = true;
			try
			{
				_LoggerUpdateButton.Checked = false;
			}
			finally
			{
				this._bInSetUpdateButton = false;
			}
		}

		/// <summary>
		/// Replaces every item whose CmpId matches the changed component, at the same index, and
		/// then restores the old selection under the guard flag so SetComponent is not called. Each
		/// item is cast to ComponentInfo, so this handler expects the online model's items.
		/// </summary>
		private void OnLoggerModelComponentInfoChanged(object sender,
			ComponentEventArgs args)
		{
			this._bInUpdateComponents = true;
			try
			{
				int oldsel = this._cmpIdComboBox.ComboBox.SelectedIndex;
				for(int i = 0; i < this._cmpIdComboBox.Items.Count; i++)
				{
					if (((ComponentInfo)this._cmpIdComboBox.Items[i]).CmpId == ((ComponentInfo)args.ComponentInfo).CmpId)
					{
						this._cmpIdComboBox.Items.RemoveAt(i);
						this._cmpIdComboBox.Items.Insert(i, args.ComponentInfo);

					}
				}
				this._cmpIdComboBox.ComboBox.SelectedIndex = oldsel;
			}
			finally
			{
				this._bInUpdateComponents = false;
			}
		}

		/// <summary>
		/// The item type added depends on which model is active; any other model type adds nothing.
		/// </summary>
		private void OnLoggerModelComponentInfoAdded(object sender,
			ComponentEventArgs e)
		{
			if (_loggerModel is ElreViaLoggerModel)
			{
				this._cmpIdComboBox.Items.Add((ElreViaCategoryInfo)e.ComponentInfo);
			}
			else if (_loggerModel is OnlineLoggerModel)
			{
				this._cmpIdComboBox.Items.Add((ComponentInfo)e.ComponentInfo);
			}
		}

		/// <summary>
		/// Rebuilds the logger list under the guard flag so the selection change does not restart a
		/// logger. With loggers A and B and current logger B, B is selected; with no current
		/// logger, or one not in the list, the first entry is selected.
		/// </summary>
		private void OnLoggerModelLoggerNamesUpdated(object sender,
			LoggerUpdatedEventArgs e)
		{
			this._bInUpdateLoggers = true;
			try
			{
				this._loggerComboBox.ComboBox.Items.Clear();
				foreach (LoggerInfo loggerInfo in e.Loggers)
				{
					this._loggerComboBox.ComboBox.Items.Add(loggerInfo);
				}
				if (e.CurrentLogger != null
					&& this._loggerComboBox.Items.Contains(e.CurrentLogger))
				{
					this._loggerComboBox.ComboBox.SelectedItem = e.CurrentLogger;
				}
				else
				{
					this._loggerComboBox.ComboBox.SelectedIndex = 0;
				}
			}
			finally
			{
				this._bInUpdateLoggers = false;
			}
		}

		/// <summary>
		/// Begin and end events come in pairs around bulk changes, so the tree redraws once instead
		/// of per node.
		/// </summary>
		private void OnLoggerModelBeginUpdateTreeNodes(object sender, EventArgs e)
		{
			this._loggerTreeTableView.BeginUpdate();
		}

		private void OnLoggerModelEndUpdateTreeNodes(object sender, EventArgs e)
		{
			this._loggerTreeTableView.EndUpdate();
		}

		private void OnLoggerModelSeverityCounterChanged(object sender, EventArgs e)
		{
			UpdateShowButtons();
		}

		/// <summary>
		/// Asks the model for the count of each of the five severities and writes it into the
		/// matching toggle button's text. The debug button shows the LogSeverity.User count. For
		/// example, 3 errors format ERROR_COUNT_PATTERN with 3.
		/// </summary>
		private void UpdateShowButtons()
		{
			LoggerInfo loggerInfo = _loggerComboBox.ComboBox.SelectedItem as LoggerInfo;
			int exceptionCount = 0;
			int warningCount = 0;
			int informationCount = 0;
			int errorCount = 0;
            int debugCount = 0;

			errorCount = this._loggerModel.GetMessageCount(LogSeverity.Error);
			warningCount = this._loggerModel.GetMessageCount(LogSeverity.Warning);
			informationCount = this._loggerModel.GetMessageCount(LogSeverity.Information);
			exceptionCount = this._loggerModel.GetMessageCount(LogSeverity.Exception);
            debugCount = this._loggerModel.GetMessageCount(LogSeverity.User);

			this._showErrorsButton.Text = string.Format(ERROR_COUNT_PATTERN, errorCount);
			this._showWarningsButton.Text = string.Format(WARNING_COUNT_PATTERN, warningCount);
			this._showMessagesButton.Text = string.Format(INFORMATION_COUNT_PATTERN, informationCount);
			this._showExceptionButton.Text = string.Format(EXCEPTION_COUNT_PATTERN, exceptionCount);
			this._showDebugButton.Text = string.Format(DEBUG_COUNT_PATTERN, debugCount);
		}

		private void OnExportLoggerButtonActivate(object sender, System.EventArgs e)
		{
			Export();
		}

		/// <summary>
		/// The clear button stays enabled only if the tree still shows nodes after the model is
		/// cleared.
		/// </summary>
		private void OnClearLoggerButtonActivate(object sender, System.EventArgs e) 
		{
			ClearView();
			this._clearLogEntries.Enabled = this._loggerTreeTableView.Nodes.Count > 0;
		}

		/// <summary>
		/// Resets the page to an empty state: the logger toggles are released, the model is
		/// cleared, and the component list is left with a single ComponentInfo built from
		/// uint.MaxValue, which is then selected.
		/// </summary>
		private void ClearView()
		{
			this._LoggerUpdateButton.Checked = false;
			DisableLogger();
			_loggerModel.Clear();
            this._cmpIdComboBox.Items.Clear();
			_cmpIdComboBox.Items.Add(new ComponentInfo(uint.MaxValue));
			_cmpIdComboBox.ComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Unchecking the ElreVia box can swap the model through OncheckBoxCheckedChanged. Setting
		/// Checked on the tool strip button raises CheckedChanged, not Click, so
		/// OnLoggerUpdateButtonActivate does not run from here.
		/// </summary>
		private void DisableLogger()
		{
			this._cbElreviaLogging.Checked = false;
			this._LoggerUpdateButton.Checked = false;
		}

		private void OnImportLoggerButtonActivate(object sender, System.EventArgs e)
		{
			Import();
		}

		/// <summary>
		/// Returns true whenever the user confirmed a file, even if reading it failed; failures
		/// show as an information message. Returns false on cancel. The wait cursor is reset in the
		/// finally block in both outcomes.
		/// </summary>
		private bool Import()
		{
			OpenFileDialog d = new OpenFileDialog();

			d.Filter = @"xml files (*.xml) | *.xml";

			if (d.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					this.Cursor = Cursors.WaitCursor;

					FileInfo info = new FileInfo(d.FileName);
					string loggerName;
					IImportedLoggerEntries[] loggerEntries = this.ImportLoggerEntriesFromXml(info, out loggerName);

					ImportedLoggerEntriesDialog entrieDlg = new ImportedLoggerEntriesDialog(loggerName, loggerEntries, this._PLCGuid);

					entrieDlg.ShowDialog(this);
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Information(Strings.ImportFailed + " " + ex.Message, @"Error_ImportFailed ", new object[0]);
				}
				finally
				{
					this.Cursor = Cursors.Default;
				}

				return true;
			}

			return false;
		}

        /// <summary>
        /// deserializes xml file
        /// </summary>
        /// <param name="fileInfo">xml file information</param>
        /// <returns>logger entries read from the xml file</returns>
        LoggerEntries DeserializeXml(FileInfo fileInfo)
        {
            Stream fileStream = null;
            XmlTextReader textReader = null;
            try
            {
                // The stream and reader are closed in the finally block, whether deserialization
                // succeeds, fails or is skipped.
                fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read);
                if (fileStream != null)
                {
                    textReader = new XmlTextReader(fileStream);
                    // With no resolver, external DTDs and entities named in the file are not
                    // fetched.
                    textReader.XmlResolver = null;
                    XmlSerializer serializer = new XmlSerializer(typeof(LoggerEntries));

                    // A file whose root does not match LoggerEntries yields null rather than an
                    // exception.
                    if (serializer.CanDeserialize(textReader))
                    {
                        return ((LoggerEntries)serializer.Deserialize(textReader));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported here and turned into a null return, so callers see only
                // null.
                APEnvironment.MessageService.Information(Strings.OpenFailed + " " + ex.Message, "Error_OpenFailed");
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (textReader != null)
                {
                    textReader.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Maps each deserialized entry to an imported entry for the dialog. A null result from
        /// DeserializeXml makes the access to Logger throw, and Import's catch reports that as an
        /// import failure.
        /// </summary>
        IImportedLoggerEntries[] ImportLoggerEntriesFromXml(FileInfo fileInfo, out string loggerName)
        {
            LList<IImportedLoggerEntries> loggerEntries = new LList<IImportedLoggerEntries>();
            LoggerEntries readedLoggerEntries = this.DeserializeXml(fileInfo);
            LoggerTextTranslator loggerTextTranslator = null;

            if (this._comEditor != null)
            {
                IDeviceObject3 deviceObject = this._comEditor.GetDeviceObject(false) as IDeviceObject3;

                if (deviceObject != null)
                {
                    loggerTextTranslator = new LoggerTextTranslator(deviceObject);
                }
            }

            loggerName = readedLoggerEntries.Logger.name;
            foreach (LoggerEntriesLoggerEntry entry in readedLoggerEntries.Logger.Entry)
            {
                ImportedLoggerEntries loggerEntry = new ImportedLoggerEntries();
                loggerEntry.Component = entry.component;

                uint infoId;
                // Text is translated only when a translator exists and infoId parses as a uint.
                // "42" is translated through the device's text lists, while "abc" or a missing id
                // keeps the raw Value.
                if (loggerTextTranslator != null
                    && uint.TryParse(entry.infoId, out infoId))
                {
                    loggerEntry.Info = ((ILoggerTextTranslator2)loggerTextTranslator).GetTranslatedLoggerText(entry.component, infoId, entry.Value, "en-en");
                }
                else
                {
                    loggerEntry.Info = entry.Value;
                }

                loggerEntry.SetSeverity(entry.severity);
                loggerEntry.TimeStamp = entry.timestamp;
                loggerEntries.Add(loggerEntry);
            }

            if (loggerTextTranslator != null)
            {
                loggerTextTranslator.Dispose();
                loggerTextTranslator = null;
            }

            return loggerEntries.ToArray();
        }

		/// <summary>
		/// Checks memory before asking for a file. The estimate uses integer arithmetic: 10000
		/// entries give 10000*256/1000000 = 2, so 66 is passed. The product overflows int above
		/// about 8.38 million entries. Serialization errors are reported but still return true;
		/// errors before that, such as reading entries or opening the file, return false.
		/// </summary>
		private bool Export()
		{
			if (OnlineLogger.MemoryIsExhausting(64 + this._loggerModel.Sentinel.ChildCount * 256 / 1000000))
			{
				APEnvironment.MessageService.Error(Strings.Error_OutOfMemory, @"Error_OutOfMemory");
				return false;
			}
			SaveFileDialog d = new SaveFileDialog();

			d.Filter = @"xml files (*.xml) | *.xml";
			if (d.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					LoggerEntries loggerEntries = this._loggerModel.GetLoggerEntries();

					this.Cursor = Cursors.WaitCursor;
					// The file is written as ISO-8859-1, which is the encoding the XML declaration
					// will name.
					Encoding enc = Encoding.GetEncoding("ISO8859-1");
					XmlTextWriter xtw = new XmlTextWriter(AuthFile.OpenWrite(d.FileName), enc);
					xtw.Formatting = Formatting.Indented;
					try
					{
						XmlSerializer serializer = new XmlSerializer(typeof(LoggerEntries));

						serializer.Serialize(xtw, loggerEntries);
					}
					catch (Exception ex)
					{
						APEnvironment.MessageService.Error(Strings.ErrorExportXml + " " + Strings.Error + ": " + ex.Message, @"Error_ExportXml");
					}
					finally
					{
						// The writer is closed even when serialization fails, so the file handle
						// is released.
						xtw.Close();
					}

					return true;
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(Strings.ErrorExportXml + " " + Strings.Error + ": " + ex.Message, @"Error_ExportXml");
				}
				finally
				{
					this.Cursor = Cursors.Default;
				}
			}

			return false;
		}


		/// <summary>
		/// Ignored while the guard flag is set. Pressing the button rebuilds the model if no online
		/// device is known, clears the logger list under both guards, starts the model and enables
		/// the logger combo. Releasing it stops the model and the polling timer.
		/// </summary>
		private void OnLoggerUpdateButtonActivate(object sender, EventArgs e)
		{
			if (!_bInSetUpdateButton)
			{
				if (_LoggerUpdateButton.Checked)
				{
					if (_curOnlineDevice == null)
					{
						ReInitialize();
					}
					this._bInUpdateComponents = true;
					this._bInUpdateLoggers = true;
					try
					{
						this._loggerComboBox.Items.Clear();
						this._loggerComboBox.ComboBox.SelectedIndex = -1;
					}

					finally
					{
						this._bInUpdateComponents = false;
						this._bInUpdateLoggers = false;
					}

					_loggerModel.StartLogger();
					_loggerComboBox.Enabled = true;
				}
				else
				{
					_loggerModel.StopLogger();
					this._timerLogger.Enabled = false;
				}
				this.UpdateDefaultButton();
			}
		}

		/// <summary>
		/// Each severity button passes its own checked state to the model's filter; the model
		/// reapplies the filter, so the page keeps no filter state of its own.
		/// </summary>
		private void OnWarningButtonClick(object sender, EventArgs e)
		{
			if (_loggerModel != null)
			{
				this._loggerModel.SetVisibility(LogSeverity.Warning, _showWarningsButton.Checked);
			}
		}

		private void OnExceptionsButtonClick(object sender, EventArgs e)
		{
			if (_loggerModel != null)
			{
				this._loggerModel.SetVisibility(LogSeverity.Exception, _showExceptionButton.Checked);
			}
		}

		private void OnErrorsButtonClick(object sender, EventArgs e)
		{
			if (_loggerModel != null)
			{
				this._loggerModel.SetVisibility(LogSeverity.Error, _showErrorsButton.Checked);
			}
		}

		private void OnInformationsButtonClick(object sender, EventArgs e)
		{
			if (_loggerModel != null)
			{
				this._loggerModel.SetVisibility(LogSeverity.Information, _showMessagesButton.Checked);
			}
		}

		/// <summary>
		/// The debug button controls LogSeverity.User entries.
		/// </summary>
		private void OnDebugButtonClick(object sender, EventArgs e)
		{
			if (_loggerModel != null)
			{
				this._loggerModel.SetVisibility(LogSeverity.User, _showDebugButton.Checked);
			}
		}

		/// <summary>
		/// Polling only happens while the model has enabled the timer.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			if (_loggerModel != null)
			{
				this._loggerModel.Timer();
			}
		}

		/// <summary>
		/// Swaps the model when the ElreVia box changes. The old model is detached and stopped
		/// first. The ElreVia model starts at once with one ElreViaCategoryInfo(null) category and
		/// the update button off. The online model opens the standard logger and waits for the
		/// user. Both then receive the five button filters. Exceptions are swallowed, and the
		/// finally block binds whatever model is current to the view.
		/// </summary>
		private void OncheckBoxCheckedChanged(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				if (_loggerModel != null)
				{
					//Stop the old logger on GUI
					RemoveEventCallbacks();
					_loggerModel.StopLogger();
				}

				if (this._cbElreviaLogging.Checked)
				{
					_loggerModel = new ElreViaLoggerModel(_comEditor);
					_loggerComboBox.Enabled = false;
					_LoggerUpdateButton.Checked = false;
					_LoggerUpdateButton.Enabled = false;

					this._cmpIdComboBox.ComboBox.Items.Clear();
					SetEventCallbacks();

					_loggerModel.StartLogger();
					_cmpIdComboBox.Items.Add(new ElreViaCategoryInfo(null));
					_cmpIdComboBox.ComboBox.SelectedIndex = 0;
				}
				else
				{
					OnlineLoggerModel onlineLoggerModel = new OnlineLoggerModel(_comEditor, _loggerTreeTableView);
					onlineLoggerModel.UTCTimeFormat = _bUTCTime;
					_loggerModel = onlineLoggerModel;

					this._cmpIdComboBox.ComboBox.Items.Clear();
					SetEventCallbacks();

					((OnlineLoggerModel)_loggerModel).InitializeLogger(new LoggerInfo("", Strings.Logger_StandardLogger, false));

					UpdateShowButtons();
					_loggerComboBox.ComboBox.SelectedIndex = 0;
					_cmpIdComboBox.ComboBox.SelectedIndex = 0;
					_LoggerUpdateButton.Enabled = true;
					_loggerComboBox.Enabled = true;
				}

				// A new model knows nothing of the toolbar states, so all five filters are
				// reapplied.
				_loggerModel.SetVisibility(LogSeverity.Error, _showErrorsButton.Checked);
				_loggerModel.SetVisibility(LogSeverity.Warning, _showWarningsButton.Checked);
				_loggerModel.SetVisibility(LogSeverity.Exception, _showExceptionButton.Checked);
				_loggerModel.SetVisibility(LogSeverity.Information, _showMessagesButton.Checked);
                _loggerModel.SetVisibility(LogSeverity.User, _showDebugButton.Checked);
			}
			catch { }
			finally
			{
				_loggerTreeTableView.Model = _loggerModel;
				this._clearLogEntries.Enabled = this._loggerTreeTableView.Nodes.Count > 0;
				SetTreeTableColums();
				this.Cursor = Cursors.Default;
			}

		}

		#region IEditorPage Members

		public string PageIdentifier
		{
			get
			{
				return @"LoggerPage";
			}
		}

		public bool HasOnlineMode
		{
			get { return true; }
		}

		/// <summary>
		/// The value is kept in the field so later models inherit it; only an online model gets it
		/// now.
		/// </summary>
		private void _chkUTC_CheckedChanged(object sender, EventArgs e)
		{
			this._bUTCTime = _chkUTC.Checked;

			if (_loggerModel != null && _loggerModel is OnlineLoggerModel)
			{
				(_loggerModel as OnlineLoggerModel).UTCTimeFormat = this._bUTCTime;
			}
		}

		#endregion

		/// <summary>
		/// On hide it drops the login subscription; it then looks up the online device again. If
		/// visible, it subscribes to login and presses the update button when automatic logging is
		/// on, logging is off and the device is connected. If hidden, it releases a running logger
		/// that was started implicitly, or any running logger when automatic logging is disabled.
		/// All exceptions are swallowed.
		/// </summary>
		public void OnVisibilityChanged()
		{
			try
			{
				if (this._bTabIsVisible == false && this._curOnlineDevice != null)
				{
					this._curOnlineDevice.AfterDeviceLogin -= new AfterDeviceLoginEventHandler(onlineDevice_AfterDeviceLogin);
				}

				this._curOnlineDevice = null;

				if (this._PLCGuid != Guid.Empty)
				{
					this._curOnlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(this._PLCGuid);
				}

				if (this._curOnlineDevice != null)
				{
					if (this._bTabIsVisible == true)
					{
						this._curOnlineDevice.AfterDeviceLogin += new AfterDeviceLoginEventHandler(onlineDevice_AfterDeviceLogin);
						
						if (this._bDisableAutomaticOnlineLogging == false
							&& this._LoggerUpdateButton.Checked == false
							&& this._curOnlineDevice.IsConnected == true)
						{
							this._bIsActivatedImplicitly = true;
							// PerformClick on a CheckOnClick button toggles Checked before raising
							// Click, so OnLoggerUpdateButtonActivate sees the new state.
							this._LoggerUpdateButton.PerformClick();
						}
					}
					else if (this._bIsActivatedImplicitly == true
						|| this._bDisableAutomaticOnlineLogging == true)
					{
						if (this._LoggerUpdateButton.Checked == true
							&& this._curOnlineDevice.IsConnected == true)
						{
							this._bIsActivatedImplicitly = false;
							this._LoggerUpdateButton.PerformClick();
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A login while the page listens starts logging implicitly, unless that is disabled or
		/// logging is already on.
		/// </summary>
		private void onlineDevice_AfterDeviceLogin(object sender, OnlineEventArgs e)
		{
			if (this._bDisableAutomaticOnlineLogging == false
				&& this._LoggerUpdateButton.Checked == false)
			{
				this._bIsActivatedImplicitly = true;
				this._LoggerUpdateButton.PerformClick();
			}
		}

		/// <summary>
		/// Stops implicit logging only when the logged-out application's parent device is this
		/// page's device. Devices that do not implement IOnlineDevice10 are never stopped here.
		/// </summary>
		private void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
		{
			if (this._bIsActivatedImplicitly == true
				|| this._bDisableAutomaticOnlineLogging == true)
			{
				if (this._curOnlineDevice is IOnlineDevice10
					&& this._LoggerUpdateButton.Checked == true
					&& this._curOnlineDevice.IsConnected == true
					&& ((IOnlineDevice10)this._curOnlineDevice).DeviceObjectGuid == DeviceCommunicationHelper.GetParentDeviceForApplication(e.GuidObject))
				{
					this._bIsActivatedImplicitly = false;
					this._LoggerUpdateButton.PerformClick();
				}
			}
		}

		#region IVisibleEditor Members

		/// <summary>
		/// The inverse of _bTabIsVisible. The setter acts only on a real change: with the tab
		/// visible, setting true makes it invisible and calls OnVisibilityChanged, while setting
		/// false does nothing.
		/// </summary>
		public bool IsHidden
		{
			get
			{
				return !_bTabIsVisible;
			}
			set
			{
				if (_bTabIsVisible == value)
				{
					_bTabIsVisible = !value;
					this.OnVisibilityChanged();
				}
			}
		}

		#endregion

		/// <summary>
		/// Disposes the container the designer code created.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer _timerLogger;
		private System.Windows.Forms.CheckBox _cbElreviaLogging;
		private System.Windows.Forms.CheckBox _chkUTC;
		private System.Windows.Forms.ToolStripButton _showWarningsButton;
		private System.Windows.Forms.ToolStripButton _showErrorsButton;
		private System.Windows.Forms.ToolStripButton _showExceptionButton;
		private System.Windows.Forms.ToolStrip _toolBar;
		private System.Windows.Forms.ToolStripButton _showMessagesButton;
		private System.Windows.Forms.ToolStripButton _showDebugButton;
		private StretchingToolStripComboBox _cmpIdComboBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripLabel _LoggerComboLabel;
		private StretchingToolStripComboBox _loggerComboBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton _LoggerUpdateButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton _exportLogEntries;
		private System.Windows.Forms.ToolStripButton _importLogEntries;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton _clearLogEntries;
		private TreeTableView _loggerTreeTableView;

		/// <summary>
		/// Builds the toolbar, checkboxes and tree view, and hooks the Click and CheckedChanged
		/// handlers. The four severity buttons start checked and the debug button starts unchecked.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoggerPage));
			this._cbElreviaLogging = new System.Windows.Forms.CheckBox();
			this._chkUTC = new System.Windows.Forms.CheckBox();
			this._toolBar = new System.Windows.Forms.ToolStrip();
			this._showWarningsButton = new System.Windows.Forms.ToolStripButton();
			this._showErrorsButton = new System.Windows.Forms.ToolStripButton();
			this._showExceptionButton = new System.Windows.Forms.ToolStripButton();
			this._showMessagesButton = new System.Windows.Forms.ToolStripButton();
			this._showDebugButton = new System.Windows.Forms.ToolStripButton();
			this._cmpIdComboBox = new StretchingToolStripComboBox();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._LoggerComboLabel = new System.Windows.Forms.ToolStripLabel();
			this._loggerComboBox = new StretchingToolStripComboBox();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._LoggerUpdateButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this._exportLogEntries = new System.Windows.Forms.ToolStripButton();
			this._importLogEntries = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this._clearLogEntries = new System.Windows.Forms.ToolStripButton();
			this._loggerTreeTableView = new TreeTableView();
			this._toolBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cbElreviaLogging
			// 
			resources.ApplyResources(this._cbElreviaLogging, "_cbElreviaLogging");
			this._cbElreviaLogging.Name = "_cbElreviaLogging";
			this._cbElreviaLogging.UseVisualStyleBackColor = true;
			this._cbElreviaLogging.CheckedChanged += new System.EventHandler(this.OncheckBoxCheckedChanged);
			// 
			// _chkUTC
			// 
			resources.ApplyResources(this._chkUTC, "_chkUTC");
			this._chkUTC.Name = "_chkUTC";
			this._chkUTC.UseVisualStyleBackColor = true;
			this._chkUTC.CheckedChanged += new System.EventHandler(this._chkUTC_CheckedChanged);
			// 
			// _toolBar
			// 
			resources.ApplyResources(this._toolBar, "_toolBar");
			this._toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._showWarningsButton,
			this._showErrorsButton,
			this._showExceptionButton,
			this._showMessagesButton,
			this._showDebugButton,
			this._cmpIdComboBox,
			this.toolStripSeparator1,
			this._LoggerComboLabel,
			this._loggerComboBox,
			this.toolStripSeparator2,
			this._LoggerUpdateButton,
			this.toolStripSeparator3,
			this._exportLogEntries,
			this._importLogEntries,
			this.toolStripSeparator4,
			this._clearLogEntries});
			this._toolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this._toolBar.Name = "_toolBar";
			this._toolBar.Stretch = true;
			// 
			// _showWarningsButton
			// 
			this._showWarningsButton.Checked = true;
			this._showWarningsButton.CheckOnClick = true;
			this._showWarningsButton.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this._showWarningsButton, "_showWarningsButton");
			this._showWarningsButton.Name = "_showWarningsButton";
			this._showWarningsButton.Click += new System.EventHandler(this.OnWarningButtonClick);
			// 
			// _showErrorsButton
			// 
			this._showErrorsButton.Checked = true;
			this._showErrorsButton.CheckOnClick = true;
			this._showErrorsButton.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this._showErrorsButton, "_showErrorsButton");
			this._showErrorsButton.Name = "_showErrorsButton";
			this._showErrorsButton.Click += new System.EventHandler(this.OnErrorsButtonClick);
			// 
			// _showExceptionButton
			// 
			this._showExceptionButton.Checked = true;
			this._showExceptionButton.CheckOnClick = true;
			this._showExceptionButton.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this._showExceptionButton, "_showExceptionButton");
			this._showExceptionButton.Name = "_showExceptionButton";
			this._showExceptionButton.Click += new System.EventHandler(this.OnExceptionsButtonClick);
			// 
			// _showMessagesButton
			// 
			this._showMessagesButton.Checked = true;
			this._showMessagesButton.CheckOnClick = true;
			this._showMessagesButton.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this._showMessagesButton, "_showMessagesButton");
			this._showMessagesButton.Name = "_showMessagesButton";
			this._showMessagesButton.Click += new System.EventHandler(this.OnInformationsButtonClick);
			// 
			// _showDebugButton
			// 
			this._showDebugButton.CheckOnClick = true;
			resources.ApplyResources(this._showDebugButton, "_showDebugButton");
			this._showDebugButton.Name = "_showDebugButton";
			this._showDebugButton.Click += new System.EventHandler(this.OnDebugButtonClick);
			// 
			// _cmpIdComboBox
			// 
			this._cmpIdComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._cmpIdComboBox, "_cmpIdComboBox");
			this._cmpIdComboBox.Name = "_cmpIdComboBox";
			this._cmpIdComboBox.StretchToParent = true;
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _LoggerComboLabel
			// 
			resources.ApplyResources(this._LoggerComboLabel, "_LoggerComboLabel");
			this._LoggerComboLabel.Name = "_LoggerComboLabel";
			// 
			// _loggerComboBox
			// 
			this._loggerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._loggerComboBox, "_loggerComboBox");
			this._loggerComboBox.Name = "_loggerComboBox";
			this._loggerComboBox.StretchToParent = false;
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// _LoggerUpdateButton
			// 
			this._LoggerUpdateButton.CheckOnClick = true;
			this._LoggerUpdateButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._LoggerUpdateButton, "_LoggerUpdateButton");
			this._LoggerUpdateButton.Name = "_LoggerUpdateButton";
			this._LoggerUpdateButton.Click += new System.EventHandler(this.OnLoggerUpdateButtonActivate);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// _exportLogEntries
			// 
			this._exportLogEntries.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._exportLogEntries, "_exportLogEntries");
			this._exportLogEntries.Name = "_exportLogEntries";
			this._exportLogEntries.Click += new System.EventHandler(this.OnExportLoggerButtonActivate);
			// 
			// _importLogEntries
			// 
			this._importLogEntries.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._importLogEntries, "_importLogEntries");
			this._importLogEntries.Name = "_importLogEntries";
			this._importLogEntries.Click += new System.EventHandler(this.OnImportLoggerButtonActivate);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// _clearLogEntries
			// 
			this._clearLogEntries.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._clearLogEntries, "_clearLogEntries");
			this._clearLogEntries.Name = "_clearLogEntries";
			this._clearLogEntries.Click += new System.EventHandler(this.OnClearLoggerButtonActivate);
			// 
			// _loggerTreeTableView
			// 
			this._loggerTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._loggerTreeTableView, "_loggerTreeTableView");
			this._loggerTreeTableView.AutoRestoreSelection = false;
			this._loggerTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._loggerTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._loggerTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._loggerTreeTableView.ForceFocusOnClick = false;
			this._loggerTreeTableView.GridLines = true;
			this._loggerTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._loggerTreeTableView.ImmediateEdit = false;
			this._loggerTreeTableView.Indent = 20;
			this._loggerTreeTableView.KeepColumnWidthsAdjusted = false;
			this._loggerTreeTableView.Model = null;
			this._loggerTreeTableView.MultiSelect = true;
			this._loggerTreeTableView.Name = "_loggerTreeTableView";
			this._loggerTreeTableView.NoSearchStrings = false;
			this._loggerTreeTableView.OnlyWhenFocused = false;
			this._loggerTreeTableView.OpenEditOnDblClk = false;
			this._loggerTreeTableView.ReadOnly = false;
			this._loggerTreeTableView.Scrollable = true;
			this._loggerTreeTableView.ShowLines = true;
			this._loggerTreeTableView.ShowPlusMinus = false;
			this._loggerTreeTableView.ShowRootLines = true;
			this._loggerTreeTableView.ToggleOnDblClk = false;
			// 
			// LoggerPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._loggerTreeTableView);
			this.Controls.Add(this._toolBar);
			this.Controls.Add(this._chkUTC);
			this.Controls.Add(this._cbElreviaLogging);
			this.Name = "LoggerPage";
			resources.ApplyResources(this, "$this");
			this._toolBar.ResumeLayout(false);
			this._toolBar.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
