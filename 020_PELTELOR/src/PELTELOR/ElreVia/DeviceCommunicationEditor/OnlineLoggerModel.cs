/*
 * Connects a tree-table view to one device logger and keeps the view's root nodes and severity
 * counts in step with the entries that logger holds. The logger comes from the shared
 * LoggerOrganizer, keyed by device guid and address. InitializeLogger (or SetLogger) must run
 * first, because StartLogger reads _logger before anything else. StartLogger then subscribes to
 * the logger's events and shares a connection to the online device, and Connect starts an
 * asynchronous fetch of the device's logger names. While that fetch is pending, _asyncResult and
 * the logger state stop Timer from polling for new entries. StopLogger disconnects and
 * unsubscribes. Two node classes supply the column values and icons for display.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.UserManagement;
using System.Drawing;



namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Every root node is either a LoggerOnlineDataNode for a log entry or a LoggerErrorNode for a
	/// status or error message. _severityCounter holds the counts behind the severity filter combo
	/// box.
	/// </summary>
	class OnlineLoggerModel : AbstractLoggerModel
	{

		/// <summary>
		/// Special value of _liSelectedComponentId, indicating to display 
		/// log entries of all components
		/// </summary>
		public const uint ALL_COMPONENTS = uint.MaxValue;

		/// <summary>
		/// Order all loggers
		/// </summary>
		private LoggerOrganizer _entryOrganizer;
		/// <summary>
		/// Set by InitializeLogger, and replaced in StartLogger when the device address differs
		/// from the logger's address.
		/// </summary>
		Guid _deviceGuid;
		IDeviceObject4 _device;
		IOnlineDevice3 _onlineDevice;
		/// <summary>
		/// Stays null until InitializeLogger runs; most members dereference it without a check.
		/// </summary>
		OnlineLogger _logger;
		ILoggerTextTranslator _LoggerTextTranslator;
		TreeTableView _view;
		bool _bUTCTime;
		/// <summary>
		/// Holds the pending logger-names request. While it is non-null Timer does not poll, and
		/// CBGetLoggerNames ends and ignores any result that does not match it.
		/// </summary>
		IAsyncResult _asyncResult;

		/// <summary>
		/// Changing the value raises a Changed event for each top-level node so timestamps are
		/// redrawn; setting the same value does nothing.
		/// </summary>
		public bool UTCTimeFormat
		{
			get { return _bUTCTime; }
			set
			{
				if (value != _bUTCTime)
				{
					_bUTCTime = value;

					// Raise event that TimeStamp cell values were changed in all existing nodes
					if (this.UnderlyingModel.Sentinel.HasChildren)
					{
						try
						{

							// BeginUpdate and EndUpdate make the view repaint once, and the
							// finally block ends the update even if an event handler throws.
							_view.BeginUpdate();

							for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
							{
								ITreeTableNode node = this.UnderlyingModel.Sentinel.GetChild(i);
								int iIndex;

								if (node.Parent != null)
									iIndex = node.Parent.GetIndex(node);
								else
									iIndex = this.UnderlyingModel.Sentinel.GetIndex(node);

								this.RaiseChanged(new TreeTableModelEventArgs(null, iIndex, node));
							}
						}
						finally
						{
							_view.EndUpdate();
						}
					}

				}
			}
		}
		/// <summary>
		/// While ALL_COMPONENTS is selected every entry is counted and may be shown; any other
		/// value keeps only entries whose CmpID equals it.
		/// </summary>
		uint _uiSelectedComponentId = ALL_COMPONENTS;

		
		#region Construction / Destruction / Initialization

		/// <summary>
		/// Hooks HandleDestroyed on the simple page if there is one, otherwise on the classic page,
		/// so the translator is disposed when that page goes away.
		/// </summary>
		public OnlineLoggerModel(DeviceCommunicationEditor comEditor, TreeTableView view)
			: base(comEditor)
		{
			
			_device = comEditor.GetDeviceObject(false) as IDeviceObject4; 
			
			// Needed in OnLoggerNamesUpdated
			this._view = view;

			_LoggerTextTranslator = new LoggerTextTranslator(_device);

			    if (_comEditor.SimpleComPage != null)
					_comEditor.SimpleComPage.HandleDestroyed += new EventHandler(OnCommunicationPageHandleDestroyed);

				else if (_comEditor.ClassicComPage != null)
					_comEditor.ClassicComPage.HandleDestroyed += new EventHandler(OnCommunicationPageHandleDestroyed);
		}

		/// <summary>
		/// Unhooks the page in the same order of precedence as the constructor. The translator is
		/// null after this, so GetTranslatedString must not be called afterwards.
		/// </summary>
		void OnCommunicationPageHandleDestroyed(object sender, EventArgs e)
		{
				if (_comEditor.SimpleComPage != null)
					_comEditor.SimpleComPage.HandleDestroyed -= new EventHandler(OnCommunicationPageHandleDestroyed);
				else if (_comEditor.ClassicComPage != null)
					_comEditor.ClassicComPage.HandleDestroyed -= new EventHandler(OnCommunicationPageHandleDestroyed);
			((IDisposable)_LoggerTextTranslator).Dispose();
			_LoggerTextTranslator = null;
		}


		/// <summary>
		/// A null LoggerInfo or an empty Identifier selects the standard logger. The organizer
		/// returns the logger for this device guid and address. The names list puts the current
		/// logger first, followed by the device's other loggers. The view is then rebuilt from the
		/// stored entries.
		/// </summary>
		public void InitializeLogger(LoggerInfo li)
		{
			// Get the logger organizer

			_entryOrganizer = LoggerOrganizer.Instance;

			// Get the logger 
			IDeviceAddress iDevAd = _device.CommunicationSettings.Address;
			_deviceGuid = _device.MetaObject.ObjectGuid;
			if (li == null || li.Identifier == string.Empty)
				_logger = _entryOrganizer.GetLogger(_deviceGuid, iDevAd, new LoggerInfo("", Strings.Logger_StandardLogger, false));
			else
				_logger = _entryOrganizer.GetLogger(this.DeviceGuid, iDevAd, li);

			//initialize severity Counter
			for (int i = 0; i < _severityCounter.Length; i++)
				_severityCounter[i] = 0;

			//Get LoggerNames
			LoggerInfo info = _logger.Info;
			List<LoggerInfo> lLoggerNames = new List<LoggerInfo>();
			lLoggerNames.Add(info);
			foreach (OnlineLogger o in _entryOrganizer.GetLoggers(this.DeviceGuid))
			{
				// Skips the current logger's Info so it is not listed twice.
				if (o.Info != info)
					lLoggerNames.Add(o.Info);
			}
			LoggerInfo[] liNames = new LoggerInfo[lLoggerNames.Count];

			lLoggerNames.CopyTo(liNames);


			RaiseLoggerNamesUpdated(new LoggerUpdatedEventArgs(liNames, info));

			// uint.MaxValue equals ALL_COMPONENTS, so the "all components" choice is announced
			// before the logger's real components.
			RaiseComponentInfoAdded(new ComponentEventArgs(new ComponentInfo(uint.MaxValue)));
			

			_uiSelectedComponentId = ALL_COMPONENTS;

			//Add Entries
			this.UnderlyingModel.ClearRootNodes();
			// Each entry is inserted at index 0, so the order is reversed: entries A, B, C appear
			// as C, B, A.
			foreach (ILoggerEntries o in _logger.Entries)
				AddTreeNodeFiltered(o, true);

			//initilaizeComponents
			foreach (uint cmpId in _logger.Components.Keys)
				RaiseComponentInfoAdded(new ComponentEventArgs((ComponentInfo)_logger.Components[cmpId]));

			//raiseSeverityCounterChanged
			OnSeverityCounterChanged();

		}



		/// <summary>
		/// Replaces every node with a single error node, zeroes and announces the counts, and then
		/// stops the logger, which disconnects and unsubscribes.
		/// </summary>
		void OnLoggerErrorCaused(object sender, ErrorEventArgs args)
		{
			//remove all Nodes
			this.UnderlyingModel.ClearRootNodes();

			//initialize severity Counter
			for (int i = 0; i < _severityCounter.Length; i++)
				_severityCounter[i] = 0;
			OnSeverityCounterChanged();

			//logger disconnect
			OnLoggerConnectionStopped(this, new EventArgs());


			//throw caused error as Node 
			this.UnderlyingModel.AddRootNode(new LoggerErrorNode(args.Message));

			// Stop logger
			StopLogger();

		}


		#endregion

		#region Properties

		Guid DeviceGuid
		{
			get { return _deviceGuid; }
			set { _deviceGuid = value; }
		}

		#endregion

		#region Connect, Disconnect

		/// <summary>
		/// Expects no connection, no pending request and an organizer already set. A null device
		/// produces a "not supported" node and no connection attempt. A thrown exception produces
		/// an error node, and setting OnlineDevice to null raises Disconnected.
		/// </summary>
		void Connect(IOnlineDevice3 device)
		{
			Debug.Assert(_onlineDevice == null, "Model is already connected");
			Debug.Assert(_asyncResult == null);
			Debug.Assert(_entryOrganizer != null);

			// Reset 
			_uiSelectedComponentId = ALL_COMPONENTS;

			// BeginGetLoggerNames asserts Idle, so the state is reset before any connection
			// attempt.
			_logger.State = ModelState.Idle;

			this.OnSeverityCounterChanged();

			// Connect to online device
			OnlineDevice = device;




			if (device == null)
			{
				// If no connection => show a error node
				this.UnderlyingModel.AddRootNode(new LoggerErrorNode(LoggerError.LOGGING_NOT_SUPPORTED));
				return;
			}

			// If connection 
			// - set LoggerState to GetCmpInfos
			_logger.State = ModelState.Connecting;
			// - to be get logger Names
			try
			{
				// The model passes itself as the owner of the shared connection;
				// InternalDisconnect releases it with the same owner.
				_onlineDevice.SharedConnect(this);

				// State = Idel 
				if (_onlineDevice != null && _onlineDevice.IsConnected)
				{
					// Must be Idle here because BeginGetLoggerNames asserts that state.
					_logger.State = ModelState.Idle;

					BeginGetLoggerNames();
				}
				else //Connection fails for any Reason
				{
					this.OnLoggerConnectionStopped(this, new EventArgs());
					_logger.State = ModelState.Idle;
					_asyncResult = null;
						
				}
			}
			catch (Exception e)
			{
				this.OnLoggerConnectionStopped(this, new EventArgs());
				_logger.State = ModelState.Idle;
				this.UnderlyingModel.AddRootNode(new LoggerErrorNode(LoggerError.CONNECTION_FAILED, e.Message));
				_asyncResult = null;

				OnlineDevice = null;
			}
		}

		void OnLoggerComponentInfoChanged(object sender, ComponentEventArgs args)
		{
			this.RaiseComponentInfoChanged(args);
		}
		void OnLoggerComponentInfoAdded(object sender, ComponentEventArgs args)
		{
			this.RaiseComponentInfoAdded(args);
		}

		void OnLoggerEntryAdded(object sender, EntriesAddedEventArgs args)
		{
			// New entries are added in a single batched update and inserted on top.
			// AddTreeNodeFiltered increments the counts, and the change is announced once
			// afterwards.
			OnBeginUpdateTreeNodes();
			try
			{
				foreach (ILoggerEntries o in args.Entries)
					AddTreeNodeFiltered(o, true);

				OnSeverityCounterChanged();
			}
			finally
			{
				OnEndUpdateTreeNodes();
			}
		}

		/// <summary>
		/// Runs when the logger's stored entries are cleared: the view and the counts are emptied
		/// to match.
		/// </summary>
		void OnLoggerEntriesCleared(object sender, EventArgs args)
		{
			OnBeginUpdateTreeNodes();
			try
			{
				//Delete all Nodes
				this.UnderlyingModel.ClearRootNodes();
			
				//initilaize severity Counter
				for (int i = 0; i < _severityCounter.Length; i++)
					_severityCounter[i] = 0;
				
				//Inform combo box
				this.OnSeverityCounterChanged();
			}
			finally
			{
				OnEndUpdateTreeNodes();
			}
		}

		/// <summary>
		/// The GetLoggers state keeps Timer from polling until CBGetLoggerNames returns the state
		/// to Idle. The handler is passed as the async state so the callback can call
		/// EndGetLoggerNames on it.
		/// </summary>
		void BeginGetLoggerNames()
		{
			Debug.Assert(_logger.State == ModelState.Idle);
			Debug.Assert(this.OnlineDevice != null);
			Debug.Assert(_asyncResult == null);

			_logger.State = ModelState.GetLoggers;

			// Get logger names for combobox use from controller
			try
			{
				ILoggerServiceHandler handler = this.OnlineDevice.CreateLoggerServiceHandler();

				_asyncResult = handler.BeginGetLoggerNames(new AsyncCallback(CBGetLoggerNames), handler);

				// A synchronously completed call is handled here directly. Any callback that
				// arrives with a result not equal to _asyncResult is discarded by
				// CBGetLoggerNames.
				if (_asyncResult.CompletedSynchronously)
				{
					this.CBGetLoggerNames(_asyncResult);
				}
			}
			catch (Exception e)
			{
				_logger.State = ModelState.Idle;
				this.UnderlyingModel.AddRootNode(new LoggerErrorNode(LoggerError.GETTING_LOGGERNAMES_FAILED, e.Message));

				// if connection broken
				if (OnlineDevice != null && !OnlineDevice.IsConnected)
					OnlineDevice = null;
			}
		}


		void CBGetLoggerNames(IAsyncResult asRes)
		{
			// Stale results are still ended so the handler finishes the call, and any exception
			// from that is swallowed.
			if (asRes != _asyncResult)
			{
				//Do not throw Oops Message!
				try
				{
					(asRes.AsyncState as ILoggerServiceHandler).EndGetLoggerNames(asRes);
				}
				catch { }





				return;
			}


			LoggerInfo[] loggerInfos = null;
			try
			{
				string[] loggerNames = ((ILoggerServiceHandler)asRes.AsyncState).EndGetLoggerNames(asRes);


				// Set up the array for the loggers (+2 for the default loggers)
				loggerInfos = new LoggerInfo[loggerNames.Length + 2];

				// The default logger
				loggerInfos[0] = new LoggerInfo("", Strings.Logger_StandardLogger, false);

				IDeviceAddress iDevAd = ((IDeviceObject3)(this._comEditor.GetDeviceObject(false) as IDeviceObject3)).CommunicationSettings.Address;

				//Add Default ElreVia-Logger
				loggerInfos[loggerNames.Length + 1] = new LoggerInfo("", "ElreVia-Logger", true);


				// Return the names of all loggers
				for (int i = 0; i < loggerNames.Length; i++)
				{
					LoggerInfo info = new LoggerInfo(loggerNames[i], loggerNames[i], false);
					// Takes the Info from the organizer's logger, so the list holds the same
					// LoggerInfo instances the organizer keeps.
					loggerInfos[i + 1] = _entryOrganizer.GetLogger(DeviceGuid, iDevAd, info).Info;
				}

			}
			catch (Exception e)
			{
				this.UnderlyingModel.AddRootNode(new LoggerErrorNode(LoggerError.GETTING_LOGGERNAMES_FAILED, e.Message));
				loggerInfos = null;

				// Disconnect
				InternalDisconnect();
			}
			finally
			{
				// Runs whether or not the fetch succeeded. It clears the pending request, enables
				// the timer and returns the state to Idle, which lets Timer start polling.
				_asyncResult = null;

				this.OnTimerEnable();

				// Take default case
				_logger.State = ModelState.Idle;
			}

			// Raise that loggerNames were updated
			RaiseLoggerNamesUpdated(new LoggerUpdatedEventArgs(loggerInfos, _logger.Info));
		}



		// User wants to disconnect
		void Disconnect()
		{
			// Clearing the pending request first means a late names callback is ignored.
			_asyncResult = null;

			if (_logger != null)
			{
				_logger.State = ModelState.Idle;
			}

			InternalDisconnect();

		}


		/// <summary>
		/// Stops the logger from being running (e.g. log out from device)
		/// </summary>
		public override void StopLogger()
		{
			// Disconnects and reports the stop before unsubscribing, so the shared logger's events
			// no longer reach this model afterwards.
			Disconnect();
			OnConnectionStopped(this, new EventArgs());


			if (_logger != null)
			{
				_logger.ComponentInfoAdded -= this.OnLoggerComponentInfoAdded;
				_logger.EntriesAdded -= this.OnLoggerEntryAdded;
				_logger.ComponentInfoChanged -= this.OnLoggerComponentInfoChanged;
				_logger.ErrorCaused -= new ErrorEventHandler(OnLoggerErrorCaused);
				_logger.ConnectionStarted -= new EventHandler(OnLoggerConnectionStarted);
				_logger.ConnectionStopped -= new EventHandler(OnLoggerConnectionStopped);
			}
		}


		/// <summary>
		/// Starts the logger and connects it to the device
		/// </summary>
		public override void StartLogger()
		{
			// Needs _logger, which means InitializeLogger must already have run.
			base.StartLogger();

			OnConnectionStarted(this, new EventArgs());
			IDeviceObject6 device = _comEditor.GetDeviceObject(false) as IDeviceObject6;

			IOnlineDevice3 evOnlineDevice;

			// A changed device address switches to the new device guid, clears every logger in the
			// organizer and reloads the standard logger with zeroed counts.
			if (this._logger.DeviceAddress != device.CommunicationSettings.Address)
			{
				//take new Device guid
				DeviceGuid = device.MetaObject.ObjectGuid;
				_entryOrganizer.ClaerLoggers();

				//initialize severity Counter
				for (int i = 0; i < _severityCounter.Length; i++)
					_severityCounter[i] = 0;

				OnSeverityCounterChanged();

				//takes standard Logger
				this.InitializeLogger(new LoggerInfo("", Strings.Logger_StandardLogger, false));
			}

			evOnlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid) as IOnlineDevice3;


			// The handlers are attached before Connect so that events raised while connecting
			// already reach the model.
			_logger.ComponentInfoAdded += this.OnLoggerComponentInfoAdded;
			_logger.EntriesAdded += new EntriesEventHandler(this.OnLoggerEntryAdded);
			_logger.EntriesCleared += new EntriesClearedEventHandler(this.OnLoggerEntriesCleared);
			_logger.ComponentInfoChanged += this.OnLoggerComponentInfoChanged;
			_logger.ErrorCaused += new ErrorEventHandler(OnLoggerErrorCaused);
			_logger.ConnectionStarted += new EventHandler(OnLoggerConnectionStarted);
			_logger.ConnectionStopped += new EventHandler(OnLoggerConnectionStopped);

			Connect(evOnlineDevice);

		}

		void OnLoggerConnectionStopped(object sender, EventArgs e)
		{
			OnConnectionStopped(sender, e);
		}

		void OnLoggerConnectionStarted(object sender, EventArgs e)
		{
			OnConnectionStarted(sender, e);
		}

		/// <summary>
		/// The setter moves the AfterDeviceLogout subscription from the old device to the new one.
		/// Assigning null raises Disconnected. The field is updated last, after both steps.
		/// </summary>
		IOnlineDevice3 OnlineDevice
		{
			get
			{
				return _onlineDevice;
			}
			set
			{
				if (_onlineDevice != null)
					_onlineDevice.AfterDeviceLogout -= OnAfterDeviceLogout;
				if (value != null)
					value.AfterDeviceLogout += new AfterDeviceLogoutEventHandler(OnAfterDeviceLogout);
					
				else
					RaiseDisconnected();

				_onlineDevice = value;
			}
		}

		/// <summary>
		/// Clears the property before disconnecting, so Disconnected is raised and the logout
		/// handler is removed even if SharedDisconnect throws; any such exception is swallowed.
		/// </summary>
		void InternalDisconnect()
		{
			try
			{
				IOnlineDevice3 dev = this.OnlineDevice;
				OnlineDevice = null;

				if (dev != null && dev.IsConnected)
				{
					dev.SharedDisconnect(this);
				}
			}
			catch
			{
			}
		}

		#endregion

		#region Display Log Messages

		void AddTreeNodeFiltered(ILoggerEntries entry, bool bInsertOnTop)
		{
			Int32 nSev = (Int32)entry.GetSeverity();
			bool bOverflow = false;
			// An entry with severity -1 and ErrorID 14 marks an overflow. It is counted under
			// severity 1 and shown as an OVERFLOW error node.
			if( nSev == -1 && entry.ErrorID == 14)
			{
				bOverflow = true;
				nSev = 1;
			}
			
			// Severities at or beyond _showSeverity.Length are neither counted nor shown.
			if( nSev >= _showSeverity.Length && !bOverflow )
				return;
			if( _uiSelectedComponentId == ALL_COMPONENTS || _uiSelectedComponentId == entry.CmpID )
			{
				// Entries from the selected component are counted even when their severity is
				// hidden. For example, with component 7 selected, an entry from component 5 is
				// neither counted nor shown, while a hidden warning from component 7 is counted
				// but not added.
				_severityCounter[nSev]++;
				if (_showSeverity[nSev] == true)
				{
					if (bOverflow)
					{
						if (bInsertOnTop)
							UnderlyingModel.InsertRootNode(0, new LoggerErrorNode(LoggerError.OVERFLOW));
						else
							UnderlyingModel.AddRootNode(new LoggerErrorNode(LoggerError.OVERFLOW));
					}
					else
					{
						if (bInsertOnTop)
							UnderlyingModel.InsertRootNode(0, new LoggerOnlineDataNode(this, entry, _logger.Components[entry.CmpID]));
						else
							UnderlyingModel.AddRootNode(new LoggerOnlineDataNode(this, entry, _logger.Components[entry.CmpID]));
					}
				}
			}
		}

		public override void UpdateTree()
		{
			// Rebuilds the whole view from the logger's entries under the current filters and
			// recomputes the counts from zero; the counter event is raised after the view update
			// ends.
			OnBeginUpdateTreeNodes();
			try
			{
				this.UnderlyingModel.ClearRootNodes();
				for (int i = 0; i < _severityCounter.Length; i++)
					_severityCounter[i] = 0;

				foreach (ILoggerEntries o in _logger.Entries)
				{
					AddTreeNodeFiltered(o, true);
				}
			}
			finally
			{
				this.OnEndUpdateTreeNodes();
			}
			this.OnSeverityCounterChanged();
		}

		#endregion

		#region Set Logger Filter

		
		public override void SetComponent(AbstractCategory component)
		{
			// The category must be a ComponentInfo. The tree is rebuilt only when the selection
			// actually changes.
			uint uiCmpId = (component as ComponentInfo).CmpId;
			
			if( _uiSelectedComponentId != uiCmpId )
			{
				_uiSelectedComponentId = uiCmpId;
				UpdateTree();
			}
		}


		#endregion






		#region Timer
		public override void Timer()
		{
			IDeviceAddress iDevAd = ((IDeviceObject3)(this._comEditor.GetDeviceObject(false) as IDeviceObject3)).CommunicationSettings.Address;

			// Polls for new entries only with a logger and a connected device, in the Idle state
			// and with no names request pending. The _asyncResult passed is therefore always null.
			if (_logger != null 
				&& OnlineDevice != null 
				&& _logger.State == ModelState.Idle 
				&& _asyncResult == null 
				&& OnlineDevice.IsConnected)
				_logger.BeginGetNewLogEntries(this.OnlineDevice, _asyncResult);
		}
		#endregion

		void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			// Resets the pending request and the state, then clears the device, which raises
			// Disconnected. Existing nodes stay in the view, and a "disconnected" node is added
			// after them.
			_asyncResult = null;
			_logger.State = ModelState.Idle;
			OnlineDevice = null;

			this.UnderlyingModel.AddRootNode(new LoggerErrorNode(LoggerError.DEVICE_DISCONNECTED));
		}

		#region Raising  Events

		/// <summary>
		/// Raises the LoggerNames updated event.
		/// </summary>
		/// <param name="args"></param>
		void RaiseLoggerNamesUpdated(LoggerUpdatedEventArgs args)
		{
			OnLoggerNamesUpdateHandler(args);

		}

		void RaiseDisconnected()
		{
			this.OnDisconnected();
		}



		void RaiseComponentInfoChanged(ComponentEventArgs componentEventArgs)
		{
			// Exceptions from handlers are reported through Debug.Fail and swallowed, so the
			// logger's event dispatch continues.
			try
			{
				this.OnComponentInfoChanged(componentEventArgs);
			}
			catch (Exception e)
			{
				Debug.Fail("Unexpected exception in RaiseComponentInfoChanged", e.ToString());
			}

		}

		#endregion
		#region  Removing and Export Entries

		
		public void SetLogger(LoggerInfo loggerInfo)
		{
			// InitializeLogger clears the root nodes again and reloads them from the chosen
			// logger.
			this.UnderlyingModel.ClearRootNodes();

			this.InitializeLogger(loggerInfo);
		}


		#endregion 
	

		
		#region Save

		// InfoFile: LogEntriesFileInfo : contains static information 
		//           that is common for all message entries)
		
		protected override LoggerEntries GetLoggerEntriesImpl()
		{
			// Exports only the top-level nodes currently shown, so the component and severity
			// filters apply, in view order. Nodes of any other type are skipped.
			int nRows = this.Sentinel.ChildCount;
			LoggerEntries loggerEnt = new LoggerEntries();
			LoggerEntriesLogger lel = new LoggerEntriesLogger();
			lel.name = _logger.Info.VisibleName;
			List<LoggerEntriesLoggerEntry> entryList = new List<LoggerEntriesLoggerEntry>();
			for (int i = 0; i < nRows; ++i)			// START FOR
			{
				// Get child
				ITreeTableNode node = this.Sentinel.GetChild(i);

				if (node != null)										// START IF
				{
					LoggerEntriesLoggerEntry le = new LoggerEntriesLoggerEntry();
					// LoggerData Node or Error Node
					if (node is LoggerOnlineDataNode)
					{
						LoggerOnlineDataNode ldn = node as LoggerOnlineDataNode;
						le.severity = ldn.Severity;
						le.component = ldn.component.Name;
						le.timestamp = ldn.TimeStamp.ToString();
						le.user = "nobody";
						// A non-empty entry Info takes precedence over the node's description.
						if (ldn.LoggerEntry != null && ldn.LoggerEntry.Info != null && ldn.LoggerEntry.Info != string.Empty)
							le.Value = ldn.LoggerEntry.Info;
						else
							le.Value = ldn.Description;
						le.infoId = ldn.InfoID.ToString();
					}
					else if (node is LoggerErrorNode)
					{
						LoggerErrorNode len = node as LoggerErrorNode;
						// Error nodes export "information" only for SEVERITY_INFO, and an empty
						// severity otherwise.
						if (len.ErrorType == ElreVia.Logging.MessageSeverity.SEVERITY_INFO)
							le.severity = "information";
						else
							le.severity = string.Empty;
						le.component = string.Empty;
						le.timestamp = string.Empty;
						le.user = "nobody";
						le.Value = len.Description;
					}
					else
						continue;

					entryList.Add(le);
				}
			}							
			
			lel.Entry = new LoggerEntriesLoggerEntry[entryList.Count];
			entryList.CopyTo(lel.Entry);
			loggerEnt.Logger = lel;
			return loggerEnt;
		}

		#endregion

		#region Clear

		public override void ClearModelImpl()
		{
			// Clears the entries stored in the logger itself, not just the view, and then stops
			// the logger.
			_logger.Clear();

			this.UnderlyingModel.ClearRootNodes();

			//initilaize severity Counter
			for (int i = 0; i < _severityCounter.Length; i++)
				_severityCounter[i] = 0;

			//Inform combo box
			this.OnSeverityCounterChanged();

			this.OnLoggerConnectionStopped(this, new EventArgs());
			StopLogger();
		}

		#endregion

		#region Logger Text Translator

		/// <summary>
		/// Gets translated Loggertext.
		/// </summary>
		public string GetTranslatedString(LoggerOnlineDataNode LoggerOnlineNode)
		{
			// Backward Compatibilität CT25
			if (_LoggerTextTranslator is ILoggerTextTranslator2)
				return (_LoggerTextTranslator as ILoggerTextTranslator2).GetTranslatedLoggerText(LoggerOnlineNode.component.Name, LoggerOnlineNode.InfoID, LoggerOnlineNode.Description, "en-en");

			// Reached only when the translator lacks ILoggerTextTranslator2; the other branch
			// passes the fixed culture "en-en".
			return _LoggerTextTranslator.GetTranslatedLoggerText(LoggerOnlineNode.component.Name, LoggerOnlineNode.InfoID, LoggerOnlineNode.Description);
		}
		#endregion
	}






	#region Logger Nodes
	/// <summary>
	/// Holds the column indices and icons shared by the logger nodes. The icons are loaded once per
	/// application domain.
	/// </summary>
	abstract class AbstractLoggerNode
	{
		protected AbstractLoggerNode() { }
        
		// Column indices
		public const int COLUMNINDEX_SEVERITY		= 0;
		public const int COLUMNINDEX_TIMESTAMP		= 1;
		public const int COLUMNINDEX_DESCRIPTION	= 2;
		/// <summary>
		/// This column shows the component or category name.
		/// </summary>
		public const int COLUMNINDEX_CMPID			= 3;			// 40003

		//error, warning, info, text, exception
		protected static readonly Image IMAGE_ERROR		= APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode),"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Error.bmp");
		protected static readonly Image IMAGE_WARNING	= APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode),"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Warning.bmp");
		protected static readonly Image IMAGE_INFO		= APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode),"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Info.bmp");
		protected static readonly Image IMAGE_EXCEPTION = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode),"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Exception.bmp");
		protected static readonly Image IMAGE_DEBUG		= APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode),"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Debug.bmp");
		protected static readonly Image IMAGE_EMPTY		= APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode),"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Empty.bmp");



		/// <summary>
		/// Runs once before the first use of the class. The colour of each bitmap's top-left pixel
		/// is made transparent, which requires every resource to be a Bitmap.
		/// </summary>
		static AbstractLoggerNode()
		{


			((Bitmap)IMAGE_ERROR).MakeTransparent(((Bitmap)IMAGE_ERROR).GetPixel(0, 0));
			((Bitmap)IMAGE_WARNING).MakeTransparent(((Bitmap)IMAGE_WARNING).GetPixel(0, 0));
			((Bitmap)IMAGE_INFO).MakeTransparent(((Bitmap)IMAGE_INFO).GetPixel(0, 0));
			((Bitmap)IMAGE_EXCEPTION).MakeTransparent(((Bitmap)IMAGE_EXCEPTION).GetPixel(0, 0));
			((Bitmap)IMAGE_DEBUG).MakeTransparent(((Bitmap)IMAGE_DEBUG).GetPixel(0, 0));
			((Bitmap)IMAGE_EMPTY).MakeTransparent(((Bitmap)IMAGE_EMPTY).GetPixel(0, 0));
	
		}
	}



	// Node which holds a message entry
	class ElreViaLoggerNode : AbstractLoggerNode, ITreeTableNode
	{
		// Member
		ILogEntry _entry;					// Message containing all log entries from local log file
		ILogCategory _category;				// Used from which component	
		AbstractTreeTableModel _model;		// Report model


		/// <summary>
		/// The model argument is stored but not read anywhere in this class.
		/// </summary>
		public ElreViaLoggerNode( ILogEntry entry, ILogCategory category, AbstractTreeTableModel model )
		{
			_entry		= entry;
			_model		= model;			// Needed for getting the visible string for the severity
			_category	= category;
		}


		public ILogCategory Category
		{
			get{ return _category; }
		}

		/// <summary>
		/// Severities with no case here, such as SEVERITY_DEBUG, give an empty string.
		/// </summary>
		public string GetSeverity()
		{
			string severity = String.Empty;
			switch( _entry.Severity )
			{
				case LogSeverity.SEVERITY_ERROR:		severity = "error"; break;
				case LogSeverity.SEVERITY_EXCEPTION:	severity = "exception"; break;
				case LogSeverity.SEVERITY_FATALERROR:	severity = "fatal error"; break;
				case LogSeverity.SEVERITY_INFO:			severity = "information"; break;
				case LogSeverity.SEVERITY_NONE:			severity = "text"; break;
				case LogSeverity.SEVERITY_WARNING:		severity = "warning"; break;
			}

			return severity;
		}

		public string GetUser()
		{
			return GetUserNameSafe(_entry as IUserInformation);
		}

		public string GetComponent()
		{
			return this.Category.Name;
		}

		public string GetTimeStamp()
		{
			return _entry.TimeStamp.ToString();
		}

		public string GetDescription()
		{
			return _entry.Text;
		}

		public ILogEntry Entry
		{
			get{ return _entry; }
		}

		#region ITreeTableNode Members
		/// <summary>
		/// These nodes are leaves: no children, no parent and no editing.
		/// </summary>
		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild( int nIndex )
		{
			return null;
		}

		public int GetIndex( ITreeTableNode node )
		{
			return -1;
		}

		/// <summary>
		/// Column 0 gives an icon with an empty label; error and fatal error share an icon, and
		/// none or unknown severities get the empty image. Column 1 gives the short date and time,
		/// 2 the text, 3 the category name and 4 the user; any other index throws.
		/// </summary>
		public object GetValue( int nColumnIndex)
		{
			switch( nColumnIndex )
			{
				case COLUMNINDEX_SEVERITY:
					Image img = null;
					switch( _entry.Severity )
					{
                        case LogSeverity.SEVERITY_INFO:  img = IMAGE_INFO; break;                        
						case LogSeverity.SEVERITY_WARNING: img = IMAGE_WARNING; break;
						case LogSeverity.SEVERITY_ERROR:
						case LogSeverity.SEVERITY_FATALERROR: img = IMAGE_ERROR; break;
						case LogSeverity.SEVERITY_EXCEPTION: img = IMAGE_EXCEPTION; break;
						case LogSeverity.SEVERITY_DEBUG: img = IMAGE_DEBUG; break;
						case LogSeverity.SEVERITY_NONE:				
						default: img = IMAGE_EMPTY; break;
					}

					return new IconLabelTreeTableViewCellData( img, string.Empty);

				case COLUMNINDEX_TIMESTAMP:			
					return string.Format("{0} {1}", _entry.TimeStamp.ToShortDateString(), _entry.TimeStamp.ToShortTimeString());
                    
				case COLUMNINDEX_DESCRIPTION:
					return _entry.Text;

				case COLUMNINDEX_CMPID:				
					return this.Category.Name;

				case COLUMNINDEX_USER:				
					return GetUserNameSafe(_entry as IUserInformation);

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");

					
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable( int nColumnIndex )
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }		// Not used yet.
		}																											

		public void SetValue( int nColumnIndex, object value)
		{
			
		}

		public void SwapChildren( int nIndex1, int nIndex2 )
		{
			
		}
		/// <summary>
		/// The user column exists only for this node type.
		/// </summary>
		public const int COLUMNINDEX_USER = 4;			// 40021 Column for ElreVia Logger

		#endregion

		/// <summary>
		/// Looks the user id up in the primary project's users. It returns an empty string when
		/// there is no info or no project, the name stored in the entry when no user is found, and
		/// "&lt;Exception&gt;" if the lookup throws.
		/// </summary>
		private string GetUserNameSafe(IUserInformation info)
		{
			try
			{
				if (info == null)
					return string.Empty;

				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return string.Empty;

				IUser u = APEnvironment.UserManagement.GetUsers(APEnvironment.Engine.Projects.PrimaryProject.Handle)[info.UserId];
				if (u == null)
					return info.UserName;

				return u.Name;
			}
			catch
			{
				return "<Exception>";
			}
		}
	}

	#endregion
}
