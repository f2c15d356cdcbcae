/*
 * Forwards each gateway operation to a GatewayInstance and keeps a flag recording whether this
 * wrapper has connected it. Connect and BeginConnect set the flag before calling the instance and
 * clear it if the call throws. EndConnect clears it only on failure, and Disconnect clears it
 * before disconnecting the instance. The finalizer disconnects the instance if the flag is still
 * set. The resolve and finish methods cast the instance to IGateway2 or IGateway3 and throw a
 * not-supported exception when no instance is held.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// This class prevents dangling refs to _gwInstance if the GatewayWrapper object is not referenced anymore.
	/// For every _gwInstance reference in IGateway there must be a corresponding member in GatewayWrapper, 
	/// i.e. the public _gwInstance member MUST NOT be used within this class.
	/// </summary>
	public class GatewayWrapper : IGateway3
	{
		internal GatewayWrapper(GatewayInstance instance)
		{
			_gwInstance = instance;
		}

		/// <summary>
		/// Runs on the finalizer thread and only disconnects when this wrapper's own flag is set. A
		/// wrapper that never connected, or that already disconnected, leaves the instance alone.
		/// </summary>
		~GatewayWrapper()
		{
			if (_bConnected && _gwInstance != null)
				_gwInstance.Disconnect();
			_bConnected = false;
		}

		#region IGateway Members / IGateway2
		
		public IGatewayDriver Driver { get { return _gwInstance.Driver; } }
		public Guid GatewayGuid { get { return _gwInstance.GatewayGuid; } }
		public string DriverName { get { return _gwInstance.DriverName; } }

		public string Name
		{
			get { return _gwInstance.Name; }
			set { _gwInstance.Name = value; }
		}

		public Guid DriverGuid
		{
			get { return _gwInstance.DriverGuid; }
			set { _gwInstance.DriverGuid = value; }
		}

		public IGatewayParams DriverParameters
		{
			get { return _gwInstance.DriverParameters; }
			set { _gwInstance.DriverParameters = value; }
		}

		public bool Matches(Guid guidDriver, IGatewayParams parameters)
		{
			return _gwInstance.Matches(guidDriver, parameters);
		}

		public void Connect()
		{
			try
			{
				_bConnected = true;		// Set flag before Connect, to ensure that disconnect pending dialog is shown.
				_gwInstance.Connect();
			}
			catch
			{
				_bConnected = false; // reset connection status on error
				throw;
			}
		}
				
		public IAsyncResult BeginConnect(AsyncCallback callback, object state)
		{
			try
			{
				_bConnected = true;		// Set flag before Connect, to ensure that disconnect pending dialog is shown.
				return _gwInstance.BeginConnect(callback, state);
			}
			catch
			{
				_bConnected = false;	// reset connection status on error
				throw;
			}
		}

		/// <summary>
		/// On success the flag stays as BeginConnect left it. It is cleared only when the instance
		/// reports a failed connect.
		/// </summary>
		public void EndConnect(IAsyncResult asyncResult)
		{
			try
			{
				_gwInstance.EndConnect(asyncResult);
			}
			catch
			{
				_bConnected = false;	// reset connection status on error
				throw;
			}
		}

		/// <summary>
		/// Reports this wrapper's flag, not the instance's real state. It turns true as soon as a
		/// connect starts, before the connect completes.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return _bConnected;
			}
		}

		/// <summary>
		/// The flag is cleared before the instance is called, so if the instance's Disconnect
		/// throws, the finalizer will not try again. A second call reaches Debug.Fail in debug
		/// builds and does nothing in release builds.
		/// </summary>
		public void Disconnect()
		{
			if (_bConnected)
			{
				_bConnected = false;
				_gwInstance.Disconnect();
			}
			else
				Debug.Fail("Call to Disconnect not allowed if not connected");
		}
		
		public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
		{
			return _gwInstance.BeginEnumDevices(deviceCallback, asyncCallback, state);
		}

		public void EndEnumDevices(IAsyncResult asyncResult)
		{
			_gwInstance.EndEnumDevices(asyncResult);
		}

		public ITargetDescription[] GetCachedDevices()
		{
			return _gwInstance.GetCachedDevices();
		}

		public void AddDeviceToCache(ITargetDescription device)
		{
			_gwInstance.AddDeviceToCache(device);
		}

		public void RemoveDeviceFromCache(ITargetDescription device)
		{
			_gwInstance.RemoveDeviceFromCache(device);
		}

		public void ClearDeviceCache()
		{
			_gwInstance.ClearDeviceCache();
		}

		public GatewayFlags Flags
		{
			get { return _gwInstance.Flags; }
			set { _gwInstance.Flags = value; }
		}

		/// <summary>
		/// The null check covers only a missing instance. If the instance does not implement
		/// IGateway2, the cast throws InvalidCastException.
		/// </summary>
		public IAsyncResult BeginResolveBlockDriverAddress(
			BlockDriverType blkDrvType,	byte byBlkDrvFlags,	byte byAddrBitLength, byte[] byAddress,
			EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
		{
			if (_gwInstance != null) 
				return ((IGateway2)_gwInstance).BeginResolveBlockDriverAddress(blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, deviceCallback, asyncCallback, state);
			else
				throw new Exception(Strings.ErrNotSupported);
		}

		public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
		{
			if (_gwInstance != null)
				((IGateway2)_gwInstance).EndResolveBlockDriverAddress(asyncResult);
			else
				throw new Exception(Strings.ErrNotSupported);
		}
		public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
		{
			if (_gwInstance != null)
				return ((IGateway2)_gwInstance).BeginResolveAddress(byAddrComponentLength, byAddress, deviceCallback, asyncCallback, state);
			else
				throw new Exception(Strings.ErrNotSupported);
		}

		public void EndResolveAddress(IAsyncResult asyncResult)
		{
			if (this._gwInstance != null)
				((IGateway2)_gwInstance).EndResolveAddress(asyncResult);
			else
				throw new Exception(Strings.ErrNotSupported);
		}

		#endregion

		#region IGateway3 members
		/// <summary>
		/// Follows the same pattern as the resolve methods, but through IGateway3.
		/// </summary>
		public void FinishResolveOperation(uint uiRemainingTimeoutMs, AdjustTimeoutUseCase useCase)
		{
			if (this._gwInstance != null)
				((IGateway3)_gwInstance).FinishResolveOperation(uiRemainingTimeoutMs, useCase);
			else
				throw new Exception(Strings.ErrNotSupported);
		}

		#endregion

		/// <summary>
		/// Gives code in this assembly the wrapped instance directly, and calls made through it
		/// bypass the connection flag kept here.
		/// </summary>
		internal GatewayInstance Instance
		{
			get
			{
				return _gwInstance;
			}
		}

		private GatewayInstance _gwInstance;
		private bool _bConnected;
	}
}
