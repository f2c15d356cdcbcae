/*
 * Builds the communication editor of a device. The constructor picks a simple or a classic
 * communication page from the options and the device's settings and creates the optional pages;
 * Pages then assembles the visible list depending on whether the frame supplies a device object.
 * SetActivePath resolves a typed identifier through a gateway via GetDeviceAddress, checks the
 * found target identity and writes address, gateway, node name and scan info into the device's
 * communication settings. Per-gateway dictionaries hold scan start times and device counts.
 * GatewayScanFinished marks a scan expired, and FinishResolveOperation cancels a resolve only for
 * the gateway that SetActivePath stored in _gwCurrentScan.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Diagnostics;
using System.Net;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region DeviceCommunicationEditor

	public class DeviceCommunicationEditor : ICommunicationEditor, IBaseDeviceEditor
	{
		internal const int MAX_NODEADDR_LEN = 15;

		/// <summary>
		/// Window during which a gateway counts as scanning: IsScanExpired compares the time since
		/// the recorded start with these 10 seconds.
		/// </summary>
		internal readonly TimeSpan SCAN_TIME = new TimeSpan(0, 0, 0, 10);
		internal const ushort UDP_PORT = 1740;
		internal const ushort TCP_PORT = 11740;

		#region Members
		private ApplicationsPage		_applicationsPage					= new ApplicationsPage();
		private UpDownloadPage			_upDownloadPage						= new UpDownloadPage();
		private LoggerPage				_loggerEntries						= new LoggerPage();
		private PLCOptionsPage _PLCoptionsPage = new PLCOptionsPage();
		private UserManagementPage		_userManagementPage					= new UserManagementPage();
		/// <summary>
		/// Created by the constructor only when the device shows the access rights page; while it
		/// is null, Pages, Reload and Save skip it.
		/// </summary>
		private RightsManagementPage	_rightsManagementPage				= null;
		/// <summary>
		/// The constructor creates at most one of the simple and classic communication pages; both
		/// stay null when the settings implement ICommunicationSettings5 and the mode is neither
		/// simple nor classic.
		/// </summary>
		private SimpleComPage			_simpleComPage						= null;		
		private CommunicationPage _classicComPage = null;
		private PLCShellPage			_plcShellPage						= new PLCShellPage();
		private BackupAndRestorePage	_backupAndRestorePage				= null;
        private SyncFilesPage _syncFilesPage = null;

		private IDeviceEditorFrame		_editorFrame						= null;
		/// <summary>
		/// Far-past start time: GatewayScanFinished stores it so that the entry is older than
		/// SCAN_TIME and counts as expired at once.
		/// </summary>
		private DateTime				_dtExpired							= new DateTime(1, 1, 1);
		
		// Count devices found per Gateway
		private Dictionary<Guid,int>	_dictNumDevicesFound				= new Dictionary<Guid, int>();
		// Track the time gateways are scanning
		private Dictionary<Guid, DateTime> _dictScanningGateways			= new Dictionary<Guid, DateTime>();
		// Keep the gateway scan object for Resolve task cancellation
		private IGateway3				_gwCurrentScan						= null;
		/// <summary>
		/// Reset before each resolve in SetActivePath and set by FinishResolveOperation; if it is
		/// true once GetDeviceAddress returns, the result is reported as a silent cancellation.
		/// </summary>
		private bool					_bCancelledByUser					= false;
		#endregion Members

		public ApplicationsPage ApplicationsPage {
			get { return this._applicationsPage; }
			set { this._applicationsPage = value; }
		}

		public UpDownloadPage UpDownloadPage {
			get { return this._upDownloadPage; }
			set { this._upDownloadPage = value; }
		}

		public PLCOptionsPage PlcOptionsPage {
			get { return this._PLCoptionsPage; }
			set { this._PLCoptionsPage = value; }
		}

		public UserManagementPage UserManagementPage  {
			get { return this._userManagementPage; }
			set { this._userManagementPage = value; }
		}

		public RightsManagementPage RightsManagementPage  {
			get { return this._rightsManagementPage; }
			set { this._rightsManagementPage = value; }
		}

        public SimpleComPage SimpleComPage
        {
            get { return this._simpleComPage; }
            set { this._simpleComPage = value; }
        }

        public CommunicationPage ClassicComPage
        {
            get { return this._classicComPage; }
            set { this._classicComPage = value; }
        }

		public DeviceCommunicationEditor(IDeviceObject deviceObject)
		{
			AvailableComPageModez eMode = OptionsHelper.ComPageMode;

			// The classic page is used whenever the settings lack ICommunicationSettings5,
			// whatever the option says; the simple page is only created when that interface is
			// present.
			if ((deviceObject.CommunicationSettings is ICommunicationSettings5 == false) || (eMode == AvailableComPageModez.ClassicComPage))
			{
				_classicComPage = new CommunicationPage(this);
			}
			else if (eMode == AvailableComPageModez.SimpleComPage)
			{
				_simpleComPage = new SimpleComPage(this);
			}

			_applicationsPage.Initialize(this);
			_upDownloadPage.Initialize(this);
			_loggerEntries.Initialize(this);
			_PLCoptionsPage.Initialize(this);
			_userManagementPage.Initialize(this);

            // Order matters here: the user management page is given the rights page first, and
            // then the rights page is initialized with the user management page.
            if (DeviceCommunicationHelper.ShowAccessRightsPage(deviceObject))
            {
                _rightsManagementPage = new RightsManagementPage();
                _userManagementPage.SetRightsManagementPage(_rightsManagementPage);
                _rightsManagementPage.Initialize(this, _userManagementPage);
            }
			_plcShellPage.Initialize(this);

            if (DeviceCommunicationHelper.SupportsSyncFiles(deviceObject))
            {
                _syncFilesPage = new SyncFilesPage();
                _syncFilesPage.Initialize(this);
            }

            if (DeviceCommunicationHelper.SupportsBackupAndRestore(deviceObject))
            {
                _backupAndRestorePage = new BackupAndRestorePage(this);
            }
		}
		
		#region ICommunicationEditor Members

		public void Initialize(bool firstCall)
		{
		}

		#region IBaseDeviceEditor Members

		public IDeviceEditorFrame DeviceEditorFrame
		{
			get { return _editorFrame; }
			set { _editorFrame = value; }
		}

		public bool HideGenericEditor
		{
			get { return false; }
		}

		public IEditorPage[] Pages
		{
			get
			{
				// The mode is read from the options again on every call, so it may differ from the
				// one the constructor saw; in simple mode the classic page stands in when no
				// simple page was created.
				AvailableComPageModez eMode = OptionsHelper.ComPageMode;
				// With a device object the list is: communication page, applications, optional
				// backup/restore and sync files, then the fixed upload/download, log, PLC options,
				// shell and user pages, with the rights page last when it exists.
				if (HasPlc == true)
				{
					List<IEditorPage> pages = new List<IEditorPage>();

					if (eMode == AvailableComPageModez.ClassicComPage)
					{
						pages.Add(_classicComPage);
					}
					else if (eMode == AvailableComPageModez.SimpleComPage)
					{
                        pages.Add((IEditorPage)_simpleComPage ?? _classicComPage);
					}

					pages.Add(_applicationsPage);
					if (_backupAndRestorePage != null)
						pages.Add(_backupAndRestorePage);

                    if (this._syncFilesPage != null)
                        pages.Add(_syncFilesPage);

					if (_rightsManagementPage != null)
						pages.AddRange(new IEditorPage[] { _upDownloadPage,
							_loggerEntries,
							_PLCoptionsPage,
							_plcShellPage,
							_userManagementPage,
							_rightsManagementPage});
					else
						pages.AddRange(new IEditorPage[] { _upDownloadPage,
							_loggerEntries,
							_PLCoptionsPage,
							_plcShellPage,
							_userManagementPage});

					return pages.ToArray();
				}
				else
				{
					// Without a device object only the communication page is offered, and an
					// unknown mode yields an empty array.
					if (eMode == AvailableComPageModez.ClassicComPage)
					{
						return new IEditorPage[] { _classicComPage };
					}
					else if (eMode == AvailableComPageModez.SimpleComPage)
					{
						return new IEditorPage[] { (IEditorPage)_simpleComPage ?? _classicComPage };
					}
					else
						return new IEditorPage[] { };
				}
			}
		}

		public void Reload()
		{
			// Only one communication page is reloaded, and the simple one takes precedence.
			if (_simpleComPage != null)
			{
				_simpleComPage.Reload();
			}
			else if (_classicComPage != null)
			{
				_classicComPage.Reload();
			}

			_userManagementPage.Reload();

            if (_rightsManagementPage != null)
            {
				_rightsManagementPage.Reload();
			}

			// The PLC options page is handed the current frame right before its reload, so it sees
			// a frame that was set after construction.
			_PLCoptionsPage.DeviceEditorFrame = _editorFrame;
			_PLCoptionsPage.Reload();
		}

		public void Save(bool bCommit)
		{
			// Saves the user management page, then the rights page and the simple communication
			// page when they exist.
			_userManagementPage.Save(bCommit);
			if (_rightsManagementPage != null)
				_rightsManagementPage.Save(bCommit);
			if (_simpleComPage != null)
				_simpleComPage.Save(bCommit);
		}

		private bool HasPlc
		{
			get
			{
				// True when the frame returns a device object for read access.
				if (this._editorFrame.GetDeviceObject(false) == null)
					return false;
				return true;
			}
		}
		#endregion

		#endregion
		#region ...
		/// <summary>
		/// Returns null when there is no frame or when the frame throws; bToModify is passed
		/// through to ask for a writable object.
		/// </summary>
		internal IDeviceObject GetDeviceObject(bool bToModify)
		{
			IDeviceObject dev = null;
			if (_editorFrame != null)
			{
				try
				{
					dev = _editorFrame.GetDeviceObject(bToModify);
				}
				catch { }
			}
			return dev;
		}

		/// <summary>
		/// Returns true on success or when nothing needed to change. On failure it returns false
		/// with exception set; the exception is a SilentOperationCancelledException when the user
		/// cancelled or the target identity did not match. It returns false with exception null
		/// when no address was found.
		/// </summary>
		internal bool SetActivePath(Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode, bool bStoreCommunicationSettingInProject, string stVolatileNodeName, out Exception exception)
		{
			exception = null;
			try
			{
				string stErrText = string.Empty;

				// The IGateway3 instance is kept so that FinishResolveOperation can cancel this
				// resolve; it is cleared again once GetDeviceAddress returns.
				IGateway gw = APEnvironment.OnlineMgr.GetGateway(guidGateway);
				if (gw != null)
				{
					// keep the gateway instance reference for cancellation
					if (gw is IGateway3)
						_gwCurrentScan = gw as IGateway3;

					// Get the device name
					string stNodeName = string.Empty;

					IDeviceObject dev = GetDeviceObject(false);
					if (dev != null && dev.CommunicationSettings is ICommunicationSettings5)
					{
						bool bIsOverriddenDeviceID = false; // ID is overridden when both device identification are different
						LocalScanInfo scaninfo = null;
						IDeviceIdentification deviceIdentFound = null;
						// A non-null overridden identification replaces the device's own one as
						// the identity to look for. It is also flagged, so that GetDeviceAddress
						// creates a fresh online device instead of reusing the existing one.
						IDeviceIdentification deviceIdentToFind = DeviceCommunicationHelper.GetOverridenDeviceIdentification(dev);

						if (deviceIdentToFind == null)
						{
							deviceIdentToFind = dev.DeviceIdentification;
						}
						else
						{
							bIsOverriddenDeviceID = true;
						}

						var stLoggedOnUser = string.Empty;
						var stLoggedOnPw = string.Empty;

						// get the IDeviceAddress to the selected Gateway
						IDeviceAddress da = null;

						// reset info "device identification cancel"
						_bCancelledByUser = false;

						// The cancel flag is cleared just before this call, so only a
						// FinishResolveOperation during this resolve counts.
						da = GetDeviceAddress(gw,
							stIdentifier,
							trackingMode,
							bIsOverriddenDeviceID,
							deviceIdentToFind,
							stVolatileNodeName,
							out scaninfo,
							out stNodeName,
							out deviceIdentFound,
							out exception,
							out stLoggedOnUser,
							out stLoggedOnPw);

						// User cancelled resolve task
						if (_bCancelledByUser)
						{
							// A cancellation overrides any other result: this gateway's entry is
							// expired, and then all expired entries are removed, so the gateway no
							// longer reports as scanning.
							exception = new SilentOperationCancelledException((Exception)null);

							// Refresh the local list of gateways scanning
							GatewayScanFinished(gw.GatewayGuid);
							RefreshScanningGateways();
						}
						this._gwCurrentScan = null;

						if (exception != null)
						{
							return false;
						}

						string stText = string.Empty;

						// Check if the discovered device ident is OK
						if (deviceIdentFound != null)
						{
							// On a mismatch the helper's text is shown if it gave one, otherwise a
							// generic wrong-target message; the error is shown here and a silent
							// cancellation is returned.
							if (DeviceCommunicationHelper.CheckDeviceIdent(deviceIdentToFind, deviceIdentFound, true, out stText) == false)
							{
								if (string.IsNullOrEmpty(stText) == false)
								{
									APEnvironment.MessageService.Error(stText, "Prompt_WrongTargetID");
								}
								else
								{
									APEnvironment.MessageService.Error(
										Strings.ErrorWrongTargetID,
										"Prompt_WrongTargetID");
								}
								exception = new SilentOperationCancelledException((Exception)null);
								return false;
							}
						}

						if (da != null)
						{
							{
								// Nothing is written when gateway, node name, address (compared
								// case-insensitively), tracking mode and the stored scan info's
								// version, vendor, type and ID all equal the new values; a missing
								// stored or new scan info always counts as a change.
								if (dev.CommunicationSettings.Address != null && 
									dev.CommunicationSettings.Gateway == guidGateway && 
									((PELTELOR.ElreVia.DeviceObject.ICommunicationSettings2)dev.CommunicationSettings).Name == stNodeName &&
									dev.CommunicationSettings.Address.ToString().ToUpperInvariant() == da.ToString().ToUpperInvariant() &&
									((ICommunicationSettings5)dev.CommunicationSettings).TrackingMode == trackingMode &&
									((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation != null &&
									scaninfo != null &&
									((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation.TargetVersion == scaninfo.TargetVersion &&
									((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation.TargetVendor == scaninfo.TargetVendor &&
									((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation.TargetType == scaninfo.TargetType &&
									((ICommunicationSettings5)dev.CommunicationSettings).ScanInformation.TargetID == scaninfo.TargetID
								)
								{
									// everything unchanged...
									return true;
								}
								else
								{
									// An OEM safety dialog may veto the change before anything is
									// written.
									if (this.EnsureSafeOperation())
									{
										// When storing in the project, the device is fetched again
										// for modification; otherwise the new settings go into the
										// object that was fetched for reading above.
										if (bStoreCommunicationSettingInProject == true)
										{
											dev = GetDeviceObject(true);
										}
										if (dev == null) return false;

										// The object GUID is taken before the settings change and
										// is used below to find the online device.
										Guid guidObject = ((IObject)dev).MetaObject.ObjectGuid;

										dev.CommunicationSettings.Address = da;
										dev.CommunicationSettings.Gateway = guidGateway;
										((PELTELOR.ElreVia.DeviceObject.ICommunicationSettings2)dev.CommunicationSettings).Name = stNodeName;

										// Copies the new scan info and the tracking mode into the
										// settings, next to address, gateway and name.
										DeviceCommunicationHelper.UpdateScanInfoAndTrackingMode(scaninfo, dev, trackingMode, true);

										// we update the device name when there is a device name converter supplied
										if (dev.CommunicationSettings is IGenericInterfaceExtensionProvider &&
											((IGenericInterfaceExtensionProvider)dev.CommunicationSettings).IsFunctionAvailable("SetName"))
										{
											// updating
											XmlDocument xmlInput = new XmlDocument();
											// Builds <Input><value>node name</value></Input> as
											// the argument for the SetName function.
											xmlInput.AppendChild(xmlInput.CreateElement("Input"));
											xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("value"));
											xmlInput.DocumentElement["value"].InnerText = stNodeName;
											((IGenericInterfaceExtensionProvider)dev.CommunicationSettings).CallFunction("SetName", xmlInput);
										}

										// save project because device communication settings are referenced by target browser
										APEnvironment.Engine.EditorManager.SaveAllEditors(true);

										// After saving, a short shared connection is opened to the
										// object's online device. Credentials entered while
										// resolving are carried over; otherwise the logged-on user
										// is reset.
										if (scaninfo != null)
										{
											IOnlineDevice3 onlDev = null;
											// This object identifies the share, and the same
											// instance must be passed to SharedDisconnect.
											object shareLock = new object();

											try
											{
												onlDev = APEnvironment.OnlineMgr.GetOnlineDevice(guidObject) as IOnlineDevice3;

												if (onlDev is IOnlineDevice19)
												{
													if (string.IsNullOrEmpty(stLoggedOnUser) == false && stLoggedOnPw != null)
													{
														((IOnlineDevice19)onlDev).SetLoggedOnUser(stLoggedOnUser, stLoggedOnPw);
													}
													else
													{
														((IOnlineDevice19)onlDev).ResetLoggedOnUser();
													}
												}											

												if (onlDev != null)
												{
													onlDev.SharedConnect(shareLock);
												}
											}
											catch (Exception exp)
											{
												// Only interactive login failures that are not
												// marked silent are shown; all other exceptions from
												// connecting are ignored.
												if (exp is InteractiveLoginFailedException && ((InteractiveLoginFailedException)exp).ShouldBeHandledSilently == false)
												{
													APEnvironment.MessageService.Error(exp.Message, "InteractiveLoginFailed_ActivPathChanged");
												}
											}
											finally
											{
												// Disconnects only if the device is still connected,
												// and ignores errors from it.
												if (onlDev != null && onlDev.IsConnected)
												{
													try
													{
														onlDev.SharedDisconnect(shareLock);
													}
													catch { }
												}
											}
										}
									}
								}
							}
						}
						else
						{
							return false;
						}
					}
				}
			}
			catch (Exception exp)
			{
				exception = exp;
				return false;
			}
			return true;
		}

		/// <summary>
		/// The identifier is tried as a system address (only with ByValue tracking), then as an IP
		/// address with port, then as a device name, and the first form that matches decides. An
		/// identifier matching none of them returns null without an exception. When an address is
		/// found, the device is connected once to read the credentials and the target identity into
		/// the out values, and a connection failure returns null with the exception set.
		/// </summary>
		internal IDeviceAddress GetDeviceAddress(
			IGateway gateway,
			string stIdentifier,
			DeviceTrackingMode addDeviceMode,
			bool bIsOverriddenDeviceID,
			IDeviceIdentification deviceIdentToFind,
			string stVolatileNodeName,
			out LocalScanInfo scaninfo,
			out string stNodeName,
			out IDeviceIdentification deviceIdentFound,
			out Exception exception,
			out string stUser,
			out string stPassword)
		{
			IDeviceAddress deviceAddress = null;
			IPAddress ipAddress = null;
			ushort usPort = TCP_PORT; // default tcp port
			IOnlineDevice16 onlineDevice = null;

			// Set to empty
			stNodeName = string.Empty;
			// Set only on the IP path; it decides whether the identifier is copied into the scan
			// info.
			bool bSystemAddressSelected = false;
			scaninfo = null;
			deviceIdentFound = null;
			exception = null;
			stUser = string.Empty;
			stPassword = string.Empty;
			string stVendor = null;
			string stDeviceName = null;

			if (gateway != null)
			{
				if (DeviceCommunicationHelper.IsValidSystemAddress(stIdentifier) && addDeviceMode == DeviceTrackingMode.ByValue)
				{
					// Example: "[abc]" becomes "abc".
					if (stIdentifier.StartsWith("[") && stIdentifier.EndsWith("]"))
					{
						// SystemAddress is stored like [xxx.yy.zzz]
						stIdentifier = stIdentifier.Substring(1, stIdentifier.Length - 2);
					}

					// It might be a system address!
					deviceAddress = gateway.Driver.CreateDeviceAddress(stIdentifier);
					// A volatile node name is attached only if the driver's address supports
					// IDeviceAddress2 and a name was given.
					if (deviceAddress is IDeviceAddress2 && stVolatileNodeName != null)
					{
						((IDeviceAddress2)deviceAddress).VolatileNodeName = stVolatileNodeName;
					}
				}
				else if (DeviceCommunicationHelper.IsValidIPAddress(stIdentifier, out ipAddress, out usPort))
				{
					// The port comes from the identifier through IsValidIPAddress; the scan is
					// marked finished whether or not an address was found.
					deviceAddress = GetDeviceAddressForIpAddressString(gateway, ipAddress, usPort);

					// Scan is done
					GatewayScanFinished(gateway.GatewayGuid);
					bSystemAddressSelected = true;
				}
				else if (DeviceCommunicationHelper.IsValidName(stIdentifier))
				{
					// It must be device name!
					try
					{
						// Records a single lookup (expected count 0) before resolving; the entry
						// is marked finished only if the name resolves.
						TrackGatewayStartScan(gateway.GatewayGuid, false);
						deviceAddress = GetDeviceAddressForName(gateway, stIdentifier);
					}
					catch (Exception exp)
					{
						exception = exp;
						deviceAddress = null;
					}
				}

				if (deviceAddress != null)
				{
					onlineDevice = null;
					IDeviceObject dev = GetDeviceObject(false);
					// The existing online device is reused only when the identification is not
					// overridden and the gateway and address string are unchanged; a reused device
					// keeps its identification, while a new one is given the identification to
					// find.
					if (bIsOverriddenDeviceID == false
						&& dev != null && dev.CommunicationSettings.Gateway == gateway.GatewayGuid && dev.CommunicationSettings.Address != null && dev.CommunicationSettings.Address.ToString() == deviceAddress.ToString())
					{
						// If full name or address is not changed, revive the existing OnlineDevice in OnlineManager
						// to keep the ITransferSevice..SessionManager alive
						// This will preserve the last used authentication.
						// If no authentication was used the logged on user will be empty and the no user dialog will be displayed the next time the connection is used
						onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(((IObject)dev).MetaObject.ObjectGuid) as IOnlineDevice16;
						if (onlineDevice == null)
						{
							// recreate a fresh one
							onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, deviceAddress) as IOnlineDevice16;
							if (onlineDevice != null && deviceIdentToFind != null)
								onlineDevice.SetDeviceIdentification(deviceIdentToFind);
						}
					}
					else
					{
						// recreate a fresh one
						onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, deviceAddress) as IOnlineDevice16;
						if (onlineDevice != null && deviceIdentToFind != null)
							onlineDevice.SetDeviceIdentification(deviceIdentToFind);
					}

					if (onlineDevice != null)
					{
						try
						{
							onlineDevice.Connect();
							stUser = onlineDevice.LoggedOnUsername;
							stPassword = onlineDevice.LoggedOnPassword;
							// User and password are read right after Connect, and the target
							// reports the vendor, device name and node name.
							deviceIdentFound = onlineDevice.GetTargetIdent(out stVendor, out stDeviceName, out stNodeName);

							onlineDevice.Disconnect();
							if (deviceIdentFound != null)
							{
								string bla = string.Empty;
								// Only an identifier resolved as an IP address goes into the scan
								// info; otherwise an empty string is passed.
								if (bSystemAddressSelected)
								{
									bla = stIdentifier;
								}
								scaninfo = new LocalScanInfo(stNodeName, bla, deviceIdentFound.Id, stVendor, deviceIdentFound.Type.ToString(), stDeviceName, deviceIdentFound.Version);
							}
						}
						catch (Exception exp)
						{
							// Any failure while connecting or querying discards the address, so
							// the caller sees null together with the exception.
							exception = exp;
							deviceAddress = null;
						}
					}
				}
			}
			return deviceAddress;
		}

		private IDeviceAddress GetDeviceAddressForName(IGateway gateway, string stIdentifier)
		{
			DeviceAddressHandler deviceAddr = new DeviceAddressHandler();
			// The scan is marked finished only when the name resolved; otherwise the entry keeps
			// its start time until SCAN_TIME passes.
			IDeviceAddress deviceAddress = deviceAddr.GetDeviceAddressForName(stIdentifier, gateway);

			if (deviceAddress != null)
			{
				GatewayScanFinished(gateway.GatewayGuid);
			}
			return deviceAddress;
		}

		/// <summary>
		/// Errors are shown to the user here and not rethrown, so the caller sees only a null
		/// address; a GWNumRequestsException gets its own message.
		/// </summary>
		private IDeviceAddress GetDeviceAddressForIpAddressString(IGateway gateway, IPAddress ip, ushort usPort)
		{
			IDeviceAddress deviceAddress = null;

			try
			{
				DeviceAddressHandler deviceAddr = new DeviceAddressHandler();
				deviceAddress = deviceAddr.GetDeviceAddressForIPAddress(ip, usPort, gateway);

				if (deviceAddress != null)
				{
					GatewayScanFinished(gateway.GatewayGuid);
				}
			}
			catch (GWNumRequestsException)
			{
				// scan already in progress...
				APEnvironment.MessageService.Error(Strings.ErrorScanAlreadyInProgress, "Error_ScanAlreadyInProgress");
			}
			catch (Exception exag)
			{
				APEnvironment.MessageService.Error(exag.Message, "Error_GettingDeviceAddressFailed");
			}
			return deviceAddress;
		}
		
		/// <summary>
		/// Copies the identification and the strings into scaninfo, and does nothing when either
		/// argument is null. An 11-character ID with the "16#" prefix is reshaped, e.g.
		/// "16#12345678" → "12345678" → "1234 5678". An exception stops the copying at that point
		/// and is swallowed.
		/// </summary>
		internal void UpdateScanInformation(IScanInformation scaninfo, IDeviceIdentification devid, string stVendor, string stDeviceName, string stTargetName, string stIPAddressAndPort)
		{
			if (scaninfo != null && devid != null)
			{
				try
				{
					string id = devid.Id;
					if (id.Length == 11 && id.StartsWith("16#"))
					{
						id = id.Substring(3);
						id = id.Insert(4, " ");
					}
					scaninfo.DeviceName = stDeviceName;
					scaninfo.IPAddressAndPort = stIPAddressAndPort;
					scaninfo.TargetType = devid.Type.ToString();
					scaninfo.TargetID = id;
					scaninfo.TargetName = stTargetName;
					scaninfo.TargetVendor = stVendor;
					scaninfo.TargetVersion = devid.Version;
				}
				catch { }
			}
		}

		/// <summary>
		/// An OEM-supplied Form under OnlineConnection/SafetyPopup is shown modally, and any result
		/// other than OK returns false. Without such a form, or if showing it throws, the operation
		/// goes ahead.
		/// </summary>
		private bool EnsureSafeOperation()
		{
			Form frm = APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") as Form;
			if (frm != null)
			{
				try
				{
					if (frm.ShowDialog() != DialogResult.OK)
						return false;
				}
				catch { }
			}
			return true;
		}

		/// <summary>
		/// Stores the far-past start, so IsGatewayScanning returns false at once; gateways that are
		/// not tracked stay untracked.
		/// </summary>
		internal void GatewayScanFinished(Guid gwGuid)
		{
			try
			{
				if (_dictScanningGateways.ContainsKey(gwGuid) == true)
				{
					// Invalidate this scan
					_dictScanningGateways[gwGuid] = _dtExpired;
				}
			}
			catch { }
		}

		/// <summary>
		/// A network scan starts the counter at int.MaxValue as a marker for "nothing found yet",
		/// and a single lookup starts it at 0. In both cases the start time is set or refreshed to
		/// the current UTC time.
		/// </summary>
		internal void TrackGatewayStartScan(Guid gwGuid, bool bIsNetworkScan)
		{
			int nExpectedDevices = 0;
			if (bIsNetworkScan)
			{
				nExpectedDevices = int.MaxValue;
			}

			if (_dictNumDevicesFound.ContainsKey(gwGuid))
			{
				_dictNumDevicesFound[gwGuid] = nExpectedDevices;
			}
			else
			{
				_dictNumDevicesFound.Add(gwGuid, nExpectedDevices);
			}

			// Track the scanning of the active gateway
			if (_dictScanningGateways.ContainsKey(gwGuid) == false)
			{
				_dictScanningGateways.Add(gwGuid, DateTime.UtcNow);
			}
			else
			{
				_dictScanningGateways[gwGuid] = DateTime.UtcNow;
			}
		}

		internal void RefreshScanningGateways()
		{
			// Keys are collected first and removed afterwards, because a Dictionary cannot be
			// changed while it is being enumerated.
			List<Guid> lstExpired = new List<Guid>();
			foreach (KeyValuePair<Guid, DateTime> keypair in _dictScanningGateways)
			{
				if (IsScanExpired(keypair.Value))
				{
					lstExpired.Add(keypair.Key);
				}
			}

			foreach (Guid gwGuid in lstExpired)
			{
				_dictScanningGateways.Remove(gwGuid);
			}
		}

		/// <summary>
		/// Example: a scan started 12 s ago exceeds SCAN_TIME (10 s) and reports false, as does one
		/// marked finished.
		/// </summary>
		internal bool IsGatewayScanning(Guid gwGuid)
		{

			if (_dictScanningGateways.ContainsKey(gwGuid) == false)
			{
				return false;
			}

			// is scan expired?
			if (IsScanExpired(_dictScanningGateways[gwGuid])) {
				return false;
			}

			return true;
		}

		private bool IsScanExpired(DateTime dtScanStart)
		{
			DateTime now = DateTime.UtcNow;
			return ((now - dtScanStart) > SCAN_TIME);
		}

		/// <summary>
		/// Example: after a network scan start the counter is int.MaxValue, the first device makes
		/// it 1 and the next 2; after a single lookup it counts up from 0.
		/// </summary>
		internal void TrackGatewayDeviceFound(Guid gwGuid)
		{
			Debug.Assert(_dictNumDevicesFound.ContainsKey(gwGuid), "Received a scan result for unknown gateway guid!");
			if (_dictNumDevicesFound.ContainsKey(gwGuid))
			{
				if (_dictNumDevicesFound[gwGuid] == int.MaxValue)
				{
					// first device found
					_dictNumDevicesFound[gwGuid] = 1;
				}
				else
				{
					_dictNumDevicesFound[gwGuid]++;
				}
			}
		}

		/// <summary>
		/// Returns -1 for a gateway that is not tracked; int.MaxValue means a network scan has
		/// found nothing yet.
		/// </summary>
		internal int TrackGatewayGetDevicesFound(Guid gwGuid)
		{
			if (_dictNumDevicesFound.ContainsKey(gwGuid))
			{
				return _dictNumDevicesFound[gwGuid];
			}
			return -1;
		}

		/// <summary>
		/// Acts only while a resolve through the same gateway is in progress from SetActivePath.
		/// ByName tracking uses the scan-for-device timeout and every other mode the obtain
		/// timeout. The flag is set before the gateway call, so SetActivePath treats the outcome as
		/// a cancellation.
		/// </summary>
		internal void FinishResolveOperation(Guid gwGuid, DeviceTrackingMode mode)
		{
			IGateway3 curScan = this._gwCurrentScan;
			if (curScan != null && curScan.GatewayGuid == gwGuid)
			{
				// obtain timeout for category
				AdjustTimeoutUseCase eTimeout = AdjustTimeoutUseCase.USECASE_OBTAIN;
				if (mode == DeviceTrackingMode.ByName)
				{
					eTimeout = AdjustTimeoutUseCase.USECASE_SCAN_FOR_DEVICE;
				}
				else if (mode == default(DeviceTrackingMode))
				{
					eTimeout = AdjustTimeoutUseCase.USECASE_OBTAIN;
				}

				this._bCancelledByUser = true;
				curScan.FinishResolveOperation(50, eTimeout);
			}
		}

		#endregion
	}


	#endregion
}
