namespace PELTELOR.ElreVia.OnlineManager {
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Globalization;
	using System.Threading;
	using System.Xml;
	using System.Security.Cryptography.X509Certificates;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Breakpoints;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.Online.GwClient;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.DeviceCommunicationEditor;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Logging;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.Core.Security;


	/// <summary> 
	/// This class implements the IOnlineDevice Interface
	/// </summary>
	[TypeGuid("{4D2C137C-D33F-4E7D-8B71-84205E7C716A}")]
	public class OnlineDevice : IOnlineDevice20, IDisposable, IGenericInterfaceExtensionProvider, IOnlineX509CertificateAgent
	{
		#region Private Class Members

		/// <summary>
		/// Set by DoConnect from the online manager and set back to null in Disconnect's finally
		/// block and on a failed connect; Disconnect only talks to the gateway while this is
		/// non-null.
		/// </summary>
		internal GatewayWrapper _gateway;                                           // Pointer to gateway object derived from IGateway 
		/// <summary>
		/// Session IDs at or below this value count as "not logged in": DeviceLogin first tries
		/// InteractiveLogin, and TimerElapsed and ReadMonitoringValues skip monitoring. DeviceLogin
		/// sends this value when no usable session exists yet.
		/// </summary>
		private const uint MAGIC_SESSION_ID = 0x11;                                      // Session ID that must be not used during deviceLogin
		/// <summary>
		/// Logout stores this value before sending its request, so a failing logout is not sent
		/// twice. ExecuteServiceSyncronously refuses to run while it is set, and
		/// BeginExecuteThreadedService refuses when it is set and _bLoggedIn is false.
		/// </summary>
		private const uint EXPIRED_SESSION_ID = 0x01;                                    // Session ID used for LogOut 
		/// <summary>
		/// Cleared when an application download starts and set again only when it ends without an
		/// exception; DoConnect sets it true on every successful connect. Disconnect shows a
		/// connection-loss message only while it is true.
		/// </summary>
		private bool _bApplicationDownloaded;                                       // Specifies if an application was downloaded
		/// <summary>
		/// True from the moment DoConnect opens the channel until Disconnect's finally block.
		/// DoConnect's failure path uses it to choose between a full Disconnect and closing only
		/// the gateway.
		/// </summary>
		private bool _bConnected;                                                   // Specifies if the device is connected 
		/// <summary>
		/// Opened by DoConnect through the gateway. IsConnected, CreateService and every send
		/// depend on it, and Disconnect sets it to null.
		/// </summary>
		private IChannel _channel;                                                  // Communication channel to the device
		/// <summary>
		/// Set to zero right after the channel opens, then set by InteractiveLogin or by tag 33 of
		/// the login reply. CreateService writes it into every service header.
		/// </summary>
		private uint _dwSessionId;                                                  // Session ID of the device login
		/// <summary>
		/// Read from tag 35 of login replies and of any reply that demands credentials. When
		/// non-zero it is sent back in the login request and used to scramble the password.
		/// </summary>
		private uint _dwChallenge;                                                  // Chellenge built by the device
		private IDeviceAddress _deviceAddress;                                      // Address of the device
		/// <summary>
		/// Device property flags from tag 36 of the login reply; cleared at the start of each
		/// DeviceLogin and tested by HasProperty.
		/// </summary>
		private TargetProperties _flags;
		/// <summary>
		/// Used by CheckTargetIdent only when no device object GUID is set; SetDeviceIdentification
		/// refuses to set it once a device object is linked.
		/// </summary>
		private IDeviceIdentification _explicitDeviceId;
		private bool _bDisposed;
		/// <summary>
		/// Re-entrancy guard for TimerElapsed, so a slow monitoring cycle does not overlap the next
		/// timer tick.
		/// </summary>
		private bool _bInTimerElapsed;                                              // Specifies if OnlineDevice is in Timer Elapsed function
		/// <summary>
		/// Cleared by Login and by the operating-mode callback or its failure path; while it is
		/// true, UpdateOperatingModeAsync sends nothing.
		/// </summary>
		private bool _bInUpdatingOperatingMode;                                     // true if update operating mode call in progress
		/// <summary>
		/// The current user name and password are what DeviceLogin sends. The LastValid pair is
		/// copied from them only when the device answers a login with Ok, and is restored when the
		/// user cancels a credentials prompt.
		/// </summary>
		private string _stUsername = "";
		private string _stPassword = "";
		private string _stUsernameLastValid = "";
		private string _stPasswordLastValid = "";
		protected bool _bLoggedIn;                                                  // Specifies if already logged in 
		private System.Guid _guidGateway = System.Guid.Empty;
		private System.Guid _guidDeviceObject = System.Guid.Empty;                  // ID of the device object 
		/// <summary>
		/// Login resets this to XOR before its first attempt, and replies may change it. Only with
		/// XOR and a non-zero challenge does DeviceLogin send a scrambled password tag.
		/// </summary>
		private CryptType _cryptType = CryptType.XOR;                               // Crypt type used for Login, selected by the device
		/// <summary>
		/// Created in Init and may be null. RaiseEvent, AttachToEvent and DetachFromEvent delegate
		/// to it, and throw NotImplementedException when it is null.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		/// <summary>
		/// Created anew by Login and handed to the credentials prompt raised from OnExecuteService
		/// and DoConnect. Its Exception property also carries a password-expired state from
		/// DeviceLogin to DoConnect. Logout sets it to null.
		/// </summary>
		private ProvideDeviceCredentialsArgs _provideCredentialsArgs;
		/// <summary>
		/// Holds the watch list and the one outstanding monitoring read (AsyncResult). A non-null
		/// AsyncResult blocks further reads until MonitoringCallback clears it.
		/// </summary>
		private MonitoringHelper _monitoringHelper = new MonitoringHelper(TargetByteOrder.LittleEndian);
		/// <summary>
		/// Owners added by SharedConnect. The connection is only closed when SharedDisconnect
		/// empties this list, and RaiseAfterDeviceLogout clears it after any disconnect.
		/// </summary>
		private DeviceOwnerList _owners = new DeviceOwnerList();

		/// <summary>
		/// Interactive login UI handler. InteractiveLogin chooses it once and keeps it for later
		/// logins of this instance.
		/// </summary>
		private IInteractiveLoginHandler _handler;		
			   
		/// <summary>Specifies what happens when shared connections get diconnected. In case of true device Logout 
		/// and when the connection wasn't established before device Login is performed
		/// </summary>
		private bool _bInDisconnect;
		/// <summary>
		/// Handler type GUID that InteractiveLogin passes over when exactly two handlers exist, so
		/// the other one is used.
		/// </summary>
		private readonly System.Guid DEFAULT_INTERACTIVE_LOGIN_HANDLER = new System.Guid("{3C0BB3AA-A65C-4FC6-A854-93D44AD6D671}");
		/// <summary>
		/// While this is true, TimerElapsed and ReadMonitoringValues do nothing. It is set only
		/// through AreStatusAndMonitoringUpdatesSuspended and is reset on connect and on
		/// disconnect.
		/// </summary>
		private bool _bSuspendStatusAndMonitoring;

		/// <summary>
		/// Saved as the login ident ID after a confirmed wink login, so a later login from the same
		/// host, user and node skips the wink prompt.
		/// </summary>
		private readonly string WINK_IDENTIFIER = "<WINK>";

		/// <summary>
		/// Last mode read by the timer poll or set by SendOperatingModeService; OperatingMode
		/// reports Unknown whenever the device is not connected.
		/// </summary>
		private DeviceOperatingMode _operatingMode;
		/// <summary>
		/// Set by Login from the target settings; when false, UpdateOperatingModeAsync never polls
		/// the device.
		/// </summary>
		private bool _bOperatingModeSupported;

		/// <summary>
		/// Cache for RuntimeSystemVersion. DoConnect sets it to null, so each connection reads the
		/// target settings again.
		/// </summary>
		private System.Version _runtimeVersion;

		internal static readonly System.Version RTS_VERSION_0000 = new System.Version(0, 0, 0, 0);
		internal static readonly System.Version RTS_VERSION_3540 = new System.Version(3, 5, 4, 0);
		internal static readonly System.Version RTS_VERSION_3550 = new System.Version(3, 5, 5, 0);
		internal static readonly System.Version RTS_VERSION_3560 = new System.Version(3, 5, 6, 0);
		internal static readonly System.Version RTS_VERSION_3570 = new System.Version(3, 5, 7, 0);
		internal static readonly System.Version RTS_VERSION_35120 = new System.Version(3, 5, 12, 0);
		
		/// <summary>
		/// GUID of the synchronous service running on a worker thread, or Empty. While it is
		/// non-empty, ExecuteService, BeginExecuteService and ExecuteServiceSyncronously refuse to
		/// start and report that the channel is busy.
		/// </summary>
		private System.Guid _guidServiceInProgress = System.Guid.Empty;
		/// <summary>
		/// Guards ServiceObject.Signal, so the waiting thread and the worker callback agree on
		/// whether a result may still be delivered.
		/// </summary>
		private readonly object _lockSyncState = new Object();

		/// <summary>
		/// Minimum spacing between monitoring cycles, in ticks of 100 ns; 2,000,000 ticks is 200
		/// ms. Login may replace it from the device's communication settings, for example 50 ms
		/// becomes 500,000 ticks.
		/// </summary>
		private long _nMonitoringTicks = 2000000L;
		/// <summary>
		/// End time of the last timer cycle, compared with _nMonitoringTicks by TimerElapsed.
		/// </summary>
		private long _nLastTimerElapsed = System.DateTime.Now.Ticks;
		
		/// <summary>
		/// Allowed range for the timeout given to ExecuteServiceSyncronously: 5 to 60 seconds
		/// inclusive.
		/// </summary>
		private static TimeSpan MAX_SYNC_SERVICE_TIMEOUT = new TimeSpan(0, 0, 60);
		private static TimeSpan MIN_SYNC_SERVICE_TIMEOUT = new TimeSpan(0, 0, 5);

		#endregion

		/// <summary>
		/// This constructor does not call Init, so the object has no device GUID, no gateway and no
		/// timer subscription.
		/// </summary>
		public OnlineDevice()
		{
		}

		#region IOnlineDevice Methods

		/// <summary>
		/// Connects only for the first owner; while _bConnected is true, later owners are only
		/// recorded. The owner is added after DoConnect, so a failed connect, which throws, leaves
		/// the owner list unchanged.
		/// </summary>
		public void SharedConnect(object owner)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			if (!_bConnected)
			{
				// Monitoring must run for the new connection even if a previous session left
				// updates suspended.
				_bSuspendStatusAndMonitoring = false;
				// Method may raise BeforeDeviceLogin Event (cancelable) 
				// and AfterDeviceLogin Event

				// Fill communication data
				DoConnect();
			}
			_owners.Add(owner);
		}

		/// <summary>
		/// Registers the device itself as owner; Disconnect removes the same owner.
		/// </summary>
		public virtual void Connect()
		{
			SharedConnect(this);
		}


		public virtual IAsyncResult BeginConnect(AsyncCallback callback, object state)
		{
			throw new NotImplementedException("This method will (hopefully) be implemented soon");
		}

		public virtual void EndConnect(IAsyncResult asyncResult)
		{
			throw new NotImplementedException("This method will (hopefully) be implemented soon");
		}

		public IAsyncResult BeginSharedConnect(object owner, AsyncCallback callback, object state)
		{
			throw new NotImplementedException("This method will (hopefully) be implemented soon");
		}

		public void EndSharedConnect(IAsyncResult asyncResult)
		{
			throw new NotImplementedException("This method will (hopefully) be implemented soon");
		}

		public IAsyncResult BeginSharedDisconnect(object owner, AsyncCallback callback, object state)
		{
			throw new NotImplementedException("This method will (hopefully) be implemented soon");
		}

		public void EndSharedDisconnect(IAsyncResult asyncResult)
		{
			throw new NotImplementedException("This method will (hopefully) be implemented soon");
		}

		/// <summary>
		/// Removes the owner and closes the connection only when no owners are left. The non-forced
		/// Disconnect lets BeforeDeviceLogout handlers veto by setting an exception. When the list
		/// is already empty, every call reaches the count check and disconnects again.
		/// </summary>
		public void SharedDisconnect(object owner)
		{
			// Remove this connect owner from the valid list of owners
			_owners.Remove(owner);
					
			// And if this was the last owner, disconnect 
			if (_owners.Count == 0)
				Disconnect(false, null);
		}

		public virtual void Disconnect()
		{
			// Simply call the Shared Disconnect method with 'this' as owner
			SharedDisconnect(this);
		}

		public virtual IAsyncResult BeginDisconnect(AsyncCallback callback, object state)
		{
			throw new NotImplementedException("This method will (hopefully) be implemented soon");
		}

		public virtual void EndDisconnect(IAsyncResult asyncResult)
		{
			throw new NotImplementedException("This method will (hopefully) be implemented soon");
		}

