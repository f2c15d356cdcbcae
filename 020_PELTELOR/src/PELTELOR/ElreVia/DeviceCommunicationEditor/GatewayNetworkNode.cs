/*
 * Wraps an IGateway as a tree node whose children are device nodes. The Begin/End pairs for the
 * scan, the address resolve and the block driver resolve share one in-progress flag. Each Begin
 * sets the flag through StartOperation, connects the gateway if needed, and starts the gateway's
 * async call with a forwarding device callback. The matching End clears the flag even when the
 * gateway's End throws. The online check is a connect attempt whose outcome maps to Online or
 * Offline.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// A gateway in the network tree: the devices found behind it are its children. A scan or a
	/// resolve goes to the gateway; each device it reports is handed to the caller's callback with
	/// this node, and only one operation runs at a time (NetworkScanInProgress).
	/// </summary>
	public class GatewayNetworkNode : NetworkNode
	{
		private IGateway _gateway;
		/// <summary>
		/// Volatile, so that a read on another thread, such as through NetworkScanInProgress, sees
		/// the latest value.
		/// </summary>
		private volatile bool _bScanInProgress;

		public GatewayNetworkNode(IGateway gateway)
		{
			if (gateway == null)
				throw new ArgumentNullException("gateway");
			_gateway = gateway;
		}

		public IGateway Gateway
		{
			get { return _gateway; }
		}

		public override string Name
		{
			get { return _gateway.Name; }
			// Writes through to the gateway, so the gateway itself is renamed.
			set { _gateway.Name = value; }
		}

		public bool NetworkScanInProgress
		{
			get { return _bScanInProgress; }
		}

		public override NetworkNodeData GetNodeData()
		{
			return new NetworkNodeData(TreeString, TreeString, FontStyle.Regular, (int)ImageIndexes.Gateway);
		}

		public override bool CanAddChildNode(NetworkNode node)
		{
			return node is DeviceNetworkNode;
		}

		/// <summary>The device at the address, searched depth first below this gateway.</summary>
		public DeviceNetworkNode FindDevice(IDeviceAddress address)
		{
			if (address == null)
				return null;
			// The loop casts every child to DeviceNetworkNode, the only node type CanAddChildNode
			// accepts.
			foreach (DeviceNetworkNode child in _children)
			{
				DeviceNetworkNode node = child.FindDevice(address);
				if (node != null)
					return node;
			}
			return null;
		}

		/// <summary>The deepest device whose address is an ancestor of the address, else this gateway.</summary>
		public NetworkNode FindClosestAncestor(IDeviceAddress address)
		{
			foreach (DeviceNetworkNode child in _children)
			{
				DeviceNetworkNode node = child.FindClosestAncestor(address);
				if (node != null)
					return node;
			}
			// No device child covers the address, so the gateway itself is the closest node.
			return this;
		}

		/// <summary>Tries to connect to the gateway; EndUpdateOnlineState tells whether it answered.</summary>
		public override IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
		{
			return _gateway.BeginConnect(callback, state);
		}

		public override OnlineState EndUpdateOnlineState(IAsyncResult asyncResult)
		{
			try
			{
				// Any exception from EndConnect marks the node Offline and is not passed on; the
				// state is stored before it is returned.
				_gateway.EndConnect(asyncResult);
				OnlineState = OnlineState.Online;
			}
			catch
			{
				OnlineState = OnlineState.Offline;
			}
			return OnlineState;
		}

		public IAsyncResult BeginNetworkScan(DeviceCallbackHandler deviceCallback, AsyncCallback callback, object state)
		{
			// Must come first: a second Begin while an operation runs throws here, before any
			// connection attempt.
			StartOperation();
			try
			{
				if (!_gateway.IsConnected)
					_gateway.Connect();
				return _gateway.BeginEnumDevices(Forward(deviceCallback), callback, state);
			}
			catch
			{
				// Clears the flag when the start fails, because no End call will follow to clear
				// it; the exception is then rethrown.
				_bScanInProgress = false;
				throw;
			}
		}

		public void EndNetworkScan(IAsyncResult asyncResult)
		{
			try
			{
				_gateway.EndEnumDevices(asyncResult);
			}
			finally
			{
				// Runs even if EndEnumDevices throws, so a failed scan doesn't block the next
				// operation.
				_bScanInProgress = false;
			}
		}

		public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, DeviceCallbackHandler deviceCallback, AsyncCallback callback, object state)
		{
			StartOperation();
			try
			{
				if (!_gateway.IsConnected)
					_gateway.Connect();
				return _gateway.BeginResolveAddress(byAddrComponentLength, byAddress, Forward(deviceCallback), callback, state);
			}
			catch
			{
				_bScanInProgress = false;
				throw;
			}
		}

		public void EndResolveAddr(IAsyncResult asyncResult)
		{
			try
			{
				_gateway.EndResolveAddress(asyncResult);
			}
			finally
			{
				_bScanInProgress = false;
			}
		}

		public IAsyncResult BeginResolveBlkDrvAddr(BlockDriverType blkDrvType, int nBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, DeviceCallbackHandler deviceCallback, AsyncCallback callback, object state)
		{
			StartOperation();
			try
			{
				if (!_gateway.IsConnected)
					_gateway.Connect();
				// The flags are cast to byte, which keeps only the low eight bits: 0x101 becomes
				// 0x01.
				return _gateway.BeginResolveBlockDriverAddress(blkDrvType, (byte)nBlkDrvFlags, byAddrBitLength, byAddress, Forward(deviceCallback), callback, state);
			}
			catch
			{
				_bScanInProgress = false;
				throw;
			}
		}

		public void EndResolveBlkDrvAddr(IAsyncResult asyncResult)
		{
			try
			{
				_gateway.EndResolveBlockDriverAddress(asyncResult);
			}
			finally
			{
				_bScanInProgress = false;
			}
		}

		private void StartOperation()
		{
			if (_bScanInProgress)
				throw new InvalidOperationException("A scan of the gateway is in progress.");
			_bScanInProgress = true;
		}

		private EnumDevicesCallback Forward(DeviceCallbackHandler deviceCallback)
		{
			// Passes this gateway node as the second argument and drops the async result; a null
			// device callback turns the reports into no-ops.
			return delegate(ITargetDescription devDesc, IAsyncResult asyncRes)
			{
				if (deviceCallback != null)
					deviceCallback(devDesc, this);
			};
		}
	}
}
