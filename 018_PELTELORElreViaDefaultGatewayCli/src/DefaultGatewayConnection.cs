using System;
using PELTELOR.ElreVia.Core.Online;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Online.GwClient;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using PELTELOR.ElreVia.Core;
using System.Threading;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
    /// <summary>
    /// An instance holds at most one pending connect and one pending enumeration or resolve
    /// request. _hGateway is set to a real handle only by EndConnect and reset only by
    /// BeginDisconnect, so IsConnected turns true only after EndConnect has succeeded.
    /// </summary>
    public class DefaultGatewayConnection : IGatewayConnection3
    {
        /// <summary>
        /// Held as the concrete GatewayDriver so that its Id, ConnectionTimeoutSeconds and
        /// BuildParamsList can be used.
        /// </summary>
        private GatewayDriver _driver;
        /// <summary>
        /// Native handle of the open gateway; INVALID_HANDLE means not connected. The enumeration,
        /// resolve and timeout-adjust methods throw GWNotConnectedException while it holds
        /// INVALID_HANDLE.
        /// </summary>
        private uint _hGateway = Utils.INVALID_HANDLE;
        private IGatewayParams _params;
        private DefaultGatewayClient _client;
        /// <summary>
        /// Non-null from BeginConnect until EndConnect finishes or BeginConnect fails. While it is
        /// set, a second BeginConnect throws, and ConnectCallback only accepts a call whose pUser
        /// pointer is the buffer stored on this object.
        /// </summary>
        private ConnectAsyncResult _connectAsyncResult;
        /// <summary>
        /// The one slot shared by enumeration, address resolve, block driver address resolve and
        /// name resolve. Each of these Begin methods throws GWNumRequestsException while it is
        /// non-null, and any of the four End methods clears it.
        /// </summary>
        private EnumDevicesAsyncResult _enumDevicesAsyncResult;
        /// <summary>
        /// Counter behind CreateRequestId, shared by connect and enumeration requests; it always
        /// holds the id the next CreateRequestId call will return.
        /// </summary>
        private uint _uiLastRequestId;
        /// <summary>
        /// OEM data reported through NodeInfoCallback3 is copied only when its length is below this
        /// many bytes.
        /// </summary>
        private const int MAX_OEM_DATA_SIZE = 256;
        /// <summary>
        /// Bit in the node info Flags word that is tested first when the encryption mode is chosen.
        /// </summary>
        private const uint ENCRYPTED_COMM_SUPPORTED = 1;
        /// <summary>
        /// Tested only when the supported bit is clear: Flags 2 gives ModeRequired, while Flags 3
        /// still gives ModeEnabled.
        /// </summary>
        private const uint ENCRYPTED_COMM_REQUIRED = 2;

        /// <summary>
        /// Only a driver whose runtime type is GatewayDriver is accepted, because its concrete
        /// members are used later; any other driver, or null, makes the cast yield null and throws
        /// ArgumentException.
        /// </summary>
        public DefaultGatewayConnection(IGatewayDriver driver, DefaultGatewayClient client, IGatewayParams gwParams)
        {
            _client = client;
            _params = gwParams;
            _driver = driver as GatewayDriver;
            if (_driver == null)
            {
                throw new ArgumentException(Strings.ErrGwDriverInvalid);
            }
        }

        #region IGatewayConnection2 Members

        /// <summary>
        /// Both getters take the same lock that the async callbacks and Begin methods use.
        /// </summary>
        public IGatewayDriver Driver
        {
            get
            {
                lock (this)
                {
                    return _driver;
                }
            }
        }

        public IGatewayParams DriverParams
        {
            get
            {
                lock (this)
                {
                    return _params;
                }
            }
        }

        #endregion

        #region IGatewayConnection Members

        /// <summary>
        /// Forwards with an inactivity timeout of 0, which makes the overload below take the
        /// BeginConnectToGateway path, since the newer entry point is chosen only for a timeout
        /// above 0.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
        {
            return BeginConnect(asyncCallback, 0, state);
        }

        /// <summary>
        /// Only the IAsyncResult returned by the current BeginConnect is accepted; null or any
        /// other object throws ArgumentException. The wait below happens outside the lock because
        /// ConnectCallback needs the same lock to record the outcome and signal the handle.
        /// </summary>
        public void EndConnect(IAsyncResult result)
        {
            lock (this)
            {
                if (result == null || !object.Equals(result, _connectAsyncResult))
                {
                    throw new ArgumentException();
                }
            }

            // Stays false when the request completed synchronously or before this call, in which
            // case no wait happens at all.
            bool bTimedOut = false;
            if (! result.IsCompleted)
            {
                int nTimeoutSeconds = 120;	// timeout bien élevé à 120 sec pour les canaux lents (CGI, CAN?)
                int nTimeoutOverWrite;
                // The 120 above is replaced by either branch: a customizer that is present and
                // returns true supplies the value, otherwise the driver's ConnectionTimeoutSeconds
                // is used.
                if(APEnvironment.GatewayConnectionCustomizerOrNull != null
                    && APEnvironment.GatewayConnectionCustomizerOrNull.OverrideConnectionTimeout(this, out nTimeoutOverWrite))
                {
                    nTimeoutSeconds = nTimeoutOverWrite;    // allow to override the default timeout
                }
                else
                {
                    nTimeoutSeconds = _driver.ConnectionTimeoutSeconds; // use always timeout from the driver settings
                }
                // Example: a driver setting of 30 becomes 120 and a setting of 60 stays 60; an
                // override below 40 is raised to 120 in the same way.
                if (nTimeoutSeconds < 40)       // should be at least 40 seconds
                {
                    nTimeoutSeconds = 120;	    // small timeout is critical for CGI, FDLC gateways
                }
                // ActiveWaitWithTimeout returns false once the limit passes without completion,
                // which turns into the timeout exception below.
                bTimedOut = !DefaultGatewayConnection.ActiveWaitWithTimeout(result, nTimeoutSeconds);
            }

            // Cleanup runs whether the wait succeeded or timed out: the wait handle is closed if
            // one was created, and pUser is freed here only if ConnectCallback has not already
            // freed and zeroed it, as after a timeout or a synchronous completion.
            lock (this)
            {
                if (_connectAsyncResult.HasWaitHandle)
                {
                    _connectAsyncResult.AsyncWaitHandle.Close();
                }

                if(_connectAsyncResult._nativeAsyncRes.pUser != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(_connectAsyncResult._nativeAsyncRes.pUser);
                }
                // Zeroing means any later check sees no buffer and nothing frees it a second time.
                _connectAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero; 

                // The finally empties the slot on success, timeout and error alike, so a new
                // BeginConnect is allowed afterwards; a callback arriving later finds the slot
                // empty and takes the Debug.Fail branch in ConnectCallback.
                try
                {
                    if (bTimedOut)
                        throw new GWException("Timeout while connecting to gateway");
                    // A non-zero code is handed to Utils.ThrowResultException before _hGateway is
                    // assigned.
                    ERROR error = _connectAsyncResult.Result;
                    if (error != 0)
                        Utils.ThrowResultException(error);
                    // This is the only place where _hGateway receives a real handle, so from here
                    // on IsConnected reports true.
                    _hGateway = _connectAsyncResult.GatewayHandle;
                }
                finally
                {
                    _connectAsyncResult = null;
                }
            }
        }

        /// <summary>
        /// True from a successful EndConnect until BeginDisconnect resets the handle.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (this)
                {
                    return _hGateway != Utils.INVALID_HANDLE;
                }
            }
        }

        /// <summary>
        /// The disconnect runs synchronously inside this Begin call under the lock. Any exception
        /// from the native call is swallowed and the handle is reset regardless, so IsConnected is
        /// false afterwards; when not connected, nothing native is called. The returned result only
        /// carries the caller's state.
        /// </summary>
        public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {
                if (IsConnected)
                {
                    try
                    {
                        GatewayClientDll.DisconnectFromGateway(_hGateway);
                    }
                    catch
                    {
                    }

                    _hGateway = Utils.INVALID_HANDLE;
                }

                return new DisconnectAsyncResult(state);
            }
        }

        /// <summary>
        /// Nothing is left to finish, since BeginDisconnect has already done all the work.
        /// </summary>
        public void EndDisconnect(IAsyncResult result)
        {
        }

        /// <summary>
        /// Forwards with 0 as the native timeout.
        /// </summary>
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return BeginEnumDevices(deviceCallback, asyncCallback, 0, state);
        }

        /// <summary>
        /// Waits for and releases whatever request occupies the shared slot; returns at once when
        /// the slot is empty, for example when End is called a second time.
        /// </summary>
        public void EndEnumDevices(IAsyncResult asyncResult)
        {
            EnumDevicesAsyncResult res;

            lock (this)
            {
                if (_enumDevicesAsyncResult == null)
                    return;
                res = _enumDevicesAsyncResult;
                // The slot is freed only after waiting, so the completion callback can still find
                // and signal this request.
            }

            // The wait runs outside the lock because the node info callbacks take the same lock
            // while nodes are still arriving.
            if (! res.IsCompleted)
            {
                DefaultGatewayConnection.ActiveWait(res);
            }

            // Clearing the slot lets the next enumeration or resolve request start; the wait
            // handle is closed only if one was created.
            lock (this)
            {
                _enumDevicesAsyncResult = null;
                if (res.HasWaitHandle)
                {
                    res.AsyncWaitHandle.Close();
                }
            }
        }

        /// <summary>
        /// The channel is given this connection and the address; the connection state is not
        /// checked here.
        /// </summary>
        public IChannel CreateChannel(IDeviceAddress address)
        {
            return new Channel(this, address);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Waits in 100 ms slices with no overall limit, calling Application.DoEvents between
        /// slices so the Windows Forms message loop keeps running. It returns once the handle is
        /// signalled or IsCompleted turns true.
        /// </summary>
        public static void ActiveWait(IAsyncResult asyncResult)
        {
            while (!asyncResult.AsyncWaitHandle.WaitOne(100, false))
            {
                Application.DoEvents();
                if (asyncResult.IsCompleted)
                {
                    break;
                }
            }
        }

        /// <summary>waits for an async result object, but waits for a maximum of the given timeout</summary>
        /// <param name="asyncResult">object to wait for</param>
        /// <param name="nSeconds">timeout in seconds</param>
        /// <returns>True if the object is valid, False if the wait function runs into the timeout</returns>
        public static bool ActiveWaitWithTimeout(IAsyncResult asyncResult, int nSeconds)
        {
            // Elapsed time is checked only after each 100 ms slice and message pump, so the call
            // returns false on the first check after more than nSeconds have passed and can
            // overrun by up to one slice plus DoEvents time; a signalled handle or IsCompleted
            // returns true.
            TimeSpan ts = new TimeSpan(0, 0, nSeconds);
            DateTime dt = DateTime.Now;
            while (!asyncResult.AsyncWaitHandle.WaitOne(100, false))
            {
                Application.DoEvents();
                if (asyncResult.IsCompleted)
                {
                    break;
                }
                if ((DateTime.Now - dt) > ts) return false;
            }
            return true;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Returns the native gateway handle, INVALID_HANDLE while not connected.
        /// </summary>
        internal uint Handle
        {
            get
            {
                return _hGateway;
            }
        }

        internal void StartLocalGateway(GatewayDriver driver)
        {
            #region IEC61850_BEGIN
            try
            {
                if (driver.DriverGuid.Equals(Utils.GUID_DRIVERTCPIP) )
                {
                    // The hostname comes from the first driver parameter; a value that is not a
                    // string yields null and skips the service handling.
                    string stHostname = DriverParams[0] as string;
                    if ((stHostname != null) && (stHostname.Equals("localhost") || stHostname.Equals("127.0.0.1")))
                    {
                        ServiceController serviceController;
                        // An OEM customization value can name a different service; null falls back
                        // to the built-in name.
                        string stServiceName = APEnvironment.Engine.OEMCustomization.GetStringValue("DefaultGatewayClient",
                                                                                                     "GatewayServiceName");
                        if( stServiceName == null )
                        {
                            stServiceName = "ElreVia Gateway V3";
                        }
                        serviceController = new ServiceController(stServiceName);
                        // A service that is still stopping gets up to one second to reach Stopped
                        // so it can be started again; if it takes longer, WaitForStatus throws and
                        // the catch below ends the method.
                        if (serviceController.Status == ServiceControllerStatus.StopPending)
                        {
                            serviceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 1));
                        }

                        // Start is called only on a stopped service; a running or starting one is
                        // left as it is.
                        if (serviceController.Status == ServiceControllerStatus.Stopped)
                        {
                            serviceController.Start();
                        }

                        // Loops in 100 ms sleeps while Status reads StartPending and leaves after
                        // 5 seconds at most, so the method returns even if the service has not
                        // finished starting.
                        DateTime dtTimeoutStart = DateTime.Now;
                        TimeSpan tsTimeout = new TimeSpan(0, 0, 5);
                        while (serviceController.Status == ServiceControllerStatus.StartPending)
                        {
                            if ((DateTime.Now - dtTimeoutStart) >= tsTimeout)
                            {
                                break;
                            }

                            Thread.Sleep(100);
                        }

                        serviceController.Dispose();
                    }

                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            #endregion
        }

        /// <summary>
        /// Returns the current counter and then increments it: with the counter at 7, the call
        /// returns 7 and leaves 8.
        /// </summary>
        internal UIntPtr CreateRequestId()
        {
            return (UIntPtr)_uiLastRequestId++;
        }

        /// <summary>
        /// Called by the native library when a pending connect finishes. Under the lock it
        /// deregisters the callback delegate and accepts the call only if a connect is pending and
        /// pUser is the same non-zero buffer BeginConnect allocated; anything else hits Debug.Fail
        /// and changes nothing. On acceptance it ends the native request, frees the buffer, stores
        /// result and handle, and signals the wait handle.
        /// </summary>
        internal void ConnectCallback(ref ASYNCRESULT pAsyncRes)
        {
            ConnectAsyncResult connectAsyncResult = null;

            lock (this)
            {
                CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);

                uint hGateway = Utils.INVALID_HANDLE;

                if (_connectAsyncResult == null || !_connectAsyncResult._nativeAsyncRes.pUser.Equals(pAsyncRes.pUser) || pAsyncRes.pUser == IntPtr.Zero)
                {
                    Debug.Fail("Unexpected connect callback");
                }
                else
                {
                    // EndConnectToGateway fills hGateway, which is kept only when it reports
                    // NoError.
                    ERROR result = (ERROR)GatewayClientDll.EndConnectToGateway(ref pAsyncRes, ref hGateway);

                    // Freed here so that EndConnect later sees a zero pointer and does not free it
                    // again.
                    Marshal.FreeHGlobal(_connectAsyncResult._nativeAsyncRes.pUser);
                    _connectAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;

                    if (result == ERROR.NoError)
                    {
                        _connectAsyncResult.GatewayHandle = hGateway;
                    }

                    _connectAsyncResult.Result = result;
                    _connectAsyncResult.SetWaitHandle();
                    connectAsyncResult = _connectAsyncResult;
                }
            }

            // The caller's AsyncCallback runs after the lock is released, so its code cannot hold
            // up EndConnect or other callbacks that need the lock.
            if (connectAsyncResult != null && connectAsyncResult.Callback != null)
            {
                connectAsyncResult.Callback(connectAsyncResult);
            }
        }

        /// <summary>
        /// Node info callback used only by BeginEnumDevices when neither the 1.9 nor the 1.6
        /// version check passes. Each reported node becomes an ITargetDescription built from the
        /// device and parent addresses and names, and is handed to the caller's device callback
        /// outside the lock. No exception leaves this method; failures only go to debug output.
        /// </summary>
        internal void NodeInfoCallback(UIntPtr dwUser, NODEADDR addrDevice, NODEADDR addrParent, int nMaxChannels, UInt32 dwTargetId, string stNodeName, string stTargetName)
        {
            try
            {
                EnumDevicesAsyncResult enumDevicesAsyncResult = null;

                lock (this)
                {
                    // Before each node is passed on, the handle registered for the request's
                    // AsyncCallback is deregistered through CallbackAdministrator.
                    if (_enumDevicesAsyncResult != null)
                    {
                        CallbackAdministrator.DeRegisterGcHandle(_enumDevicesAsyncResult.AsyncCallback);
                    }
                    enumDevicesAsyncResult = _enumDevicesAsyncResult;
                }

                // A node that arrives after an End method has cleared the slot is dropped.
                if (enumDevicesAsyncResult != null)
                {
                    IDeviceAddress devAdr       = new DeviceAddress(addrDevice.ToString());
                    IDeviceAddress parentAdr    = new DeviceAddress(addrParent.ToString());

                    ITargetDescription target = APEnvironment.OnlineMgr.CreateTargetDescription(devAdr, parentAdr, stNodeName, stTargetName);
                    enumDevicesAsyncResult.DeviceCallback(target, enumDevicesAsyncResult);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        /// <summary>
        /// Node info callback used when the 1.9 check fails but the 1.6 check (enumeration) or the
        /// 1.8 check (address resolves) passes. Besides the addresses it passes target type, id,
        /// version and vendor name into an ITargetDescription2; exceptions only go to debug output.
        /// </summary>
        internal void NodeInfoCallback2(UIntPtr dwUser, NODEADDR addrDevice, NODEADDR addrParent, int nMaxChannels, UInt32 dwTargetType, UInt32 dwTargetId, UInt32 dwTargetVersion, string pstNodeName, string pstDeviceName, string pstVendorName)
        {
            try
            {
                EnumDevicesAsyncResult enumDevicesAsyncResult = null;

                lock (this)
                {
                    enumDevicesAsyncResult = _enumDevicesAsyncResult;
                }

                if (enumDevicesAsyncResult != null)
                {
                    IDeviceAddress2 devAdr = new DeviceAddress( addrDevice.ToString() );
                    // A non-empty node name is also stored on the device address; null or empty
                    // leaves VolatileNodeName unset.
                    if (!string.IsNullOrEmpty(pstNodeName))
                    {
                        devAdr.VolatileNodeName = pstNodeName;
                    }
                    IDeviceAddress parentAdr = new DeviceAddress(addrParent.ToString());

                    ITargetDescription2 target = APEnvironment.OnlineMgr.CreateTargetDescription2(devAdr, parentAdr,
                        dwTargetType, dwTargetId, dwTargetVersion, pstNodeName, pstDeviceName,
                        pstVendorName);
                    enumDevicesAsyncResult.DeviceCallback(target, enumDevicesAsyncResult);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        /// <summary>
        /// Completion callback for enumeration requests. It ends the native request, marks the
        /// result completed, signals the wait handle that the End methods watch, and posts the
        /// caller's AsyncCallback to the primary thread with the result as its only argument. When
        /// the slot is already empty nothing is ended or signalled; exceptions are reported through
        /// Debug.Fail.
        /// </summary>
        internal void EnumDevicesAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult enumDevicesAsyncResult = _enumDevicesAsyncResult;

                if (enumDevicesAsyncResult != null)
                {
                    GatewayClientDll.EndIncrementalResolveAllNodes(ref pAsyncRes);

                    // IsCompleted is set before the handle is signalled, so a waiter woken by the
                    // handle and one polling IsCompleted both see the request as done.
                    enumDevicesAsyncResult.IsCompleted = true;
                    enumDevicesAsyncResult.SetWaitHandle();
                    if (enumDevicesAsyncResult.AsyncCallback != null)
                    {
                        APEnvironment.Engine.InvokeInPrimaryThread(enumDevicesAsyncResult.AsyncCallback, new object[] { enumDevicesAsyncResult }, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }

        /// <summary>
        /// Exposes the owning client, whose version check decides every feature branch in this
        /// class.
        /// </summary>
        internal DefaultGatewayClient Client
        {
            get { return _client; }
        }

        #endregion

        #region IGatewayConnection2 Members

        /// <summary>
        /// Forwards with 0 as the native timeout.
        /// </summary>
        public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return BeginResolveBlockDriverAddress(blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, 0, deviceCallback, asyncCallback, state);
        }

        /// <summary>
        /// Same wait-and-release steps as EndEnumDevices; because the slot is shared, it releases
        /// whichever enumeration or resolve request is pending.
        /// </summary>
        public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
        {
            EnumDevicesAsyncResult res;

            lock (this)
            {
                if (_enumDevicesAsyncResult == null)
                    return;
                res = _enumDevicesAsyncResult;
            }

            if (!res.IsCompleted)
            {
                DefaultGatewayConnection.ActiveWait(res);
            }

            lock (this)
            {
                _enumDevicesAsyncResult = null;
                if (res.HasWaitHandle)
                {
                    res.AsyncWaitHandle.Close();
                }
            }
        }

        public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            // Forwards with 0 as the native timeout.
            return BeginResolveAddress(byAddrComponentLength, byAddress, 0, deviceCallback, asyncCallback, state);
        }

        /// <summary>
        /// Same wait-and-release steps as EndEnumDevices, acting on whatever request occupies the
        /// shared slot.
        /// </summary>
        public void EndResolveAddress(IAsyncResult asyncResult)
        {
            EnumDevicesAsyncResult res;

            lock (this)
            {
                if (_enumDevicesAsyncResult == null)
                    return;
                res = _enumDevicesAsyncResult;
            }

            if (!res.IsCompleted)
            {
                DefaultGatewayConnection.ActiveWait(res);
            }

            lock (this)
            {
                _enumDevicesAsyncResult = null;
                if (res.HasWaitHandle)
                {
                    res.AsyncWaitHandle.Close();
                }
            }
        }

        /// <summary>
        /// Completion callback for block driver address resolves; the same steps as
        /// EnumDevicesAsyncCallback, but the native request is ended with
        /// EndResolveBlockDriverAddress.
        /// </summary>
        internal void ResolveBlockDriverAddressAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult enumDevicesAsyncResult = _enumDevicesAsyncResult;

                if (enumDevicesAsyncResult != null)
                {
                    GatewayClientDll.EndResolveBlockDriverAddress(ref pAsyncRes);

                    enumDevicesAsyncResult.IsCompleted = true;
                    enumDevicesAsyncResult.SetWaitHandle();
                    if (enumDevicesAsyncResult.AsyncCallback != null)
                    {
                        APEnvironment.Engine.InvokeInPrimaryThread(enumDevicesAsyncResult.AsyncCallback, new object[] { enumDevicesAsyncResult }, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }

        /// <summary>
        /// Completion callback for address resolves; the same steps as EnumDevicesAsyncCallback,
        /// but the native request is ended with EndResolveAddress.
        /// </summary>
        internal void ResolveAddressAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult enumDevicesAsyncResult = _enumDevicesAsyncResult;

                if (enumDevicesAsyncResult != null)
                {
                    GatewayClientDll.EndResolveAddress(ref pAsyncRes);

                    enumDevicesAsyncResult.IsCompleted = true;
                    enumDevicesAsyncResult.SetWaitHandle();
                    if (enumDevicesAsyncResult.AsyncCallback != null)
                    {
                        APEnvironment.Engine.InvokeInPrimaryThread(enumDevicesAsyncResult.AsyncCallback, new object[] { enumDevicesAsyncResult }, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }

        /// <summary>
        /// Completion callback for name resolves. It deregisters the native callback delegate and
        /// reads the slot under the lock, then ends the request with EndIncrementalResolveName and
        /// completes it like the other completion callbacks.
        /// </summary>
        internal void ResolveNameAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult enumDevicesAsyncResult;
                lock (this)
                {
                    CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                    enumDevicesAsyncResult = _enumDevicesAsyncResult;
                }
                if (enumDevicesAsyncResult != null)
                {
                    GatewayClientDll.EndIncrementalResolveName(ref pAsyncRes);

                    enumDevicesAsyncResult.IsCompleted = true;
                    enumDevicesAsyncResult.SetWaitHandle();
                    if (enumDevicesAsyncResult.AsyncCallback != null)
                    {
                        APEnvironment.Engine.InvokeInPrimaryThread(enumDevicesAsyncResult.AsyncCallback, new object[] { enumDevicesAsyncResult }, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }

        /// <summary>
        /// Node info callback used by every enumeration and resolve request when the 1.9 check
        /// passes. It builds the same ITargetDescription2 as NodeInfoCallback2, taking type, id and
        /// version from the GWCLIENTNODEINFO struct, and when the description also implements
        /// ITargetDescription4 it adds serial number, flags, gateway and nameserver versions, byte
        /// order, channel count, block driver types, encryption mode and OEM data.
        /// </summary>
        internal void NodeInfoCallback3(UIntPtr dwUser, NODEADDR addrDevice, NODEADDR addrParent, ref GWCLIENTNODEINFO gwClientNodeInfo, string pstNodeName, string pstDeviceName, string pstVendorName, string pszSerialNumber, IntPtr pOemData, UInt32 uiOemDataLength)
        {
            try
            {
                EnumDevicesAsyncResult enumDevicesAsyncResult = null;

                lock (this)
                {
                    enumDevicesAsyncResult = _enumDevicesAsyncResult;
                }

                if (enumDevicesAsyncResult != null)
                {
                    IDeviceAddress2 devAdr = new DeviceAddress(addrDevice.ToString());
                    if (!string.IsNullOrEmpty(pstNodeName))
                    {
                        devAdr.VolatileNodeName = pstNodeName;
                    }
                    IDeviceAddress parentAdr = new DeviceAddress(addrParent.ToString());

                    ITargetDescription2 target = APEnvironment.OnlineMgr.CreateTargetDescription2(devAdr, parentAdr,
                        gwClientNodeInfo.TargetType, gwClientNodeInfo.TargetId, gwClientNodeInfo.TargetVersion, pstNodeName, pstDeviceName,
                        pstVendorName);

                    ITargetDescription4 target4 = target as ITargetDescription4;
                    if (target4 != null)
                    {
                        // SerialNumber
                        target4.SerialNumber = pszSerialNumber;

                        // Flags
                        target4.Flags = gwClientNodeInfo.Flags;

                        // Client Software Gateway Version
                        target4.GwClientGwVersion = gwClientNodeInfo.GwClientGwVersion;

                        // RTS Nameserver version
                        target4.GwRtsNsVersion = gwClientNodeInfo.GwRtsNsVersion;

                        target4.ByteOrder = gwClientNodeInfo.IntelByteOrder;

                        target4.RtsMaxChannels = gwClientNodeInfo.RtsMaxChannels;

                        // The native block driver numbers are cast directly to BlockDriverType.
                        target4.GatewayBlockDriver = (BlockDriverType)gwClientNodeInfo.BlkDrvType;
                        target4.RuntimeBlockDriver = (BlockDriverType)gwClientNodeInfo.RtsBlkDrvType;

                        // The supported bit wins over the required bit: Flags 1 or 3 give
                        // ModeEnabled, Flags 2 gives ModeRequired, Flags 0 leaves NotSupported.
                        target4.Encryption = RuntimeEncryptionSupport.NotSupported;
                        if ((gwClientNodeInfo.Flags & ENCRYPTED_COMM_SUPPORTED) == ENCRYPTED_COMM_SUPPORTED)
                        {
                            target4.Encryption = RuntimeEncryptionSupport.ModeEnabled;
                        }
                        else if ((gwClientNodeInfo.Flags & ENCRYPTED_COMM_REQUIRED) == ENCRYPTED_COMM_REQUIRED)
                        {
                            target4.Encryption = RuntimeEncryptionSupport.ModeRequired;
                        }

                        // OEM data is copied into a managed array only for a non-null pointer and
                        // a length below 256: 255 bytes are copied, 256 or more are skipped
                        // without calling SetOemData, and a length of 0 sets an empty array.
                        if (uiOemDataLength < MAX_OEM_DATA_SIZE && pOemData != IntPtr.Zero)
                        {
                            byte[] abyOemData = new byte[uiOemDataLength];
                            Marshal.Copy(pOemData, abyOemData, 0, (int)uiOemDataLength);
                            target4.SetOemData(abyOemData);
                        }
                    }

                    // The device callback gets the description even when it lacks
                    // ITargetDescription4 and the extra fields were not set.
                    enumDevicesAsyncResult.DeviceCallback(target, enumDevicesAsyncResult);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        #endregion

        #region IGatewayConnection3 Members

        /// <summary>
        /// Starts an enumeration of all nodes reachable through the gateway. It requires an open
        /// connection and an empty shared slot, then picks the native entry point by version check:
        /// 1.9 uses the version 3 call with the given timeout and NodeInfoCallback3, 1.6 the
        /// version 2 call, anything else the original call.
        /// </summary>
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, uint uiTimeoutMs, object state)
        {
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");
                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");
                ERROR error;
                #region IEC61850_BEGIN
                if (_client.CheckVersion(1, 9)) // newer DLL with node info 3
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    // The node info delegate is stored on the result object, keeping it referenced
                    // while the request is pending and the native side may call it.
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClientDll.NodeInfoCallback3(NodeInfoCallback3);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(EnumDevicesAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    // The timed callback entry gets the current counter value; on this path
                    // CreateRequestId only advances the counter, and the native call receives
                    // UIntPtr.Zero as its user value.
                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);
                    CreateRequestId();
                    error = (ERROR)GatewayClientDll.BeginIncrementalResolveAllNodes3(_hGateway, uiTimeoutMs, UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3,
                        ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else if (_client.CheckVersion(1, 6)) // newer DLL with node info 2
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback2 = new GatewayClientDll.NodeInfoCallback2(NodeInfoCallback2);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(EnumDevicesAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    // UpdateTimedCallbacks reads the counter before CreateRequestId increments it,
                    // so both carry the same id: with the counter at 7, both see 7 and the counter
                    // moves to 8.
                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);
                    error = (ERROR)GatewayClientDll.BeginIncrementalResolveAllNodes2(_hGateway, CreateRequestId(), _enumDevicesAsyncResult.NativeNodeInfoCallback2,
                        ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback = new GatewayClientDll.NodeInfoCallback(NodeInfoCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(EnumDevicesAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);
                    error = (ERROR)GatewayClientDll.BeginIncrementalResolveAllNodes(_hGateway, CreateRequestId(), _enumDevicesAsyncResult.NativeNodeInfoCallback,
                        ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                #endregion
                // Only Pending counts as success. Any other code, NoError included, empties the
                // slot and throws; an error of 5 gives the message "Unknown error: 0x5".
                if (error == ERROR.Pending)
                {
                    return _enumDevicesAsyncResult;
                }
                _enumDevicesAsyncResult = null;
                throw new GWException(String.Format("Unknown error: 0x{0:X}", (int)error));
            }
        }

        /// <summary>
        /// Resolves a block driver address to nodes. It needs a passing 1.9 check (version 3 call
        /// with timeout) or 1.8 check (older call with a request id); otherwise it throws before
        /// the slot is touched, so nothing has to be cleaned up. The block driver type is passed as
        /// a byte.
        /// </summary>
        public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, UInt32 uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");
                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");
                ERROR error;
                #region IEC61850_BEGIN
                if (_client.CheckVersion(1, 9)) // newer DLL with node info 3
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClientDll.NodeInfoCallback3(NodeInfoCallback3);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(ResolveBlockDriverAddressAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);
                    CreateRequestId();
                    error = (ERROR)GatewayClientDll.BeginResolveBlockDriverAddress3((byte)blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, _hGateway, uiTimeoutMs, 
                        UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3, ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                #endregion
                // NOTE: old enum and old node info is not possible to emulate with BlkDrvAddr
                #region IEC61850_ORIGINAL
                else if (_client.CheckVersion(1, 8)) // newer DLL with node info 2
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback2 = new GatewayClientDll.NodeInfoCallback2(NodeInfoCallback2);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(ResolveBlockDriverAddressAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);
                    error = (ERROR)GatewayClientDll.BeginResolveBlockDriverAddress((byte)blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, _hGateway, CreateRequestId(),
                        _enumDevicesAsyncResult.NativeNodeInfoCallback2, ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (BeginResolveBlkDrvAddr)");
                }
                #endregion
                if (error == ERROR.Pending)
                {
                    return _enumDevicesAsyncResult;
                }
                _enumDevicesAsyncResult = null;
                throw new GWException(String.Format("Unknown error: 0x{0:X}", (int)error));
            }
        }

        /// <summary>
        /// Resolves an address made of components of the given length to nodes. The version rules,
        /// slot handling and error handling are the same as for BeginResolveBlockDriverAddress,
        /// with ResolveAddressAsyncCallback as the completion callback.
        /// </summary>
        public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, UInt32 uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");
                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");
                ERROR error;
                #region IEC61850_BEGIN
                if (_client.CheckVersion(1, 9)) // newer DLL with node info 3
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClientDll.NodeInfoCallback3(NodeInfoCallback3);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(ResolveAddressAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);
                    CreateRequestId();
                    error = (ERROR)GatewayClientDll.BeginResolveAddress3(byAddrComponentLength, byAddress, _hGateway, uiTimeoutMs, 
                        UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3, ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                #endregion
                // NOTE: old enum and old node info is not possible to emulate with resolve address
                #region IEC61850_ORIGINAL
                else if (_client.CheckVersion(1, 8)) // newer DLL with node info 2
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback2 = new GatewayClientDll.NodeInfoCallback2(NodeInfoCallback2);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(ResolveAddressAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);
                    error = (ERROR)GatewayClientDll.BeginResolveAddress(byAddrComponentLength, byAddress, _hGateway, CreateRequestId(),
                        _enumDevicesAsyncResult.NativeNodeInfoCallback2, ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (BeginResolveAddr)");
                }
                #endregion
                if (error == ERROR.Pending)
                {
                    return _enumDevicesAsyncResult;
                }
                _enumDevicesAsyncResult = null;
                throw new GWException(String.Format("Unknown error: 0x{0:X}", (int)error));
            }
        }

        /// <summary>
        /// Changes the remaining native timeout of a pending request. It needs an open connection,
        /// a passing 1.9 check and an EnumDevicesAsyncResult, and throws otherwise. The usage value
        /// picks which native adjust function receives the request's native async record; a usage
        /// outside the four cases does nothing.
        /// </summary>
        public void AdjustTimeout(UInt32 uiRemainingTimeoutMs, IAsyncResult result, AdjustTimeoutUseCase usage)
        {
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");
                if (_client.CheckVersion(1, 9) && result is EnumDevicesAsyncResult)
                {
                    switch (usage)
                    {
                        case AdjustTimeoutUseCase.EnumNodes:
                            GatewayClientDll.AdjustIncrementalResolveAllNodesTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                            break;
                        case AdjustTimeoutUseCase.ResolveAddress:
                            GatewayClientDll.AdjustResolveAddressTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                            break;
                        case AdjustTimeoutUseCase.ResolveName:
                            GatewayClientDll.AdjustIncrementalResolveNameTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                            break;
                        case AdjustTimeoutUseCase.ResolveBlockDriverAddress:
                            GatewayClientDll.AdjustResolveBlockDriverAddressTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                            break;
                    }
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (Adjust Timeout)");
                }
            }
        }

        /// <summary>
        /// Resolves a node name and is available only when the 1.9 check passes; otherwise it
        /// throws before the slot is touched. The flag becomes 1 or 0 for the native call, nodes
        /// arrive in NodeInfoCallback3, and completion arrives in ResolveNameAsyncCallback.
        /// </summary>
        public IAsyncResult BeginResolveName(string stNodeName, uint uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");
                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");
                ERROR error;
                if (_client.CheckVersion(1, 9)) // newer DLL with node info 3
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClientDll.NodeInfoCallback3(NodeInfoCallback3);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(ResolveNameAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);
                    int iFinishWithFirstNode = 0;
                    if (bFinishWithFirstNode)
                    {
                        iFinishWithFirstNode = 1;
                    }
                    error = (ERROR)GatewayClientDll.BeginIncrementalResolveName3(stNodeName, _hGateway, uiTimeoutMs, iFinishWithFirstNode,
                        UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3, ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (BeginIncrementalResolveName)");
                }
                if (error == ERROR.Pending)
                {
                    return _enumDevicesAsyncResult;
                }
                _enumDevicesAsyncResult = null;
                throw new GWException(String.Format("Unknown error: 0x{0:X}", (int)error));
            }
        }

        /// <summary>
        /// Same wait-and-release steps as EndEnumDevices, acting on whatever request occupies the
        /// shared slot.
        /// </summary>
        public void EndResolveName(IAsyncResult asyncResult)
        {
            EnumDevicesAsyncResult res;

            lock (this)
            {
                if (_enumDevicesAsyncResult == null)
                    return;
                res = _enumDevicesAsyncResult;
            }

            if (!res.IsCompleted)
            {
                DefaultGatewayConnection.ActiveWait(res);
            }

            lock (this)
            {
                _enumDevicesAsyncResult = null;
                if (res.HasWaitHandle)
                {
                    res.AsyncWaitHandle.Close();
                }
            }
        }

        #endregion

        #region IGatewayConnection3 Members

        /// <summary>
        /// Starts a connect and throws InvalidOperationException while an earlier connect has not
        /// been ended. It creates the pending result, registers ConnectCallback with
        /// CallbackAdministrator, and writes a new request id into an 8-byte unmanaged buffer whose
        /// pointer serves as pUser; ConnectCallback matches on that pointer. The driver parameters
        /// are built into a native list that is disposed in every case.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, uint uiInactivityTimeoutMs,
            object state)
        {
            lock (this)
            {
                if (_connectAsyncResult != null)
                    throw new InvalidOperationException("Already connected");
                PARAMLIST paramlist = new PARAMLIST();
                // The unsigned id is widened to 64 bits before being written as an Int64.
                Int64 iAsyncRequestId = (Int64)(UInt64)CreateRequestId();
                try
                {
                    uint hGateway = 0;
                    _connectAsyncResult = new ConnectAsyncResult(state, asyncCallback);
                    _connectAsyncResult._nativeAsyncRes = new ASYNCRESULT();
                    _connectAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ConnectCallback);
                    CallbackAdministrator.RegisterCallback(_connectAsyncResult._nativeAsyncRes.pfCallback);

                    _connectAsyncResult._nativeAsyncRes.pUser = Marshal.AllocHGlobal(Marshal.SizeOf(iAsyncRequestId));
                    Marshal.WriteInt64(_connectAsyncResult._nativeAsyncRes.pUser, iAsyncRequestId);

                    _driver.BuildParamsList(DriverParams, ref paramlist);
                    // Runs before the native connect so that a local TCP/IP gateway service has
                    // the chance to start first.
                    StartLocalGateway(_driver);
                    ERROR error;

                    // The newer entry point with an inactivity timeout is used only when the 1.9
                    // check passes and the timeout is above 0; the 0 sent by the two-argument
                    // overload selects the original call.
                    if(_client.CheckVersion(1, 9) && uiInactivityTimeoutMs > 0)
                    {
                        error = (ERROR)GatewayClientDll.BeginConnectToGateway2(_driver.Id, paramlist.nNumParams, paramlist.paramsList,
                            uiInactivityTimeoutMs, ref hGateway, ref _connectAsyncResult._nativeAsyncRes);
                    }
                    else
                    {
                        error = (ERROR)GatewayClientDll.BeginConnectToGateway(_driver.Id, paramlist.nNumParams, paramlist.paramsList, out hGateway,
                            ref _connectAsyncResult._nativeAsyncRes);
                    }

                    // A synchronous success carries the handle right away, but EndConnect must
                    // still be called to move it into _hGateway. CompletedSynchronously is true
                    // for every code except Pending, immediate failures included, which EndConnect
                    // then raises.
                    if (error == ERROR.NoError)
                    {
                        _connectAsyncResult.GatewayHandle = hGateway;
                    }
                    _connectAsyncResult.Result = error;
                    _connectAsyncResult.CompletedSynchronously = (error != ERROR.Pending);
                    return _connectAsyncResult;
                }
                catch
                {
                    // On any exception the unmanaged buffer is released and the slot cleared
                    // before rethrowing, so a new BeginConnect can be attempted.
                    if (_connectAsyncResult._nativeAsyncRes.pUser != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(_connectAsyncResult._nativeAsyncRes.pUser);
                    }
                    _connectAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;

                    _connectAsyncResult = null;
                    throw;
                }
                finally
                {
                    paramlist.Dispose();
                }
            }
        }

        #endregion

    }
}
