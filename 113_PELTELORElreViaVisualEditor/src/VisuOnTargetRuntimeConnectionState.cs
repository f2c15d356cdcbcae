/*
 * Implements the states of a connection to a visualization running on a target device, where each
 * state decides what the connection's operations do and which state follows. A connection starts
 * offline, and Connect resolves the application's online device, stores it on the connection for
 * the later states, and registers a client. It then moves to a connecting state whose Windows
 * Forms timer polls every 300 ms until registration is confirmed. The running state fetches paint
 * data, possibly over several calls that share a continuation object, and removes the client on
 * disconnection. Failures lead to an error state that installs itself as current state and raises
 * the error notification when constructed.
 */
using System;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	#region RuntimeConnectionState base class
	/// <summary>
	/// Base class for all possible VisuOnTarget states
	/// </summary>
	internal abstract class VisuOnTargetRuntimeConnectionStateBase : RuntimeConnectionStateBase
	{
		protected VisuOnTargetRuntimeConnectionStateBase( VisuOnTargetRuntimeConnection connection )
			: base( connection )
		{
		}

		/// <summary>
		/// The downcast holds because the only constructor takes a VisuOnTargetRuntimeConnection
		/// and hands it to the base constructor.
		/// </summary>
		protected VisuOnTargetRuntimeConnection VisuOnTargetConnection
		{
			get { return ( VisuOnTargetRuntimeConnection )Connection; }
		}

		public override string ErrorMessage
		{
			get { return null; }
		}

		public override RuntimeConnnectionErrorStates ErrorReasons
		{
			get { return RuntimeConnnectionErrorStates.None; }
		}

		/// <summary>
		/// Default for states that hold no registered client: a disconnection leads back to a fresh
		/// offline state. The connecting and running states do their own cleanup before calling
		/// this.
		/// </summary>
		public override void Disconnected( out RuntimeConnectionStateBase followUp )
		{
			followUp = new VisuOnTargetOfflineState( VisuOnTargetConnection );
		}

		public override bool Connected
		{
			get { return false; }
		}

		public override bool RunningConnection
		{
			get { return false; }
		}

		/// <summary>
		/// Only the running state answers paint data requests; in the other states derived from
		/// this class a call is rejected with an exception.
		/// </summary>
		public override InputCommandBuffer SendGetPaintData( EventDescription ed,
			out RuntimeConnectionStateBase followUp )
		{
			throw new InvalidOperationException( "The method SendGetPaintData must not be called on the current state" );
		}

		public override bool SendGetPaintDataFinished
		{
			get { throw new InvalidOperationException( "The method SendGetPaintDataFinished must not be called on the current state" ); }
		}

		public override bool PostEventSupported
		{
			get { return false; }
		}

		/// <summary>
		/// PostEventSupported reports false, so callers can check it before calling this.
		/// </summary>
		public override void PostEvent( EventDescription ed, out RuntimeConnectionStateBase followUp )
		{
			throw new NotSupportedException( "The method PostEvent is not supported" );
		}
	}
	#endregion RuntimeConnectionState base class

	#region VisualizationOffline state
	/// <summary>
	/// VisuOnTargetConnection state if connected to visu on target
	/// </summary>
	internal class VisuOnTargetOfflineState : VisuOnTargetRuntimeConnectionStateBase
	{
		public VisuOnTargetOfflineState( VisuOnTargetRuntimeConnection connection )
			: base( connection )
		{
		}

		/// <summary>
		/// Resolves what the later states need, in order: the application object for its name, the
		/// online application, then its device. Missing pieces throw OnlineConnectionException
		/// straight to the caller, while errors during client registration are turned into an error
		/// state in followUp.
		/// </summary>
		public override bool Connect( int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp )
		{
			//get needed target informations and check online state
			IMetaObject metaApp =
				SystemInstances.ObjectMgr.GetObjectToRead( SystemInstances.Engine.Projects.PrimaryProject.Handle, Connection.ApplicationGuid );

			Debug.Assert( metaApp != null );
			// The meta object's name is the fallback; an IApplicationObject4 supplies its
			// application name instead, and that is the name that gets registered.
			string stApplName = metaApp.Name;

			ApplicationObject.IApplicationObject4 appObj = metaApp.Object as ApplicationObject.IApplicationObject4;
			if ( appObj != null )
				stApplName = appObj.ApplicationName;

			IOnlineApplication onlineApp = SystemInstances.OnlineMgr.GetApplication( Connection.ApplicationGuid );
			if ( onlineApp == null )
				throw new OnlineConnectionException();

			IOnlineDevice onlineDevice = onlineApp.OnlineDevice;
			if ( onlineDevice == null )
				throw new OnlineConnectionException( "Could not obtain OnlineDevice" );

			// Assigned before registration because StartRegisterClient and every later state read
			// the device through this property, whose getter throws while it is unset. It stays
			// assigned even when registration fails.
			VisuOnTargetConnection.OnlineDevice = onlineDevice;
			try
			{
				//goto waiting state
				followUp = new VisuOnTargetConnectingState( VisuOnTargetConnection, StartRegisterClient( stApplName ) );
			}
			catch ( Exception ex )
			{
				// For example, a registration error code makes HandleRegisterClientResult throw
				// ClientRegistrationFailedException; this constructor maps it to
				// RegistrationFailed, takes the resource text as message and makes the error state
				// current.
				followUp = new RuntimeConnectionErrorState( Connection, ex );
			}

			return false;   //we aren't synchronous
		}

		public override RuntimeConnectionState ConnectionState
		{
			get { return RuntimeConnectionState.Offline; }
		}

		/// <summary>
		/// UInt32.MaxValue is reported while no client id is held; the error state returns the same
		/// value.
		/// </summary>
		public override uint ExternClientId
		{
			get { return UInt32.MaxValue; }
		}

		private uint StartRegisterClient( String stApplName )
		{
			VisuServiceHandler serviceHandler = new VisuServiceHandler( VisuOnTargetConnection.OnlineDevice );
			bool bNotSupported;
			// The returned number is either a client id or an error code;
			// HandleRegisterClientResult throws for error codes, so only a usable id is returned.
			uint externId = serviceHandler.RegisterClient( stApplName, out bNotSupported );

			HandleRegisterClientResult( externId, bNotSupported );

			return externId;
		}

        private void HandleRegisterClientResult( uint externId, bool bNotSupported )
		{	//externId is errorcode
			// Values below ErrorRangeStart are client ids; everything from ErrorRangeStart upward
			// is an error code.
			if ( externId < (uint)ExternalClientIds.ErrorRangeStart )
			{	//no error
				return;
			}

			//try to read resource string
            string stMessage;
			// A not-supported report takes precedence over whatever code was returned.
			if ( bNotSupported )
				stMessage = "RegisterClient_Error_Visunotsupported";
			else
			{
				switch ( ( ExternalClientIds )externId )
				{
					case ExternalClientIds.NoMoreMemory:
						stMessage = "RegisterClient_Error_NoMoreMemory";
						break;
					case ExternalClientIds.InvalidApplication:
						stMessage = "RegisterClient_Error_InvalidApplication";
						break;
					// These codes, and any code not listed, share the generic message.
					case ExternalClientIds.UpdateInterval:
					case ExternalClientIds.InvalidId:
					default:
						stMessage = "Registration_Error_Unknown";
						break;
				}
			}
			// stMessage is a key into the Strings resources, not the shown text; the looked-up
			// text becomes the exception message and later the error state's ErrorMessage.
			string stFullMessage = SystemInstances.Engine.ResourceManager.GetString( typeof( Strings ), stMessage );

			throw new ClientRegistrationFailedException( stFullMessage );
		}
	}
	#endregion Visualization offline state

    #region VisualizationConnecting state
    /// <summary>
    /// VisuOnTargetConnection state if visu on target is logged in, waiting for the id of the client
    /// </summary>
    internal class VisuOnTargetConnectingState : VisuOnTargetRuntimeConnectionStateBase
    {
        /// <summary>
        /// Client id from a registration that did not fail; polled until the target confirms it,
        /// then handed to the running state.
        /// </summary>
        private uint _uiExternId;

        private System.Windows.Forms.Timer _tmRegisterPolling = null;   //timer to query the clients external
        private bool _bDuringPollingId = false;                         //possible reentrancy guard for timer events
        private bool _bDisconnected = false;                             //indicates if this object has already been disconnected

        /// <summary>
        /// Constructing this state starts polling at once, so the first tick comes roughly 300 ms
        /// after the offline state creates it.
        /// </summary>
        public VisuOnTargetConnectingState( VisuOnTargetRuntimeConnection connection, uint uiExternId )
            : base( connection )
        {
            // Holds because the offline state only constructs this state after
            // HandleRegisterClientResult accepted the id.
            Debug.Assert( uiExternId < (uint)ExternalClientIds.ErrorRangeStart );

            _uiExternId = uiExternId;

            //start polling for external id
            _tmRegisterPolling = new Timer();
            // The Windows Forms timer raises Tick on the thread that pumps messages, so polling
            // runs there rather than on a worker thread.
            _tmRegisterPolling.Interval = 300;
            _tmRegisterPolling.Tick += new EventHandler( OnRegisterClientTick );
            _tmRegisterPolling.Start();
        }

        public override bool Connect( int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp )
        {
            throw new InvalidOperationException( "The method Connect must not be called on the VisuOnTargetConnectingState" );
        }

        public override void Disconnected( out RuntimeConnectionStateBase followUp )
        {
            // Polling stops first; the flag makes a tick handler that is still running end in the
            // offline state instead of the running or error state.
            KillGetClientIdTimer();
            _bDisconnected = true;

            base.Disconnected( out followUp );
        }

        public override bool Connected
        {
            get { return true; }    //we are currently connected
        }

        public override RuntimeConnectionState ConnectionState
        {
            get { return RuntimeConnectionState.RegisteringInVisualization; }
        }

        public override uint ExternClientId
        {
            get { return _uiExternId; }
        }
        
        /// <summary>
        /// Each tick asks the target whether the client is registered.
        /// ClientRegistrationNotFinishedException means keep waiting, a call that returns without
        /// throwing counts as finished, and any other exception ends polling. The new state is set
        /// directly on the connection because a timer callback has no followUp to return.
        /// </summary>
        private void OnRegisterClientTick( object sender, EventArgs e )
        {
            //guard against reentrancy (stop timer doesn't seem to stop the tick event, if GetClientId is too slow)
            if ( _bDuringPollingId )
                return;

            try
            {
                _bDuringPollingId = true;

                try
                {
                    VisuServiceHandler serviceHnd = new VisuServiceHandler( VisuOnTargetConnection.OnlineDevice );
                    serviceHnd.IsRegistered( _uiExternId );

                    // Stopped before the state changes so no further tick acts on this state
                    // object once it is replaced.
                    KillGetClientIdTimer();

                    if(_bDisconnected)
                        VisuOnTargetConnection.CurrentState = new VisuOnTargetOfflineState(VisuOnTargetConnection);
                    else
                        VisuOnTargetConnection.CurrentState = new VisuOnTargetRunningState(VisuOnTargetConnection, _uiExternId);
                }
                catch ( ClientRegistrationNotFinishedException )
                {   //Do absolutely nothing:  we simply wait for the next timer tick
                }
                catch ( Exception ex )
                {
                    // Any other failure also ends polling; the error state's constructor itself
                    // installs the state as current and raises the error notification.
                    KillGetClientIdTimer();

                    if ( _bDisconnected )
                        VisuOnTargetConnection.CurrentState = new VisuOnTargetOfflineState( VisuOnTargetConnection );
                    else
                        VisuOnTargetConnection.CurrentState = new RuntimeConnectionErrorState( VisuOnTargetConnection, ex );
                }
            }
            finally
            {
                _bDuringPollingId = false;
            }
        }

        /// <summary>
        /// Can be called repeatedly: after the first call the field is null and nothing happens. It
        /// is called from Disconnected and from both outcomes of the tick handler.
        /// </summary>
        private void KillGetClientIdTimer()
        {
            if ( _tmRegisterPolling != null )
            {
                _tmRegisterPolling.Stop();
                _tmRegisterPolling.Tick -= new EventHandler( OnRegisterClientTick );
                _tmRegisterPolling = null;
            }
        }
    }
    #endregion VisualizationConnecting state

	#region VisualizationRunning state
	/// <summary>
	/// VisuOnTargetConnection state if visu on target is responded with its ClientId
	/// </summary>
	internal class VisuOnTargetRunningState : VisuOnTargetRuntimeConnectionStateBase
	{
		private uint _uiExternId;                       // the id of the associated client

        /// <summary>
        /// Null means no paint data request is pending; GetPaintData updates it through ref across
        /// calls.
        /// </summary>
        private GetPaintDataContinuation _ContinuationInfo;   //continuation info for multiple requests

		public VisuOnTargetRunningState( VisuOnTargetRuntimeConnection connection, uint uiExternId )
			: base( connection )
		{
			_uiExternId = uiExternId;
		}

		public override bool Connect( int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp )
		{
			throw new InvalidOperationException( "Calling Connect on the VisuOnTargetRunningState is not allowed" );
		}

		/// <summary>
		/// Removal is skipped when the device is no longer connected, and RemoveClient ignores its
		/// own errors, so the change to the offline state in the base class follows either way.
		/// </summary>
		public override void Disconnected( out RuntimeConnectionStateBase followUp )
		{
			//remove client on disconnection
			if ( VisuOnTargetConnection.OnlineDevice.IsConnected )
				RemoveClient();

			base.Disconnected( out followUp );
		}

		public override bool Connected
		{
			get { return true; }    //we are currently connected
		}

		public override bool RunningConnection
		{
			get { return true; }    
		}

		public override uint ExternClientId
		{
			get { return _uiExternId; }
		}

		public override RuntimeConnectionState ConnectionState
		{
			get { return RuntimeConnectionState.RegisteredInVisualization; }
		}

		public override InputCommandBuffer SendGetPaintData( EventDescription ed,
			out RuntimeConnectionStateBase followUp )
		{
			if ( ed == null )
				throw new ArgumentNullException( "ed" );


			// A lost device connection gives an error state with ErrorReasons None and ShowError
			// false, and no data is returned.
			if ( !VisuOnTargetConnection.OnlineDevice.IsConnected )
			{
				followUp = new RuntimeConnectionErrorState( Connection, RuntimeConnnectionErrorStates.None, false );
				return null;
			}

			try
			{
				VisuServiceHandler serviceHnd = new VisuServiceHandler( VisuOnTargetConnection.OnlineDevice );
				// A non-null buffer ends the request; a null buffer leaves whatever continuation
				// GetPaintData stored for the next call.
				InputCommandBuffer ib = serviceHnd.GetPaintData( ed, ref _ContinuationInfo );
				if ( ib != null )
					_ContinuationInfo = null;   //we already have the data, so clear continuation info 

				// Successful calls keep this same state object, so the continuation survives to
				// the next call.
				followUp = this;
				return ib;
			}
			catch ( Exception ex )
			{
				// Any failure during the request ends in the error state, where MapError picks the
				// error kind from the exception type.
				followUp = new RuntimeConnectionErrorState( Connection, ex );
				return null;
			}
		}

		public override bool SendGetPaintDataFinished
		{
			// Finished exactly when no continuation is pending; a caller can repeat
			// SendGetPaintData while this is false.
			get { return _ContinuationInfo == null; }
		}

		private void RemoveClient()
		{
			try
			{
				VisuServiceHandler serviceHandler = new VisuServiceHandler( VisuOnTargetConnection.OnlineDevice );
				serviceHandler.RemoveClient( _uiExternId );
			}
			catch
			{
				//ignore any errors here
			}
		}
	}
	#endregion VisualizationRunning state

	#region VisualizationErrorState
	/// <summary>
	/// VisuOnTargetConnection state if any error occured. Used by the VisuOnTargetConnection to call the disconnect handlers. The user plugins in
	/// the renderer will be notified of this situation and may start an error handling. Use the ErrorMessage to show the error details.
	/// </summary>
	internal class RuntimeConnectionErrorState : RuntimeConnectionStateBase
	{
		private string _stErrorMsg;
		private RuntimeConnnectionErrorStates _error;
		/// <summary>
		/// Defaults to true; only the first constructor and MapError can turn it off.
		/// </summary>
		private bool _bShowError = true;

		/// <summary>
		/// Each constructor installs the new object as the connection's current state and raises
		/// the error notification, so merely creating one switches the connection, even before a
		/// followUp is assigned.
		/// </summary>
		public RuntimeConnectionErrorState( RuntimeConnectionBase connection, RuntimeConnnectionErrorStates error, bool bShowError )
			: base( connection )
		{
			_error = error;
			_bShowError = bShowError;
			_stErrorMsg = String.Empty;

			//set the error state as the current connection state
			Connection.CurrentState = this;

			//set error
			Connection.RaiseErrorStateSet( this );
		}

		public RuntimeConnectionErrorState( RuntimeConnectionBase connection, RuntimeConnnectionErrorStates error, string stErrorMsg )
			: base( connection )
		{
			if ( stErrorMsg == null )
				throw new ArgumentNullException( "stErrorMsg" );

			_error = error;
			_stErrorMsg = stErrorMsg;

			//set the error state as the current connection state
			Connection.CurrentState = this;

			//set error
			Connection.RaiseErrorStateSet( this );
		}

		public RuntimeConnectionErrorState( RuntimeConnectionBase connection, Exception exError )
			: base( connection )
		{
			if ( exError == null )
				throw new ArgumentNullException( "exError" );

			// Fills both message and error kind from the exception before notification handlers
			// can see the state.
			MapError( exError );

			//set the error state as the current connection state
			Connection.CurrentState = this;

			//set error
			Connection.RaiseErrorStateSet( this );
		}

		public override RuntimeConnectionState ConnectionState
		{
			get { return RuntimeConnectionState.Error; }
		}

		public override bool Connect( int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp )
		{
			throw new InvalidOperationException( "Calling Connect on the RunntimeConnectionErrorState is not allowed" );
		}

		/// <summary>
		/// Disconnecting does not leave the error state, so ErrorMessage and ErrorReasons stay
		/// readable.
		/// </summary>
		public override void Disconnected( out RuntimeConnectionStateBase followUp )
		{
			//stay in this state
			followUp = this;
		}

		public override uint ExternClientId
		{
			get { return UInt32.MaxValue; }
		}

		public override bool Connected
		{
			get { return false; }
		}

		public override bool RunningConnection
		{
			get { return false; }	
		}

		public override string ErrorMessage
		{
			get { return _stErrorMsg; }
		}

		public override RuntimeConnnectionErrorStates ErrorReasons
		{
			get { return _error; }
		}

		/// <summary>
		/// Reports finished so that a caller looping until completion stops here.
		/// </summary>
		public override bool SendGetPaintDataFinished
		{
			get { return true; }
		}

		public override InputCommandBuffer SendGetPaintData( EventDescription ed,
			out RuntimeConnectionStateBase followUp )
		{
			throw new InvalidOperationException( "Calling SendGetPaintData on the RunntimeConnectionErrorState is not allowed" );
		}

		public bool ShowError
		{
			get { return _bShowError; }
		}

		/// <summary>
		/// The message is always the exception's Message. For example, an OnlineManagerException
		/// gives OnlineError, a GetPaintdataDoNotShowException gives UnknownError with ShowError
		/// false, and any unlisted type gives UnknownError with ShowError left true.
		/// </summary>
		private void MapError( Exception ex )
		{
			Debug.Assert( ex != null );
			_stErrorMsg = ex.Message;

			if ( ex is Core.Online.OnlineManagerException )
			{
				_error = RuntimeConnnectionErrorStates.OnlineError;
			}
			else if ( ex is ClientRegistrationFailedException )
			{
				_error = RuntimeConnnectionErrorStates.RegistrationFailed;
			}
            else if ( ex is GetPaintdataDoNotShowException )
            {
                _error = RuntimeConnnectionErrorStates.UnknownError;
                _bShowError = false;
            }
			else
			{
				_error = RuntimeConnnectionErrorStates.UnknownError;
			}
		}

		public override bool PostEventSupported
		{
			get { return false; }
		}

		public override void PostEvent( EventDescription ed, out RuntimeConnectionStateBase followUp )
		{
			throw new NotSupportedException( "The method PostEvent is not supported" );
		}
	}
	#endregion VisualizationErrorState
}