		/// <summary>
		/// True only while a channel exists and reports itself connected. A device that is logged
		/// out but whose channel is still open counts as connected.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return _channel != null && _channel.IsConnected;
			}
		}

		public bool IsLoggedIn
		{
			get
			{
				return _bLoggedIn;
			}
		}

		/// <summary>
		/// Builds a tagged request for the current session, with the default protocol ID in the
		/// header. Throws if the object is disposed or not connected.
		/// </summary>
		public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand)
		{
			return CreateService(lCommandGroup, nCommand, _dwSessionId);
		}

		/// <summary>Method is verv similar to CreateService but the session ID is explicitly passed.
		/// Use this method if the session ID has to be changes (Login/Logout)</summary>
		/// <param name="lCommandGroup"></param>
		private ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, uint dwSessionId)
		{
			// Also used by Logout, which must send its request with the old session after
			// _dwSessionId has already been set to EXPIRED_SESSION_ID.
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			if (!IsConnected)
			{
				throw new DeviceNotConnectedException(Strings.DeviceNotLoggedIn);
			}

			// The header takes the channel's buffer size and byte order, so a request is sized and
			// ordered for the channel it will be sent on.
			ITaggedServiceWriter write = new TaggedServiceWriter(_channel.CommunicationBufferSize, 0xcd75, _channel.ByteOrder, lCommandGroup, (ushort)nCommand, dwSessionId);
			return write;
		}

		/// <summary>Creates a service with the alternate, entirely customizable Services protocol ID.</summary>
		public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId)
		{
			// Same as the default overload, except that the caller's protocol ID, cut to 16 bits,
			// goes into the header.
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			if (!IsConnected)
			{
				throw new DeviceNotConnectedException(Strings.DeviceNotLoggedIn);
			}
			ITaggedServiceWriter write = new TaggedServiceWriter(_channel.CommunicationBufferSize, (ushort)nProtocolId, _channel.ByteOrder, lCommandGroup, (ushort)nCommand, _dwSessionId);
			return write;
		}


		/// <summary>Creates a EStructuredType.e_unknown service with the alternate naked Services protocol ID. This service neither has nor understands tags.</summary>
		public ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			if (!IsConnected)
			{
				throw new DeviceNotConnectedException(Strings.DeviceNotLoggedIn);
			}
			// The custom writer has no tag structure, so OnExecuteService does not look for a
			// credentials demand in its replies.
			ICustomServiceWriter write = new CustomServiceWriter(_channel.CommunicationBufferSize, (ushort)nProtocolId, _channel.ByteOrder, lCommandGroup, (ushort)nCommand, _dwSessionId);
			return write;
		}

		/// <summary>
		/// Synchronous send: starts the request and blocks in EndExecuteService until a reply or an
		/// exception is stored. Refused while a synchronous worker-thread service holds the
		/// channel.
		/// </summary>
		public IServiceReader ExecuteService(IServiceWriter service)
		{
			if (_guidServiceInProgress != System.Guid.Empty)
			{
				throw new OnlineManagerException(Strings.ErrorSyncServiceFailedChannelIsBusy);
			}

			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			IAsyncResult res = BeginExecuteService(service, null, null);
			IServiceReader serviceReader = EndExecuteService(res);
			return serviceReader;
		}

		/// <summary>
		/// Uses the normal, non-threaded send path, which thread ID -1 selects.
		/// </summary>
		public IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state)
		{
			if (_guidServiceInProgress != System.Guid.Empty)
			{
				throw new OnlineManagerException(Strings.ErrorSyncServiceFailedChannelIsBusy);
			}
			return BeginExecuteThreadedService(service, callback, state, -1);
		}

		/// <summary>
		/// Writes the request into the channel's request stream and starts the send. A real thread
		/// ID, together with a UI form that needs invoking, selects the IChannel3 threaded send and
		/// the callback that skips credentials handling; otherwise the normal send with
		/// OnExecuteService is used. If the channel finishes synchronously, the matching callback
		/// is called here directly.
		/// </summary>
		public IAsyncResult BeginExecuteThreadedService(IServiceWriter service, AsyncCallback callback, object state, int nThreadID)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// Rejects services only when the session is marked expired and no login is in effect.
			// During Logout, _bLoggedIn is still true, so the logout request itself passes.
			if (_dwSessionId == EXPIRED_SESSION_ID && !_bLoggedIn)
			{
				throw new OnlineManagerException(Strings.DeviceNotLoggedIn);
			}

			try
			{
				Stream reqstream = _channel.CreateRequestStream();
				BinaryWriter writer = new BinaryWriter(reqstream);
				((IServiceNodeWriter)service).WriteTo(writer);
				writer.Flush();

				// The returned object is the wait handle and result holder for EndExecuteService.
				// The channel's own async result is kept inside it for GetServiceStatus.
				ExecuteServiceAsyncResult result = new ExecuteServiceAsyncResult(service, callback, state);
				IAsyncResult ar = null;
				if (!(nThreadID == -1) && APEnvironment.FrameForm != null && APEnvironment.FrameForm.InvokeRequired)
				{
					IChannel3 channel3Interface = (IChannel3)_channel;
					ar = channel3Interface.BeginThreadedSendRequest(new AsyncCallback(this.OnExecuteServiceWithoutActiveWait), result, reqstream);
					result.ChannelAsyncResult = ar;
					if (ar.CompletedSynchronously)
						this.OnExecuteServiceWithoutActiveWait(ar, true);
				}
				else 
				{
					// Normal case
					ar = _channel.BeginSendRequest(new AsyncCallback(OnExecuteService), result, reqstream);
					result.ChannelAsyncResult = ar;
					if (ar.CompletedSynchronously)
						OnExecuteService(ar, true);
				}
				return result;
			}
			catch (GWNotConnectedException ex1)
			{
				// On the normal path, a lost gateway or device becomes a forced disconnect; on
				// both paths the exception is rethrown to the caller.
				if (!(nThreadID == -1) && APEnvironment.FrameForm != null && APEnvironment.FrameForm.InvokeRequired)
				{
					// Disconnect will be invoked from within Main Thread in BeginExecuteService callback function OnExecuteService
					// and is therefore no more needed
				}
				else
				{
					Disconnect(true, ex1);
				}
				throw;
			}
			catch (DeviceNotConnectedException ex2)
			{
				if (!(nThreadID == -1) && APEnvironment.FrameForm != null && APEnvironment.FrameForm.InvokeRequired)
				{
					// Disconnect will be invoked from within Main Thread in BeginExecuteService callback function OnExecuteService
					// and is therefore no more needed
				}
				else
				{
					Disconnect(true, ex2);
				}
				throw;
			}
		}

		/// <summary>Calls the channel's EndSendRequest and builds another reply stream around the received data. Start another request if necessary.</summary>
		internal void OnExecuteServiceWithoutActiveWait(IAsyncResult asyncResult)
		{
			OnExecuteServiceWithoutActiveWait(asyncResult, false);
		}

		/// <summary>Calls the channel's EndSendRequest and builds another reply stream around the received data. Start another request if necessary.</summary>
		internal void OnExecuteServiceWithoutActiveWait(IAsyncResult asyncResult, bool bCompletedSynchronously)
		{
			// Completion for the threaded path: only stores the reply and completes, without the
			// credentials handling of OnExecuteService. Failures are stored in the result and come
			// out in EndExecuteService, and errors while completing are swallowed.
			ExecuteServiceAsyncResult asyncState = asyncResult.AsyncState as ExecuteServiceAsyncResult;
			try
			{
				Debug.Assert(_channel is IChannel4, "OnExecuteServiceSyncronously got called for an incompatible channel (!= IChannel4)"); 
				// Requires an IChannel4; with any other channel the cast throws, and the exception
				// is stored in the result.
				asyncState.ReplyStream = new SeekableInputStream(((IChannel4)_channel).EndSendRequestWithoutActiveWait(asyncResult, 45));
				asyncState.ByteOrder = this._channel.ByteOrder;
				asyncState.SetComplete(bCompletedSynchronously, null);
			}
			catch (Exception exc)
			{
				System.Diagnostics.Debug.WriteLine("Syncronous Service Exception: " + exc.Message);
				try
				{
					if (asyncState != null)
						asyncState.SetComplete(bCompletedSynchronously, exc);
				}
				catch
				{
				}
			}

		}
		
		/// <summary>Calls the channel's EndSendRequest and builds another reply stream around the received data. Start another request if necessary.</summary>
		internal void OnExecuteService(IAsyncResult asyncResult)
		{
			OnExecuteService(asyncResult, false);
		}

		/// <summary>Calls the channel's EndSendRequest and builds another reply stream around the received data. Start another request if necessary.</summary>
		internal void OnExecuteService(IAsyncResult asyncResult, bool bCompletedSynchronously)
		{
			// Completion for the normal path. Besides storing the reply, it scans the tags for a
			// login demand. Crypt type (34), challenge (35) and a non-zero status error (130/32)
			// together mean the device wants credentials: the user is asked, DeviceLogin runs and,
			// for an ordinary service, the original request is sent again with this method as
			// callback. Any other reply completes the result at once.
			ExecuteServiceAsyncResult async = (ExecuteServiceAsyncResult)asyncResult.AsyncState;
			try
			{
				async.ReplyStream = new SeekableInputStream(_channel.EndSendRequest(asyncResult));
				async.ByteOrder = this._channel.ByteOrder;

				string stObjectName = null;
				uint uiObjectRight = 0;			
				bool bCredentialsRequested = false;

				//detect if logion state is requested from device
				if (!(async.Service is ICustomServiceWriter))
				{
					#region requested status
					bool bMatch3 = false;
					bool bMatch2 = false;
					bool bMatch1 = false;
					ERROR serviceError = ERROR.NoObject;
					// The reply is read here once; EndExecuteService rewinds it to position 0, so
					// the caller still sees all tags.
					foreach (IServiceTagReader tag in new ServiceReader(async.ReplyStream, this._channel.ByteOrder, true))
					{
						switch (tag.TagId)
						{			
							case 34:	// crypt type
								// Crypt type and challenge are stored at once, so the DeviceLogin
								// that follows uses the device's latest values.
								_cryptType = (CryptType)tag.ReadUInt();
								bMatch3 = true;
								break;
							case 35:	// challenge
								_dwChallenge = tag.ReadUInt();
								bMatch2 = true;
								break;
							case 130:	// status
							{
								try
								{
									// Only an error sub-tag (32) counts, and the first other
									// sub-tag stops the scan. Read errors inside this tag are
									// ignored and leave bMatch1 false.
									bool bTagStatusIsFound = true;
									foreach (IServiceTagReader subTag in tag)
									{
										switch (subTag.TagId)
										{
											case 32:	// error
												serviceError = (ERROR)(subTag.ReadUShort());
												bMatch1 = true;
												break;

											default:
												bTagStatusIsFound = false;
												break;
										}
										if (!bTagStatusIsFound)
											break;
									}
								}
								catch { }
								break;
							}
							// Extended security information: retries, maximum and minimum length
							// and requirement flags are read in that fixed order, followed by a
							// '|'-separated text whose first two parts are the customised text and
							// the causing object. These go to the user notification, and the
							// exception thrown afterwards ends the service through the catch
							// blocks below.
							case 65405:	// extended security information
							{
								uint dwPasswordRetries = tag.ReadUInt();
								int iMaxLength = tag.ReadInt();
								int iMinLength = tag.ReadInt();
								int iRequirementFlags = tag.ReadInt();
								string[] arrAdditionalLocalization = tag.ReadString(Encoding.ASCII).Split(new char[] { '|' });

								string stCustomizedSecText = arrAdditionalLocalization[0];
								string stCausingObject = arrAdditionalLocalization[1];

								APEnvironment.OnlineMgr.SendUserNotification(this, stCustomizedSecText, dwPasswordRetries, iMaxLength, iMinLength, iRequirementFlags, stCausingObject);
								throw new OperationCanceledByUserNotificationFromPlc(stCausingObject);
							}
							case 131:	// security details
								try
								{
									if ((RuntimeSystemVersion == null) || (RuntimeSystemVersion < RTS_VERSION_35120))
										break;

									foreach (IServiceTagReader subTag in tag)
									{
										switch (subTag.TagId)
										{
											case 3:	// object name
												 stObjectName = subTag.ReadString(Encoding.ASCII);
												 break;

											case 8:	// object right
												 uiObjectRight = subTag.ReadUInt();
												 break;
										}
									}
								}
								catch
								{
									stObjectName = null;
								}
								break;
						}
					}
					#endregion
					// Example: a reply with tags 34 and 35 and a non-zero status error demands
					// credentials; a reply without tag 35 does not, even with an error.
					bCredentialsRequested = bMatch3 && bMatch2 && bMatch1 && ((uint)serviceError != 0U);
				}

				if (bCredentialsRequested)
				{
					// Any earlier cancel is cleared before the prompt, so an exception found
					// afterwards comes from this prompt.
					this._provideCredentialsArgs.Exception = null;
					this._provideCredentialsArgs.ObjectName = stObjectName;
					this._provideCredentialsArgs.ObjectRights = uiObjectRight;

					#region request user credentials from UI

					// A false return, or an exception set through Cancel, aborts the service
					// through the catch blocks below.
					if (!APEnvironment.OnlineMgr.RaiseProvideCredentials(this, this._provideCredentialsArgs))
					{
						throw new AuthenticationFailedException(Strings.InvalidUserAuthentication);
					}
					if (this._provideCredentialsArgs.Exception != null)
					{
						throw this._provideCredentialsArgs.Exception;
					}

					// Only user/password credentials are accepted, matching
					// SupportedCredentialTypes.
					UserPasswordCredentials credentials = this._provideCredentialsArgs.Credentials as UserPasswordCredentials;
					if (credentials == null)
					{
						throw new AuthenticationFailedException(Strings.InvalidUserAuthentication);
					}

					// The new credentials become current before DeviceLogin; they move to the
					// last-valid pair only if the device answers Ok.
					_stUsername = credentials.Username;
					_stPassword = credentials.Password;							
					
					#endregion
					
					// Already logged in means the device rejected a request of a running session.
					// The device logs in again and, unless this reply belongs to DeviceLogin's own
					// request, resends the original request so the caller gets its real answer.
					if (_bLoggedIn)
					{
						#region Logged in ?? error??

						// DeviceLogin sends its own request through BeginExecuteService, so
						// another credentials demand in that reply is handled by a nested call of
						// this method.
						ERROR error = this.DeviceLogin();
						if (error == ERROR.TooManyRetries)
						{
							throw new InvalidOperationException(Strings.Err_OperationAborted_TooManyRetries);
						}

						if (error == ERROR.PasswordChangeRequired)
						{							
							// A required password change does not fail the login here. It is left
							// in the args for DoConnect, which then asks for a new password.
							_provideCredentialsArgs.Exception = new PasswordExpiredException(Strings.ErrPasswordExpired);
						}

						// DeviceLoginState marks DeviceLogin's own request; sending it again would
						// log in twice, so the result is completed instead.
						if (!(async.AsyncState is OnlineDevice.DeviceLoginState))  // We really want to execute this service - is this the right way?
						{
							// The request is written again from the same writer and sent with this
							// method as callback, so another credentials demand repeats the same
							// cycle.
							Stream reqstream = this._channel.CreateRequestStream();
							BinaryWriter writer = new BinaryWriter(reqstream);
							((IServiceNodeWriter)async.Service).WriteTo(writer);
							writer.Flush();
							IAsyncResult ar = _channel.BeginSendRequest(new AsyncCallback(OnExecuteService), async, reqstream);
							async.ChannelAsyncResult = ar;
							if (ar.CompletedSynchronously)
								OnExecuteService(ar, true);
						}
						else
						{
							async.SetComplete(bCompletedSynchronously, null);	// We did this only for device login, we could completeimmediately after EndSendRequest
						}

						#endregion
					}
					else
					{
						#region Not logged in --> Do Login

						// Not logged in yet: this reply answered the first login attempt.
						// DeviceLogin runs with the new credentials, and the original result is
						// then completed with the reply already stored.
						ERROR loginError = this.DeviceLogin();
						if (loginError == ERROR.TooManyRetries)
						{
							throw new InvalidOperationException(Strings.Err_OperationAborted_TooManyRetries);
						}
						
						if (loginError == ERROR.PasswordChangeRequired)
						{							
							_provideCredentialsArgs.Exception = new PasswordExpiredException(Strings.ErrPasswordExpired);
						}
						try
						{
							async.SetComplete(bCompletedSynchronously, null);	// We did this only for device login, we could completeimmediately after EndSendRequest
						}
						catch
						{
						}

						#endregion
					}					
				}
				else
				{
					try
					{
						async.SetComplete(bCompletedSynchronously, null);  // We did not issue a login sequence, we could complete immediately after EndSendRequest
					}
					catch { }
				}
			}
			catch (GWNotConnectedException exgw)
			{
				// A lost gateway or device forces a disconnect before the error is handed to the
				// waiting caller.
				Disconnect(true, exgw);
				async.SetComplete(bCompletedSynchronously, exgw);
			}
			catch (DeviceNotConnectedException exdev)
			{
				Disconnect(true, exdev);
				async.SetComplete(bCompletedSynchronously, exdev);
			}
			catch (Exception ex) when (ex is OperationCanceledException || ex is CancelledByUserException)
			{
				// in this case the user specified credentials were canceled by the user
				// we have to restore the last known valid credentials...
				_stUsername = _stUsernameLastValid;
				_stPassword = _stPasswordLastValid;			

				// Errors while completing are swallowed, here and in the other handlers, so this
				// callback does not throw into the channel.
				try
				{
					async.SetComplete(bCompletedSynchronously, ex);
				}
				catch
				{		
				}
			}
			catch (Exception ex)
			{
				// remove login credentials so that we don't try again without asking...
				// anyhow the credentials are NOT OK - so we disable the gateway
				_stUsername = "";
				_stPassword = "";
				try
				{
					async.SetComplete(bCompletedSynchronously, ex);
				}
				catch {}
				// Disconnect runs after completing, so a caller waiting in EndExecuteService is
				// released before the connection is taken down.
				Disconnect(true, null);
			}
		}

		/// <summary>Waits until the call has completed and returns
		/// the service reader or throws an exception for errors.</summary>
		public IServiceReader EndExecuteService(IAsyncResult asyncResult)
		{
			// Blocks without a timeout until a callback calls SetComplete; an error stored by the
			// callback is rethrown here.
			asyncResult.AsyncWaitHandle.WaitOne();
			ExecuteServiceAsyncResult async = (ExecuteServiceAsyncResult)asyncResult;
			if (async.Exception != null)
				throw async.Exception;
			// A completed result without reply data is reported as an invalid result package.
			if (async.ReplyStream == null)
				throw new OnlineManagerException(Strings.InvalidResultPackage);
			// The stream may already have been read for credentials detection, so it is rewound
			// before the caller's reader is built.
			async.ReplyStream.Position = 0;
			IServiceReader dataReader = new ServiceReader(async.ReplyStream, async.ByteOrder);
			return dataReader;
		}

		/// <summary>Queries the execution status of a previously started service call </summary>
		public void GetServiceStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
		{
			// Progress is only available from IChannel2, using the channel's own async result
			// taken from our result when possible. Without IChannel2 it reports status 0, no items
			// and a total of -1.
			IChannel2 channel = _channel as IChannel2;
			if (channel != null)
			{
				ExecuteServiceAsyncResult async = asyncres as ExecuteServiceAsyncResult;
				if (async != null)
				{
					channel.GetRequestStatus(async.ChannelAsyncResult, out nStatus, out byScalingFactor, out nItemsComplete, out nTotalItems);
					return;
				}
				channel.GetRequestStatus(asyncres, out nStatus, out byScalingFactor, out nItemsComplete, out nTotalItems);
			}
			else
			{
				nStatus = 0;
				byScalingFactor = 0;
				nItemsComplete = 0;
				nTotalItems = -1;
			}
		}

		#region CmpApp related methods

		/// <summary>Reads the names of all applications known by the device, starting with "startindex" and returning only "maxcount" names.</summary>
		public string[] ReadApplicationList(int nStartIndex, int nMaxCount)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			LList<string> colNames = new LList<string>();

			// Service 2/0x18 takes the start index and the maximum count as two 32-bit values in
			// tag 1. The device answers with tag 129 groups whose sub-tag 3 holds an application
			// name.
			ITaggedServiceWriter write = CreateService(0x2, 0x18);
			IDataNodeWriter writeTag = ((IComplexNodeWriter)write).AddDataTag(1, ContentAlignment.Align40);
			writeTag.Write((uint)nStartIndex);
			writeTag.Write((uint)nMaxCount);

			foreach (IServiceTagReader tag in ExecuteService(write))
			{
				switch (tag.TagId)
				{
					case 129:	// application data
						foreach (IServiceTagReader subTag in tag)
						{
							switch (subTag.TagId)
							{
								case 3:	// application name
									string stName = subTag.ReadString(Encoding.ASCII);
									colNames.Add(stName);
									break;
								default:
									subTag.ReadBytes();  // Cut away any other possible Tags in the application data
									break;
							}
						}
						break;
				}
			}

			string[] arrNames = new string[colNames.Count];
			colNames.CopyTo(arrNames);

			return arrNames;
		}

		public string[] ReadApplicationList()
		{
			// Reads all names, starting at 0 with int.MaxValue as the maximum.
			return ReadApplicationList(0, int.MaxValue);
		}

		public void DeleteApplication(string stApplication)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// The application name goes in data tag 0x10 inside complex tag 0x81, padded with zero
			// bytes to the tag's alignment.
			ITaggedServiceWriter write = CreateService(0x2, 0x04);
			IDataNodeWriter writeAppName = ((IComplexNodeWriter)write).AddComplexTag(0x81).
																	AddDataTag(0x10, ContentAlignment.Align40);
			writeAppName.Write(stApplication, Encoding.ASCII);
			writeAppName.AlignWithFillByte(0);

			foreach (IServiceTagReader tag in ExecuteService(write))
			{
				switch (tag.TagId)
				{
					case 129:
						foreach (IServiceTagReader subTag in tag)
						{
							switch (subTag.TagId)
							{
								case 1:	// error
									ERROR error = (ERROR)subTag.ReadUShort();
									// NotSupported means the device refused deletion, Parameter is
									// taken as success, and any other non-Ok code becomes an
									// exception. Only the first error sub-tag is read, since every
									// branch returns.
									if (error == ERROR.NotSupported)
									{
										throw new OnlineManagerException(string.Format(Strings.DeleteDenied, stApplication));
									}
									else if (error == ERROR.Parameter)
									{
										// this is NOT an error
										return;
									}
									else if (error != ERROR.Ok)
									{
										OnlineUtility.ThrowResultException(error);
									}
									return;
							}
						}
						break;
				}
			}
		}

		#endregion

		#region Device Identification

		/// <summary>
		/// Compares the project's device identification with the one the runtime reports, and
		/// throws TargetMismatchException2 on a mismatch. The expected identity comes from the
		/// linked device object, or from SetDeviceIdentification when none is linked; with neither,
		/// no check is made.
		/// </summary>
		public void CheckTargetIdent()
		{
			ITaggedServiceWriter write;

			IDeviceIdentification objectIdent = null;
			IDeviceObject device = null;
			uint dwId = 0;
			uint dwVersion = 0;

			if (_guidDeviceObject != System.Guid.Empty)		// has path object ?
			{
				device = GetDeviceObjectFromGuid(_guidDeviceObject);
				if (device != null)
				{
					objectIdent = device.DeviceIdentification;
					try
					{
						// A version that cannot be converted falls back to 0.
						dwVersion = ConvertHelper.ConvertVersionToNumber(objectIdent.Version);
					}
					catch
					{
						dwVersion = 0;
					}

					try
					{
						// The ID text is two hex words separated by a space; for example '1001
						// 2345' gives 0x10012345. Any parse failure, including a missing second
						// word, leaves 0.
						string[] stIds = objectIdent.Id.Split(new char[] { ' ' });
						ushort high = ushort.Parse(stIds[0], NumberStyles.HexNumber);
						ushort low = ushort.Parse(stIds[1], NumberStyles.HexNumber);
						dwId = ((uint)high) << 16 | low;
					}
					catch
					{
						dwId = 0;
					}
				}
			}
			else if (_explicitDeviceId != null)
			{
				// _explicitDeviceId was set through SetDeviceIdentification()
				objectIdent = _explicitDeviceId;
			}

			if (objectIdent != null)
			{
				string stDeviceNameObject = "";           // device name reported by the target
				string stVendorNameObject = "";           // vendor name reported by the target
				uint dwTypeTarget = 0;
				uint dwIdTarget = 0;
				uint dwVersionTarget = 0;

				#region Check at runtime system

				// Service 1/1 sends type, ID and version in tag 1. The runtime may answer with its
				// own values (tag 1), names (tags 2 and 3), a result code (tag 5) or the
				// unsupported-service tag 65407.
				write = CreateService(0x1, 0x1);

				//add device type, device id and device version
				IDataNodeWriter writeSystemId = ((IComplexNodeWriter)write).AddDataTag(1, ContentAlignment.Align40);
				writeSystemId.Write((uint)objectIdent.Type);
				writeSystemId.Write(dwId);
				writeSystemId.Write(dwVersion);

				// NoObject is the starting value. If the runtime sends no result code, the
				// comparison below is done locally.
				ERROR error = ERROR.NoObject;
				foreach (IServiceTagReader tag in ExecuteService(write))
				{
					switch (tag.TagId)
					{
						case 5:	// error
						{
							error = (ERROR)tag.ReadUShort();
							break;
						}
						case 1:	// report id
						{
							dwTypeTarget = tag.ReadUInt();
							dwIdTarget = tag.ReadUInt();
							dwVersionTarget = tag.ReadUInt();
							break;
						}
						case 2:	// report name
						{
							tag.ReadUInt();
							stDeviceNameObject = tag.ReadString(Encoding.Unicode);
							break;
						}
						case 3:	// report vendor
						{
							tag.ReadUInt();
							stVendorNameObject = tag.ReadString(Encoding.Unicode);
							break;
						}
						case 4:	// server name
						{
							// This tag is not handled
							tag.ReadUInt();
							tag.ReadString(Encoding.Unicode);
							break;
						}
						case 65407:	// unsupported service
						{
							error = ERROR.NotSupported;
							break;
						}
					}
				}

				if (error == ERROR.NotSupported)
				{
					throw new OnlineManagerException(Strings.ErrCheckIdNotSupported);
				}
				else if (error != ERROR.NoObject && error != ERROR.Ok)
				{
					// Target Settings mismatch
					string stDeviceIdentMessage = Strings.TargetMismatch;
					// A result code other than Ok or NoObject is the runtime's own verdict, and
					// the reason is taken from that code alone.
					TargetMismatchException.MismatchReason reason = 0;
					if (error == ERROR.TypeMismatch)
					{
						reason |= TargetMismatchException.MismatchReason.TypeMismatch;
					}
					else if (error == ERROR.IdMismatch)
					{
						reason |= TargetMismatchException.MismatchReason.IdMismatch;
					}
					else if (error == ERROR.VersionMismatch)
					{
						reason |= TargetMismatchException.MismatchReason.VersionMismatch;
					}
					// For type or ID mismatches, the message names both the project's device and
					// the runtime's device when both names are known.
					if (error == ERROR.IdMismatch || error == ERROR.TypeMismatch)
					{
						// In that case, error is probably interesting for debugging purpose
						if (device != null && device.DeviceInfo != null &&
							(device.DeviceInfo.Name != null && device.DeviceInfo.Name != string.Empty &&
						stDeviceNameObject != null && stDeviceNameObject != string.Empty))
						{
							stDeviceIdentMessage = string.Format(Strings.TargetMismatchWithDetails,
								device.DeviceInfo.Name,
								stDeviceNameObject);
						}
					}
					string stTargetId = string.Format("{0:X4} {1:X4}", (dwIdTarget >> 16) & 0xFFFF, dwIdTarget & 0xFFFF);
					string stTargetVersion = String.Format("{0}.{1}.{2}.{3}", (dwVersionTarget >> 24) & 0xFF, (dwVersionTarget >> 16) & 0xFF,
								(dwVersionTarget >> 8) & 0xFF, (dwVersionTarget) & 0xFF);
					IDeviceIdentification targetIdent = APEnvironment.DeviceRepository.CreateDeviceIdentification((int)dwTypeTarget, stTargetId, stTargetVersion);

					TargetMismatchException2 devex = new TargetMismatchException2(stDeviceIdentMessage, objectIdent, targetIdent, stDeviceNameObject, stVendorNameObject, reason);

					throw devex;
				}
				else if (error == ERROR.NoObject)
				{
					// Check details
					uint uiSelectionMask = 0xFF000000;
					// Local check: a field the runtime reported as 0 is not compared, and versions
					// are compared on the top byte only. For example 0x03050C00 and 0x03060000
					// both mask to 0x03000000 and match.
					if (((dwTypeTarget != 0 && (dwTypeTarget != (uint)objectIdent.Type)) ||
                         (dwIdTarget != 0 && (dwIdTarget != dwId))) ||
                        (dwVersionTarget != 0 && ((dwVersionTarget & uiSelectionMask) != (dwVersion & uiSelectionMask)))) // Only the major version
					{
						// Target Settings mismatch
						TargetMismatchException.MismatchReason reason = (TargetMismatchException.MismatchReason)0;
						// The reason flags compare full values without the zero exception, so once
						// one field mismatches, a field the runtime left at 0 can add its flag
						// too.
						if ((uint)objectIdent.Type != dwTypeTarget)
						{
							reason |= TargetMismatchException.MismatchReason.TypeMismatch;
						}
						if (dwIdTarget != dwId)
						{
							reason |= TargetMismatchException.MismatchReason.IdMismatch;
						}
						if ((dwVersionTarget & uiSelectionMask) != (dwVersion & uiSelectionMask))
						{
							reason |= TargetMismatchException.MismatchReason.VersionMismatch;
						}
						string stTargetId = string.Format("{0:X4} {1:X4}", (dwIdTarget >> 16) & 0xFFFF, dwIdTarget & 0xFFFF);
						string stTargetVersion = String.Format("{0}.{1}.{2}.{3}", (dwVersionTarget >> 24) & 0xFF, (dwVersionTarget >> 16) & 0xFF,
									(dwVersionTarget >> 8) & 0xFF, (dwVersionTarget) & 0xFF);
						IDeviceIdentification targetIdent = APEnvironment.DeviceRepository.CreateDeviceIdentification((int)dwTypeTarget, stTargetId, stTargetVersion);
						TargetMismatchException2 devex = new TargetMismatchException2(Strings.TargetMismatch, objectIdent, targetIdent,
							stDeviceNameObject, stVendorNameObject, reason);
						throw devex;
					}
				}
				#endregion
			}
		}

		#endregion
		
		/// <summary>Called by DoConnect to perform the login.</summary>
		private ERROR DeviceLogin()
		{
			//Device Login should first check if some other applications have already logged in
			//If this is the case then those sessions should be shared
			_flags = 0;

			// Sends one login request and returns the status code from the reply; callers decide
			// what TooManyRetries and PasswordChangeRequired mean. Called by Login and by
			// OnExecuteService after a credentials prompt. With no valid session yet, an
			// interactive login may run first and supply the session ID.
			if (_dwSessionId <= MAGIC_SESSION_ID)
				InteractiveLogin();

			// A session set by InteractiveLogin or by an earlier login is reused; 0 or the magic
			// value sends the magic value. For example DoConnect sets 0, so without an interactive
			// login the first request carries 0x11.
			uint dwSessionId = MAGIC_SESSION_ID;
			if (_dwSessionId != MAGIC_SESSION_ID && _dwSessionId != 0U)
				dwSessionId = _dwSessionId;

			// Built directly with the chosen session ID; unlike CreateService, this does not check
			// for a connected channel.
			ITaggedServiceWriter write = new TaggedServiceWriter(_channel.CommunicationBufferSize, 0xcd75, _channel.ByteOrder, 0x1, 0x2, dwSessionId);

			// add cryptType
			((IComplexNodeWriter)write).AddDataTag(34, ContentAlignment.Align40).Write((uint)_cryptType);

			// add challenge if required
			if (_dwChallenge != 0)
			{
				((IComplexNodeWriter)write).AddDataTag(35, ContentAlignment.Align40).Write(_dwChallenge);
			}

			// The user name is always sent, in tag 0x10 inside complex tag 0x81. A password tag
			// (0x11) is added only when the device has supplied a challenge and XOR is the crypt
			// type.
			IComplexNodeWriter writeLogin = ((IComplexNodeWriter)write).AddComplexTag(0x81);
			IDataNodeWriter tagUserPass = writeLogin.AddDataTag(0x10, ContentAlignment.Align42);
			tagUserPass.Write(_stUsername, Encoding.ASCII);
			tagUserPass.AlignWithFillByte(0);

			if (_dwChallenge != 0 && _cryptType == CryptType.XOR)
			{
				int i;
				int iBit = 0;
				int iRollBit = 0;
				char ch1;
				char ch2;

				// Each output byte is the low byte of the password character XOR the sum of a
				// table character and one of four challenge-derived values. The table index wraps
				// at the table length and the challenge index wraps at 4.
				char[] trans_table = "<LOGIN_TRANSLATION_TABLE_PLACEHOLDER>".ToCharArray();

				char[] password = _stPassword.ToCharArray();
				// The buffer holds the password plus a terminating zero, with a minimum of 32
				// bytes, rounded up to a multiple of 4. A 3-character password gives 32 bytes; a
				// 40-character one gives 41, rounded up to 44.
				uint lenPassword = (uint)(password.Length + 1);

				if (lenPassword < 32)
					lenPassword = 32;

				if (lenPassword % 4 != 0)
					lenPassword = lenPassword + 4 - lenPassword % 4;

				byte[] dest = new byte[lenPassword];
				char[] challChar = new char[4];
				challChar[0] = (char)(_dwChallenge & 0x000000ff);
				challChar[1] = (char)((_dwChallenge << 8) & 0x0000ff00);
				challChar[2] = (char)((_dwChallenge << 16) & 0x00ff0000);
				challChar[3] = (char)((_dwChallenge << 24) & 0xff000000);

				for (i = 0; i < lenPassword; i++)
				{
					ch1 = (char)trans_table[iBit];

					// Positions past the password use a zero character, so the padding bytes carry
					// only the table and challenge values.
					if (i < password.Length)
						ch2 = password[i];
					else
						ch2 = (char)0;

					dest[i] = (byte)(ch2 ^ ((ushort)(ch1 + challChar[iRollBit])));

					iBit++;
					if (iBit == trans_table.Length)
					{
						iBit = 0;
					}

					iRollBit++;
					if (iRollBit == 4)
					{
						iRollBit = 0;
					}
				}

				writeLogin.AddDataTag(0x11, ContentAlignment.Align40).Write(dest);
			}

			// Starts as Ok, so a reply without a status error sub-tag counts as success.
			ERROR error = ERROR.Ok;

			// The DeviceLoginState marker tells OnExecuteService not to resend this request after
			// a nested credentials prompt.
			foreach (IServiceTagReader tag in EndExecuteService(BeginExecuteService(write, null, new DeviceLoginState())))  // If the user has canceled, an Exception will be thrown by ExecuteService
			{
				switch (tag.TagId)
				{
					case 34:	// crypt type
						_cryptType = (CryptType)tag.ReadUInt();
						break;

					case 35:	// challenge
						_dwChallenge = tag.ReadUInt();
						break;

					case 130:	// status
						foreach (IServiceTagReader subtag in tag)
						{
							switch (subtag.TagId)
							{
								case 32:	// error
									error = (ERROR)subtag.ReadUShort();
									if (error == ERROR.Ok)
									{
										// Only a successful login promotes the current credentials
										// to the last-valid pair, which is restored after a
										// cancelled prompt.
										_stUsernameLastValid = _stUsername;
										_stPasswordLastValid = _stPassword;
									}

									break;

								case 33:	// session
									// The session returned here is what CreateService puts into
									// every later request.
									_dwSessionId = subtag.ReadUInt();
									break;

								case 36:	// device properties
									_flags = (TargetProperties)(int)subtag.ReadUInt();
									break;
							}
						}
						break;
				}
			}
			return error;
		}

		/// <summary>
		/// Called by DeviceLogin() to display an interactive login message
		/// </summary>
		private void InteractiveLogin()
		{
			// Interactive login applies only to a device object in the open primary project;
			// otherwise it is silently skipped.
			if (_guidDeviceObject == System.Guid.Empty)
				return;
			if (APEnvironment.Engine.Projects.PrimaryProject == null || this.DeviceObject == null)
				return;
			if (_handler == null)
			{
				// The handler is chosen once. None means no interactive login, one is used as it
				// is, and with two the one whose type GUID differs from the default is used. If
				// both carry the default GUID, First finds no match and throws
				// InvalidOperationException; more than two also throws.
				IEnumerable<IInteractiveLoginHandler> handlers = APEnvironment.CreateInteractiveLoginHandlers();
				switch (handlers.Count())
				{
					case 0:
						return;

					case 1:
						_handler = handlers.First();
						break;

					case 2:
						_handler = handlers.First(
							(IInteractiveLoginHandler h) => { return TypeGuidAttribute.FromObject(h).Guid != DEFAULT_INTERACTIVE_LOGIN_HANDLER; }
						);
						break;

					default:
						throw new InvalidOperationException("More than one custom IInteractiveLoginHandlers found! Check your profile for consistency. Aborting...");
				}
			}
			// There is a custom ui on the engine
			if (_handler == null || _handler.SkipInteractiveLogin(_guidDeviceObject))
				return;

			// Interactive login enabled ?
			Tuple<InteractiveLoginMode, int, string> settings = this.GetInteractiveLoginSettings();
			// Settings come from the device description; null means this device does not use
			// interactive login.
			if (settings == null || settings.Item1 == InteractiveLoginMode.None)
				return;
			// Interactive login enabled
			InteractiveLoginMode mode = settings.Item1;			// Mode
			int iTimeout = settings.Item2;						// Timeout
			string stMessage = settings.Item3;					// Message
			// The wait lasts the device timeout plus 100 ms; for example 30 seconds gives 30.1
			// seconds.
			TimeSpan span = new TimeSpan(0, 0, 0, iTimeout, 100);	// Timeout is plc timeout + 0.1 seconds

			// Test the login
			InteractiveLoginIdent ident = ProjectUserOptionshelper.GetInteractiveLoginIdent(_guidDeviceObject);
			// A login remembered for this host, user, device address and node name can skip the
			// prompt. ServerID tests the stored ID with the device, KeyPress needs an empty stored
			// ID, and Wink needs the wink marker.
			ERROR testisc = ERROR.Failed;
			uint sessionId = MAGIC_SESSION_ID;
			if (ident != null &&
				this.DeviceObject.CommunicationSettings is ICommunicationSettings2 &&
				this.DeviceObject.CommunicationSettings.Address != null &&
				ident.HostName == Helper.GetHostName() &&
				ident.UserName == Helper.GetUserName() &&
				ident.Address == this.DeviceObject.CommunicationSettings.Address.ToString() &&
					(!string.IsNullOrEmpty(((ICommunicationSettings2)this.DeviceObject.CommunicationSettings).Name)) &&
				ident.NodeName == ((ICommunicationSettings2)this.DeviceObject.CommunicationSettings).Name.ToLowerInvariant())
			{
                if (mode == InteractiveLoginMode.ServerID)
                {
                    // Mode is server id, simply test the stored id with the device
                    testisc = this.SendInteractiveLoginService(mode, ident.ID, DeviceInteractiveLoginRequests.LoginRequest, true, out sessionId);
					// The session from the test request is kept even when the test fails; in that
					// case the prompt below runs.
					_dwSessionId = sessionId;
                    if (testisc == ERROR.Ok)
                        return;
                }
                // Mode is 'KeyPress' or 'Wink'
                else if (ident.NodeName.ToLowerInvariant() == ((ICommunicationSettings2)this.DeviceObject.CommunicationSettings).Name.ToLowerInvariant())
                {
                    // KeyPress: The stored ID must be empty
                    if (mode == InteractiveLoginMode.KeyPress)
                    {
                        if (ident.ID == String.Empty)
                            return;
                    }
                    // Wink: The wink identifier must be stored
                    else if (mode == InteractiveLoginMode.Wink)
                    {
                        if (ident.ID == WINK_IDENTIFIER)
                            return;
                    }
                    else
                        return;
                }
			}

			// stServerID becomes the ID saved for the next login, and logex holds the failure
			// thrown after the mode handling.
			string stServerID = string.Empty;
			InteractiveLoginFailedException logex = null;
			bool bCommandPending = false;

			// Wink is only saved in the ProjectUserOptionsHelper if the login request was successful
			if (mode == InteractiveLoginMode.Wink)
			{
				// In the case of Wink, the login with wink has to be performed prior to showing the popup message
				testisc = this.SendInteractiveLoginService(mode, string.Empty, DeviceInteractiveLoginRequests.LoginRequest, false, out sessionId);
				// Wink: the device is asked to start the login first, and the user confirms
				// afterwards; a failed start throws at once.
				if (testisc != ERROR.Ok)
				{
					throw new InteractiveLoginFailedException(string.Concat(Strings.InteractiveLoginFailedGenericError, " ", OnlineUtility.GetResultExceptionString(testisc)), false);
				}
				// Only OK stores the session and the wink marker; any other answer counts as a
				// cancel.
				if (APEnvironment.MessageService.Prompt(stMessage, PromptChoice.OKCancel, PromptResult.OK, "InteractiveLoginConfirmWink") != PromptResult.OK)
				{
					logex = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
				}
				else
				{
					_dwSessionId = sessionId;
					stServerID = WINK_IDENTIFIER;
				}
			}
			else if (mode == InteractiveLoginMode.ServerID || mode == InteractiveLoginMode.KeyPress)
			{
				// Keypress must be evaluated within the UI
				_handler.BeginInteractiveLogin(mode, iTimeout, stMessage, _guidDeviceObject, ref stServerID);
				// Check cancel
				if (_handler.CancelledByUser)
				{
					logex = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
				}
				else
				{
					// ServerID and KeyPress send the login request after the UI step returns, then
					// poll every 200 ms until Ok, rejection, cancel or timeout. The loop ends only
					// through a break, and each exit either stores the new session or resets
					// _dwSessionId to 0 and sets logex.
					testisc = this.SendInteractiveLoginService(mode, stServerID, DeviceInteractiveLoginRequests.LoginRequest, false, out sessionId);
					// Wait for ok or cancel
					DateTime timeout = DateTime.UtcNow;
					// The deadline is measured from just before this loop, after the UI step.
					while (true)
					{
						// On timeout, a cancel is sent only once polling has started, since before
						// that no request is pending on the device.
						if (DateTime.UtcNow - timeout >= span)
						{
							if (bCommandPending)
								this.SendInteractiveLoginService(mode, string.Empty, DeviceInteractiveLoginRequests.LoginCancel, false, out sessionId);
							logex = new InteractiveLoginFailedException(Strings.InteractiveLoginTimedOut, false);
							_handler.EndInteractiveLogin(false, logex);
							logex.ShouldBeHandledSilently = _handler.CancelledByUser;
							this._dwSessionId = 0;
							break;
						}
						// ServerID, check for empty server id
						if (mode == InteractiveLoginMode.ServerID &&
							string.IsNullOrEmpty(stServerID))
						{
							// An empty server ID fails ServerID mode at once; it is reported as a
							// cancel when the user cancelled and as a generic failure otherwise.
							if (_handler.CancelledByUser)
								logex = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
							else
								logex = new InteractiveLoginFailedException(Strings.InteractiveLoginFailedGenericError, true);
							_handler.EndInteractiveLogin(false, logex);
							break;
						}
						// Check if the operation has been canceled
						if (_handler.CancelledByUser)
						{
							// Cancel and close
							this.SendInteractiveLoginService(mode, string.Empty, DeviceInteractiveLoginRequests.LoginCancel, false, out sessionId);
							logex = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
							_handler.EndInteractiveLogin(false, logex);
							this._dwSessionId = 0;
							break;
						}
						// The operation has been completed
						if (testisc == ERROR.Ok)
						{
							_handler.EndInteractiveLogin(true, null);
							// If it was canceled within the last interval, throw a cancel exception since the device did not get informed
							if (_handler.CancelledByUser)
							{
								this._dwSessionId = 0;
								logex = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
								break;
							}
							else
							{
								// Success: the polled session becomes the device session.
								this._dwSessionId = sessionId;
								break;
							}
						}
						// The request has been rejected
						if (testisc != ERROR.Pending)
						{
							// Any result other than Ok or Pending ends the wait. Timeout and
							// IdMismatch get their own messages; everything else gets the generic
							// one with the result text.
							if (testisc == ERROR.Timeout)
							{
								logex = new InteractiveLoginFailedException(Strings.InteractiveLoginTimedOut, false);
								_handler.EndInteractiveLogin(false, logex);
								logex.ShouldBeHandledSilently = _handler.CancelledByUser;
								this._dwSessionId = 0;
							}
							else if (testisc == ERROR.IdMismatch)
							{
								logex = new InteractiveLoginFailedException(Strings.InteractiveLoginWrongID, true);
								_handler.EndInteractiveLogin(false, logex);
								this._dwSessionId = 0;
								logex.ShouldBeHandledSilently = false;
							}
							else
							{
								logex = new InteractiveLoginFailedException(string.Concat(Strings.InteractiveLoginFailedGenericError, " ", OnlineUtility.GetResultExceptionString(testisc)), false);
								_handler.EndInteractiveLogin(false, logex);
								logex.ShouldBeHandledSilently = _handler.CancelledByUser;
								this._dwSessionId = 0;
							}
							break;
						}
						// Start polling for the user input
						if (!bCommandPending)
						{
							// The first Pending result stores its session and marks the command as
							// pending, so later polls go out on that session and a timeout or
							// cancel sends LoginCancel.
							this._dwSessionId = sessionId;
							bCommandPending = true;
						}
						OnlineUtility.WasteSomeTime(200);
						testisc = this.SendInteractiveLoginService(mode, string.Empty, DeviceInteractiveLoginRequests.PollResult, false, out sessionId);
						// The sessionId must not be changed until the polling really returns a session id since the device remains in pending state
						if (bCommandPending)
							sessionId = _dwSessionId;
					}				
				}
			}
			// Test
			if (logex != null) throw logex;
			// Saved the login in the ProjectUserOptions
			InteractiveLoginIdent newident = new InteractiveLoginIdent();
			// A successful interactive login is stored in the project user options and the project
			// is marked dirty, so the next login can be matched against it.
			newident.HostName = Helper.GetHostName();
			newident.UserName = Helper.GetUserName();
			newident.ObjectGuidString = this._guidDeviceObject.ToString().ToLowerInvariant();
			newident.NodeName = string.Empty;
			newident.ID = stServerID;
			if (this.DeviceObject.CommunicationSettings.Address != null)
				newident.Address = this.DeviceObject.CommunicationSettings.Address.ToString();
			if (this.DeviceObject.CommunicationSettings is ICommunicationSettings2)
				newident.NodeName = ((ICommunicationSettings2)this.DeviceObject.CommunicationSettings).Name.ToLowerInvariant();
			ProjectUserOptionshelper.SetInteractiveLoginIdent(newident);
			APEnvironment.Engine.Projects.PrimaryProject.SetDirty();
		}

		/// <summary>
		/// Called by InteractiveLogin() to return the InteractiveLoginMode, the InteractiveLoginTimeout
        /// and the InteractiveLoginMessage from the device description
		/// </summary>
		private Tuple<InteractiveLoginMode, int, string> GetInteractiveLoginSettings()
		{
			// Returns null when the device object lacks the interface, has no login mode, runs in
			// simulation, has no target settings, or has no message text for its mode. The timeout
			// comes from the target settings.
			if (this.DeviceObject == null || !(this.DeviceObject is IDeviceObject13) ||
                ((IDeviceObject13)this.DeviceObject).LoginMode == InteractiveLoginMode.None ||
                ((IDeviceObject4)(IDeviceObject13)this.DeviceObject).SimulationMode)
				return null;
            ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(this.DeviceObject.DeviceIdentification);
			if (settings == null)
				return null;

			try
			{
				string stMessageTable = string.Empty;
				InteractiveLoginMode mode = ((IDeviceObject13)this.DeviceObject).LoginMode;
				int iTimeout = LocalTargetSettings.InteractiveLoginTimeoutSeconds.GetIntValue(settings);
				if (mode == InteractiveLoginMode.ServerID)
				{
					((IDeviceObject6)this.DeviceObject).StringTable.ResolveString("security", "interactivelogin_id_string", "", out stMessageTable);
				}
				else if (mode == InteractiveLoginMode.KeyPress)
				{
                    ((IDeviceObject6)this.DeviceObject).StringTable.ResolveString("security", "interactivelogin_key_press", "", out stMessageTable);
				}
				else if (mode == InteractiveLoginMode.Wink)
				{
					((IDeviceObject6)this.DeviceObject).StringTable.ResolveString("security", "interactivelogin_blink", "", out stMessageTable);
				}
				// An empty message disables interactive login, so a prompt always has text to
				// show.
				if (!string.IsNullOrEmpty(stMessageTable))
					return new Tuple<InteractiveLoginMode, int, string>(mode, iTimeout, stMessageTable);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine("INTERACTIVE LOGIN: Device description is not correct: " + ex.Message);
			}

			return null;
		}

		/// <summary>
		/// Called by InteractiveLogin() to return the service depending on the interactive login mode
		/// </summary>
		private ERROR SendInteractiveLoginService(InteractiveLoginMode mode, string stInteractiveLoginData, DeviceInteractiveLoginRequests currentRequest, bool bTest, out uint dwSessionId)
		{
			// Sends one service 1/8 request and returns its result code. dwSessionId gets the
			// session from tag 33, or the magic value when none comes back. Exceptions from
			// building or running the request do not leave: a lost connection maps to
			// NetNotConnected and any other error to Failed.
			dwSessionId = MAGIC_SESSION_ID;
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			ERROR iscerr = ERROR.Failed;
			try
			{
				ITaggedServiceWriter write = this.CreateService(0x1, 0x8);
				// Tag 87 is the request type: 4 for cancel, 3 for poll result, 2 for login. A
				// login also sends the mode in tag 85.
				IDataNodeWriter writeType = ((IComplexNodeWriter)write).AddDataTag(87, ContentAlignment.Align40);	// request type
				if (currentRequest == DeviceInteractiveLoginRequests.LoginCancel)
				{
					writeType.Write((uint)4);
				}
				else if (currentRequest == DeviceInteractiveLoginRequests.PollResult)
				{
					writeType.Write((uint)3);
				}
				else if (mode == InteractiveLoginMode.KeyPress)
				{
					writeType.Write((uint)2);
					// Add the mode
					writeType = ((IComplexNodeWriter)write).AddDataTag(85, ContentAlignment.Align40);
					writeType.Write((uint)mode);
				}
				else if (mode == InteractiveLoginMode.ServerID)
				{
					writeType.Write((uint)2);
					// Add the mode
					writeType = ((IComplexNodeWriter)write).AddDataTag(85, ContentAlignment.Align40);
					uint uiModeData = (uint)mode;
					// When a stored server ID is being tested, the top bit of the mode word is
					// set.
					if (bTest)
						uiModeData = uiModeData | 0x80000000;
					writeType.Write(uiModeData);
					// Server id
					writeType = ((IComplexNodeWriter)write).AddDataTag(86, ContentAlignment.Align40);
					// The server ID is sent as Unicode text padded with zero bytes.
					writeType.Write(stInteractiveLoginData, Encoding.Unicode);
					writeType.AlignWithFillByte(0);
				}
				else if (mode == InteractiveLoginMode.Wink)
				{
					writeType.Write((uint)2);
					// Add the mode
					writeType = ((IComplexNodeWriter)write).AddDataTag(85, ContentAlignment.Align40);
					writeType.Write((uint)mode);
				}			

				// Parse the result data
				IServiceReader reader = this.ExecuteService(write);
				foreach (IServiceTagReader tag in reader)
				{
					// Tag 1 is the result code and tag 65407 marks an unknown command group; with
					// neither, the result stays Failed.
					if (tag.TagId == 1)
						iscerr = (ERROR)tag.ReadUShort();
					else if (tag.TagId == 33)
						dwSessionId = tag.ReadUInt();
					else if (tag.TagId == 65407)
						iscerr = ERROR.L7UnknownCmdGrp;
				}				
			}
			catch (Exception ex)
			{
				if (ex is DeviceNotConnectedException)
					iscerr = ERROR.NetNotConnected;
				else
					iscerr = ERROR.Failed;
			}
			
			return iscerr;
		}

		/// <summary>Queries if a device "has" a given property, i.e. a feature or limitation.</summary>
		public bool HasProperty(TargetProperties tarp)
		{
			// True only if every bit of tarp is set in the flags from the last login reply; a tarp
			// of 0 is always true.
			return (_flags & tarp) == tarp;
		}

		/// <summary>Waits until the call has completed and throws an exception 
		/// for errors.</summary>
		public uint Login()
		{
			// The first login attempt starts with the most simple case which means that xor will be chosen for cryptType;
			// the reply of the device decides which crypt type is used afterwards
			_cryptType = CryptType.XOR;

			// create the login dialog args with the information that is known until now...

			IProject project =  APEnvironment.Engine.Projects.PrimaryProject;
			// The project handle is -1 when no project is open. The args keep the address and
			// device GUID for the credentials prompt.
			int nHandle = (project != null) ? project.Handle : -1;
			_provideCredentialsArgs = new ProvideDeviceCredentialsArgs(_deviceAddress, _guidDeviceObject, nHandle);

			if (APEnvironment.Engine.Projects.PrimaryProject != null &&
				  _guidDeviceObject != System.Guid.Empty)
			{
				try
				{
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, _guidDeviceObject);
					IDeviceObject device = metaObject.Object as IDeviceObject;
					if (device != null && device.CommunicationSettings is ICommunicationSettings4)
					{
						int iInterval = ((ICommunicationSettings4)device.CommunicationSettings).MonitoringIntervalMsec;
						// Only intervals from 10 to 1000 ms in steps of 10 replace the current
						// value; for example 50 ms becomes 500,000 ticks, while 55 ms is ignored.
						if (iInterval >= 10 && iInterval <= 1000 && iInterval % 10 == 0)
							_nMonitoringTicks = iInterval * TimeSpan.TicksPerMillisecond;

						// Operating-mode polling is enabled when the target supports locked mode
						// or operational mode. Any error reading the device object or settings is
						// ignored and leaves the defaults.
						ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);

						// TargetSettings "OperationalModeSupported" implies support of LockedMode as well...
						_bOperatingModeSupported = LocalTargetSettings.LockedModeSupported.GetBoolValue(settings) ||
												   LocalTargetSettings.OperationalModeSupported.GetBoolValue(settings);
					}
				}
				catch
				{
				}
			}

			// do login attempt
			ERROR loginError = this.DeviceLogin();
			// Only TooManyRetries aborts here; any other result still marks the device logged in
			// below. A required password change is passed on to DoConnect through the args.
			if (loginError == ERROR.TooManyRetries)
			{
				throw new InvalidOperationException(Strings.Err_OperationAborted_TooManyRetries);
			}

			if (loginError == ERROR.PasswordChangeRequired)
			{							
				_provideCredentialsArgs.Exception = new PasswordExpiredException(Strings.ErrPasswordExpired);
			}

			_bInUpdatingOperatingMode = false;

			// Starting the device timer here and stopping it in Logout ties monitoring to the
			// login session.
			_bLoggedIn = true;
			MonitoringTimerController.StartDeviceTimer(_guidDeviceObject);

			// DoConnect treats a returned session of 0 as a failed login.
			return _dwSessionId;
		}

		public int SessionId
		{
			// Cast to int, so session IDs above int.MaxValue appear negative.
			get { return (int)(_dwSessionId); }
		}

		public event BeforeDeviceLoginEventHandler BeforeDeviceLogin;
		public event AfterDeviceLoginEventHandler AfterDeviceLogin;
		public event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;
		public event AfterDeviceLogoutEventHandler AfterDeviceLogout;

		/// <summary>
		/// Provides access to the device's monitoring service.
		/// </summary>
		/// <value>An array of IOnlineVarRef objects.</value>
		public IOnlineVarRef[] PreparedVarRefs
		{
			get
			{
				// Taken from the online manager's monitoring instance for this device GUID, not
				// from this object's own watch list.
				return APEnvironment.OnlineMgr.MonitoringInstance.GetPreparedOnlineVarRefsForDevice(_guidDeviceObject);
			}
		}

		/// <summary>
		/// Writes the specified variable(s) into the device.
		/// <remarks>The expression(s) has to be evaluated before (see monitoring-api)</remarks>
		/// </summary>
		/// <param name="ovrs">Online varref objects for which values should be written to the device.</param>
		public void WriteVariables(IOnlineVarRef[] ovrs)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// Only expressions that have a prepared value, are not forced and have parameter
			// address info are written. All of them go into one write service.
			LList<IMonitoringExpression> collProperlyPreparedExpressions = new LList<IMonitoringExpression>();

			if (!IsConnected)
			{
				// A missing channel is reported as "application not logged in".
				throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);
			}

			// Trying to prepare multiple write service requests for varrefs
			IMonitoringServiceWriter serviceWriter = MonH.CreateMonitoringServiceWriter(this);
			serviceWriter.CreateService(EMonitoringServiceCmd.EWrite);
			serviceWriter.BeginExpressions();

			IMonitoringExpression[] exps = APEnvironment.OnlineMgr.GetMonitoringExpressions(ovrs);

			Debug.Assert(exps != null);

			foreach (IMonitoringExpression expression in exps)
			{
				if (expression.PreparedValue != null)		// writing has sense only if any intitial value has been preapared
				{
                    if ((expression.Forced == false))
                    {
                        if (!(expression.VarRef.AddressInfo is IParameterAddressInfo))
                        {
                            // Other kinds of address info are reported to the message list and
                            // skipped, not thrown.
                            OnlineMessages.Error(_guidDeviceObject, "Unknown type of addressInfo '" + expression.VarRef.AddressInfo.GetType().FullName);
                            continue;
                        }

                        string stTrace;
                        // An expression the writer refuses keeps its prepared value, so it is
                        // still pending after the write.
                        if (serviceWriter.AddWriteExpression(expression, out stTrace))
                        {
                            // Add expression to write list (it will be removed from prepared list if any service succeed)
                            collProperlyPreparedExpressions.Add(expression);
                        }
                        else if (!string.IsNullOrEmpty(stTrace))
                        {
                            Debug.WriteLine(stTrace);
                        }
                    }
				}
			}

			serviceWriter.EndExpressions();

			// Check if any expressions has been properly prepared for writing
			if (collProperlyPreparedExpressions.Count > 0)
			{
				bool bCancelled = false;
				OnlineCancelEventArgs2 args = new OnlineCancelEventArgs2(_guidDeviceObject, collProperlyPreparedExpressions.ToArray());

				// BeforeWriteVariables handlers cancel by setting args.Exception. The exception is
				// not thrown; the write is just skipped.
				if (BeforeWriteVariables != null)
				{
					// eventually cancel
					BeforeWriteVariables(this, args);
					if (args.Exception != null)
					{
						bCancelled = true;
					}
				}

				if (!bCancelled)
				{
					// The reply is not parsed; only an exception from ExecuteService keeps the
					// prepared values from being cleared.
					ExecuteService(serviceWriter.GetServiceWriter());

					#region Reset prepared values for expressions, that have been written (ony if all were written at once)

					// It should be set to null here becasue the properly prepared expressions are not bound to the return value of this function
					// which after successful execution of this function should become null
					// The result of the service is first sent to monitoring control and then may cause callback with varrefs through rebind to monioring mechanism...
					foreach (IMonitoringExpression expression in collProperlyPreparedExpressions)
					{
						expression.PreparedValue =  null;		// Position was processed successfully by device!
					}

					#endregion
				}
			}
		}

		/// <summary>Creates and returns an object for device directory function handling.</summary>
		public IDirectoryFunctionService CreateDirFunctionService()
		{
			return new DirectoryFunctionService(this);
		}

		/// <summary>Creates an object that can be used to upload a file to the device.</summary>
		public IFileDownload CreateFileDownload(Stream file, string stTargetFileName)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			return new FileDownload(file, stTargetFileName, this);
		}

		/// <summary>Creates an object that can be used to download a file from the device.</summary>
		public IFileUpload CreateFileUpload(Stream file, string stRuntimetFileName)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			return new FileUpload(file, stRuntimetFileName, this);
		}

		/// <summary>Creates an object that can be used to communicate with a device's file logger.</summary>
		public ILoggerServiceHandler CreateLoggerServiceHandler()
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			return new LoggerServiceHandler(this);
		}

		public void SetDeviceIdentification(IDeviceIdentification deviceId)
		{
			// Only devices created from a gateway and an address can take an explicit identity;
			// CheckTargetIdent uses it when no device object is linked.
			if (_guidDeviceObject != System.Guid.Empty)
				throw new System.InvalidOperationException("This OnlineDevice is already linked to a device object.");

			_explicitDeviceId = deviceId;
		}

		public System.Guid GetGatewayInUse()
		{
			GatewayWrapper gw = null;
			try
			{
				// Without a device object, the gateway GUID given at construction is looked up;
				// otherwise the gateway in the device's communication settings. Any failure,
				// including a missing gateway, returns Guid.Empty.
				if (_guidDeviceObject.Equals(System.Guid.Empty))
				{					
					gw = (GatewayWrapper)APEnvironment.OnlineMgr.GetGateway(_guidGateway);
				}
				else
				{					
					IDeviceObject device = this.DeviceObject;
					gw = (GatewayWrapper)APEnvironment.OnlineMgr.GetGateway(device.CommunicationSettings.Gateway);					
				}
				return gw.GatewayGuid;
			}
			catch
			{
				return System.Guid.Empty;
			}
		}

		public IDeviceAddress GetDeviceAddressInUse()
		{
			IDeviceAddress devaddr = null;
			GatewayWrapper gw = null;
			try
			{
				// With a device object, the configured address is returned only if its gateway
				// exists and has a driver; otherwise null. Exceptions also give null.
				if (_guidDeviceObject.Equals(System.Guid.Empty))
				{
					devaddr = _deviceAddress;					
				}
				else
				{					
					IDeviceObject device = this.DeviceObject;
					gw = (GatewayWrapper)APEnvironment.OnlineMgr.GetGateway(device.CommunicationSettings.Gateway);
					if (gw != null && gw.Driver != null)
						devaddr = device.CommunicationSettings.Address;					
				}					
				return devaddr;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Called by MonitoringExpression.Bind() to keep all expressions "existing on the target" in the monitoring helper's
		/// internal watch collection.
		/// </summary>
		/// <param name="monexp">The monitoring expression that shall be added to this device's monitoring helper.</param>
		public void AddMonitoringExpression(IMonitoringExpression monexp)
		{
			_monitoringHelper.AddMonitoringExpression(monexp);
		}

		/// <summary>
		/// Called by MonitoringExpression.Clear() to keep the monitoring helper's internal watch collection in sync.
		/// </summary>
		/// <param name="monexp">the monitoring expression that shall be removed from the internal watch collection.</param>
		public void RemoveMonitoringExpression(IMonitoringExpression monexp)
		{
			_monitoringHelper.RemoveMonitoringExpression(monexp);
		}

		public void ResetOrigin()
		{
			ResetOrigin(ResetOriginConfigurations.None);
		}

		/// <summary>Creates a handler to access the extended Device service -> PlcShell.</summary>
		public IPLCShellServiceHandler CreatePLCShellServiceHandler()
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			return new PLCShellServiceHandler(this);
		}

		#endregion

		#region IOnlineDevice 2 Members

		public int CommunicationBufferSize
		{
			get
			{
				// -1 means that no channel is open.
				if (_channel == null)
					return -1;
				return _channel.CommunicationBufferSize;
			}
		}

		public System.Guid DeviceObjectGuid { get { return _guidDeviceObject; } }

		public void ForceDisconnect()
		{
			Disconnect(true, null);
		}

		/// <summary>Returns device identification from target.</summary>
		public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName)
		{
			System.Version runtimeVersion;
			return GetTargetIdent(out stDeviceName, out stVendorName, out stNodeName, out runtimeVersion);
		}

		public IServiceReader ExecuteServiceSyncronously(IServiceWriter serviceWriter, TimeSpan timeout)
		{
			// Runs one service on a thread-pool thread and waits at most the given timeout. Only
			// one such call may run at a time, and while it runs the GUID in
			// _guidServiceInProgress also blocks ExecuteService and BeginExecuteService.
			if (timeout < MIN_SYNC_SERVICE_TIMEOUT || timeout > MAX_SYNC_SERVICE_TIMEOUT)
			{
				throw new ArgumentException(PELTELOR.ElreVia.OnlineManager.Strings.ErrorInvalidParameter, "timeout");
			}

			Guid id = Guid.NewGuid();
			ServiceObject state = null;

			if (_bDisposed) throw new ObjectDisposedException(GetType().Name);

			// Needs a connected IChannel4 and a session that is not expired, and is refused while
			// Disconnect is running.
			if (_bInDisconnect || _channel == null || !_channel.IsConnected || !(_channel is IChannel4) || _dwSessionId == EXPIRED_SESSION_ID)
				throw new OnlineManagerException(PELTELOR.ElreVia.OnlineManager.Strings.ErrorSyncServiceFailedChannelNotConnected);

			if (_guidServiceInProgress != System.Guid.Empty)
			{
				throw new OnlineManagerException(PELTELOR.ElreVia.OnlineManager.Strings.ErrorSyncServiceFailedChannelIsBusy);
			}

			// set state guard: remember the Guid of the synchronous service call in progress
			// this implementation limits the support to a single consumer - the IEC refresh thread
			// concurrent application access has to co-operate in order to guard resource access
			// SendMonitoringValues are only executed together with reading and writing monitoring.
			// Reading monitoring is already scheduled by a concurrent call
			// Writing monitoring is performed from parallel threads (WriteExpressionsAsynchronously)

			_guidServiceInProgress = id;
			// The event starts unset; the worker or its callback sets it after storing a reader or
			// an exception.
			state = new ServiceObject(id, new ManualResetEvent(false), serviceWriter);

			try
			{
				// queue work item, this will start the asynchronous operation...
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.SendServiceFromWorkerThread), state);

				// OnExecuteService signals completion of the asynchronous call...
				bool bSignaled = WaitHandle.WaitAll(new WaitHandle[] { state.Signal }, timeout);
				// Clearing Signal under the lock tells a late worker callback to drop its result
				// instead of writing into state the caller has abandoned.
				lock (_lockSyncState)
				{
					state.Signal = null;
				}

				if (!bSignaled)
				{
					// On timeout the request may still finish later on the worker thread, but its
					// result is discarded.
					throw new TimeoutException();
				}

				if (state.ServiceException != null)
				{
					// if the exception is caused by the fact that the fact the device connection 
					// has been terminated, it must be enough to set the disconnect state...
					try
					{
						// Connection losses also force a disconnect, without a reconnect. Errors
						// from that disconnect are ignored, so the original exception is what gets
						// thrown.
						if ((state.ServiceException is GWNotConnectedException) ||
							(state.ServiceException is DeviceNotConnectedException))
						{
							// disconnect (no reconnect attempt from here)
							Disconnect(true, null);
						}
					}
					catch
					{
					}

					throw state.ServiceException;
				}

			}
			finally
			{
				// Released on every exit path, including timeout and errors, so later services are
				// not blocked.
				_guidServiceInProgress = System.Guid.Empty;
			}

			return state.Reader;
		}


		/// <summary>Called by the worker thread that runs the synchronous service asynchronously...</summary> 
		private void SendServiceFromWorkerThread(object state)
		{
			// Runs on the thread pool. Each error path first checks Signal under the lock, so
			// nothing is reported once the waiting caller has given up.
			ServiceObject so = state as ServiceObject;

			Debug.Assert(so != null,"Unexpected state object! Object is null or not a ServiceObject!");
			if (so == null)
				return;

			// It is possible the the channel closed by the time the work item is run...
			// Return immediate and fire error signal to the waiting thread...
			if (_channel == null || !_channel.IsConnected)
			{
				lock (_lockSyncState)
				{
					if (so.Signal == null) return;
					so.ServiceException = new OnlineManagerException(PELTELOR.ElreVia.OnlineManager.Strings.ErrorSyncServiceFailedChannelNotConnected);
					so.Signal.Set();
				}

				return;
			}

			// Passing this thread's ID lets BeginExecuteThreadedService choose the threaded send
			// when the UI form needs invoking.
			IAsyncResult asyncResult = null;
			try
			{
				// This should work inside active refresh not causing stalls or exceptions... 
				asyncResult = BeginExecuteThreadedService(so.Writer, new AsyncCallback(this.CallbackFromWorkerThreadService), so, Thread.CurrentThread.ManagedThreadId);
				if (asyncResult.CompletedSynchronously)
					CallbackFromWorkerThreadService(asyncResult);
			}
			catch (Exception ex)
			{
				lock (_lockSyncState)
				{
					if (so.Signal == null) return;
					so.ServiceException = ex;
					so.Signal.Set();
				}
			}
		}

		/// <summary>Called on the service completion event by the synchronous worker thread ...</summary>
		private void CallbackFromWorkerThreadService(IAsyncResult asyncResult)
		{
			// Copies the outcome of the channel call into the ServiceObject: the stored exception,
			// an invalid-package error when no reply arrived, or a reader over the rewound reply.
			// It makes the same checks as EndExecuteService, without blocking.
			ExecuteServiceAsyncResult ar = asyncResult as ExecuteServiceAsyncResult;
			ServiceObject so = asyncResult.AsyncState as ServiceObject;

			Debug.Assert(so != null, "Unexpected state object! Object is null or not a ServiceObject!");
			if (so == null)
				return;

			// use of lock to avoid problems,if synchronous service execution has timed out...
			lock (_lockSyncState)
			{
				// A null Signal means ExecuteServiceSyncronously has already timed out and
				// returned, so the result is dropped.
				if (so.Signal == null) return;

				if (ar.Exception != null)
				{
					so.ServiceException = ar.Exception;
				}
				else if (ar.ReplyStream == null)
				{
					so.ServiceException = new OnlineManagerException(PELTELOR.ElreVia.OnlineManager.Strings.InvalidResultPackage);
				}
				else
				{
					ar.ReplyStream.Position = 0;
					((ServiceObject)asyncResult.AsyncState).Reader = new ServiceReader(ar.ReplyStream, ar.ByteOrder);

				}

				so.Signal.Set();
			}
		}

		#region ResetOrigin

		/// <summary>
		/// Performs a software reset (also known as "cold" start). This causes the device to close the currently active communication interface 
		/// (the current to the one that is closed to perform the service), reset all applications in the device to their respective cold states, 
		/// clear breakpoints, disable programming staions, stop any automatic file impors or exports, reopen the communication interface and re-bind 
		/// it. The operation is synchronous, however might take several seconds, depending on the device. Any existing connection to applications 
		/// in the device must be considered lost after the reset!
		/// </summary>
		public void ResetOrigin(ResetOriginConfigurations config)
		{
			if (_bDisposed)
				throw new System.ObjectDisposedException(GetType().Name);

            // Service 1/4; the configuration word is sent in tag 0x31 only when it is not None.
            // Only the first result tag (1) is checked, and a reply without it counts as success.
            ITaggedServiceWriter write = this.CreateService(0x1, 0x4);
            if (config != ResetOriginConfigurations.None)
            {
                ((IComplexNodeWriter)write).AddDataTag(0x31, ContentAlignment.Align40).Write((uint)config);
            }
            foreach (IServiceTagReader tag in this.ExecuteService(write))
            {
                if (tag.TagId == 1)
                {
                    ERROR error = (ERROR)(tag.ReadUShort());
                    if (error != ERROR.Ok)
                        OnlineUtility.ThrowResultException(error);
                    break;
                }
            }
		}

		internal static IDeviceObject GetDeviceObjectFromGuid(System.Guid guidDeviceObject)
		{
			// Reads from the primary project. Throws ArgumentException when the GUID is unknown or
			// names something other than a device, and fails when no primary project is open.
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDeviceObject);
			if (metaObject == null)
				throw new ArgumentException("Not a valid object id", "DeviceId");
			IDeviceObject device = metaObject.Object as IDeviceObject;
			if (device == null)
				throw new ArgumentException(string.Format("DeviceId must be a valid id for an IDeviceObject (instead of a {0})!", metaObject.Object.GetType().FullName));

			return device;
		}

		#endregion // ResetOrigin

		#endregion //IOnlineDevice2 Members

		#region CONSTRUCTOR

		// Device online object is initiated to one device object
		internal OnlineDevice(System.Guid guidDeviceObject)
		{
			this._guidDeviceObject = System.Guid.Empty;
			this._cryptType = CryptType.XOR;
			this._stUsername = "";
			this._stPassword = "";
			this._stUsernameLastValid = "";
			this._stPasswordLastValid = "";
			this._guidGateway = System.Guid.Empty;
			this._monitoringHelper = new MonitoringHelper(TargetByteOrder.LittleEndian);
			this._owners = new DeviceOwnerList();
			this.DEFAULT_INTERACTIVE_LOGIN_HANDLER = new System.Guid("{3C0BB3AA-A65C-4FC6-A854-93D44AD6D671}");
			this._guidServiceInProgress = System.Guid.Empty;
			this._lockSyncState = new object();
			this._nMonitoringTicks = 2000000L;
			System.DateTime now = System.DateTime.Now;
			this._nLastTimerElapsed = now.Ticks;
			this._guidDeviceObject = guidDeviceObject;
			this.WINK_IDENTIFIER = "<WINK>";

			// The stub's type must implement IDeviceObject; otherwise ArgumentException is thrown
			// before Init, so no timer subscription is made.
			IMetaObjectStub metaObjectMgr = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, this._guidDeviceObject);
			Debug.Assert(metaObjectMgr != null);

			Type type = metaObjectMgr.ObjectType;
			Debug.Assert(type != null);
			if (!typeof(IDeviceObject).IsAssignableFrom(type))
				throw new System.ArgumentException(string.Format("nResourceId must be a valid id for an IDeviceObjectType (instead of {0})!", type.FullName));

			Init();
		}

		internal OnlineDevice(System.Guid guidGateway, IDeviceAddress addr)
		{
			// Gateway-and-address form, used without a device object. DoConnect then uses this
			// gateway and address directly, and CheckTargetIdent relies on
			// SetDeviceIdentification.
			_guidGateway = guidGateway;
			_deviceAddress = addr;

			Init();
		}

		/// <summary>Assumes that the constructor has alread filled all member variables.</summary>
		private void Init()
		{
			// Every constructed instance listens to the shared monitoring timer until Dispose
			// removes the handler.
			MonitoringTimerController.DeviceMonitoringTimer.Tick += new EventHandler(TimerElapsed);
			this._baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}

		#endregion

		#region IDisposable implementation

		/// <summary>Detaches the online device from the monitoring timer and marks it as disposed.</summary>
		public void Dispose()
		{
			try
			{
				// Unsubscribing with a new delegate for the same method and target removes the one
				// added in Init, since delegates with equal method and target compare equal. The
				// object is marked disposed even if this throws; the connection itself is not
				// closed here.
				MonitoringTimerController.DeviceMonitoringTimer.Tick -= new EventHandler(this.TimerElapsed);
			}
			finally
			{
				this._bDisposed = true;
			}
		}
		#endregion

		#region Internal Implementation

		/// <summary>Queries the device object from the object pool.</summary>
		internal IDeviceObject DeviceObject
		{
			get
			{
				// Looked up on every access, so each use costs an object-manager read and throws
				// when the GUID is empty or does not name a device.
				return OnlineDevice.GetDeviceObjectFromGuid(_guidDeviceObject);
			}
		}

		/// <summary>Disconnects the device if there are no other clients.</summary>
		internal void Disconnect(bool bForced, Exception ex)
		{
			// LOGOUT 
			if (!bForced && BeforeDeviceLogout != null)
			{
				// Only a voluntary disconnect asks BeforeDeviceLogout handlers, which can veto by
				// setting args.Exception; forced disconnects after a connection loss skip the
				// veto.
				OnlineCancelEventArgs args = new OnlineCancelEventArgs(_guidDeviceObject);
				BeforeDeviceLogout(this, args);
				if (args.Exception != null)
					throw args.Exception;
			}

			// Re-entrancy guard: Logout sends a service whose failure can call Disconnect again,
			// and the nested call then returns at once.
			if (_bInDisconnect)
				return;
			_bInDisconnect = true;

			// The download handlers are added again by each successful DoConnect, so removing them
			// here keeps them from piling up.
			APEnvironment.OnlineMgr.BeforeApplicationDownload -= OnBeforeApplicationDownload;
			APEnvironment.OnlineMgr.AfterApplicationDownload -=	OnAfterApplicationDownload;

			try
			{
				if (this._gateway != null)
				{
					if (_bConnected)
					{
						// Logout runs before the channel is closed, since it sends its request
						// over that channel.
						Logout();
						if (_gateway != null)
						{
							IAsyncResult res = _channel.BeginDisconnect(null, null);
							_channel.EndDisconnect(res);
							if (this._gateway.IsConnected)
							{
								_gateway.Disconnect();
							}	
						}
					}
					else
					{
						// Gateway present but the device never marked connected: only the gateway
						// is closed.
						_gateway.Disconnect();
					}
				}	
			}
			finally
			{
				// Cleanup runs even when logout or closing throws, so the object ends
				// disconnected, with owners cleared and the logout event raised.
				_bInDisconnect = false;
				_channel = null;
				_gateway = null;
				_bConnected = false;
				_bSuspendStatusAndMonitoring = false;

				RaiseAfterDeviceLogout();

				// And display message if application was downloaded before
				if (_bApplicationDownloaded)
				{
					// Only connection-loss exceptions produce a message, and only while
					// _bApplicationDownloaded is true.
					IMessageService3 msgserv = (IMessageService3)APEnvironment.Engine.MessageService;

					if (ex is DeviceConnectionTerminatedException)
					{
						msgserv.Error(ex.Message, "DeviceConnectionTerminated");
					}
					else if (ex is DeviceNotConnectedException)
					{
						msgserv.Error(Helper.GetCustomExceptionText("DeviceNotConnected"), "DeviceNotConnected");
					}
					else if (ex is GWNotConnectedException)
					{
						msgserv.Error(Helper.GetCustomExceptionText("GatewayNotConnected"), "GatewayNotConnected");
					}
				}
			}
		}

		/// <summary>Logouts device (with command NIL).</summary>
		internal void Logout()
		{
			try
			{
				// Skips the request when the session is already expired, so repeated logouts send
				// nothing.
				if (_dwSessionId != EXPIRED_SESSION_ID /* Already logged out*/ )
				{
					uint dwSessionId = _dwSessionId;

					// Mark the old session really as void, so any unexpected exception in the ITaggedServiceWriter below will not recall this method

					_dwSessionId = EXPIRED_SESSION_ID;

					// Use the tagged services since it might be possible that there comes an authentication request

					ITaggedServiceWriter write = CreateService(0x1, 0x3, dwSessionId);  // use explicitace session ID!

					((IComplexNodeWriter)write).AddDataTag(0x1, ContentAlignment.Align40).Write((uint)dwSessionId);
					// Runs while _bLoggedIn is still true, which lets the request pass the
					// expired-session check in BeginExecuteThreadedService.
					ExecuteService(write);
				}

				// The credentials args and any pending monitoring read belong to the old session
				// and are dropped. Errors are swallowed so that Disconnect can go on.
				this._provideCredentialsArgs = null;
				_monitoringHelper.AsyncResult = null;
				_bLoggedIn = false;
			}
			catch
			{
			}
			finally
			{
				// The device timer is stopped whether or not the logout request succeeded.
				MonitoringTimerController.StopDeviceTimer(_guidDeviceObject);
			}
		}

		#region Refresh Device variables (monitoring)

		/// <summary>
		/// This is the implementation function to refresh the device view variables (monitoring).
		/// </summary>
		private void UpdateWatchList()
		{
			_monitoringHelper.UpdateWatchList();
		}

		/// <summary>
		/// This method calls the request of device view variables (monitoring).
		/// </summary>
		private void ReadMonitoringValues()
		{
			// Starts at most one asynchronous read of all watched expressions per cycle. Nothing
			// is sent while an earlier read is pending, before login, within 150 ms of the
			// helper's timestamp, or while updates are suspended.
			if (_monitoringHelper.AsyncResult != null)
				return;// Reading values has been delayed non working application
			
			if (_dwSessionId <= MAGIC_SESSION_ID)
				return;//Not logged in!

			// A negative span means the clock went back; the timestamp is reset and the read goes
			// ahead.
			TimeSpan span = DateTime.Now - _monitoringHelper.TimeStamp;
			if (span < TimeSpan.Zero)//Protecting from system date changes
			{
				_monitoringHelper.TimeStamp = DateTime.Now;//refresh
			}
			else if (span < new TimeSpan(0, 0, 0, 0, 150))
				return;

			UpdateWatchList();//Read list with expresions to be refreshed

			// Without a channel, active expressions are marked as not connected instead of being
			// read; the next read on a connected channel sets that state back to Ok.
			if (IsConnected == false)
			{
				// Should not happen?
				foreach (IMonitoringExpression exp in _monitoringHelper.WatchList.GetExpressions())
				{
					if (exp.MonitoringSuspended)
						continue;

					exp.State = VarRefState.Error_DeviceNotConnected;
				}
				return;
			}

			if (_bSuspendStatusAndMonitoring)						// This can never occur before logging in!
			{														// The cases in which the flag is set are
				return;												// GetForcedVariablesList and GetPreparedVariableList
			}														// While those service calls are running a new refresh cycle must be avided


			// Trying to prepare multiple read service requests for varrefs
			// This part can be reworked to use another IServiceWriter with explicit task marker for each read request tag
			int nCount = 0;
			IMonitoringServiceWriter serviceWriter = MonH.CreateMonitoringServiceWriter(this);
			serviceWriter.CreateService(EMonitoringServiceCmd.ERead);
			serviceWriter.BeginExpressions();

			IMonitoringExpression[] expressions = _monitoringHelper.WatchList.GetExpressions();

			// Expression i is sent with ID i+1 in a two-byte field, so indices from 65535 on are
			// skipped. For example the third expression (i = 2) goes out as ID 3, and
			// MonitoringCallback maps it back to index 2.
			for (uint i = 0; i < expressions.Length; ++i)		// Process max 65535 expressions (we have a place of only 2 bytes)
			{
				IMonitoringExpression expression = expressions[i];

				if (expression.MonitoringSuspended)
					continue;									// This expression is suspended but not deleted
				
				if (expression.State == VarRefState.Error_DeviceNotConnected)
				{
					expression.State = VarRefState.Ok;
				}

				IParameterAddressInfo ai = expression.VarRef.AddressInfo as IParameterAddressInfo;
				if (ai == null)
				{
					continue;
				}

				if (i >= 65535)
				{
					continue;
				}

				try
				{
					string stTrace;
                    // A watch expression without a type passes TypeClass.None.
                    TypeClass tClass = expression.VarRef.WatchExpression?.Type?.Class ?? TypeClass.None;
					if (serviceWriter.AddReadExpression(ai, tClass, (ushort)(i + 1), out stTrace))
					{
						nCount++;
					}
					else
					{
						Debug.WriteLine(stTrace);
					}
				}
				catch (ArgumentException)
				{
					// An ArgumentException from the writer stops adding expressions; the ones
					// already added are still sent.
					break;
				}
			}

			serviceWriter.EndExpressions();

			// We need callback only if there are any known variables
			try
			{
				// No service goes out when nothing could be added, so AsyncResult stays null and
				// the next cycle tries again.
				if (nCount > 0)
				{
					ITaggedServiceWriter classicService = serviceWriter.GetServiceWriter();
					// AsyncResult is stored before the synchronous-completion call, because
					// MonitoringCallback ignores any result that is not the current one.
					_monitoringHelper.AsyncResult = BeginExecuteService(classicService, new AsyncCallback(MonitoringCallback), null);
					if (_monitoringHelper.AsyncResult.CompletedSynchronously)
						MonitoringCallback(_monitoringHelper.AsyncResult);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex);
				// A failed start clears the pending marker, so monitoring does not stall.
				_monitoringHelper.AsyncResult = null;
			}
		}

		private void MonitoringCallback(IAsyncResult asyncResult)
		{
			if (asyncResult != _monitoringHelper.AsyncResult) //This can happen during Logout and than result is ready once again... we have to ignore Already released callback
				return;

			try
			{
				//Should succeed if the result is not broken one...
				IServiceReader reader = EndExecuteService(asyncResult);		//This fuction updates _bLoggedIn

				//Define help arrays
				IMonitoringExpression[] expressions = _monitoringHelper.WatchList.GetExpressions();
				
				// Due to the multiple read requests in a single variable context, we have to check the return values
				// to detect missing read requests. This means missing varrefs compared to values returned...

				bool[] arrReceived = new bool[expressions.Length];
				// Each slot records whether the reply carried a usable value for that expression;
				// slots still false after parsing are set to ValueInvalid.
				for (int i = 0; i < arrReceived.Length; i++) 
				{
					arrReceived[i] = false;
				}

				IMonitoringServiceReader msr = MonH.CreateMonitoringServiceReader(this, expressions);
				foreach (MonitoringReadResult mrr in msr.GetValues(reader))
				{
					int pos = mrr.VarId - 1;    // checked at creation time for arrExpressions to be in the allowed range

					if ((pos >= 0) && (pos < expressions.Length))
					{
						IMonitoringExpression expression = expressions[pos];
						// A non-zero code from the device becomes the expression's error state and
						// counts as processed. A wrong value size leaves the slot unset, so the
						// expression ends as ValueInvalid.
						if (mrr.Code != 0)
						{
							arrReceived[pos] = true; // Current expression has been properly processed
							expression.State = MonH.TranslateMonitoringError(mrr.Code);
							continue;
						}
						// Check synchronous values valid flag
						else if (MonitoringHelper.UnexpectedValueSize(mrr, msr, expression))
						{
							expression.State = VarRefState.ValueInvalid;
							continue;
						}
						expression.RawValue = mrr.Value;
						arrReceived[pos] = true; // Current expression has been properly processed
					}
				}

				// Check for missing varrefs in valid return values
				for (int i = 0; i < arrReceived.Length; i++) 
				{
					if (arrReceived[i] == false)
					{
						// The service has no valid return values for this expression
						expressions[i].State = VarRefState.ValueInvalid;
					}
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex);
				// On failure the timestamp is moved to now, so ReadMonitoringValues waits at least
				// 150 ms before the next read.
				_monitoringHelper.TimeStamp = DateTime.Now;
			}
			finally
			{
				// Always cleared, which allows the next read cycle to start.
				_monitoringHelper.AsyncResult = null;
			}
		}

		#endregion

		private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
		{
			// A started download clears the flag; only a download that ends without an exception
			// sets it again.
			_bApplicationDownloaded = false;
		}

		private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
		{
			if ((e is OnlineDownloadEventArgs2) && (((OnlineDownloadEventArgs2)e).DownloadException != null))
			{
				return;
			}
			_bApplicationDownloaded = true;
		}

		/// <summary>Called by Connect() to get the channel object and, if nessessary, log into the device.</summary>
		private void DoConnect()
		{
			// BeforeDeviceLogin handlers can veto the connect by setting args.Exception, before
			// any gateway is touched.
			if (BeforeDeviceLogin != null)                // Check BeforeDeviceLogin event
			{
				OnlineCancelEventArgs args = new OnlineCancelEventArgs(_guidDeviceObject);
				BeforeDeviceLogin(this, args);
				if (args.Exception != null)
					throw args.Exception;
			}

			try
			{
				IDeviceAddress addr = null;
				IDeviceIdentification devident = this._explicitDeviceId;
				bool bForceSimulation = false;
				bool bAbortConnection = false;
				bool bForceEncryption = false;
				string stChannelString = string.Empty;
				// Without a device object, the stored gateway and address are used; the node name
				// for TLS is the address's volatile node name, if it has one.
				if (_guidDeviceObject.Equals(System.Guid.Empty))
				{				
					_gateway = (GatewayWrapper)APEnvironment.OnlineMgr.GetGateway(_guidGateway);					
					addr = _deviceAddress;
					
					if (addr is IDeviceAddress2)
						stChannelString = ((IDeviceAddress2)addr).VolatileNodeName;
				}
				else 
				{
					// With a device object, simulation mode, encryption and the address come from
					// its settings, and network tracking may replace the address. The node name is
					// the tracked one or the configured name.
					IDeviceObject obj = this.DeviceObject;
					_gateway = (GatewayWrapper)APEnvironment.OnlineMgr.GetGateway(obj.CommunicationSettings.Gateway);
					
					if (obj is IDeviceObject4)
						bForceSimulation = ((IDeviceObject4)obj).SimulationMode;

					// encrypted communication mode
					if (obj.CommunicationSettings is ICommunicationSettings6)
						bForceEncryption = ((ICommunicationSettings6)obj.CommunicationSettings).IsCommunicationEncrypted;  

					if (_gateway != null && _gateway.Driver != null)
					{
						addr = obj.CommunicationSettings.Address;
						IDeviceAddress updatedAddress = null;
						if (TryToGetUpdatedAddress(obj, _gateway, out updatedAddress, out bAbortConnection))
						{
							addr = updatedAddress;
							if (updatedAddress is IDeviceAddress2)
								stChannelString = ((IDeviceAddress2)updatedAddress).VolatileNodeName;
						}
						else if (obj.CommunicationSettings is ICommunicationSettings2)
						{
							stChannelString = ((ICommunicationSettings2)obj.CommunicationSettings).Name;
						}
						devident = obj.DeviceIdentification;
					}
				}

				// A missing gateway or an empty address is a configuration error. A tracking
				// lookup that found no device aborts with DeviceNotConnected.
				if (_gateway == null || addr == null || addr.Length == 0)
				{
                    throw new InvalidOnlineConfigException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidGatewayConfig"));
				}
				if (bAbortConnection)
				{
					Helper.ThrowDeviceNotConnectedException();  
				}

				_gateway.Connect();
				_channel = _gateway.Instance.OpenChannel(addr);

				#region Enforce TLS/SSL

				// from here on security related stuff is executed

				if (_channel is ISecureChannel && !bForceSimulation)
				{
                    // Check if there is a communication encryption property, or check whether the user
                    // has opted in for TLS/SSL
                    ITlsCommunicationValidator validator =
                        APEnvironment.SecurityMgr.GetTlsCommunicationValidator(stChannelString, devident, _guidDeviceObject);

                    // TLS is set up only on a secure channel outside simulation, when a validator
                    // exists and either it demands TLS or the settings ask for encryption;
                    // otherwise the channel is used as opened.
                    if (validator != null && ((validator.IsTlsCommunicationEnforced(stChannelString, devident, _guidDeviceObject)) || bForceEncryption))
                    {
                        ((ISecureChannel)_channel).NodeName = stChannelString;
                        ((ISecureChannel)_channel).TlsCommunicationValidator = validator;
                    }
				}

				#endregion

				// From here on a failure goes through the full Disconnect in the catch block,
				// since the channel is open.
				_bConnected = true;

				//Login
				_dwSessionId = 0;

				System.Diagnostics.Debug.WriteLine(string.Format("Channel created: {0}", System.Environment.TickCount));

				// The identity is checked before logging in, so a wrong device is rejected before
				// any credentials are sent.
				CheckTargetIdent();

				// A session of 0 from Login means the device gave no session, which is treated as
				// an invalid reply.
				if (Login() == 0)
					throw new OnlineManagerException(Strings.InvalidResultPackage);

				// A password-expired state left by DeviceLogin asks for a new password from UI and
				// profile sources only, and sets it on the device through user management. The new
				// credentials become current only if that succeeds. If the prompt is refused, no
				// change is made and the connect still succeeds.
				if (this._provideCredentialsArgs != null && this._provideCredentialsArgs.Exception is PasswordExpiredException
				    && this.DeviceObjectGuid != System.Guid.Empty)
				{
				    this._provideCredentialsArgs.PermittedSourceKinds = CredentialSourceKind.UserInterfaceAndProfile
				        | CredentialSourceKind.Profile;
				    this._provideCredentialsArgs.Exception = null;
				    if (APEnvironment.OnlineMgr.RaiseProvideCredentials(this, this._provideCredentialsArgs))
				    {
				        this._provideCredentialsArgs.PermittedSourceKinds =
				            ProvideDeviceCredentialsArgs.DEFAULT_SOURCE_KIND;
				        
				        if (this._provideCredentialsArgs.Exception != null)
				        {
				            this._stPassword = string.Empty;
				            this._stUsername = string.Empty;
				            throw this._provideCredentialsArgs.Exception;
				        }
				        IDeviceUserManagement2 mgmt = CreateUserManagement() as IDeviceUserManagement2;
				        Debug.Assert(mgmt != null, "Cast should always be valid, the implementation is in the same plugin");
				        try
				        {
				            mgmt.ChangePasswordOnlineUser(((UserPasswordCredentials)this._provideCredentialsArgs.Credentials).Username, ((UserPasswordCredentials)this._provideCredentialsArgs.Credentials).Password);
				            this._stUsername = ((UserPasswordCredentials)this._provideCredentialsArgs.Credentials).Username;
				            this._stPassword = ((UserPasswordCredentials)this._provideCredentialsArgs.Credentials).Password;

				        }
				        catch
				        {
							// A failed password change clears the credentials before rethrowing,
							// so the next login asks again.
							this._stUsername = string.Empty;
							this._stPassword = string.Empty;
				            throw;
				        }
				    }
				}

				// Register application download events
				_bApplicationDownloaded = true;
				APEnvironment.OnlineMgr.BeforeApplicationDownload += OnBeforeApplicationDownload;
				APEnvironment.OnlineMgr.AfterApplicationDownload += OnAfterApplicationDownload;

				// The cached runtime version is dropped, so it is read again for this connection.
				_runtimeVersion = null;

				// Signal AfterDeviceLogin event
				if (AfterDeviceLogin != null)
				{
					AfterDeviceLogin(this, new OnlineEventArgs(_guidDeviceObject));
				}
			}
			catch (Exception)
			{
				// Failure path: an open channel is closed through Disconnect, which, with no owner
				// registered yet, logs out and closes it; otherwise only the gateway is closed.
				// The exception is rethrown either way.
				if (_bConnected)
				{
					Disconnect();
				}
				else
				{
					if (_gateway != null && _gateway.IsConnected)	
						_gateway.Disconnect();				
				}
				_gateway = null;
				throw;
			}

		}

		/// <summary>
		/// Tries to obtain an updated device address for the given device object.
		/// This is for the 'Track By Name' feature to detect changed device addresses.
		/// </summary>
		/// <param name="device">To device object to obtain an updated address for.</param>
		/// <param name="gateway">The device address is only updated for that gateway.</param>
		/// <param name="updatedAddress">If an updated address could be found, this parameter contains
        /// the new device address for the device object. Otherwise it contains null.</param>
		/// <param name="bAbortConnection">Whether the connection should be aborted for this device.</param>
		/// <returns>true if an updated address was obtained, false otherwise.</returns>
		private bool TryToGetUpdatedAddress(IDeviceObject device, IGateway gateway,
												out IDeviceAddress updatedAddress, out bool bAbortConnection)
		{
			updatedAddress = null;
			bAbortConnection = false;

			// try to update the device address if DeviceTrackingMode.TrackForNetworkScans is enabled for this device object
			ICommunicationSettings5 commSettings = device.CommunicationSettings as ICommunicationSettings5;
			// Tracking applies only outside secure online mode and simulation.
			// TrackForNetworkScans looks the device up by name and TrackIPAddress by the stored
			// scan address, and a lookup returning null asks the caller to abort. Errors are
			// ignored and leave no updated address.
			if (commSettings != null && 
				!commSettings.SecureOnlineMode &&
				device is IDeviceObject4 && !((IDeviceObject4)device).SimulationMode)
			{
				try
				{
					IDeviceAddressHandler2 devAddrHandler = APEnvironment.CreateDeviceAddressHandler();
					if (devAddrHandler != null)
					{
						if (commSettings.TrackingMode == DeviceTrackingMode.TrackForNetworkScans)
						{
							updatedAddress = devAddrHandler.GetDeviceAddressForName(commSettings.Name, gateway);
							if(updatedAddress == null)
								bAbortConnection = true;

							if(updatedAddress is IDeviceAddress2)
								((IDeviceAddress2)updatedAddress).VolatileNodeName = commSettings.Name;
						}
						else if(commSettings.TrackingMode == DeviceTrackingMode.TrackIPAddress &&
								commSettings.ScanInformation != null && 
								!string.IsNullOrWhiteSpace(commSettings.ScanInformation.IPAddressAndPort))
						{
							string stIPAndPort = commSettings.ScanInformation.IPAddressAndPort;
							const ushort defaultPort = 11740;
							ushort usPort = defaultPort;
							IPAddress ipAddr;

							// For "host:port" text, the part after the first colon is parsed as
							// the port; text without a colon uses 11740. If the port text does not
							// parse, TryParse leaves the port at 0.
							if (stIPAndPort.Contains(":"))
							{
								ushort.TryParse(stIPAndPort.Substring(stIPAndPort.IndexOf(":") + 1), out usPort);
								stIPAndPort = stIPAndPort.Substring(0, stIPAndPort.IndexOf(":"));
							}
							if (IPAddress.TryParse(stIPAndPort, out ipAddr))
							{
								updatedAddress = devAddrHandler.GetDeviceAddressForIPAddress(ipAddr, usPort, gateway);
								if(updatedAddress == null)
									bAbortConnection = true;
								if(updatedAddress is IDeviceAddress2)
									((IDeviceAddress2)updatedAddress).VolatileNodeName = commSettings.ScanInformation.DeviceName;
							}
						}
					}
				}
				catch { }
			}

			return updatedAddress != null;
		}

		/// <summary>
		/// Called from Disconnect's finally block. Clearing the owners means the next SharedConnect
		/// connects again, even for owners that never called SharedDisconnect.
		/// </summary>
		protected virtual void RaiseAfterDeviceLogout()
		{
			// remove all remaining owners...
			_owners.Clear();

			// Signal AfterDeviceLogout event
			if (AfterDeviceLogout != null)
			{
				AfterDeviceLogout(this, new OnlineEventArgs(_guidDeviceObject));
			}
		}

		private void TimerElapsed(object sender, EventArgs e)
		{
			// Runs on every tick of the shared timer but only works when connected, logged in with
			// a real session, not suspended and not already running. Cycles are spaced by
			// _nMonitoringTicks, measured from the end of the previous cycle.
			if (_bInTimerElapsed || this._bDisposed || !this._bConnected || _dwSessionId <= MAGIC_SESSION_ID || this._bSuspendStatusAndMonitoring)
				return;

			// A last timestamp in the future means the clock went back; resetting it to 0 lets
			// this tick run at once.
			if( this._nLastTimerElapsed > System.DateTime.Now.Ticks )
				this._nLastTimerElapsed = 0L;			

			// Example: with the default 2,000,000 ticks, a tick 150 ms after the last cycle ended
			// is skipped, and one after 200 ms runs.
			if (System.DateTime.Now.Ticks - this._nLastTimerElapsed < this._nMonitoringTicks)
				return;

			try
			{
				this._bInTimerElapsed = true;

				ReadMonitoringValues();
				UpdateOperatingModeAsync();
			}
			catch (Exception exc)
			{
				System.Diagnostics.Debug.WriteLine(exc.ToString());
			}
			finally
			{
				this._bInTimerElapsed = false;
				// The timestamp is taken after the work, so a slow cycle is not followed by
				// another one right away.
				this._nLastTimerElapsed = DateTime.Now.Ticks;
			}
		}

		#endregion

		// Returns a device user management ready to be loaded from the device object userManagement item
		public IDeviceUserManagement CreateUserManagement()
		{
			IDeviceUserManagement mgr = new DeviceUserManagement(this);

			// Users and groups come as XML text from the target settings. Load errors are shown to
			// the user, and the manager is returned anyway instead of throwing.
			ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(this.DeviceObject.DeviceIdentification);
			if (settings != null)
			{
				try
				{
					string stUsersandgroups = LocalTargetSettings.UsersAndGroups.GetCDATAValue(settings);
					if (!string.IsNullOrEmpty(stUsersandgroups))
					{
						System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
						doc.LoadXml(stUsersandgroups);
						mgr.Load(doc.DocumentElement);
					}
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(string.Format(Strings.InvalidDeviceUserManagementEntry, ex.Message), "InvalidDeviceUserManagementEntry");
				}
			}

			return mgr;
		}

		// Returns a device rights management balues ready to be loaded from the device object userManagement item
		public IDeviceRightsManagement CreateRightsManagement()
		{
			IDeviceRightsManagement rightsManeagemet = new DeviceRightsManagement(this);

			// load rights from device object using local target settings

			ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(this.DeviceObject.DeviceIdentification);
			// Same loading scheme as CreateUserManagement, using the rights XML; the manager is
			// returned even when loading fails.
			if (settings != null)
			{
				try
				{
					string stRights = LocalTargetSettings.Rights.GetCDATAValue(settings);
					if (!string.IsNullOrEmpty(stRights))
					{
						System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
						doc.LoadXml(stRights);
						rightsManeagemet.Load(doc.DocumentElement);
					}
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(string.Format(Strings.InvalidDeviceRightsManagementEntry, ex.Message), "InvalidDeviceRightsManagementEntry");
				}
			}

			return rightsManeagemet;
		}

		public IDeviceTraceManager CreateTraceManager(ITraceObjectFactory traceObjectFactory)
		{
			if (traceObjectFactory == null)
				throw new ArgumentNullException("traceObjectFactory");

			return new DeviceTraceManager(this, traceObjectFactory);
		}

		//virtual inherited from IGenericInterfaceExtensionProvider
		public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
		{
			// Delegates to the provider created in Init and throws NotImplementedException without
			// one; AttachToEvent and DetachFromEvent follow the same rule.
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			}
			else
				throw new NotImplementedException();
		}
		
		//virtual inherited from IGenericInterfaceExtensionProvider
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			}
			else
				throw new NotImplementedException();
		}
		
		//virtual inherited from IGenericInterfaceExtensionProvider
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			}
			else
				throw new NotImplementedException();
		}

		#region IGenericInterfaceExtensionProvider Search for Support

		/// <summary>
		/// Virtual: Override this method in child classes to support the feature
		/// </summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");

			// Only the two functions handled by CallFunction are reported as available.
			switch (stFunction)
			{
				case "GetLoggedOnUsername":
					return true;
				case "ResetLoggedOnUser":
					return true;
				default:
					return false;
			}
		}


		#endregion

		#region IGenericInterfaceExtensionProvider Functions implementation

		public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");

			// The answer is always an "Output" element. GetLoggedOnUsername puts the user name in
			// its text, ResetLoggedOnUser clears all stored credentials and returns empty text,
			// and unknown names also return it empty.
			System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
			xmlDoc.AppendChild(xmlDoc.CreateElement("Output"));

			switch (stFunction)
			{
				case "GetLoggedOnUsername":
					xmlDoc.DocumentElement.InnerText = LoggedOnUsername;
					break;

				case "ResetLoggedOnUser":
					_stUsername = "";
					_stPassword = "";
					_stUsernameLastValid = "";
					_stPasswordLastValid = "";
					xmlDoc.DocumentElement.InnerText = "";
					break;
				default:
					break;
			}

			return xmlDoc;
		}

		#endregion

		public string LoggedOnUsername 
		{
			get
			{
				return _stUsername;
			}
		}

		public string LoggedOnPassword
		{
			get
			{
				// CodeAccessSecurity checks access before the password is returned; the same check
				// guards SetLoggedOnUser.
				CodeAccessSecurity.AssertCallerHasKeyFlag("LoggedOnPassword");
				return _stPassword;
			}
		}

		#region CmpApp related methods

		/// <summary>
		/// Reads list of applications in the device.
		/// </summary>
		/// <param name="names">Names of the application in the device</param>
		/// <param name="states">Running status of the application in the device</param>
		public void ReadApplicationList(out string[] names, out ApplicationState[] states)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			LList<string> colNames = new LList<string>();
			LList<ApplicationState> colStates = new LList<ApplicationState>();

			// Service 2/0x25 returns, in sub-tag 4 of each tag 129, a state byte followed by the
			// name. A device that does not know the service answers with tag 65407; the names are
			// then read with the older service and all states are set to DontCare.
			ITaggedServiceWriter write = CreateService(0x2, 0x25);
			IDataNodeWriter writeTag = ((IComplexNodeWriter)write).AddDataTag(1, ContentAlignment.Align40);
			writeTag.Write((uint)(0));						// All apps
			writeTag.Write((uint)(int.MaxValue));			// Even up to 256

			foreach (IServiceTagReader tag in ExecuteService(write))
			{
				switch (tag.TagId)
				{
					case 129:	// application data

						foreach (IServiceTagReader subTag in tag)
						{
							switch (subTag.TagId)
							{
								case 4:	// application state and name
									ApplicationState state = (ApplicationState)subTag.ReadByte();
									string stName = subTag.ReadString(Encoding.ASCII);
									colNames.Add(stName);
									colStates.Add(state);
									break;
								default:
									subTag.ReadBytes();  // Cut away any other possible Tags in the application data
									break;
							}
						}
						break;
					case 65407:	// unsupported service
						// Returns from inside the loop, so entries parsed before the unsupported
						// tag are discarded.
						names = ReadApplicationList();
						if (names != null)
						{
							states = new ApplicationState[names.Length];
							for (int i = 0; i < states.Length; i++)
							{
								states[i] = ApplicationState.DontCare;
							}
						}
						else
						{
							states = null;
						}
						return;
				}
			}

			names = colNames.ToArray();
			states = colStates.ToArray();
		}

		/// <summary>
		/// This function instructs the device to create a boot application with the specified name if the device supports bootable applications, 
		/// the specified application exists and download to it has been completed. 
		/// The system creates the boot project in the /PLC directory of the device. The application object folder does NOT remain empty, 
		/// but it will NOT be visible to ReadApplicationList() or ReadApplicationListBI().
		/// </summary>
		public void LoadBootApplication( string stAppName )
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// Service 2/0x26 with the name in tag 0x10 inside 0x81. The first result tag, 1 or
			// 65407, is passed to OnlineUtility.ThrowResultException; a reply with neither returns
			// normally.
			ITaggedServiceWriter write = CreateService(0x2, 0x26);
			IComplexNodeWriter writeAppTag = ((IComplexNodeWriter)write).AddComplexTag(0x81);
			IDataNodeWriter writeAppName = writeAppTag.AddDataTag(0x10, ContentAlignment.Align40);
			writeAppName.Write(stAppName, Encoding.ASCII);
			writeAppName.AlignWithFillByte(0);

			foreach (IServiceTagReader tag in ExecuteService(write))
			{
				switch (tag.TagId)
				{
					case 1:
						OnlineUtility.ThrowResultException((ERROR)tag.ReadUShort());
						return;
					case 65407:
						OnlineUtility.ThrowResultException((ERROR)tag.ReadUShort());
						return;
				}
			}
		}

		public void RegisterBootApplication( string stAppName )
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// Service 2/0x27; only tag 65407 is evaluated, so a reply with only other tags returns
			// normally.
			ITaggedServiceWriter write = CreateService(0x2, 0x27);
			IComplexNodeWriter writeAppTag = ((IComplexNodeWriter)write).AddComplexTag(0x81);
			IDataNodeWriter writeAppName = writeAppTag.AddDataTag(0x10, ContentAlignment.Align40);
			writeAppName.Write(stAppName, Encoding.ASCII);
			writeAppName.AlignWithFillByte(0);

			foreach (IServiceTagReader tag in ExecuteService(write))
			{
				switch (tag.TagId)
				{
					case 65407:
						OnlineUtility.ThrowResultException((ERROR)tag.ReadUShort());
						return;
				}
			}
		}

		public void ReadApplicationList2(int nStartIndex, int nMaxCount, out string[] appNames, out IOnlineApplicationInfo[] appInfos)
		{
			appNames = null;
			appInfos = null;

			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			LList<string> colNames = new LList<string>();
			LList<IOnlineApplicationInfo> colInfos = new LList<IOnlineApplicationInfo>();

			// Same service as ReadApplicationList, with tag 6 set to 1 to ask for an info block
			// (135) beside each name. Names and infos are collected independently, so the two
			// arrays line up only when the device sends both for every application.
			ITaggedServiceWriter write = CreateService(0x2, 0x18);
			IDataNodeWriter writeTag = ((IComplexNodeWriter)write).AddDataTag(1, ContentAlignment.Align40);
			writeTag.Write((uint)nStartIndex);
			writeTag.Write((uint)nMaxCount);
			((IComplexNodeWriter)write).AddDataTag(6, ContentAlignment.Align40).Write((uint)(1));			// Get name and info
			
			foreach (IServiceTagReader tag in ExecuteService(write))
			{
				switch (tag.TagId)
				{
					case 129:	// application data
						foreach (IServiceTagReader subTag in tag)
						{
							switch (subTag.TagId)
							{
								case 2:	// application state
									subTag.ReadUInt();	// Don't use;
									break;
								case 3:	// application name
									{
										string stName = subTag.ReadString(Encoding.ASCII);
										colNames.Add(stName);
									}
									break;
								case 135:	// application info
									{
										OnlineApplicationInfo info = new OnlineApplicationInfo();
										foreach (IServiceTagReader subsubTag in subTag)
										{
											switch (subsubTag.TagId)
											{
												case 1:	// project name
													{
														info.ProjectName = subsubTag.ReadString(Encoding.ASCII);
													}
													break;
												case 2:	// version
													{
														info.Version = subsubTag.ReadString(Encoding.ASCII);
													}
													break;
												case 3:	// modification time
													{
														// Tag 3 is seconds since the Unix epoch in UTC,
														// converted to local time.
														DateTime dt1970_01_01_GMT = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
														uint secondsSince1970 = subsubTag.ReadUInt();
													
														DateTime dtGMT = dt1970_01_01_GMT.AddSeconds(secondsSince1970);
														DateTime dtLocal = dtGMT.ToLocalTime();

														info.LastModification = dtLocal;
													}
													break;
												case 4:	// author
													{
														info.Author = subsubTag.ReadString(Encoding.ASCII);
													}
													break;
												case 5:	// description
													{
														info.Description = subsubTag.ReadString(Encoding.ASCII);
													}
													break;
												case 6:	// profile
													{
														info.Profile = subsubTag.ReadString(Encoding.ASCII);
													}
													break;
												case 65407:	// error
													{
														subsubTag.ReadUShort();
													}
													break;
												case 8:	// compiler version
													{
														info.CompilerVersion = subsubTag.ReadString(Encoding.ASCII);
													}
													break;
											}
										}
										// An info object is added for each tag 135, even if none
										// of its fields was present.
										colInfos.Add(info);
									}
									break;
								default:
									subTag.ReadBytes();	// Cut away any other possible Tags in the application data
									break;
							}
						}
						break;
				}
			}

			appNames = colNames.ToArray();
			appInfos = colInfos.ToArray();
		}

		public void ReadApplicationList2(out string[] appNames, out  IOnlineApplicationInfo[] appInfos)
		{
			ReadApplicationList2(0, int.MaxValue, out appNames, out appInfos);
		}

		public byte[] CreateReadMonitoringService(IVarRef varRef, int id)
		{
			if (varRef == null)
				throw new ArgumentNullException("varRef");
			string stError;
			// The error text is dropped, so callers only see an empty array on failure.
			return CreateReadMonitoringService2(varRef.AddressInfo, id, out stError);
		}

		public IList<byte> CreateMonitoring2ReadByteCode(IVarRef varRef, out uint uiByteSize)
		{
			if (varRef == null)
				throw new ArgumentNullException("varRef");
			string stTrace;
			return CreateMonitoring2ReadByteCode2(varRef.AddressInfo, out uiByteSize, out stTrace);
		}

		public long MonitoringIntervalTicks
		{
			get
			{
				return _nMonitoringTicks;
			}
		}

		/// <summary>Creates the service code to issue a monitoring read operation.</summary>
		public byte[] CreateReadMonitoringService2(IAddressInfo ai, int id, out string stErrorMsg)
		{
			if (ai == null)
				throw new ArgumentNullException("ai");

			// A service 0/0 is built only to create the 0x81 complex tag; only that tag's bytes
			// are written and returned, not a full request. CreateService requires a connected
			// channel here as well.
			IComplexNodeWriter composer = ((IComplexNodeWriter)CreateService(0x0, 0x0)).AddComplexTag(0x81);
			
			IAddressInfoWriter mir = AddressInfoWriterCollection.GetAddressInfoWriter(ai);
			if (mir == null)
			{
				stErrorMsg = string.Format("Unknown type of addressInfo '{0}'", ai.GetType().FullName);
				return new byte[0]; // Not supported
			}
			if (!mir.WriteAddressInfo(composer, true, ai, id, null, null, out stErrorMsg))
				return new byte[0];

			// The buffer is sized from the tag's computed size, so WriteTo fills it exactly.
			byte[] rg = new byte[((IServiceNodeWriter)composer).Size];

			using (ChunkedMemoryStream ms = new ChunkedMemoryStream(rg, true))
			{
				using (BinaryWriter writer = new BinaryWriter(ms))
				{
					((IServiceNodeWriter)composer).WriteTo(writer);
					writer.Flush();
				}
			}

			stErrorMsg = "";
			return rg;
		}

		public IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiByteSize, out string stErrorMsg)
		{
			return MonH.CreateMonitoring2ReadByteCode(this, ai, out uiByteSize, out stErrorMsg);
		}

		public bool AreStatusAndMonitoringUpdatesSuspended
		{
            // setter pupose only: needed by GetForcedVariablesList and GetPreparedVariableList to 
            //                     suspend updates while they are working


            // this flag is used to quit the refresh thread function before reading monitoring values
			get
			{
                return _bSuspendStatusAndMonitoring;
			}
			set
			{
				// Suspending is allowed only when the immediate caller of this setter passes
				// IsKosherCaller; resuming is allowed from anywhere.
				if (value == true)
				{
					if (IsKosherCaller(new StackTrace()))
						_bSuspendStatusAndMonitoring = true;
					else
						throw new System.InvalidOperationException("Call is violating code access rules.");
				}
				else
				{
					_bSuspendStatusAndMonitoring = false;
				}
			}
		}

		/// <summary>
		/// Tests if the caller of AreStatusAndMonitoringUpdatesSuspended.Set() is the OnlineCommandHelper.
		/// This test should prevent some daemon process to disable updates in the refresh thread.
		/// </summary>
		/// <param name="trace">Stack track of the the current thread.</param>
		/// <returns>Returns true if caller is OnlineCommandHelper running in-process.</returns>
		private bool IsKosherCaller(StackTrace trace)
		{
			// Frame 0 is the setter that built the trace, so frame 1 is its caller. That caller
			// must be a type named OnlineCommandHelper whose assembly-qualified name starts with
			// the expected type and assembly text.
			if (trace.FrameCount > 1)
			{
				MethodBase mbase = trace.GetFrame(1).GetMethod();
				if (mbase != null)
				{
					if (mbase.DeclaringType != null)
					{
						if (mbase.DeclaringType.AssemblyQualifiedName != null)
							return (mbase.DeclaringType.Name == "OnlineCommandHelper") &&
								   (mbase.DeclaringType.AssemblyQualifiedName.StartsWith(
										 "PELTELOR.ElreVia.OnlineCommands.OnlineCommandHelper, OnlineCommands.plugin"
									   )
								   );
					}
				}
			}
			return false;
		}

		public System.Version RuntimeSystemVersion
		{
			get
			{
				if (_runtimeVersion == null)
				{
					_runtimeVersion = RTS_VERSION_0000;

					if (_guidDeviceObject != System.Guid.Empty)
					{
						IDeviceObject device = this.DeviceObject;
						if (device != null)
						{
							ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
							string stVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(settings);
							try
							{
								_runtimeVersion = new System.Version(stVersion);
							}
							catch { }
						}
					}
				}
				return _runtimeVersion;
			}
		}

		/// <summary>Sends a notification to the device to start or end a download sequence of the specified application.</summary>
		public bool SendFileDownloadNotificationService(string stApplicationName, FileDownloadNotificationMode mode)
		{
			// Returns true only when the device answers tag 8 with Ok. Not connected, disposed or
			// disconnecting gives CHSClosed, an exception gives Failed, a reply without tag 8
			// keeps NotSupported, and tag 65407 gives an unknown command group. Every failure is
			// written to the trace.
			ERROR error = ERROR.NotSupported;
			if ((_bConnected) && (_bDisposed == false) && (_bInDisconnect == false))
			{
				try
				{
					ITaggedServiceWriter req = CreateService(0x8, 20);
					IDataNodeWriter writeStartOrEnd = ((IComplexNodeWriter)req).AddDataTag(4, ContentAlignment.Align40);
					// An empty application name stands for the device itself and is sent as
					// "<DEVICE>".
					if (string.IsNullOrEmpty(stApplicationName))
						stApplicationName = "<DEVICE>";

					writeStartOrEnd.Write((uint)mode);		//Start or end mode

					//Add to the buffer the filename
					IDataNodeWriter writefileName = ((IComplexNodeWriter)req).AddDataTag(14, ContentAlignment.Align40);
					writefileName.Write(stApplicationName, Encoding.ASCII);
					writefileName.AlignWithFillByte(0);

					foreach (IServiceTagReader tag in ExecuteService(req))
					{
						if (tag.TagId == 8)
						{
							error = (ERROR)tag.ReadUShort();
						}
						else if (tag.TagId == 65407)
						{
							error = ERROR.L7UnknownCmdGrp;
						}
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.Message);
					error = ERROR.Failed;
				}
			}
			else
				error = ERROR.CHSClosed;
			if (error != ERROR.Ok)
			{
				System.Diagnostics.Trace.WriteLine("SyncFileStartStopFailed: " + System.Enum.GetName(typeof(ERROR), error));
			}
			return error == ERROR.Ok;
		}

		public void Wink()
		{
			// Service 1/8 with request type 1 in tag 87. A reply without a result tag counts as a
			// failure and throws.
			ITaggedServiceWriter write = CreateService(0x1, 0x8);
			IDataNodeWriter writeType = ((IComplexNodeWriter)write).AddDataTag(87, ContentAlignment.Align40);
			writeType.Write((uint)1);
			writeType.AlignWithFillByte(0);

			IServiceReader reader = ExecuteService(write);
			
			ERROR iscerr = ERROR.Failed;
			foreach (IServiceTagReader tag in reader)
			{
				if (tag.TagId == 1)
					iscerr = (ERROR)tag.ReadUShort();
				else if (tag.TagId == 65407)
					iscerr = ERROR.L7UnknownCmdGrp;
			}
			if (iscerr != ERROR.Ok)
			{
				throw new OnlineManagerException(Strings.WinkFailed + " " + OnlineUtility.GetResultExceptionString(iscerr));
			}
		}

		public DeviceOperatingMode OperatingMode
		{
			get
			{
				// Outside a live connection the last stored mode is hidden and Unknown is
				// returned.
				if ((_bConnected) && (_bDisposed == false) && (_bInDisconnect == false))
					return _operatingMode;
				return DeviceOperatingMode.Unknown;
			}
		}

		private void UpdateOperatingModeAsync()
		{
			// Polls the mode with service 1/7 from the timer, at most one request at a time. The
			// flag set here is cleared by the callback, or here when sending fails, which also
			// sets the mode to Unknown.
			if (IsConnected && _bDisposed == false && _bOperatingModeSupported == true && _bInDisconnect == false && _bInUpdatingOperatingMode == false)
			{
				try
				{
					_bInUpdatingOperatingMode = true;

					ITaggedServiceWriter write = CreateService(0x1, 0x7);
					IAsyncResult res = BeginExecuteService(write, new AsyncCallback(UpdateOperatingModeCallback), null);

					if (res.CompletedSynchronously)
						UpdateOperatingModeCallback(res);
				}
				catch
				{
					_bInUpdatingOperatingMode = false;
					_operatingMode = DeviceOperatingMode.Unknown;
				}
			}
		}

		private void UpdateOperatingModeCallback(IAsyncResult asyncResult)
		{
			// Takes the first tag 84 as the new mode; any error, or a reply without that tag,
			// gives Unknown.
			bool bUnknown = true;

			if (asyncResult != null)
			{
				try
				{
					foreach (IServiceTagReader tag in EndExecuteService(asyncResult))
					{
						if (tag.TagId == 84)	// operating mode
						{
							_operatingMode = (DeviceOperatingMode)tag.ReadUInt();
							bUnknown = false;
							break;
						}
					}
				}
				catch { }
			}

			if (bUnknown)
			{
				_operatingMode = DeviceOperatingMode.Unknown;
			}

			_bInUpdatingOperatingMode = false;
		}

		public void SwitchOperatingMode(DeviceOperatingMode mode)
		{
			if (!IsConnected)
			{
				Helper.ThrowDeviceNotConnectedException();
			}

			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				// this method needs a primary project for insuring save operating mode...
				throw new InvalidOperationException("Called without a primary project!");
			}

			// Debug can always be requested. Locked and Operational only follow Debug as last seen
			// by this object, and Operational also needs the checks in
			// PrecheckRequirementsForSwitchingToOperationalMode. Any other mode is rejected.
			switch (mode)
			{
				case DeviceOperatingMode.Debug:							// switching to debug mode
					SendOperatingModeService(mode);
					return;

				case DeviceOperatingMode.Locked:						// switching to locked mode
				{
					if (_operatingMode != DeviceOperatingMode.Debug)	// only allowed to switch from debug mode
					{
						throw new InvalidOperationException(Strings.ErrNotSupported);
					}
					SendOperatingModeService(mode);
				}
					return;

				case DeviceOperatingMode.Operational:					// switching to operational mode
				{
					if (_operatingMode != DeviceOperatingMode.Debug)	// only allowed to switch from debug mode
					{
						throw new InvalidOperationException(Strings.ErrNotSupported);
					}
					PrecheckRequirementsForSwitchingToOperationalMode();
					SendOperatingModeService(mode);
				}
					return;
			}

			throw new InvalidOperationException(Strings.ErrNotSupported);
		}

		private void SendOperatingModeService(DeviceOperatingMode mode)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// Service 1/6 with the mode in tag 84. The local mode is updated only when a tag 1
			// with value 0 comes back; otherwise an exception names the requested mode.
			ITaggedServiceWriter write = CreateService(0x1, 0x6);
			IDataNodeWriter writeOperatingMode = ((IComplexNodeWriter)write).AddDataTag(84, ContentAlignment.Align40);
			writeOperatingMode.Write((uint)mode);
			writeOperatingMode.AlignWithFillByte(0);

			IServiceReader read = ExecuteService(write);

			bool bFailed = true;
			foreach (IServiceTagReader tag in read)
			{
				// The short-circuit makes ReadUShort run only for tag 1.
				if ((tag.TagId == 1) && (tag.ReadUShort() == 0))
				{
					_operatingMode = mode;
					bFailed = false;
				}
			}
			if (bFailed)
			{
				string stModeString = Strings.OperatingModeDebug;
				if(mode == DeviceOperatingMode.Locked)
					stModeString = Strings.OperatingModeLocked;
				else if(mode == DeviceOperatingMode.Operational)
					stModeString = Strings.OperatingModeOperational;

				throw new OnlineManagerException(string.Format(Strings.FailedSettingNewOperatingMode, stModeString.ToUpperInvariant()));
			}
		}

		private void PrecheckRequirementsForSwitchingToOperationalMode()
		{
			bool bError = false;
			// Collects every problem into one message instead of stopping at the first, and throws
			// once at the end.
			string stError = string.Format(Strings.FailedSettingNewOperatingMode, Strings.OperatingModeOperational.ToUpperInvariant()) + Environment.NewLine + Environment.NewLine;

			//
			// All applications must be in run mode to get RTS into operational mode
			//-----------------------------------------------------------------------
			int nCountAppsInPrj = 0;
			int nCountApps = 0;

			ApplicationState[] arrStates;
			string[] stApplications;
			IOnlineApplicationInfo[] arrAppInfos;

			// Both lists are read, and the second call replaces the names from the first. The
			// comparison below runs only when names, states and infos have the same length.
			this.ReadApplicationList(out stApplications, out arrStates);
			this.ReadApplicationList2(out stApplications, out arrAppInfos);

			if (stApplications != null &&
				arrStates != null &&
				stApplications.Length == arrStates.Length &&
				arrAppInfos.Length == arrStates.Length)
			{
				for (int i = 0; i < stApplications.Length; i++)
				{
					// Boot project used to create a info object with all null fields set. Ignore this application.
					if ((arrAppInfos[i].ProjectName != null) || (arrAppInfos[i].Profile != null) || (arrStates[i] != ApplicationState.Bootable))
					{
						// An entry is counted unless it is Bootable with neither a project name
						// nor a profile, and every counted entry must be Running.
						nCountApps++;

						if (arrStates[i] != ApplicationState.Running)
						{
							stError += string.Format(Strings.ErrAppNotInRun, stApplications[i]) + Environment.NewLine;
							bError = true;
						}
					}
				}
			}

			//
			// Any ative or configured applications downloaded from local project
			//--------------------------------------------------------------------------------
			int nPrjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// For each application object in the project, the parent chain is walked up to the
			// first device; only applications under this device are checked and counted.
			foreach (System.Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(nPrjHandle))	// with status unchanged
			{
				IMetaObjectStub metaobj = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrjHandle, guidObject);
				if (typeof(IApplicationObject).IsAssignableFrom(metaobj.ObjectType))
				{
					string stAppName = metaobj.Name;
					while (metaobj.ParentObjectGuid != System.Guid.Empty)
					{
						// no GetObjectToRead() for stubs if below application
						metaobj = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrjHandle, metaobj.ParentObjectGuid);

						if (typeof(IDeviceObject).IsAssignableFrom(metaobj.ObjectType))
						{
							if (metaobj.ObjectGuid != _guidDeviceObject)
								break;	// The device is not the correct one

							nCountAppsInPrj++;

							//
							// No force variables and no values
							// no Flow control enabled
							// no Simulation mode enabled
							// no onetimedisable breakpoint
							//-------------------------------------
							IOnlineApplication18 oa = APEnvironment.OnlineMgr.GetApplication(guidObject) as IOnlineApplication18;
							// Each application under this device is checked for forces, flow
							// trace, disallowed operating-state flags, enabled breakpoints, and
							// whether the device holds the same version as the project.
							if (oa == null)
							{
								stError += string.Format(Strings.ErrAppImplementationTooOld, stAppName, "IOnlineApplication18") + Environment.NewLine;
								bError = true;
								break;
							}

							if (oa.GetForcedVarRefs().Length > 0)
							{
								stError += string.Format(Strings.ErrAppHasActiveForces, stAppName) + Environment.NewLine;
								bError = true;
							}

							if ((oa.OperatingState & OperatingState.FlowTraceActive) > 0)
							{
								stError += string.Format(Strings.ErrAppIsFlowEnabled, stAppName) + Environment.NewLine;
								bError = true;
							}

							if (((oa.OperatingState & OperatingState.OutputsDisabled) > 0) ||
								((oa.OperatingState & OperatingState.ForcedOutputs) > 0) ||
								((oa.OperatingState & OperatingState.SimulationActive) > 0) ||
								((oa.OperatingState & OperatingState.Undefined) > 0) ||
								((oa.OperatingState & OperatingState.InputsWritable) > 0) ||
								((oa.OperatingState & OperatingState.InputsDisabled) > 0) ||
								((oa.OperatingState & OperatingState.PersistenceDataChanged) > 0) ||
								((oa.OperatingState & OperatingState.ForcedInputs) > 0) ||
								((oa.OperatingState & OperatingState.InsertWritable) > 0) ||
								((oa.OperatingState & OperatingState.ResetActive) > 0) ||
								((oa.OperatingState & OperatingState.OutputsWritable) > 0) ||
								((oa.OperatingState & OperatingState.ReadOnlyKanelActive) > 0)
								)
							{
								stError += string.Format(Strings.ErrAppIsInWrongOperatingState, stAppName) + Environment.NewLine;
								bError = true;
							}

							IBP[] bps = APEnvironment.BPMgr.GetBreakpoints(oa.ApplicationGuid);
							if ((bps != null) && (bps.Length > 0))
							{
								foreach (IBP bp in bps)
								{
									if (bp.IsEnabled)
									{
										stError += string.Format(Strings.ErrAppHasActiveBreakpoint, stAppName) + Environment.NewLine;
										bError = true;
										break;
									}
								}
							}

							//
							// App project must not be dirty and should be the last one that was downloaded
							//------------------------------------------------------------------------------
							if (oa == null)
								break;	// No application interface...

							bool bSameVer = false;
							bool bLoginFailed = false;
							{
								bool bLogoutNeeded = false;
								// A temporary login is made only when the application was not
								// logged in, and it is undone after the consistency check. A
								// failed login counts as a version mismatch.
								if (!oa.IsLoggedIn)
								{
									// BEGIN oa.Login
									try
									{
										bLoginFailed = !oa.Login(false);
										if (!bLoginFailed)
										{
											bLogoutNeeded = true;
										}
									}
									catch
									{
										bLoginFailed = true;
									}
								}
								if (!bLoginFailed)
								{
									oa.CheckFileConsistency(out bSameVer, out _);

									if (bLogoutNeeded)
									{
										oa.Logout();
									}
								}

								if ((bSameVer == false) || bLoginFailed)
								{
									stError += string.Format(Strings.ErrBootProjectDoesNotMatch, stAppName) + Environment.NewLine;
									bError = true;
								}
								// Leaves the parent walk after the first device ancestor.
								break;
							}

						}
					}
				}
			}

			// A difference between the counted device entries and this device's applications in
			// the project is reported as well.
			if (nCountApps != nCountAppsInPrj)
			{
				stError += Environment.NewLine + string.Format("Number of applications on the device ({0}) and in the project ({1}) is different.", nCountApps.ToString(), nCountAppsInPrj.ToString()) + Environment.NewLine;
				bError = true;
			}

			if (bError)
				throw new OnlineManagerException(stError);
		}

		#endregion

		public event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;

		public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName, out System.Version runtimeVersion)
		{
			// Queries the runtime with an all-zero identity and builds an identification from its
			// reply. Returns null when the runtime answers with the unsupported-service tag or
			// when anything throws; out names stay empty for tags the runtime did not send.
			runtimeVersion = new System.Version("0.0.0.0");

			ITaggedServiceWriter write;

			IDeviceIdentification objectIdent = null;
			stDeviceName = string.Empty;
			stVendorName = string.Empty;
			stNodeName = string.Empty;
			uint dwType = 0;
			uint dwId = 0;
			uint dwVersion = 0;
			uint dwRTSVersion = 0;

			try
			{
				#region Check at runtime system
				write = CreateService(0x1, 0x1);

				//add device id, device type or planned device name
				IDataNodeWriter writeSystemId = ((IComplexNodeWriter)write).AddDataTag(1, ContentAlignment.Align40);
				writeSystemId.Write(dwType);
				writeSystemId.Write(dwId);
				writeSystemId.Write(dwVersion);

				ERROR error = ERROR.NoObject;
				foreach (IServiceTagReader tag in ExecuteService(write))
				{
					switch (tag.TagId)
					{
						case 5:	// error
							{
								error = (ERROR)tag.ReadUShort();
								break;
							}
						case 1:	// report id
							{
								dwType = tag.ReadUInt();
								dwId = tag.ReadUInt();
								dwVersion = tag.ReadUInt();
								break;
							}
						case 2:	// report name
							{
								tag.ReadUInt();
								stDeviceName = tag.ReadString(Encoding.Unicode);
								break;
							}
						case 3:	// report vendor
							{
								tag.ReadUInt();
								stVendorName = tag.ReadString(Encoding.Unicode);
								break;
							}
						case 4:	// server name
							{
								tag.ReadUInt();
								stNodeName = tag.ReadString(Encoding.Unicode);
								break;
							}
						case 6:	// runtime system version
							{
								dwRTSVersion = tag.ReadUInt();
								if (dwRTSVersion > 0)
								{
									// The four bytes, from the most significant down, form the
									// version; for example 0x03050C00 gives 3.5.12.0. A value of 0
									// leaves 0.0.0.0.
									string stVersion = string.Format(
										"{0}.{1}.{2}.{3}",
										dwRTSVersion >> 24 & 0xff,
										dwRTSVersion >> 16 & 0xff,
										dwRTSVersion >> 8 & 0xff,
										dwRTSVersion & 0xff
									);

									runtimeVersion = new System.Version(stVersion);
								}
								break;
							}
						case 65407:	// unsupported service
							{
								error = ERROR.NotSupported;
								break;
							}
					}
				}

				if (error == ERROR.NotSupported)
				{
					//we cannot determine the firmware version of the connected device
					return null;
				}

				string stTargetId = string.Format("{0:X4} {1:X4}", (dwId >> 16) & 0xFFFF, dwId & 0xFFFF);
				string stTargetVersion = String.Format("{0}.{1}.{2}.{3}", (dwVersion >> 24) & 0xFF, (dwVersion >> 16) & 0xFF, (dwVersion >> 8) & 0xFF, (dwVersion) & 0xFF);
				objectIdent = APEnvironment.DeviceRepository.CreateDeviceIdentification((int)dwType, stTargetId, stTargetVersion);
				#endregion
			}
			catch { }
			return objectIdent;
		}

		public void ResetLoggedOnUser()
		{
			// Clears both the current and the last-valid credentials, so a cancelled prompt later
			// has nothing to restore.
			_stUsername = "";
			_stPassword = "";
			_stUsernameLastValid = "";
			_stPasswordLastValid = "";
		}

		public void SetLoggedOnUser(string stUser, string stPassword)
		{
			CodeAccessSecurity.AssertCallerHasKeyFlag("LoggedOnPassword");
			// Sets the current and last-valid credentials together, so they are also what a
			// cancelled prompt restores.
			this._stUsername = stUser;
			this._stPassword = stPassword;
			this._stUsernameLastValid = stUser;
			this._stPasswordLastValid = stPassword;
		}

		public bool SendEchoService(bool bSendPayload, out TimeSpan duration, out int nPayloadSize)
		{
			duration = new TimeSpan(0, 0, 0);
			bool bRet = false;
			nPayloadSize = 0;

			// Returns false when not connected, disposed, disconnecting, or on any service error;
			// the measured round trip is only valid when it returns true.
			if ((IsConnected == false) ||
				(_bDisposed) || (_bInDisconnect))
			{
				return false;
			}

			try
			{
				ITaggedServiceWriter write = CreateService(0x1, 0x5);
				if (bSendPayload)
				{
					// The payload is the free space rounded down to a multiple of 4, minus 20
					// bytes: 1000 free bytes give 980, and 1003 give 980 as well.
					nPayloadSize = ((IServiceNodeWriter)write).AvailableBytes - (((IServiceNodeWriter)write).AvailableBytes % 4) - 20;
					// Tell the device how much payload it should send back.
					((IComplexNodeWriter)write).AddDataTag(81, ContentAlignment.Align40).Write(nPayloadSize);
					// Add the payload. Note there are only '0x00' bytes.
					((IComplexNodeWriter)write).AddDataTag(83, ContentAlignment.Align40).Write(new byte[nPayloadSize]);
					// Tell the device, how many bytes of request data will be sent back.
					((IComplexNodeWriter)write).AddDataTag(82, ContentAlignment.Align40).Write(nPayloadSize);
				}

				// Timing uses UTC ticks around the blocking call, so it includes any credentials
				// prompt or login that the reply causes.
				long lTicks1 = DateTime.UtcNow.Ticks;

				ExecuteService(write);

				long lTicks2 = DateTime.UtcNow.Ticks;
				duration = new TimeSpan(lTicks2 - lTicks1);
				if (bSendPayload)
				{
					System.Diagnostics.Trace.WriteLine("[Echo service] Duration (with " + nPayloadSize + "bytes payload): " + duration.TotalMilliseconds.ToString("F0", System.Globalization.CultureInfo.InvariantCulture) + "ms");
				}
				else
				{
					System.Diagnostics.Trace.WriteLine("[Echo service] Duration: " + duration.TotalMilliseconds.ToString("F0", System.Globalization.CultureInfo.InvariantCulture) + "ms");
				}
				bRet = true;
			}
			catch
			{
			}
			return bRet;
		}

		#region IOnlineDevice19 Members

		public void DownloadCert(System.Security.Cryptography.X509Certificates.X509Certificate2 cert, OnlineX509TrustLevel trustLevel, object backend = null)
		{
			ERROR error = ERROR.NotSupported;

			// Service 34/1 with the trust level (tag 1) and the certificate exported in DER form
			// (tag 5).
			if (cert == null)
				throw new ArgumentOutOfRangeException("cert");

			// create request
			ITaggedServiceWriter writeRequest = this.CreateService(34, 1);

			// add Store
			((IComplexNodeWriter)writeRequest).AddDataTag(1, ContentAlignment.Align40).Write((uint)trustLevel);

			// add data
			IDataNodeWriter tagCert = ((IComplexNodeWriter)writeRequest).AddDataTag(5, ContentAlignment.Align40);
			tagCert.Write(cert.Export(X509ContentType.Cert));
			tagCert.AlignWithFillByte(0);

			// receive response
			IServiceReader service = this.ExecuteService(writeRequest);

			// parse response
			switch (service.Header.CommandGroup)
			{				
				// The error starts as NotSupported and is replaced only by tag 65407 in a reply of
				// command group 162, so success needs that tag with Ok; any other reply throws.
				case 162U:
					foreach (IServiceTagReader tag in service)
					{
						switch (tag.TagId)
						{
							case 65407:
                                error = ( ERROR )tag.ReadUShort();
								break;
						}
					}
					break;
			}

			// generate exception on error
			if ((ERROR.Ok != error))
			{
				OnlineUtility.ThrowResultException(error);
			}
		}

		public X509Certificate2 UploadCert(byte[] byPlcThumbprint, OnlineX509TrustLevel trustLevel, object backend = null)
		{
			X509Certificate2 cert = null;
            ERROR error = ERROR.NotSupported;

			// Thumbprints shorter than 20 bytes are rejected before anything is sent.
			if (byPlcThumbprint == null || byPlcThumbprint.Length < 20)
				throw new ArgumentOutOfRangeException("byPlcThumbprint");

			// create request
			ITaggedServiceWriter writeRequest = this.CreateService(34, 2);

			// add Trust Level
			((IComplexNodeWriter)writeRequest).AddDataTag(1, ContentAlignment.Align40).Write((uint)trustLevel);

			// add PLC thumbprint
			IDataNodeWriter tagPLCThumbprint = ((IComplexNodeWriter)writeRequest).AddDataTag(4, ContentAlignment.Align40);
			tagPLCThumbprint.Write(byPlcThumbprint);
			tagPLCThumbprint.AlignWithFillByte(0);  // align minvles for string

			// receive response
			IServiceReader service = this.ExecuteService(writeRequest);

			// parse response
            switch ( service.Header.CommandGroup )
			{
				case 162U:
					foreach (IServiceTagReader tag in service)
					{
						switch (tag.TagId)
						{
							case 5:
								byte[] byX509Cert = tag.ReadBytes();
								// The certificate is imported into the custom type, which also
								// keeps the device's thumbprint bytes.
								cert = new X509CustomCertificate2();
								cert.Import(byX509Cert);
								((X509CustomCertificate2)cert).UpdatePlcThumbprint(byPlcThumbprint);
								break;

							case 65407:
								error = (ERROR)tag.ReadUShort();
								break;
						}
					}
					break;
			}

			// generate exception on error
            if ((ERROR.Ok != error))
            {
                OnlineUtility.ThrowResultException(error);
            } 

			return cert;
		}

		public void DeleteCert(byte[] byPlcThumbprint, OnlineX509TrustLevel trustLevel, bool bDeletePrivateKey, object backend = null)
		{
			ERROR error = ERROR.NotSupported;

			if (byPlcThumbprint == null || byPlcThumbprint.Length < 20)
				throw new ArgumentOutOfRangeException("byPlcThumbprint");

			ITaggedServiceWriter writeRequest = this.CreateService(34, 3);

			// add Trust Level
			((IComplexNodeWriter)writeRequest).AddDataTag(1, ContentAlignment.Align40).Write((uint)trustLevel);

			// add PLC thumbprint
			IDataNodeWriter tagPLCThumbprint = ((IComplexNodeWriter)writeRequest).AddDataTag(4, ContentAlignment.Align40);
			tagPLCThumbprint.Write(byPlcThumbprint);
			tagPLCThumbprint.AlignWithFillByte(0);  // align minvles for string

			// Tag 23 set to 1 asks the device to delete the private key as well; without it the
			// tag is left out.
			if (bDeletePrivateKey)
			{
				((IComplexNodeWriter)writeRequest).AddDataTag(23, ContentAlignment.Align40).Write((uint)(1));
			}

			// receive response
			IServiceReader service = this.ExecuteService(writeRequest);

			// parse response
			switch (service.Header.CommandGroup)
			{
				case 162U:
					foreach (IServiceTagReader tag in service)
					{
						switch (tag.TagId)
						{
							case 65407:
								error = (ERROR)tag.ReadUShort();
								break;
						}
					}
					break;
			}

			// generate exception on error
			if ((ERROR.Ok != error))
			{
				OnlineUtility.ThrowResultException(error);
			}
		}

		public void MoveCert(byte[] byPlcThumbprint, OnlineX509TrustLevel trustLevel, OnlineX509TrustLevel trustLevelDestination, object backend = null, object backendDestination = null)
		{
			ERROR error = ERROR.NotSupported;

			if (byPlcThumbprint == null || byPlcThumbprint.Length < 20)
				throw new ArgumentOutOfRangeException("byPlcThumbprint");

			// Service 34/4: source trust level in tag 1, thumbprint in tag 4 and destination trust
			// level in tag 7.
			ITaggedServiceWriter writeRequest = this.CreateService(34, 4);

			// add Trust Level
			((IComplexNodeWriter)writeRequest).AddDataTag(1, ContentAlignment.Align40).Write((uint)trustLevel);

			// add PLC thumbprint
			IDataNodeWriter tagPLCThumbprint = ((IComplexNodeWriter)writeRequest).AddDataTag(4, ContentAlignment.Align40);
			tagPLCThumbprint.Write(byPlcThumbprint);
			tagPLCThumbprint.AlignWithFillByte(0);  // align minvles for string

			// add Trust Destination
			((IComplexNodeWriter)writeRequest).AddDataTag(7, ContentAlignment.Align40).Write((uint)trustLevelDestination);

			// receive response
			IServiceReader service = this.ExecuteService(writeRequest);

			// parse response
			switch (service.Header.CommandGroup)
			{
				case 162U:
					foreach (IServiceTagReader tag in service)
					{
						switch (tag.TagId)
						{
							case 65407:
								error = (ERROR)tag.ReadUShort();
								break;
						}
					}
					break;
			}

			// generate exception on error
			if ((ERROR.Ok != error))
			{
				OnlineUtility.ThrowResultException(error);
			}
		}

		public X509Certificate2Collection ListCerts(OnlineX509TrustLevel trustLevel, object backend = null)
		{
			X509Certificate2Collection certs = new X509Certificate2Collection();
			// Fills the collection page by page through ListCertsRecursively, starting without a
			// thumbprint.
			ListCertsRecursively(trustLevel, certs, null);
			return certs;
		}

		private ERROR ListCertsRecursively(OnlineX509TrustLevel trustLevel, X509Certificate2Collection certs, byte[] byLastReceivedThumbprint)
		{
			// Each call requests one page and passes the last thumbprint received, so the device
			// continues after it. Certificates (tag 5) and thumbprints (tag 4) are paired by
			// position, and a page is added only when both counts match. EntriesRemaining triggers
			// the next page; the final result must be Ok or the call throws, and a reply without
			// tag 65407 throws NotSupported.
			ERROR error = ERROR.NotSupported;

			// create request
			ITaggedServiceWriter writeRequest = this.CreateService(34, 5);

			// add Trust Level
			((IComplexNodeWriter)writeRequest).AddDataTag(1, ContentAlignment.Align40).Write((uint)trustLevel);

			// add PLC thumbprint
			if (byLastReceivedThumbprint != null)
			{
				IDataNodeWriter tagPLCThumbprint = ((IComplexNodeWriter)writeRequest).AddDataTag(4, ContentAlignment.Align40);
				tagPLCThumbprint.Write(byLastReceivedThumbprint);
				tagPLCThumbprint.AlignWithFillByte(0);  // align minvles for string
			}

			// receive response
			IServiceReader service = this.ExecuteService(writeRequest);

			// parse response
			byLastReceivedThumbprint = null;	// reset with respect to recursion
			IList<byte[]> byCerts = new LList<byte[]>();
			IList<byte[]> byCertVals = new LList<byte[]>();

			foreach (IServiceTagReader tag in service)
			{
				switch ( tag.TagId )
				{							
					case 5:
						byCerts.Add(tag.ReadBytes());
						break;

					case 4:
						byLastReceivedThumbprint = tag.ReadBytes();  
						byCertVals.Add(byLastReceivedThumbprint);
						break;

					case 65407:
                        error = ( ERROR )tag.ReadUShort();
						break;
				}
			}


			// convert the list of byte arrays to X509 cert collection    
			if (byCerts.Count == byCertVals.Count)
			{
				for (int i = 0; i < byCertVals.Count; i++)
				{
					X509CustomCertificate2 cert = new X509CustomCertificate2();
					cert.Import(byCerts[i]);
					cert.UpdatePlcThumbprint(byCertVals[i]);
					certs.Add(cert);
				}
			}

			// repeat query if device reported in outgoing answer that more data can be queried
			if (error == ERROR.EntriesRemaining) 
			{
				// Recursion depth grows with the number of pages, and the result of the last page
				// is the one checked below.
				error = this.ListCertsRecursively(trustLevel, certs, byLastReceivedThumbprint);
			}

            // generate exception on error
            if ((ERROR.Ok != error))
            {
                OnlineUtility.ThrowResultException(error);
            } 

			return error;
		}

		public IList<IOnlineX509Scenario> ListScenarios()
		{
			IList<IOnlineX509Scenario> scenarios = new LList<IOnlineX509Scenario>();
			ListScenariosRecursively(scenarios, UInt32.MaxValue /*Initialization value, no tag in query*/);			
			return scenarios;
		}

		private ERROR ListScenariosRecursively(IList<IOnlineX509Scenario> scenarios, uint uiLastReceivedID)
		{
			// Pages through scenarios like ListCertsRecursively, continuing after the last
			// scenario ID (tag 3). UInt32.MaxValue means the first page and sends no ID tag.
			ERROR error = ERROR.NotSupported;
			var encoding = Encoding.ASCII;
			
			// prepare request
			ITaggedServiceWriter writeRequest = this.CreateService(34, 6);

			if (uiLastReceivedID < UInt32.MaxValue)
			{
				((IComplexNodeWriter)writeRequest).AddDataTag(3, ContentAlignment.Align40).Write(uiLastReceivedID);
			}

			// receive answer
			IServiceReader service = this.ExecuteService(writeRequest);

			// parse answer
			foreach (IServiceTagReader tag in service)
			{
				switch (tag.TagId)
				{
					case 65407:
						error = (ERROR)tag.ReadUShort();
						break;

					case 129:

						// insert newly found entry in list, field TrustLevel is immutable and has already been set to ALL
						OnlineX509Scenario scenario = new OnlineX509Scenario();     // starts with defaults
						scenario.TrustLevel = OnlineX509TrustLevel.All;

						// Sub-tags are read in whatever order they arrive, and fields that are not
						// sent keep their defaults.
						IServiceTagEnumerator nestedEnumerator = tag.GetEnumerator();
						IList<string> lstKeyUsageExts = new LList<string>();

						// parse detail fields, nested service tags come in unknown order and count
						while (nestedEnumerator.MoveNext())
						{
							switch (nestedEnumerator.Current.TagId)
							{
								case 15:
									scenario.DnsName = nestedEnumerator.Current.ReadString(encoding);
									break;

								case 14:
									scenario.Email = nestedEnumerator.Current.ReadString(encoding);
									break;

								case 18:
									scenario.IpAddress = nestedEnumerator.Current.ReadString(encoding);
									break;

								case 19:
									scenario.RegisteredOidName = nestedEnumerator.Current.ReadString(encoding);
									break;

								case 16:
									scenario.Uri = nestedEnumerator.Current.ReadString(encoding);
									break;

								case 26:
									scenario.State |= OnlineX509CertStates.EnrollmentPending;
									break;

								case 25:
									scenario.State |= OnlineX509CertStates.KeyCreationPending;
									break;

								case 21:
									lstKeyUsageExts.Add(nestedEnumerator.Current.ReadString(encoding));
									break;

								case 20:
									scenario.KeyUsages = (System.Security.Cryptography.X509Certificates.X509KeyUsageFlags)nestedEnumerator.Current.ReadUInt();
									break;

								case 12:
									scenario.Subject = new System.Security.Cryptography.Oid(nestedEnumerator.Current.ReadString(encoding));
									break;

								case 13:
									scenario.SubjectReadableName = nestedEnumerator.Current.ReadString(encoding);
									break;

								case 4:
									// A non-empty thumbprint is stored, appended to PlcThumbprint
									// as upper-case hex pairs, and marks the scenario as enrolled;
									// for example bytes 0A 1B give "0A1B".
									byte[] byPlcThumbprint = nestedEnumerator.Current.ReadBytes();
									if (byPlcThumbprint != null && byPlcThumbprint.Length > 0)
									{
										scenario.UpdatePlcThumbprint(byPlcThumbprint);

										for (int i = 0; i < byPlcThumbprint.Length; i++)
										{
											scenario.PlcThumbprint += byPlcThumbprint[i].ToString("X2");    
										}
										scenario.State |= OnlineX509CertStates.Enrollment;
									}
									break;

								case 3:
									scenario.ID = nestedEnumerator.Current.ReadUInt();
									uiLastReceivedID = scenario.ID;   // remember the last received id to request the next entry from the device
									break;
								
								case 22:
									scenario.Component = nestedEnumerator.Current.ReadString(encoding);
									break;

								case 11:
									scenario.Description = nestedEnumerator.Current.ReadString(encoding);
									break;

								case 10:
									scenario.Name = nestedEnumerator.Current.ReadString(encoding);
									break;            
							}
						}

						// add the newly found Scenario to the list
						if (String.IsNullOrEmpty(scenario.Component) == false)      // remove entries without a component
						{
							if (lstKeyUsageExts.Count > 0)      // in the response the extentions come after the key usage
							{
								scenario.UpdateKeyUsageExtensions(lstKeyUsageExts);
							}

							// Entries without a component are dropped, but their ID still counts
							// as the last one received for paging.
							scenarios.Add(scenario);
						}     
					break;				
				}
			}

			// repeat query if device reported in outgoing answer that more data can be queried
			if (error == ERROR.EntriesRemaining) 
			{
				error = this.ListScenariosRecursively(scenarios, uiLastReceivedID);
			}

			// generate exception on error
            if ((ERROR.Ok != error))
            {
                OnlineUtility.ThrowResultException(error);
            } 

			return error;
		}

		public ushort CreateSelfSignedCert(uint uiScenarioID, uint uiKeyLength, uint uiValidDays, object backend = null)
		{
			ERROR error = ERROR.NotSupported;
			// 0xFFFF means "no handle received"; if the reply has no tag 27, the call throws
			// OperationDenied even after an Ok or Pending result.
			ushort usErrorHandle = 0xFFFF; 

			// Key lengths below 2048 bits are rejected before sending.
			if (uiKeyLength < 2048)
				throw new ArgumentOutOfRangeException("uiKeyLength", uiKeyLength, "Key length must be at least 2048bit.");
			
			// prepare request service
			ITaggedServiceWriter writeRequest = this.CreateService(34, 7);

			((IComplexNodeWriter)writeRequest).AddDataTag(3, ContentAlignment.Align40).Write(uiScenarioID);
			((IComplexNodeWriter)writeRequest).AddDataTag(9, ContentAlignment.Align40).Write(uiKeyLength);
			((IComplexNodeWriter)writeRequest).AddDataTag(24, ContentAlignment.Align40).Write(uiValidDays);
			
			// receive answer
			IServiceReader serviceResponse = this.ExecuteService(writeRequest);

			// parse answer
			foreach (IServiceTagReader tag in serviceResponse)
			{
				switch (tag.TagId)
				{
					case 27:
						usErrorHandle = tag.ReadUShort();
						break;

					case 65407:
						error = (ERROR)tag.ReadUShort();
						break;
				}
			}

			// Ok and Pending are both accepted, since key creation may still be running; the
			// returned handle can be passed to CheckCertOperation.
			switch (error)
			{
				case ERROR.Ok:
				case ERROR.Pending:       
					break;

				default:
					OnlineUtility.ThrowResultException(error);
					break;
			}

			// if the tag serrorHandle hasn't been returned, generate an exception
			if (0xFFFF == usErrorHandle)
			{
				OnlineUtility.ThrowResultException(ERROR.OperationDenied);
			}
			
			return usErrorHandle;
		}

		public byte[] CreateCertSigningRequest(uint uiScenarioID, uint uiKeyLength, object backend = null)
		{
			throw new NotImplementedException();
		}

		public OnlineX509CertStates CheckCertOperation(ushort usHandle, OnlineX509Operation operation, bool bIsSelfSignedOperation)
		{
			OnlineX509CertStates state = OnlineX509CertStates.OK;

            ERROR error = ERROR.NotSupported;
			// The operation is sent as one more than its enum value; for example enum value 0 goes
			// out as 1.
			uint uiOperation = ((uint)operation)+1;

			// prepare request service
			ITaggedServiceWriter writeRequest = this.CreateService(34, 9);

			((IComplexNodeWriter)writeRequest).AddDataTag(28, ContentAlignment.Align40).Write(uiOperation);
			((IComplexNodeWriter)writeRequest).AddDataTag(27, ContentAlignment.Align40).Write((uint)usHandle);

			// receive answer
			IServiceReader service = this.ExecuteService(writeRequest);

			// parse answer
			switch (service.Header.CommandGroup)
			{
				case 162U:
					foreach (IServiceTagReader tag in service)
					{
						switch (tag.TagId)
						{
							case 65407:
								error = ( ERROR )tag.ReadUShort();
								break;
						}
					}
					break;
			}

			// act based on the error values returned
			if (ERROR.Pending == error)
			{
				// Pending maps to key creation pending or enrollment pending, depending on the
				// operation kind; Ok gives Enrollment for self-signed operations and OK otherwise.
				// Other results, including NotSupported from a reply without tag 65407, also
				// return OK instead of throwing.
				if (bIsSelfSignedOperation)
				{
					state = OnlineX509CertStates.KeyCreationPending;
				}
				else
				{
					state = OnlineX509CertStates.EnrollmentPending;
				}
			}
			else if (ERROR.Ok == error)
			{
				// no other indication result but ok
				if (bIsSelfSignedOperation)
				{
					state = OnlineX509CertStates.Enrollment;
				}
			}

            return state;
		}

		#endregion

		#region class ProvideDeviceCredentialsArgs: Defintiion

		/// <summary>
		/// Argument class for the credentials request to the outside of the device object...
		/// </summary>
		public class ProvideDeviceCredentialsArgs : IProvideDeviceCredentialsArgs2, IOnlineManagerProvideCredentialsArgs
		{
			/// <summary>
			/// Default credential sources: everything except the default context and the protected
			/// profile. DoConnect narrows them for a password change and then restores this value.
			/// </summary>
			internal const CredentialSourceKind DEFAULT_SOURCE_KIND = CredentialSourceKind.All & ~(CredentialSourceKind.DefaultContext | CredentialSourceKind.ProtectedProfile);

			public ProvideDeviceCredentialsArgs(IDeviceAddress address, System.Guid deviceObjectGuid, int deviceObjectProjectHandle)
			{
				this._address = address;
				this._objectGuid = deviceObjectGuid;
				this._projectHandle = deviceObjectProjectHandle;
			}

			public IDeviceAddress Address
			{
				get
				{
					return this._address;
				}
			}

			public System.Guid DeviceObjectGuid
			{
				get
				{
					return this._objectGuid;
				}			
			}

			public int DeviceObjectProjectHandle
			{
				get
				{
					return this._projectHandle;
				}
			}

			/// <summary>
			/// Stores the exception that OnExecuteService or DoConnect rethrows after the prompt
			/// returns; null is rejected.
			/// </summary>
			public void Cancel(Exception ex)
			{
				if (ex == null)
					throw new ArgumentNullException("ex");
				this._ex = ex;
			}

			public Credentials Credentials
			{
				get
				{
					return this._credentials;
				}
				set
				{
					this._credentials = value;
				}
			}

			public string ObjectName
			{
				get
				{
					return this._stObjectName;
				}
				set
				{
					this._stObjectName = value;
				}
			}

			public uint ObjectRights
			{
				get
				{
					return this._uiObjectRights;
				}
				set
				{
					this._uiObjectRights = value;
				}
			}
			
			/// <summary>
			/// Only user/password credentials are requested, and OnExecuteService rejects anything
			/// else.
			/// </summary>
			public CredentialsType SupportedCredentialTypes
			{
				get
				{
					return CredentialsType.UserPassword;
				}
			}

			internal Exception Exception 
			{
				get 
				{ 
					return this._ex;
				}
				
				set
				{
					this._ex = value;
				}
			}

			public CredentialSourceKind PermittedSourceKinds 
			{
				get 
				{
					return _permittedSourceKinds;
				}
				
				set 
				{
					_permittedSourceKinds = value;
				}
			}

			public bool ContextQueried 
			{ 
				get; 
				set; 
			}

			private IDeviceAddress _address;
			private System.Guid _objectGuid;
			private int _projectHandle;
			private Credentials _credentials;
			private Exception _ex;
			private string _stObjectName;
			private uint _uiObjectRights;
			private CredentialSourceKind _permittedSourceKinds = DEFAULT_SOURCE_KIND;
		}

		#endregion

		/// <summary>
		/// State object of a synchronous service call that is executed by a worker thread.
		/// </summary>
		private class ServiceObject
		{
			/// <summary>
			/// Shared between ExecuteServiceSyncronously and the worker thread; Signal is set to
			/// null under _lockSyncState once the caller stops waiting.
			/// </summary>
			public ServiceObject(System.Guid id, ManualResetEvent manualResetEvent, IServiceWriter serviceWriter)
			{
				this._id = id;
				this._signal = manualResetEvent;
				this._writer = serviceWriter;
			}

			internal IServiceReader Reader
			{
				get
				{
					return this._reader;
				}
				set
				{
					this._reader = value;
				}
			}

			internal ManualResetEvent Signal
			{
				get
				{
					return this._signal;
				}
				set
				{
					this._signal = value;
				}
			}

			internal IServiceWriter Writer
			{
				get
				{
					return this._writer;
				}
			}

			internal System.Guid ID
			{
				get
				{
					return this._id;
				}
			}

			internal Exception ServiceException
			{
				get
				{
					return this._ex;
				}
				set
				{
					this._ex = value;
				}
			}

			private IServiceReader _reader;
			private ManualResetEvent _signal;
			private IServiceWriter _writer;
			private Exception _ex;
			private System.Guid _id = System.Guid.Empty;
		}

		/// <summary>
		/// Marker passed as state by DeviceLogin, so OnExecuteService can tell the login request
		/// from ordinary services and does not resend it.
		/// </summary>
		private class DeviceLoginState
		{
		}

	}
}
