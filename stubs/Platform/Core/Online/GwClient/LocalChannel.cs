// Stand-in for a channel of the local gateway to one simulated device: a request written to the
// request stream is handed to the device, and its reply comes back as the reply stream.
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class LocalChannel : IChannel4
    {
        private const int BUFFER_SIZE = 0x10000;
        private readonly IDeviceAddress _address;
        private SimulatedDevice _device;

        public LocalChannel(IDeviceAddress address)
        {
            _address = address;
        }

        public bool IsConnected
        {
            get { return _device != null; }
        }

        public int CommunicationBufferSize
        {
            get { return BUFFER_SIZE; }
        }

        public TargetByteOrder ByteOrder
        {
            get { return TargetByteOrder.LittleEndian; }
        }

        /// <summary>
        /// The asyncCallback is never passed to the result here, so this stub never calls it,
        /// unlike the .NET Begin/End pattern, where the callback runs once the operation completes.
        /// A caller has to call EndConnect itself.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
        {
            SimulatedDevice device = SimulatedDevice.Find(_address == null ? null : _address.ToString());
            if (device == null)
                return new LocalAsyncResult(state, null, new DeviceNotConnectedException(string.Format("No device answers at the address '{0}'.", _address)));
            _device = device;
            return new LocalAsyncResult(state, null, null);
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
            ((LocalAsyncResult)asyncResult).End();
        }

        public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
        {
            _device = null;
            return new LocalAsyncResult(state, null, null);
        }

        public void EndDisconnect(IAsyncResult res)
        {
            ((LocalAsyncResult)res).End();
        }

        public Stream CreateRequestStream()
        {
            return new MemoryStream();
        }

        /// <summary>
        /// This stub also drops the asyncCallback, here and in BeginDisconnect. Under the .NET
        /// Begin/End pattern it would be called once the reply is ready.
        /// </summary>
        public IAsyncResult BeginSendRequest(AsyncCallback asyncCallback, object state, Stream request)
        {
            SimulatedDevice device = _device;
            if (device == null)
                return new LocalAsyncResult(state, null, new DeviceNotConnectedException("The channel to the device is closed."));
            MemoryStream requestBytes = new MemoryStream();
            request.Position = 0;
            request.CopyTo(requestBytes);
            try
            {
                return new LocalAsyncResult(state, new MemoryStream(device.Process(requestBytes.ToArray())), null);
            }
            catch (Exception ex)
            {
                return new LocalAsyncResult(state, null, ex);
            }
        }

        public Stream EndSendRequest(IAsyncResult result)
        {
            return (Stream)((LocalAsyncResult)result).End();
        }

        public IAsyncResult BeginThreadedSendRequest(AsyncCallback asyncCallback, object state, Stream request)
        {
            return BeginSendRequest(asyncCallback, state, request);
        }

        public Stream EndSendRequestWithoutActiveWait(IAsyncResult result, int nTimeoutSeconds)
        {
            return EndSendRequest(result);
        }

        /// <summary>A request of the local gateway is answered at once, so it is never pending.</summary>
        public void GetRequestStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
        {
            nStatus = (int)CommunicationStatus.Ok;
            byScalingFactor = 0;
            nItemsComplete = 0;
            nTotalItems = -1;
        }
    }
}
