using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.CSourceCodeObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.OnlineManager;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region GatewayRenamedEventHandler
	/// <summary>
	/// Event arguments for GatewayInstance renaming
	/// </summary>
	class GatewayRenamedEventArgs : EventArgs
	{
		/// <summary>
		/// Ctor for GatewayRenamedEventArgs
		/// </summary>
		/// <param name="gwInstance">GatewayInstance object</param>
		/// <param name="stOldName">Old GatewayInstance Name</param>
		public GatewayRenamedEventArgs(GatewayInstance gwInstance, string stOldName)
		{
			_gwInstance = gwInstance;
			_stOldName = stOldName;
		}

		/// <summary>
		/// Returns the GatewayInstance object which is renamed
		/// </summary>
		public GatewayInstance GatewayInstance
		{
			get { return _gwInstance; }
		}

		/// <summary>
		/// Returns the Old Name of the GatewayInstance
		/// </summary>
		public string OldName
		{
			get { return _stOldName; }
		}

		private GatewayInstance _gwInstance;
		private string _stOldName;
	}
	#endregion

	/// <summary>
	/// Gateway Instance on the target side
	/// </summary>
	[TypeGuid("{E9E823C7-C4AB-4e1d-9D15-F2E9B8B9336F}")]
    [StorageVersion("3.3.0.0")]
	public class GatewayInstance : GenericObject2, IGateway3
	{
		#region Properties (IGateway3)
		/// <summary>
		/// Returns or sets the name of the gateway
		/// </summary>
		public string Name
		{
			get { return _stName; }
			set
			{
				// Capture the old name before assigning, so GatewayRenamed handlers get the
				// previous value. The args are built even when nobody subscribes.
				GatewayRenamedEventArgs args = new GatewayRenamedEventArgs(this, _stName);

				// GatewayChanged fires before GatewayRenamed. Every assignment raises both events,
				// even when the value is unchanged.
				_stName = value;
				RaiseGatewayChanged();

				if (GatewayRenamed != null)
					GatewayRenamed(this, args);
			}
		}

		/// <summary>
		/// Returns the guid which identifies a gateway instance
		/// uniquely
		/// </summary>
		public Guid GatewayGuid
		{
			get { return _gatewayGuid; }
		}

		/// <summary>
		/// Returns the driver object to which this GatewayInstance object
		/// belongs
		/// </summary>
		public IGatewayDriver Driver
		{
			// The driver is looked up by guid on every read rather than kept, so this returns null
			// when the online manager does not know the guid.
			get { return APEnvironment.OnlineMgr.GetGatewayDriver(DriverGuid); }
		}

		/// <summary>
		/// Returns the name of the driver to which this gateway instance's driver
		/// or of the driver this instance is assigned to (different than driver 
		/// assigned to connections in some cases)
		/// </summary>
		public string DriverName
		{
			get { return _stDriverName; }
		}

		/// <summary>
		/// Returns or sets the guid of the driver to which this gateway instance's driver
		/// or of the driver this instance is assigned to (different than driver 
		/// assigned to connections in some cases)
		/// </summary>
		public Guid DriverGuid
		{
			set
			{
				// Setting the same guid again does nothing. There is no driver lookup and no
				// change event.
				if (!_guidDriver.Equals(value))
				{
					_guidDriver = value;

					// DriverName is stored next to the guid so the project still keeps a readable
					// driver name when the driver is not installed.
					IGatewayDriver driver = APEnvironment.OnlineMgr.GetGatewayDriver(_guidDriver);

					if (driver == null)
					{
						Debug.Fail(
							"Setting _guidDriver to a guid of an unknown gateway driver");

						// An unknown guid, including Guid.Empty from the parameterless
						// constructor, leaves an empty driver name rather than a stale one.
						_stDriverName = "";
					}
					else
					{
						_stDriverName = driver.Name;
					}

					RaiseGatewayChanged();
				}
			}
			get { return _guidDriver; }
		}

		/// <summary>
		/// Returns or sets the driver specific parameters
		/// </summary>
		public IGatewayParams DriverParameters
		{
			get
			{
				// Both directions clone, so callers never hold the instance used for connecting.
				// Changing a returned object does not change this gateway until it is assigned
				// back. The value must implement ICloneable, or the cast throws.
				return (IGatewayParams)((ICloneable)_paramsDriver).Clone();
			}
			set
			{
				_paramsDriver = (IGatewayParams)((ICloneable)value).Clone();
				RaiseGatewayChanged();
			}
		}

		/// <summary>
		/// Returns true if driver and parameters are equal to the corresponding properties
		/// of the current object.
		/// </summary>
		/// <param name="guidDriver">driver guid to match</param>
		/// <param name="parameters">params object to match</param>
		public bool Matches(Guid guidDriver, IGatewayParams parameters)
		{
			// The driver guid is compared first. The parameter comparison uses the Equals of the
			// caller's object, so parameters must not be null.
			return guidDriver.Equals(_guidDriver) && parameters.Equals(_paramsDriver);
		}
		#endregion

		#region Methods (IGateway3)
		/// <summary>
		/// Connects to a target gateway
		/// </summary>
		public void Connect()
		{
			// This is a blocking wrapper. EndConnect waits with a message pump, so the UI stays
			// responsive during the wait.
			IAsyncResult asyncResult =	BeginConnect(null, null);
			
			EndConnect(asyncResult);
		}

		/// <summary>
		/// Connects to a target gateway. This is the async interface
		/// </summary>
		/// <param name="callback">callback function called upon
		/// completion of operation</param>
		/// <param name="state">storage for custom state data;
		/// this value can be retrieved later on from the IAsyncResult
		/// object returned by BeginConnect</param>
		/// <returns>IAsyncResult object, necessary to retrieve the result
		/// of the operation</returns>
		public IAsyncResult	BeginConnect(AsyncCallback callback, object state)
		{
			// Connections are reference counted. Every BeginConnect adds one use and is balanced
			// by Disconnect, and the physical connection is closed only when the count drops to
			// zero.
			lock (_mutexConnection)
			{
				AsyncConnectResult asyncResult = new AsyncConnectResult(callback, state);

				// A second caller shares the existing connection. If it is already open, the
				// result completes at once. If it is still opening, the result waits in the
				// pending list until ConnectCallback finishes it.
				if (_connection != null)
				{
					// we already have a connection

					++_nConnectionCounter;

					if (_connection.IsConnected)
					{
						// connection is already open
						_finishedConnectResults.AddResult(asyncResult);
						asyncResult.SetCompleted(true, null);
					}
					else
					{
						// connection is not yet open
						_pendingConnectResults.Add(asyncResult);
					}
				}
				else
				{
					// we don't have a connection yet, create one
                    
					try
					{
						// The count starts at 1 here, not incremented, because no connection
						// object exists yet.
						_nConnectionCounter = 1;

						IGatewayDriver driver = APEnvironment.OnlineMgr.GatewayClientManager.GetDriver(_guidDriver);
						IGatewayClient client = APEnvironment.OnlineMgr.GatewayClientManager.GetClientForDriver(_guidDriver);

						// Both the driver and a client for it must be registered. Otherwise
						// nothing is created, and the catch below resets the count and the
						// connection.
						if (driver == null || client == null)
							throw new InvalidOnlineConfigException("Unknown gateway driver");

						_connection = client.CreateConnection(driver, _paramsDriver);
						// Add to the pending list before BeginConnect, because ConnectCallback may
						// run on another thread as soon as the connect starts. ConnectCallback
						// drains this list.
						_pendingConnectResults.Add(asyncResult);

						IAsyncResult _asyncResult = _connection.BeginConnect(ConnectCallback, this);
						
						// A synchronous completion never goes through the pending path. The result
						// is moved straight to the finished list, and any connect error is stored
						// in it rather than thrown here.
						if (_asyncResult.CompletedSynchronously)
						{
							_pendingConnectResults.Remove(asyncResult);

							try
							{
								// call EndConnect to be aware of eventual exceptions
								_connection.EndConnect(_asyncResult);

								asyncResult.SetCompleted(true, null);
							}
							catch (Exception ex)
							{
								asyncResult.SetCompleted(true, ex);
							}

							_finishedConnectResults.AddResult(asyncResult);
						}

						// Kept so ConnectCallback can tell that a connect is in progress.
						// EndConnect clears it once no finished results remain.
						_connectAsyncResult = _asyncResult;
					}
					catch
					{
						// if we removed asyncResult from the _pendingConnectresults list already
						// this has no adverse effect
						_pendingConnectResults.Remove(asyncResult);
						// Undo the use taken above so a failed create leaves no dangling count.
						// Then the original exception is rethrown.
						--_nConnectionCounter;
						_connection = null;
						throw;
					}
				}
				
				return asyncResult;
			}
		}

        /// <summary>
        /// finishes the async connect to a target gateway
        /// </summary>
        /// <param name="asyncResult">an IAsyncResult object as it was returned by
        /// BeginConnect()</param>
        public void EndConnect(IAsyncResult asyncResult)
        {
            AsyncConnectResult _asyncResult = asyncResult as AsyncConnectResult;

            lock (_mutexConnection)
            {
                // The argument must be an AsyncConnectResult from this class, and it must be in
                // the pending or finished list. Results from another gateway, or already ended
                // ones, are rejected.
                if (_asyncResult == null)
                {
                    string stMsg = "Type mismatch: The provided asyncResult was not returned by a previous call to BeginConnect";
                    Debug.Fail(stMsg);

                    throw new ArgumentException(stMsg);
                }

                if (!(_pendingConnectResults.Contains(_asyncResult) ||
                     (_finishedConnectResults.ContainsResult(_asyncResult))))
                {
                    string stMsg = "The provided asyncResult does not match any pending BeginConnect request.";
                    Debug.Fail(stMsg);

                    throw new ArgumentException(stMsg);
                }
            }

            // The default wait is 120 seconds. A customizer override wins, then the driver's own
            // value. Any value under 40 seconds falls back to 120. For example, a driver reporting
            // 30 gives a 120-second wait.
            int connTimeout = 120;
            if(_connection == null)
            {
                --_nConnectionCounter;
            }
            else
            {
                int overrideTimeout;
                if (APEnvironment.GatewayConnectionCustomizerOrNull != null &&
                    APEnvironment.GatewayConnectionCustomizerOrNull.OverrideConnectionTimeout(_connection, out overrideTimeout))
                    connTimeout = overrideTimeout;
                else if (_connection.Driver is IGatewayDriver2)
                    connTimeout = ((IGatewayDriver2)_connection.Driver).ConnectionTimeoutSeconds;

                if (connTimeout < 40)
                    connTimeout = 120;
            }

            // A timeout also ends up here. With no stored exception, the caller gets
            // GWNotConnectedException. Otherwise it gets the exception the connect reported.
            if (!ActiveWaitWithTimeout(_asyncResult, connTimeout))
            {
                if (_asyncResult.Result == null)
                    throw new GWNotConnectedException(Strings.GatewayNotConnected);
                else
                    throw _asyncResult.Result;
            }

            lock (_mutexConnection)
            {
                Debug.Assert(!_pendingConnectResults.Contains(_asyncResult));
                Debug.Assert(_finishedConnectResults.ContainsResult(_asyncResult));

                // Ending a result removes it, so calling EndConnect twice with the same result
                // fails the list check above.
                _finishedConnectResults.RemoveResult(_asyncResult);

                if (_finishedConnectResults.IsEmpty)
                    _connectAsyncResult = null;

                // The wait handle is closed here. This is why the finished list holds only weak
                // references and must tolerate callers keeping disposed results.
                if (_asyncResult.AsyncWaitHandle != null)
                    _asyncResult.AsyncWaitHandle.Close();

                // On a failed connect, the shared connection is dropped and this caller's use is
                // released before rethrowing.
                if (_asyncResult.Result != null)
                {
                    _connection = null;
                    --_nConnectionCounter;
                    throw _asyncResult.Result;
                }
            }
        }
        #endregion

        #region Properties (IGateway2)
        /// <summary>
        /// retrieves the connection state of the GatewayInstance
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (_mutexConnection)
                {
                    return (_connection != null && _connection.IsConnected);
                }
            }
        }
        #endregion

        #region Methods (IGateway2)
        /// <summary>
        /// Disconnects from a target gateway
        /// </summary>
        public void Disconnect()
        {
            lock (_mutexConnection)
            {
                // Every call releases one use, even when there is no connection. The disconnect is
                // synchronous and runs while holding the lock.
                --_nConnectionCounter;

                if (_nConnectionCounter == 0 && _connection != null)
                {
                    IAsyncResult asyncResult = _connection.BeginDisconnect(null, null);
                    _connection.EndDisconnect(asyncResult);                    
                    _connection = null;
                }
            }
        }

        /// <summary>
        /// Finds the devices connected to this gateway instance
        /// This is the async interface
        /// </summary>
        /// <param name="deviceCallback">callback function called upon each
        /// device found during enumeration</param>
        /// <param name="asyncCallback">callback function called upon
        /// completion of enumeration</param>
        /// <param name="state">storage for custom state data;
        /// this value can be retrieved later on from the IAsyncResult
        /// object returned by BeginConnect</param>
        /// <returns>IAsyncResult object, necessary to retrieve the result
        /// of the operation</returns>
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback,
			AsyncCallback asyncCallback, object state)
		{
			lock (_mutexConnection)
			{
				// Enumeration and resolving need an open connection and share a single slot,
				// _enumAsyncResult. Only one enumerate or resolve request can run at a time across
				// all three Begin methods.
				if ((_connection == null) || !_connection.IsConnected)
					throw new GWNotConnectedException("No connection to gateway");

				if (_enumAsyncResult != null)
				{
					throw new GWNumRequestsException(
						"Cannot handle more then one enum devices request at a time");
				}

				EnumDevicesResult enumResult = new EnumDevicesResult(deviceCallback, state, 
					this, asyncCallback);
				// Set the slot before starting the request, because DeviceCallback and
				// EnumDevicesAsyncCallback read it from the connection thread.
				_enumAsyncResult = enumResult;

				enumResult.AsyncResult = _connection.BeginEnumDevices(
					new EnumDevicesCallback(DeviceCallback), 
					new AsyncCallback(this.EnumDevicesAsyncCallback), 
					null);

				// A synchronous completion is treated as failure. EndEnumDevices runs first so a
				// specific exception from the connection surfaces instead of the generic one.
				if (enumResult.AsyncResult.CompletedSynchronously)
				{
					_enumAsyncResult = null;

					// call EndEnumDevices to be aware of eventual exceptions
					_connection.EndEnumDevices(enumResult.AsyncResult);

					throw new GWException("Enum devices failed.");
				}

				return _enumAsyncResult;
			}
		}

		/// <summary>
		/// Runs on the connection thread. Each device found is passed to the caller's callback on
		/// the primary thread. Devices arriving after the request has ended are dropped.
		/// </summary>
		private void DeviceCallback(ITargetDescription devDesc, IAsyncResult asyncRes)
		{
			EnumDevicesResult enumResult;

			lock (_mutexConnection)
			{
				enumResult = _enumAsyncResult;
			}

			if (enumResult != null)
			{
				APEnvironment.Engine.InvokeInPrimaryThread(enumResult.EnumCallback, 
					new object[] {devDesc, enumResult}, true);
			}
		}

		/// <summary>
		/// finishes the async retrieval of devices connected to a gateway
		/// </summary>
		/// <param name="asyncResult">an IAsyncResult object as it was returned by
		/// BeginEnumDevices()</param>
		public void EndEnumDevices(IAsyncResult asyncResult)
		{
			EnumDevicesResult pAsyncResult = asyncResult as EnumDevicesResult;

			if (!(asyncResult is EnumDevicesResult))
				throw new ArgumentException("");

			// Only the currently running request can be ended. The wait has no timeout.
			if (_enumAsyncResult != asyncResult)
				throw new ArgumentException("Invalid asyncResult");

			pAsyncResult.AsyncWaitHandle.WaitOne();

			// Clear the slot before rethrowing, so a failed enumeration does not block the next
			// request.
			_enumAsyncResult = null;

			// We do this only after the device is finished
			//executing, in order not to swallow real errors.
			pAsyncResult.ThrowResultException();
		}
        #endregion

        #region Methods (IGateway3)
        /// <summary>
        /// Async method of finding a device determinated by a Block driver address
        /// Finds the devices connected to this gateway instance
        /// </summary>
        /// <param name="byBlkDrvFlags">Selector for hop access functions from task configuration, component compiler etc</param>
        /// <param name="byAddrBitLength">Count of zero filled bits to achive a byte align</param>
        /// <param name="byAddress">Array of block drivers</param>
        /// <param name="deviceCallback">callback function called upon each
        /// device found during enumeration</param>
        /// <param name="asyncCallback">callback function called upon
        /// completion of enumeration</param>
        /// <param name="state">storage for custom state data;
        /// this value can be retrieved later on from the IAsyncResult
        /// object returned by BeginConnect</param>
        /// <returns>IAsyncResult object, necessary to retrieve the result
        /// of the operation</returns>
        public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, 
            byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback,
            AsyncCallback asyncCallback, object state)
        {
            lock (_mutexConnection)
            {
                if ((_connection == null) || !_connection.IsConnected)
                    throw new GWNotConnectedException("No connection to gateway");

                if (_enumAsyncResult != null)
                {
                    throw new GWNumRequestsException(
                        "Cannot handle more then one enum devices request at a time");
                }

                // Resolving needs the extended connection interface. Connections that only
                // implement the base one are reported as not connected.
                if (_connection as IGatewayConnection2 == null)
                    throw new GWNotConnectedException("Resolving Block Driver Address not possible: IGatewayConnection2 is not implemented");

                EnumDevicesResult enumResult = new EnumDevicesResult(deviceCallback, state,
                    this, asyncCallback);
                _enumAsyncResult = enumResult;

                enumResult.AsyncResult = (_connection as IGatewayConnection2).BeginResolveBlockDriverAddress(blkDrvType,
                    byBlkDrvFlags, byAddrBitLength, byAddress, 
                    new EnumDevicesCallback(DeviceCallback),
                    new AsyncCallback(this.EnumDevicesAsyncCallback),
                    null);

                if (enumResult.AsyncResult.CompletedSynchronously)
                {
                    _enumAsyncResult = null;

                    // call EndEnumDevices to be aware of eventual exceptions
                    (_connection as IGatewayConnection2).EndResolveBlockDriverAddress(enumResult.AsyncResult);

                    throw new GWException("Enum devices failed.");
                }

                return _enumAsyncResult;
            }
        }

        /// <summary>
        /// finishes the async retrieval of devices connected to a gateway
        /// </summary>
        /// <param name="asyncResult">an IAsyncResult object as it was returned by
        /// BeginResolveBlockDriverAddress()</param>
        public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
        {
            EnumDevicesResult pAsyncResult = asyncResult as EnumDevicesResult;

            if (!(asyncResult is EnumDevicesResult))
                throw new ArgumentException("");

            if (_enumAsyncResult != asyncResult)
                throw new ArgumentException("Invalid asyncResult");

            pAsyncResult.AsyncWaitHandle.WaitOne();

            _enumAsyncResult = null;

            // We do this only after the device is finished
            //executing, in order not to swallow real errors.
            pAsyncResult.ThrowResultException();
        }

        /// <summary>
        /// Find a device with the address 
        /// Finds the devices connected to this gateway instance
        /// </summary>
        /// <param name="byAddrComponentLength">byte array length for each address component</param>
        /// <param name="byAddress">Array of byte array address components</param>
        /// <param name="deviceCallback">callback function called upon each
        /// device found during enumeration</param>
        /// <param name="asyncCallback">callback function called upon
        /// completion of enumeration</param>
        /// <param name="state">storage for custom state data;
        /// this value can be retrieved later on from the IAsyncResult
        /// object returned by BeginConnect</param>
        /// <returns>IAsyncResult object, necessary to retrieve the result
        /// of the operation</returns>
        public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, 
		    EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            lock (_mutexConnection)
            {
                if ((_connection == null) || !_connection.IsConnected)
                    throw new GWNotConnectedException("No connection to gateway");

                if (_enumAsyncResult != null)
                {
                    throw new GWNumRequestsException(
                        "Cannot handle more then one enum devices request at a time");
                }

                if (_connection as IGatewayConnection2 == null)
                    throw new GWNotConnectedException("Resolving Address not possible: IGatewayConnection2 is not implemented");

                EnumDevicesResult enumResult = new EnumDevicesResult(deviceCallback, state, 
                    this, asyncCallback);
                _enumAsyncResult = enumResult;

                enumResult.AsyncResult = (_connection as IGatewayConnection2).BeginResolveAddress(byAddrComponentLength, byAddress,
                    new EnumDevicesCallback(DeviceCallback), 
                    new AsyncCallback(this.EnumDevicesAsyncCallback),
                    null);

                if (enumResult.AsyncResult.CompletedSynchronously)
                {
                    _enumAsyncResult = null;

                    // call EndEnumDevices to be aware of eventual exceptions
                    (_connection as IGatewayConnection2).EndResolveAddress(enumResult.AsyncResult);

                    throw new GWException("Enum devices failed.");
                }

                return _enumAsyncResult;
            }
        }

        /// <summary>
        /// finishes the async retrieval of devices connected to a gateway
        /// </summary>
        /// <param name="asyncResult">an IAsyncResult object as it was returned by
        /// BeginResolveAddress()</param>
        public void EndResolveAddress(IAsyncResult asyncResult)
        {
            EnumDevicesResult pAsyncResult = asyncResult as EnumDevicesResult;

            if (!(asyncResult is EnumDevicesResult))
                throw new ArgumentException("");

            if (_enumAsyncResult != asyncResult)
                throw new ArgumentException("Invalid asyncResult");

            pAsyncResult.AsyncWaitHandle.WaitOne();

            _enumAsyncResult = null;

            // We do this only after the device is finished
            //executing, in order not to swallow real errors.
            pAsyncResult.ThrowResultException();
        }

        /// <summary>
        /// Stopps any communication to other devices to free network resources and returns to rest connection
        /// </summary>
        /// <param name="uiRemainingTimeoutMs">remaining timeout in milliseconds</param>
        /// <param name="useCase">use case of the timeout adjustment</param>
        public void FinishResolveOperation(uint uiRemainingTimeoutMs, AdjustTimeoutUseCase useCase)
        {
            try
            {
                // This only acts while a request is running on a connection that supports timeout
                // adjustment.
                if (_enumAsyncResult != null && _connection as IGatewayConnection3 != null && _connection.IsConnected)
                {
                    // not more then one second, can cause repeated resolve operations to be interleaved
                    if (uiRemainingTimeoutMs > 1000)
                        uiRemainingTimeoutMs = 0;

                    (_connection as IGatewayConnection3).AdjustTimeout(uiRemainingTimeoutMs, _enumAsyncResult.AsyncResult,
                        useCase);
                }
            }
            catch 
            {
                // if the device or the connection is not available we don't need to end the device finding,
                // we just want to have a fast reaction
            }
        }

        /// <summary>
        /// Find a device by the network name
        /// </summary>
        /// <param name="stNodeName">The ComputerName</param>
        /// <param name="deviceCallback">callback function called upon each
        /// device found during enumeration</param>
        /// <param name="asyncCallback">callback function called upon
        /// completion of enumeration</param>
        /// <param name="state">storage for custom state data;
        /// this value can be retrieved later on from the IAsyncResult
        /// object returned by BeginConnect</param>
        /// <returns>IAsyncResult object, necessary to retrieve the result
        /// of the operation</returns>
        public IAsyncResult BeginEnumDevicesByName(string stNodeName, EnumDevicesCallback deviceCallback,
			AsyncCallback asyncCallback, object state)
		{
			throw new NotImplementedException("BeginEnumDevicesByName");
		}

		/// <summary>
		/// finishes the async retrieval of devices connected to a gateway
		/// </summary>
		/// <param name="asyncResult">an IAsyncResult object as it was returned by
		/// BeginEnumDevicesByName()</param>
		public void EndEnumDevicesByName(IAsyncResult asyncResult)
		{
		}

		/// <summary>
		/// Adds a device to the cache and cause this gateway to be
		/// saved with the project
		/// </summary>
		/// <param name="device">device to cache</param>
		public void AddDeviceToCache(ITargetDescription device)
		{
			// Devices are matched by address only. A new description replaces the old one but
			// keeps its LockToCache flag. The loop stops right after the removal, so the changed
			// list is not enumerated further.
			foreach (ITargetDescription oldDesc in _deviceCache)
			{
				if (oldDesc.Address.Equals(device.Address))
				{
                    if (oldDesc.LockToCache)
                        device.LockToCache = true;

					_deviceCache.Remove(oldDesc);
					break;
				}
			}

			// The new device is added at the end whether or not it replaced an entry, so the order
			// of the cache can change.
			_deviceCache.Add(device);

			RaiseGatewayChanged();
		}

		/// <summary>
		/// Removes a device from the cache and causes this gateway to be
		/// saved with the project
		/// </summary>
		/// <param name="device">device to remove from cache</param>
		public void RemoveDeviceFromCache(ITargetDescription device)
		{
			foreach (ITargetDescription tempDevice in _deviceCache)
			{
				// Removal needs both address and name to match. A device re-added under another
				// name stays cached.
				if (tempDevice.Address.Equals(device.Address) && tempDevice.Name.Equals(device.Name))
				{
					_deviceCache.Remove(tempDevice);
					RaiseGatewayChanged();
					break;
				}
			}
		}

		/// <summary>
		/// Retrieves all cached devices
		/// </summary>
		/// <returns>Array of ITargetDescription objects</returns>
		public ITargetDescription[] GetCachedDevices()
		{
			ITargetDescription[] devices = new ITargetDescription[_deviceCache.Count];
			_deviceCache.CopyTo(devices);

			return devices;
		}

		/// <summary>
		/// Removes all devices from the cache and causes this gateway to
		/// be saved with the project.
		/// </summary>
		public void ClearDeviceCache()
		{
			// Walk backwards so RemoveAt does not shift entries still to be visited. Locked
			// devices survive the clear. The change event is raised even if nothing was removed.
			for (int i = _deviceCache.Count - 1; i >= 0;i--)
            {
                if (!_deviceCache[i].LockToCache)
    				_deviceCache.RemoveAt(i);
            }

			RaiseGatewayChanged();
		}

		/// <summary>
		/// Returns or sets the gateway flags
		/// </summary>
		public GatewayFlags Flags
		{
			get { return _flags; }
			set
			{
				_flags = value;
				RaiseGatewayChanged();
			}
		}
		#endregion

		#region Implementation
		private object _mutexConnection = new object();

		// all async connect results that have been started via BeginConnect,
		// but EndConnect has not yet been called.
		// IMPORTANT: elements of _pendingConnectResults are NOT disposed
		// (i.e. AsyncWaitHandles are not closed)
		private LList<AsyncConnectResult> _pendingConnectResults = new LList<AsyncConnectResult>();

		// all async connect results that completed, but EndConnect
		// has not been called for it yet
		private WeakAsyncResultList _finishedConnectResults = new WeakAsyncResultList();

		// Wrapper class for list of weak references to async results.
		// ATTENTION: The user always has to check for null references
		// when this collection is used. The reason is that this collection
		// holds weak references, and users might call EndConnect, and finally
		// disposing of the AsyncResult (i.e. also closing the associated
		// WaitHandle) without releasing the reference to the AsyncResult, which
		// eventually leads to an ObjectDisposedException.
		protected class WeakAsyncResultList
		{
			/// <summary>
			/// Only weak references are held. The finished list never keeps a result alive after
			/// its caller has dropped it.
			/// </summary>
			public void AddResult(IAsyncResult asyncRes)
			{
				list.Add(new WeakReference(asyncRes));
			}

			public bool ContainsResult(IAsyncResult asyncRes)
			{
				int i = Find(asyncRes);

				if (i == -1)
					return false;
				else
					return true;
			}

			public void RemoveResult(IAsyncResult asyncRes)
			{
				int i = Find(asyncRes);

				if (i >= 0)
				{
					// we don't need to call Dispose()
					// on the object, because WeakReference doesn't 
					// implement IDisposable
					list.RemoveAt(i);
				}
			}

			public bool IsEmpty
			{
				get
				{
					// Dead references found on the way are removed. The list counts as empty once
					// only collected targets remain.
					for (int i = list.Count-1; i >= 0; --i)
					{
						IAsyncResult asyncRes = (IAsyncResult) list[i].Target;
						
						if (asyncRes == null) // target object was garbage-collected
						{
							list.RemoveAt(i);
						}
						else // _list still has pending async gateway connects
						{
							return false;
						}
					}
			
					return true;
				}
			}

			private LList<WeakReference> list = new LList<WeakReference>();

			/// <summary>
			/// Searches from the end so RemoveAt of collected entries is safe during the loop. The
			/// match is by reference.
			/// </summary>
			protected int Find(IAsyncResult asyncRes)
			{
				for (int i = list.Count-1; i >= 0; --i)
				{
					try
					{
						IAsyncResult asyncResFromMe = (IAsyncResult) list[i].Target;

						if (asyncResFromMe == null) // target object was garbage-collected
						{
							list.RemoveAt(i);
						}
						else if (object.ReferenceEquals(asyncResFromMe, asyncRes))
						{
							return i;
						}
					}
					catch (ArgumentOutOfRangeException ex)
					{
						Debug.WriteLine(ex);
						throw;
					}
				}

				return -1;
			}
		}

		// IAsyncResult implementation for async BeginConnect/EndConnect
		internal class AsyncConnectResult : IAsyncResult
		{
			private object				_state;
			private bool				_bCompleted = false;
			private bool				_bCompletedSynchronously = false;
			private AsyncCallback		_callback;
			private ManualResetEvent	_event;
			private Exception			_exception;

			public object AsyncState
			{
				get
				{
					// All members lock the instance, because SetCompleted runs on the connection
					// thread while EndConnect polls on the UI thread.
					lock (this)
					{
						return _state;
					}
				}
			}


			public bool CompletedSynchronously
			{
				get
				{
					lock (this)
					{
						return _bCompletedSynchronously;
					}
				}
			}

			public WaitHandle AsyncWaitHandle
			{
				get
				{
					lock (this)
					{
						return _event;
					}
				}
			}

			public bool IsCompleted
			{
				get
				{
					lock (this)
					{
						return _bCompleted;
					}
				}
			}

			public AsyncConnectResult(AsyncCallback callback, object state)
			{
				_callback = callback;
				_state = state;
				// The event starts unset and is set only by SetCompleted. It is closed by
				// EndConnect.
				_event = new ManualResetEvent(false);
			}

			/// <summary>
			/// sets this result to completed status
			/// </summary>
			/// <param name="bSynchronously">indicates whether the underlying logical request was completed synchronously (i.e. without async form of the function)</param>
			/// <param name="ex">exception that occurred (if any)</param>
			public void SetCompleted(bool bSynchronously, Exception ex)
			{
				lock (this)
				{
					_bCompleted = true;
					_bCompletedSynchronously = bSynchronously;
					_exception = ex;

					_event.Set();
				}
			}

			/// <summary>
			/// returns the exception that occured ( or null)
			/// </summary>
			public Exception Result
			{
				get
				{
					lock (this)
					{
						return _exception;
					}
				}
			}

			/// <summary>
			/// returns the callback, can be null
			/// </summary>
			public AsyncCallback	Callback
			{
				get
				{
					return _callback;
				}
			}
		}

		// Generic AsyncResult class for simple asynchronous interface methods
		private class AsyncResult : IAsyncResult
		{
			private object					_state;
			private bool					_bCompletedSynchronously = false;
			private bool					_bCompleted = false;
			private ManualResetEvent		_asyncEvent;
			private AsyncCallback			_callback;
			private Exception				_exception;

			public object AsyncState
			{
				get
				{
					return _state;
				}
			}

			public bool CompletedSynchronously
			{
				get
				{
					return _bCompletedSynchronously;
				}
				set
				{
					_bCompletedSynchronously = value;
				}
			}

			public WaitHandle AsyncWaitHandle
			{
				get
				{
					return _asyncEvent;
				}
			}

			public bool IsCompleted
			{
				get
				{
					return _bCompleted;
				}
			}

			/// <summary>
			/// Ctor for AsyncResult instances, that are used 
			/// for the async interface
			/// </summary>
			/// <param name="state">custom state object</param>
			/// <param name="gateway">gateway object</param>
			/// <param name="callback">completion callback</param>
			public AsyncResult(object state, GatewayInstance gateway, AsyncCallback callback)
			{
				_state = state;
				_asyncEvent = new ManualResetEvent(false);
				_callback = callback;
			}

			/// <summary>
			/// Sets the result explicitly
			/// </summary>
			/// <param name="bCompletedSynchronously">True if request actually executed synchronously 
			/// (i.e. blocking, not calling callback, etc.)</param>
			/// <param name="ex">Exception that occured (if any); null if operation succeeded.</param>
			public void SetResult(bool bCompletedSynchronously, Exception ex)
			{
				// Unlike AsyncConnectResult, this class does no locking. Completion is signalled
				// by the event, which is set last.
				_bCompleted = true;
				_bCompletedSynchronously = bCompletedSynchronously;
				_exception = ex;
				_asyncEvent.Set();
			}

			/// <summary>
			/// throws (if necessary) an exception that was caused while executing
			/// the Function, to which this AsyncResult belongs
			/// </summary>
			public void ThrowResultException()
			{
				// We do this only after the device is finished
				//executing, in order not to swallow real 
				//errors.
				if (_exception != null)
					throw _exception;
			}

			public AsyncCallback Callback
			{
				get
				{
					return _callback;
				}
			}

			public void Dispose()
			{
				_asyncEvent.Close();
			}
		}

		private class EnumDevicesResult : AsyncResult
		{
			public EnumDevicesResult(EnumDevicesCallback enumCallback, object state, 
				GatewayInstance gateway, AsyncCallback callback) :
				base(state, gateway, callback)
			{
				_enumCallback = enumCallback;
			}

			/// <summary>
			/// returns the callback to be invoked when an enumerations has
			/// taken place
			/// </summary>
			public EnumDevicesCallback EnumCallback
			{
				get
				{
					return _enumCallback;
				}
			}

			/// <summary>
			/// This is the connection's own async result for the running request.
			/// FinishResolveOperation passes it to AdjustTimeout.
			/// </summary>
			public IAsyncResult AsyncResult
			{
				get { return _asyncResult; }
				set { _asyncResult = value; }
			}



			private IAsyncResult _asyncResult;
			private EnumDevicesCallback _enumCallback;
		}

		private IAsyncResult			_connectAsyncResult = null;
		private EnumDevicesResult		_enumAsyncResult = null;

		private int						_nConnectionCounter = 0;
		private IGatewayConnection		_connection = null;

		[DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        private string					_stName = "";

		[DefaultSerialization("DriverGuid")]
        [StorageVersion("3.3.0.0")]
        private Guid					_guidDriver = Guid.Empty;

		[DefaultSerialization("DriverName")]
        [StorageVersion("3.3.0.0")]
        private string					_stDriverName = "";

		[DefaultSerialization("DriverParams")]
        [StorageVersion("3.3.0.0")]
        private IGatewayParams			_paramsDriver;

        /// <summary>
        /// Flags have no serialization attribute of their own. They are stored through
        /// SerializeFlags as a uint.
        /// </summary>
        private GatewayFlags _flags;

		[DefaultSerialization("Guid")]
        [StorageVersion("3.3.0.0")]
        private Guid					_gatewayGuid;

		[DefaultSerialization("DeviceCache")]
        [StorageVersion("3.3.0.0")]
        [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        private LList<ITargetDescription> _deviceCache = new LList<ITargetDescription>();

		internal delegate void GatewayRenamedEventHandler(object sender, GatewayRenamedEventArgs e);
		internal event GatewayRenamedEventHandler GatewayRenamed;

		internal event EventHandler GatewayChanged;

		/// <summary>
		/// GatewayChanged is how this object is marked as changed for saving with the project.
		/// Every setter and cache change calls this.
		/// </summary>
		private void RaiseGatewayChanged()
		{
			if (GatewayChanged != null)
			{
				GatewayChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Ctor required for object re-creation from storage
		/// </summary>
		/// <remarks>this parameterless ctor is required for re-creating the object from
		/// serialized data</remarks>
		public GatewayInstance()
		{
			// Going through the property setters raises change events before any handler could be
			// attached. Guid.Empty is fixed up in AfterDeserialize.
			Name = "";
			DriverGuid = Guid.Empty;
			DriverParameters = new GatewayParams();
			_gatewayGuid = Guid.Empty;
		}

		/// <summary>
		/// Ctor for Normal Gateway instances
		/// </summary>
		/// <param name="guid">gateway guid</param>
		/// <param name="stName">gateway name</param>
		/// <param name="guidDriver">driver guid</param>
		/// <param name="paramsDriver">driver-specific params</param>
		internal GatewayInstance(Guid guid, string stName, Guid guidDriver, IGatewayParams paramsDriver)
		{
			Name = stName;
			// An unknown driver guid hits Debug.Fail in the setter and leaves an empty driver
			// name.
			DriverGuid = guidDriver;
			DriverParameters = paramsDriver;
			_gatewayGuid = guid;
		}

		#region Connect stuff
		// IGatewayConnection.BeginConnect() complete callback
		internal void ConnectCallback(IAsyncResult asyncResult)
		{
			lock (_mutexConnection)
			{
				// This check runs inside the lock. A null value means no connect is in progress, so
				// the completion is ignored.
				if (_connectAsyncResult == null) // already disconnected
					return;

				Exception ex = null;

				try
				{
					_connection.EndConnect(asyncResult);
				}
				catch (Exception e)
				{
					ex = e;
				}

				// finish all pending connect results (this function
				// is only invoked for the very first connect request.
				// All other subsequent requests have caused pending results
				// to be added to the _pendingConnectResult list.
				while (_pendingConnectResults.Count > 0)
				{
					// Each result moves to the finished list before SetCompleted, so an EndConnect
					// woken by the event always finds it there. Every waiter gets the same
					// exception, or null.
					AsyncConnectResult pendingResult = _pendingConnectResults[0];
					_pendingConnectResults.RemoveAt(0);
					_finishedConnectResults.AddResult(pendingResult);
					try
					{
						// attention: this pendingResult might already be finished synchronously here
						// while remaining in the list of pending asynchronous connects
						pendingResult.SetCompleted(false, ex);

						// unfortunately, we cannot invoke Callback from within the connection
						// thread, since this seems to cause the gateway connection
						// to be blocked).
						if (pendingResult.Callback != null)
							APEnvironment.Engine.InvokeInPrimaryThread(pendingResult.Callback, new object[] {pendingResult}, true);
					}
					catch (Exception exStep)
					{
						// any exception while invoking the callback isn't interesting anyway
						Debug.WriteLine("Exception while trying pendingResult.SetCompleted(): " + exStep.Message);
						Debug.WriteLine(exStep.StackTrace);
					}
				}
			}
		}

		// completion callback of the device enumeration and resolve requests
		internal void EnumDevicesAsyncCallback(IAsyncResult asyncResult)
		{
			try
			{
				lock (_mutexConnection)
				{
					EnumDevicesResult enumResult = _enumAsyncResult;

					// A completion that arrives after the request ended or the connection dropped
					// is ignored.
					if (enumResult == null || _connection == null)
						return;

					try
					{
						// The resolve requests also finish through EndEnumDevices on the base
						// connection.
						_connection.EndEnumDevices(asyncResult);
						enumResult.SetResult(false, null);
					}
					catch (Exception ex)
					{
						enumResult.SetResult(false, ex);
					}

					// The caller's callback is queued to the primary thread while the lock is
					// still held. The result is set first, so the callback sees the final state.
					if (enumResult.Callback != null)
						APEnvironment.Engine.InvokeInPrimaryThread(enumResult.Callback, new object[] {enumResult}, true);
				}
			}
			catch (Exception exOuter)
			{
				Debug.Fail(exOuter.ToString());
			}
		}

		internal void EnumDevicesByNameAsyncCallback(ref ASYNCRESULT pAsyncRes)
		{
		}

		// returns true if operation was finished
		// returns false if timout was exceeded
		public static bool ActiveWaitWithTimeout(IAsyncResult asyncResult, int nSeconds)
		{
			// The timeout is measured by the wall clock from the first wait. For example, 120
			// gives two minutes.
			TimeSpan timeout = new TimeSpan(0,0,nSeconds);
			DateTime start = DateTime.Now;

			// Waits in 100 ms slices and pumps Windows messages between them, so the calling UI
			// thread keeps processing events. Callers must expect reentrancy during the wait.
			while (!asyncResult.AsyncWaitHandle.WaitOne(100, false))
			{
				Application.DoEvents();

				// Checking IsCompleted as well covers completion without the event being observed
				// in this slice.
				if (asyncResult.IsCompleted)
					break;

				if ((DateTime.Now - start) > timeout)
					return false;
			}
			return true;
		}
		#endregion

        [DefaultSerialization("GatewayFlags")]
        [StorageVersion("3.3.0.0")]
        private uint SerializeFlags
        {
            // Flags are stored as a plain uint, so the GatewayFlags values must keep their numeric
            // meaning across versions.
            get { return (uint)_flags; }
            set { _flags = (GatewayFlags)value; }
        }

        #region IGateway Members


        internal IChannel OpenChannel(IDeviceAddress addrDevice)
		{
			IChannel channel;

            lock (this)
			{
				// Needs a gateway connection opened through Connect. The channel is created under
				// the lock, but its connect runs outside it.
				if (_connection == null || !_connection.IsConnected)
					throw new GWNotConnectedException("A connection must be open on a channel to proceed.");
				
				channel = _connection.CreateChannel(addrDevice);
			}
			
			IAsyncResult asyncResult = channel.BeginConnect(null, null);
			// The channel connect is synchronous and has no timeout of its own. Its exceptions
			// pass straight to the caller.
			channel.EndConnect(asyncResult);

			return channel;
		}

		internal void CloseChannel(IChannel channel)
		{
			// Closing an already disconnected channel does nothing.
			if (channel.IsConnected)
			{
				IAsyncResult asyncResult = channel.BeginDisconnect(null, null);
				channel.EndDisconnect(asyncResult);
			}
		}

		#endregion


		public override void AfterDeserialize()
		{
			// Only an empty guid gets a new one, so existing gateway identities stay stable across
			// loads.
			if (_gatewayGuid.Equals(Guid.Empty))
			{
				// compatibility with old projects that do not
				// store a guid per Gateway object
				_gatewayGuid = Guid.NewGuid();
			}
		}
	}
	#endregion
}
