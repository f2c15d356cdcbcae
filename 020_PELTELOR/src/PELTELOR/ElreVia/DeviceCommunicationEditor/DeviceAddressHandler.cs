/*
 * Resolves a device address on a gateway, either from an IP address and port or from a device
 * name. It can also ping a known address to get its target description. Each lookup starts an
 * asynchronous gateway call, then pumps the Windows Forms message loop until a completion callback
 * clears the in-progress flag or a timeout passes. Per-device callbacks accept only calls whose
 * state is the gateway in _gw, and write their result into the shared fields _address or
 * _nodeInfo, which the waiting method then reads. Because these fields are shared, one instance
 * handles one lookup at a time.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using System.IO.Ports;
using System.Net;
using PELTELOR.ElreVia.Core.Online.GwClient;
using System.Net.NetworkInformation;
using Timer = System.Windows.Forms.Timer;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Each lookup connects the gateway if needed, resets the shared fields and blocks the caller
    /// while still processing UI messages. The callbacks update the fields that the wait loop
    /// checks.
    /// </summary>
    [TypeGuid("{E4609750-8D7E-4eff-A0C5-98572176C1AF}")]
    public class DeviceAddressHandler : IDeviceAddressHandler2, IDeviceAddressHandler
    {
        /// <summary>
        /// Set before each Begin call and cleared by ResolveBlkDrvAddrComplete, by ScanComplete or
        /// by the IP lookup's finally block. The wait loops run while it is true, and the name and
        /// ping lookups disconnect in their finally block only if it is already false.
        /// </summary>
        private bool _bScanInProgress;
        /// <summary>
        /// Result written by DeviceCallback or DeviceCallbackResolveName and returned by the
        /// address lookups; it is reset to null before each of them starts.
        /// </summary>
        private IDeviceAddress _address;
        /// <summary>
        /// Describes what the current lookup matches against. The completion callbacks set it to
        /// null, after which the name and address callbacks return without matching.
        /// </summary>
        private NodeResolverInfo _nodeInfo;
        /// <summary>
        /// Handle of the pending Begin call. DeviceCallback accepts only callbacks carrying this
        /// handle, and ResolveBlkDrvAddrComplete ends the call with it.
        /// </summary>
        private IAsyncResult _asyncResForEnumDevices;
        /// <summary>
        /// Gateway of the current operation. Every Begin call passes the gateway as its state, so
        /// the per-device callbacks return early unless their AsyncState is this object.
        /// </summary>
        private IGateway _gw;

        public IDeviceAddress GetDeviceAddressForIPAddress(IPAddress ip, ushort usPort, IGateway gateway)

        {
            // Uses the TCP block driver with no flags.
            return GetDeviceAddressForIPAddress(ip, usPort, gateway, BlockDriverType.blkDrvTcp, BlockDriverFlags.None);
        }

        /// <summary>
        /// Acts only on an IGateway2. It packs the IP address and port with CommunicationPage,
        /// starts block-driver address resolution and waits up to 15 seconds. It throws
        /// GWNotConnectedException if Connect leaves the gateway disconnected; any exception is
        /// logged and rethrown.
        /// </summary>
        internal IDeviceAddress GetDeviceAddressForIPAddress(IPAddress ip, ushort usPort, IGateway gateway, BlockDriverType type, BlockDriverFlags flags)

        {
            if (gateway != null && gateway is IGateway2)

            {
                try

                {
                    if (!gateway.IsConnected)

                        gateway.Connect();

                    if (gateway.IsConnected)
                    {
                        _address = null;
                        _nodeInfo = new NodeResolverInfo(ip, usPort, type, flags, string.Empty, null, false);
                        _gw = gateway;
                        _bScanInProgress = true;
                        var tsSTime = DateTime.Now;
                        // TimeSpan(days, hours, minutes, seconds), so the limit is 15 seconds.
                        var tsETime = new TimeSpan(0, 0, 0, 0xf);

                        _asyncResForEnumDevices =
                            ((IGateway2) gateway).BeginResolveBlockDriverAddress(type, (byte) flags, CommunicationPage.TCP_ADDRESS_BIT_LENGTH,
                                                                                 CommunicationPage.
                                                                                     GetIPAddressAndPortBytes(ip, usPort),
                                                                                 DeviceCallback,
                                                                                 ResolveBlkDrvAddrComplete, gateway);

                        // When the call completes synchronously, the callbacks have already run
                        // and no wait is needed.
                        if (!_asyncResForEnumDevices.CompletedSynchronously)

                        {
                            while (_bScanInProgress)

                            {
                                // Keeps the UI responsive while waiting. The loop ends when
                                // ResolveBlkDrvAddrComplete clears the flag or the time limit
                                // passes.
                                Application.DoEvents();
                                if (DateTime.Now - tsSTime > tsETime)

                                    break;
                            }
                        }
                    }

                    else
                        throw new GWNotConnectedException(Strings.ErrorGwNotExisting);
                }

                catch (Exception ex)

                {
                    Debug.WriteLine(ex.Message);
                    throw;
                }
                finally

                {
                    // Unlike the name and ping lookups, this lookup clears the flag and
                    // disconnects here even after a timeout.
                    _bScanInProgress = false;

                    if (gateway != null && gateway.IsConnected)

                        gateway.Disconnect();
                }
            }
            // After a timeout _address is null unless a callback stored the resolved address.
            return _address;
        }

        /// <summary>
        /// Enumerates the gateway's devices for up to 11 seconds and returns the address of the
        /// first one whose name matches, ignoring case. It returns null if none matched in time.
        /// </summary>
        public IDeviceAddress GetDeviceAddressForName(string stDeviceName, IGateway gateway)
        {
            if (gateway != null && gateway is IGateway2)
            {

                try
                {
                    if (!gateway.IsConnected)
                        gateway.Connect();
                    if (gateway.IsConnected)
                    {
                        _address = null;
                        _nodeInfo = new NodeResolverInfo(stDeviceName, null, false);
                        _gw = gateway;
                        _bScanInProgress = true;
                        var tsSTime = DateTime.Now;
                        var tsETime = new TimeSpan(0, 0, 0, 11);
                        _asyncResForEnumDevices = ((IGateway2) gateway).BeginEnumDevices(DeviceCallbackResolveName,
                                                                                         ScanComplete, gateway);
                        if (!_asyncResForEnumDevices.CompletedSynchronously)
                        {
                            while (_bScanInProgress)
                            {
                                Application.DoEvents();
                                if (DateTime.Now - tsSTime > tsETime)
                                    break;
                                // A match ends the wait without waiting for the enumeration to
                                // finish. With an IGateway3, the remaining enumeration is told to
                                // finish within REMAINING_TIMEOUT_MSEC.
                                if (_address != null)
                                {
                                    if (!(_gw is IGateway3))
                                        break;
                                    ((IGateway3) _gw).FinishResolveOperation(DeviceCommunicationHelper.REMAINING_TIMEOUT_MSEC,
                                                                             AdjustTimeoutUseCase.
                                                                                 AdjustTimeoutUseCaseFindAllTargets);
                                    break;
                                }
                            }
                        }
                    }

                    else
                        throw new GWNotConnectedException(Strings.ErrorGwNotExisting);
                }

                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    throw;
                }
                finally
                {
                    // After an early exit (a match or a timeout) the flag is still true and the
                    // gateway stays connected. ScanComplete then disconnects it and clears the
                    // flag when the enumeration ends.
                    if (!_bScanInProgress && gateway != null && gateway.IsConnected)
                        gateway.Disconnect();
                }
            }
            return _address;
        }

        /// <summary>
        /// Packs the address into a word buffer, asks the gateway to resolve it and returns the
        /// matching target description, or null if none arrived within nTimeoutSeconds.
        /// </summary>
        public ITargetDescription PingDeviceAddress(IDeviceAddress address, IGateway2 gateway, int nTimeoutSeconds)
        {
            ITargetDescription ret = null;
            if (nTimeoutSeconds < 1 && nTimeoutSeconds > 0xa)
                throw new ArgumentOutOfRangeException("nTimeoutSeconds");
            if (address != null && gateway != null && gateway != null)
            {
                try
                {
                    // Room for 16 16-bit words; the loop below fills at most 15.
                    var bytBuffer = new byte[0x20];
                    var stbuffer = address.ToString();
                    var idx = -1;
                    var wordValue = -1;
                    byte a = 0;
                    // Parses the dot-separated hex parts of the address text, two bytes per part,
                    // high byte first. For example, "1A2B.0003" gives the bytes 1A 2B 00 03 and
                    // leaves a at 1 after the break. A part that is not hex or is above FFFF makes
                    // Convert.ToUInt16 throw, and the catch below rethrows it.
                    for (; a < 0xf; a++)
                    {
                        if (stbuffer.Contains("."))
                        {
                            idx = stbuffer.IndexOf(".");
                        }
                        else
                        {
                            idx = stbuffer.Length;
                        }
                        wordValue = Convert.ToUInt16(stbuffer.Substring(0, idx), 16);
                        bytBuffer[2*a] = (byte) (wordValue >> 8);
                        bytBuffer[2*a + 1] = (byte) wordValue;
                        if (idx >= stbuffer.Length)
                            break;
                        stbuffer = stbuffer.Substring(idx + 1);
                    }
                    // Turns the index of the last part into the word count, which is 2 in that
                    // example.
                    a++;
                    if (!gateway.IsConnected)
                        gateway.Connect();
                    if (gateway.IsConnected)
                    {
                        _gw = gateway;
                        // Kept in a local because ScanComplete sets _nodeInfo to null; the wait
                        // loop can still see a TargetDescription stored on this object.
                        var nodeInfo = new NodeResolverInfo(string.Empty, address, false);
                        _nodeInfo = nodeInfo;
                        _bScanInProgress = true;
                        var tsSTime = DateTime.Now;
                        var tsETime = new TimeSpan(0, 0, 0, nTimeoutSeconds);
                        _asyncResForEnumDevices = gateway.BeginResolveAddress(a, bytBuffer, DeviceCallbackResolveAddress,
                                                                              ScanComplete, gateway);
                        if (!_asyncResForEnumDevices.CompletedSynchronously)
                        {
                            while (_bScanInProgress)
                            {
                                Application.DoEvents();
                                if (DateTime.Now - tsSTime > tsETime)
                                    break;
                                // Set by DeviceCallbackResolveAddress when a reply's address
                                // matches.
                                if (nodeInfo.TargetDescription != null)
                                {
                                    ret = nodeInfo.TargetDescription;
                                    break;
                                }
                            }
                        }
                    }

                    else
                        throw new GWNotConnectedException(Strings.ErrorGwNotExisting);
                }

                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    throw;
                }
                finally
                {
                    // As in the name lookup, an early exit leaves the disconnect to ScanComplete.
                    if (!_bScanInProgress && gateway != null && gateway.IsConnected)
                        gateway.Disconnect();
                }
            }
            return ret;
        }

        private void DeviceCallbackResolveAddress(ITargetDescription devDesc, IAsyncResult asyncRes)
        {
            if (asyncRes.AsyncState != _gw)
            {
                //this is not our callback, ignore it
                return;
            }
            if (null == _nodeInfo || null == devDesc) return;

            // Addresses are compared by their text, ignoring case, so "1a2b" matches "1A2B".
            if (_nodeInfo.Address != null && devDesc.Address != null &&
                _nodeInfo.Address.ToString().ToUpperInvariant().Equals(devDesc.Address.ToString().ToUpperInvariant()))
                _nodeInfo.TargetDescription = devDesc;
        }

        private void DeviceCallbackResolveName(ITargetDescription devDesc, IAsyncResult asyncRes)
        {
            if (asyncRes.AsyncState != _gw)
            {
                //this is not our callback, ignore it
                return;
            }
            if (null == _nodeInfo || null == devDesc) return;
            // The first match wins. Clearing _nodeInfo makes later callbacks return at the null
            // check above, and the wait loop sees _address set.
            if (devDesc != null && devDesc.Name != null &&
                devDesc.Name.ToLowerInvariant().Equals(_nodeInfo.NodeName.ToLowerInvariant()))
            {
                _address = devDesc.Address;
                _nodeInfo = null; // do not wait !
            }
        }

        /// <summary>
        /// Completion callback for both BeginEnumDevices and BeginResolveAddress. Clearing
        /// _nodeInfo first stops any further matching. Errors from EndEnumDevices or Disconnect are
        /// only logged, and the flag is cleared in every case, including a state that is not a
        /// gateway, so the wait loop can end.
        /// </summary>
        private void ScanComplete(IAsyncResult asyncRes)
        {
            IGateway gw = null;
            _nodeInfo = null; // do not wait !
            try

            {
                gw = asyncRes.AsyncState as IGateway;
                if (gw == null)
                    return;
                gw.EndEnumDevices(asyncRes);
                if (gw.IsConnected)
                    gw.Disconnect();
            }
            catch (Exception exc)

            {
                Debug.WriteLine(exc.Message);
            }

            _bScanInProgress = false;
        }


        private void DeviceCallback(ITargetDescription devDesc, IAsyncResult asyncRes)
        {
            if (asyncRes.AsyncState != _gw)
            {
                //this is not our callback, ignore it
                return;
            }
            // Only the reply to the pending block-driver request is accepted.
            if (asyncRes != _asyncResForEnumDevices)
            {
                Debug.Fail("Unexpected callback");
                return;
            }

            // Takes the address only from an ITargetDescription3: for TCP always, and for UDP only
            // with ResolveBlkDrvAddressDirectly. Other driver and flag combinations leave _address
            // null.
            if (null != devDesc && devDesc is ITargetDescription3)
            {
                if (_nodeInfo.BlockDriver == BlockDriverType.blkDrvTcp)
                {
                    _address = ((ITargetDescription3) devDesc).Address;
                }
                else if (_nodeInfo.BlockDriver == BlockDriverType.blkDrvUdp &&
                         _nodeInfo.BlockDriverFlags == BlockDriverFlags.ResolveBlkDrvAddressDirectly)
                {
                    _address = ((ITargetDescription3) devDesc).Address;
                }
            }
        }

        /// <summary>
        /// Completion for BeginResolveBlockDriverAddress: it ends the stored pending call,
        /// disconnects and clears the flag in the finally block, so GetDeviceAddressForIPAddress
        /// stops waiting. Unlike ScanComplete, it rethrows an exception after disconnecting.
        /// </summary>
        private void ResolveBlkDrvAddrComplete(IAsyncResult asyncRes)
        {
            IGateway2 gw = null;
            _nodeInfo = null; 
            try

            {
                gw = asyncRes.AsyncState as IGateway2;
                if (gw == null)
                {
                    Debug.Fail("Unexpected call");
                    return;
                }
                
               if (_asyncResForEnumDevices != null) 
                    gw.EndResolveBlockDriverAddress(_asyncResForEnumDevices);
                if (gw.IsConnected)
                    gw.Disconnect();
                return;
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc);
                if (gw.IsConnected)
                    gw.Disconnect();
                throw;
            }
            finally

            {
                _bScanInProgress = false;
            }
        }

        /// <summary>
        /// Returns false for null, for the unresolved-address marker, and when every one of the
        /// first address.Length dot-separated parts is FFFF. For example, with Length 2,
        /// "FFFF.FFFF" counts 2 and is rejected, while "FFFF.0001" counts 1 and is accepted. If the
        /// text has fewer parts than Length, the indexing throws, the error is logged and the
        /// result is false.
        /// </summary>
        internal static bool CheckIfValidAddressForConnection(IDeviceAddress address)
        {
            if (null == address)
                return false;

            if (address.ToString() == AddressMode.UNRESOLVED_ADDRESS)
                return false;

            try 
            {
                string[] tokens = address.ToString().Split(new char[] { '.' });
                int counter = 0;
                for (int i = 0; i < address.Length; i++)
                {
                    if (tokens[i].ToUpperInvariant().Equals("FFFF"))
                        counter++;
                }
                if (counter == address.Length)
                    return false;

                return true;
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.Message);
            }

            return false;

        }
    }
}
