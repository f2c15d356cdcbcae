/*
 * Wraps one native gateway channel to a device address: it opens and closes the channel, sends
 * request streams and returns their replies, and can tunnel requests through TLS. BeginConnect
 * starts the native open and NativeOpenChannelCallback completes the stored result. EndConnect
 * then waits for it and copies the handle, buffer size and byte order, which every later request
 * depends on. Plain requests are keyed by native request ID in a hashtable that the native
 * callbacks read under lock(this). When a validator is set, requests pass through an SslStream
 * over InternalSecureStream and run one at a time: _bBusy marks the active one, others wait in
 * _pendingRequestIDs, and EndSecureSendRequest starts the next. These defines keep the
 * Debug.Assert and Trace.WriteLine calls in this file in every build configuration.
 */
#define DEBUG
#define TRACE

using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;
using System.ServiceProcess;
using System.Diagnostics;

using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Threading;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.DefaultGatewayClient {
    /// <summary>
    /// One native channel handle serves both plain and secure requests, so both paths share the
    /// handle, the request hashtable and the buffer sizes kept below.
    /// </summary>
    public class Channel : IChannel4, ISecureChannel {
        /// <summary>
        /// Holds the native channel handle. INVALID_HANDLE means not connected; IsConnected tests
        /// for it and EndDisconnect restores it.
        /// </summary>
        protected uint _hChannel = Utils.INVALID_HANDLE;
        private string _stNodeName = "";


        /// <summary>
        /// Created once on the first disconnect and kept in a GCHandle so the native side can call
        /// it back. Later disconnects reuse it, and Dispose frees the handle.
        /// </summary>
        private PFASYNCCALLBACK _cbDisconnect;
        private GCHandle _gcHandleDisconnect;

        /// <summary>NetBufferSize as returned when opening the channel</summary>
        private int _nCommBufferSize;

        /// <summary>NOT size of decrypted data!</summary>
        private int _nRawCommBufferSize;
        /// <summary>
        /// Set in EndConnect from the byte the gateway reports when the channel opens.
        /// </summary>
        private TargetByteOrder _targetByteOrder;
        /// <summary>
        /// Only the latest open is tracked. A second BeginConnect replaces it, and EndConnect
        /// accepts only this exact result.
        /// </summary>
        private OpenChannelAsyncResult _openChannelAsyncResult;
        /// <summary>
        /// Non-null while a close is stored. BeginDisconnect then hands out an already completed
        /// result instead of starting another close, and EndDisconnect sets it back to null.
        /// </summary>
        private CloseChannelAsyncResult _closeChannelAsyncResult;
        /// <summary>
        /// Maps the native request ID (uint) to its SendRequestAsyncResult for plain, threaded and
        /// the inner requests of secure sends. The native callbacks look entries up here, and the
        /// End methods remove them.
        /// </summary>
        protected Hashtable _htSendRequestAsyncResults = new Hashtable();
        internal DefaultGatewayConnection _connection;
        protected IDeviceAddress _address;

        /// <summary>
        /// Does not open anything; BeginConnect and EndConnect must succeed before any request
        /// stream can be created or sent.
        /// </summary>
        internal Channel(DefaultGatewayConnection connection, IDeviceAddress address) {
            _connection = connection;
            _address = address;
        }

        public IDeviceAddress Address { get { return _address; } }


        #region IChannel implementation
        /// <summary>
        /// Asks the gateway for a channel to _address with the buffer size given below. If the
        /// native call returns anything but Pending, whether success or failure, the result is
        /// completed at once as synchronous; otherwise NativeOpenChannelCallback completes it
        /// later.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state) {
            lock (this) {
                if (!_connection.IsConnected) {
                    throw new GWNotConnectedException("No connection to gateway");
                }
                uint hChannel;
                uint commBufferSize;
                byte targetByteOrder;

                PEERADDR addr = new PEERADDR(_address);
                CHANNELQOS optionalParam = new CHANNELQOS();
                OpenChannelAsyncResult result = new OpenChannelAsyncResult(state, asyncCallback);
                optionalParam.dwCommBufferSize = 2048000; // 2MByte
                optionalParam.stChannelName = "";
                // The delegate is registered with CallbackAdministrator, and
                // NativeOpenChannelCallback deregisters it when the native side reports
                // completion.
                result._nativeAsyncResult.pfCallback = new PFASYNCCALLBACK(this.NativeOpenChannelCallback);
                result._nativeAsyncResult.pUser = IntPtr.Zero;
                ERROR err = (ERROR)GatewayClientDll.BeginOpenChannel2(
                    _connection.Handle,
                    addr,
                    optionalParam,
                    out hChannel,
                    out commBufferSize,
                    out targetByteOrder,
                    ref result._nativeAsyncResult);

                if (ERROR.Pending != err) {
                    result.SetResult(err, hChannel, commBufferSize, targetByteOrder, true);
                }
                CallbackAdministrator.RegisterCallback(result._nativeAsyncResult.pfCallback);

                // The result is stored while the lock is still held. A callback arriving on
                // another thread blocks on the same lock, so it always finds this result in
                // _openChannelAsyncResult.
                _openChannelAsyncResult = result;
                return result;
            }
        }


        /// <summary>
        /// Both the check and the copy of results take the lock, but the wait in between does not,
        /// so NativeOpenChannelCallback can take the lock and complete the result. If the result is
        /// not completed within the limit passed to ActiveWaitWithTimeout, CHSTimeout is thrown.
        /// </summary>
        public void EndConnect(IAsyncResult result) {
            lock (this) {
                if (!object.Equals(result, _openChannelAsyncResult)) {
                    throw new ArgumentException("Invalid IAsyncResult");
                }
            }

            if (!result.IsCompleted) {
                if (!DefaultGatewayConnection.ActiveWaitWithTimeout(result, 40)) {
                    this.ThrowResultException(ERROR.CHSTimeout);
                }
            }

            lock (this) {
                ERROR err = _openChannelAsyncResult.Result;
                if (ERROR.Ok != err) {
                    this.ThrowResultException(err);
                    return;
                }
                // Only reached on Ok. The raw size starts equal to the usable size; only setting a
                // TLS validator later lowers the usable size.
                _hChannel = _openChannelAsyncResult.ChannelHandle;
                _nCommBufferSize = (int)_openChannelAsyncResult.CommBufferSize;
                _nRawCommBufferSize = _nCommBufferSize;
                // Any reported value other than LITTLE is treated as big endian.
                if (ENDIANNESS.LITTLE == _openChannelAsyncResult.TargetByteOrder) {
                    _targetByteOrder = TargetByteOrder.LittleEndian;
                } else {
                    _targetByteOrder = TargetByteOrder.BigEndian;
                }
            }
        }



        /// <summary>
        /// True from a successful EndConnect until EndDisconnect resets the handle.
        /// </summary>
        public bool IsConnected {
            get {
                lock (this) {
                    return (_hChannel != Utils.INVALID_HANDLE);
                }
            }
        }

        /// <summary>
        /// Starts the native close, or returns a result that is already completed.
        /// </summary>
        public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state) {
            lock (this) {
                CloseChannelAsyncResult result = new CloseChannelAsyncResult(state, asyncCallback);
                // When a close is already stored or the channel is not open, the returned result
                // is completed but not stored. EndDisconnect therefore returns at once for it and
                // leaves the channel state untouched.
                if (_closeChannelAsyncResult != null || !this.IsConnected) {
                    // no wait: - just close pending request event
                    result.CompletedSynchronously = true;
                    result.IsCompleted = true;
                    return result;
                }
                if (this.IsConnected) {
                    if (_cbDisconnect == null) {
                        _cbDisconnect = new PFASYNCCALLBACK(this.NativeCloseChannelCallback);
                        _gcHandleDisconnect = GCHandle.Alloc(_cbDisconnect);
                    }
                    result._nativeAsyncResult.pfCallback = _cbDisconnect;
                    result._nativeAsyncResult.pUser = IntPtr.Zero;
                    // A nonzero return means the close did not start and no callback is expected,
                    // so the result is completed here. It is still stored, so EndDisconnect clears
                    // the handle afterwards.
                    ERROR err = (ERROR)GatewayClientDll.BeginCloseChannel(_connection.Handle, _hChannel, ref result._nativeAsyncResult);
                    if (0 != err) {
                        result.CompletedSynchronously = true;
                        result.IsCompleted = true;
                    }
                    _closeChannelAsyncResult = result;
                }
                return result;
            }
        }

        public void EndDisconnect(System.IAsyncResult result) {
            CloseChannelAsyncResult closeResult = result as CloseChannelAsyncResult;
            if (!(result is CloseChannelAsyncResult)) {
                throw new ArgumentException("Invalid IAsyncResult");
            }
            // A result that completed synchronously without being stored leaves the channel state
            // alone; a stored one, including a close that failed to start, is cleared below.
            lock (this) {
                if (!object.Equals(result, _closeChannelAsyncResult)) {
                    if (closeResult.CompletedSynchronously) return;
                    throw new ArgumentException("Invalid IAsyncResult");
                }
            }

            // The wait runs outside the lock so NativeCloseChannelCallback can mark completion.
            // Its timeout outcome is ignored: the stored close and the handle are reset either
            // way.
            if (!result.IsCompleted) {
                DefaultGatewayConnection.ActiveWaitWithTimeout(result, 40);
            }
            lock (this) {
                _closeChannelAsyncResult = null;
                _hChannel = Utils.INVALID_HANDLE;
            }
        }

        /// <summary>
        /// The size the gateway reported for the channel. Native request streams and reply buffers
        /// are sized with it, while CommunicationBufferSize may be smaller after a TLS
        /// recalculation.
        /// </summary>
        internal int RawCommunicationBufferSize {
            get { return _nRawCommBufferSize; }
        }

        /// <summary>
        /// The payload size callers may use. Once a validator is set, it is the reduced TLS payload
        /// size.
        /// </summary>
        public int CommunicationBufferSize {
            get {
                lock (this) {
                    return _nCommBufferSize;
                }
            }
        }

        /// <summary>
        /// Computes how much plaintext fits in one TLS-wrapped request. Below 368 bytes, both sizes
        /// become 0. Otherwise the crypt header is subtracted. If the remainder holds no complete
        /// maximum TLS record, one record header is taken off it. Otherwise the result is the
        /// number of whole records times the maximum payload, so a remainder of 2.5 records gives 2
        /// × CMPOPENSSL_MAX_PAYLOAD_SIZE. The calculation starts from the current _nCommBufferSize,
        /// so each call works on the previous result.
        /// </summary>
        private void RecalculateChannelBufferSize() {
            int nEncryptedBlockSize = 0;
            int nNrOfEncryptedBlocks = 0;

            if (_nCommBufferSize < 368) {
                _nCommBufferSize = 0;
                _nRawCommBufferSize = 0;
                return;
            }

            // remove size of cryptHeader
            nEncryptedBlockSize = _nCommBufferSize - Utils.CRYPT_HEADER_SIZE;

            // Calculate the number blocks of encrypted data we can receive to
            // make sure we do not crash because of oversized TLS data

            nNrOfEncryptedBlocks = (int)(nEncryptedBlockSize / Utils.CMPOPENSSL_MAX_RECORD_SIZE);
            if (0 == nNrOfEncryptedBlocks) {
                _nCommBufferSize = nEncryptedBlockSize - Utils.CMPOPENSSL_MAX_HEADER_SIZE;
            } else
            {
                // multiple encrypted blocks
                _nCommBufferSize = (int)(nNrOfEncryptedBlocks * Utils.CMPOPENSSL_MAX_PAYLOAD_SIZE);
            }
        }

        public TargetByteOrder ByteOrder {
            get {
                lock (this) { return _targetByteOrder; }
            }
        }
        /// <summary>
        /// Allocates a native-heap stream of the raw buffer size. Every send method accepts only
        /// streams of this type.
        /// </summary>
        public Stream CreateRequestStream() {
            lock (this) {
                if (!this.IsConnected) {
                    throw new OnlineManagerException("Channel not connected");
                }
                return new NativeHeapOutStream(this.RawCommunicationBufferSize);
            }
        }

        /// <summary>
        /// The route is chosen by whether a validator is set: with one, the stream is encrypted and
        /// tunnelled. The plain path discards the native request ID.
        /// </summary>
        public IAsyncResult BeginSendRequest(AsyncCallback asyncCallback, object state, Stream request) {
            if (_validator != null) {
                return BeginSecureSendRequest(asyncCallback, state, request);
            }

            uint uiDummy;
            return this.BeginInternalSendRequest(asyncCallback, state, request, out uiDummy);
        }

        /// <summary>
        /// Dispatches on the result's type rather than on the validator, so a secure result is
        /// still ended on the secure path even if the validator changes in between.
        /// </summary>
        public Stream EndSendRequest(IAsyncResult result) {
            if (result is SecureRequestAsyncResult) {
                return EndSecureSendRequest(result);
            }

            return this.EndInternalSendRequest(result);
        }

        /// <summary>
        /// Flushes the stream so its native buffer holds the data, then builds the request and
        /// reply PDUs and registers the callback before the native call. A return other than
        /// Pending completes the result synchronously.
        /// </summary>
        internal IAsyncResult BeginInternalSendRequest(AsyncCallback asyncCallback, object state, Stream request, out uint uiRequestID) {
            uiRequestID = 0;

            lock (this) {
                if (!this.IsConnected) {
                    throw new OnlineManagerException("Channel not connected");
                }
                NativeHeapOutStream heapstream = request as NativeHeapOutStream;
                if (null == heapstream) {
                    throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
                }
                heapstream.Flush();
                SendRequestAsyncResult result = new SendRequestAsyncResult(state, asyncCallback, heapstream, this.RawCommunicationBufferSize);
                result._nativeAsyncResult.pfCallback = new PFASYNCCALLBACK(this.NativeSendRequestCallback);
                CallbackAdministrator.RegisterCallback(result._nativeAsyncResult.pfCallback);
                ERROR err = (ERROR)GatewayClientDll.BeginSendRequest(_connection.Handle, _hChannel, result._pduRequest, ref result._pduReply, ref result._nativeAsyncResult);
                if (ERROR.Pending != err) {
                    result.SetResult(err, true);
                }
                // The native request ID is only known after the call, so the hashtable entry is
                // added afterwards. NativeSendRequestCallback needs the same lock, so it waits and
                // then finds the entry.
                uiRequestID = result._nativeAsyncResult.ulRequestId;
                _htSendRequestAsyncResults[uiRequestID] = result;
                return result;
            }
        }


        /// <summary>
        /// Checks and cleanup take the lock, but ActiveWait runs outside it so the native callback
        /// can complete the result. The entry is removed before the error check, so a failed
        /// request cannot be ended twice.
        /// </summary>
        internal Stream EndInternalSendRequest(IAsyncResult result) {
            SendRequestAsyncResult iResult = result as SendRequestAsyncResult;
            uint key = iResult._nativeAsyncResult.ulRequestId;
            lock (this) {
                if (null == iResult || !_htSendRequestAsyncResults.ContainsKey(key)) {
                    throw new ArgumentException("Invalid IAsyncResult");
                }
            }
            if (!result.IsCompleted) {
                DefaultGatewayConnection.ActiveWait(result);
            }
            lock (this) {
                _htSendRequestAsyncResults.Remove(key);
                if (ERROR.Ok != iResult.Result) {
                    // These channel- or connection-level errors also close the channel
                    // synchronously before the exception is thrown, so IsConnected is false
                    // afterwards. Other errors leave the channel open.
                    if (ERROR.CHCChInvalid == iResult.Result || ERROR.CHCTimeout == iResult.Result || ERROR.CHCClosed == iResult.Result || ERROR.GWInvalidConn == iResult.Result) {
                        IAsyncResult internalResult = this.BeginDisconnect(null, null);
                        this.EndDisconnect(internalResult);
                    }
                    this.ThrowResultException(iResult.Result);
                }
                return iResult.Reply;
            }
        }

        /// <summary>
        /// The status is queried only when CheckVersion(1, 5) succeeds. Otherwise, and when the
        /// native query returns nonzero, it reports status 0, scaling factor 0, 0 items complete
        /// and -1 total items.
        /// </summary>
        public void GetRequestStatus(IAsyncResult result, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems) {
            if (_connection.Client.CheckVersion(1, 5)) {
                ushort us;
                // Cast Result to SendRequestAsyncResult
                SendRequestAsyncResult iResult = null;

                // If we currently have a secure request pending, we will use the inner request async result, to query  the status.
                // If this is not set yet, because we only just started the TLS handshake validation,
                // indicate that not a single item was communicated.
                if (result is SecureRequestAsyncResult) {
                    if (((SecureRequestAsyncResult)result).InternalRequestAsyncResult == null) {
                        nStatus = 0;
                    byScalingFactor = 0;
                    nItemsComplete = 0;
                    nTotalItems = -1;
                        return;
                    }

                    iResult = ((SecureRequestAsyncResult)result).InternalRequestAsyncResult;
                } else {
                    iResult = result as SendRequestAsyncResult;
                }

                // Reached for results that are neither a secure nor a plain send result.
                if (iResult == null) {
                    throw new ArgumentException("result");
                }

                if (0 == GatewayClientDll.GetRequestStatus(ref iResult._nativeAsyncResult, out us, out byScalingFactor, out nItemsComplete, out nTotalItems)) {
                    nStatus = us;
                    return;
                }
            }
            nStatus = 0;
            byScalingFactor = 0;
            nItemsComplete = 0;
            nTotalItems = -1;
        }

        /// <summary>
        /// Works like BeginInternalSendRequest, but completion goes through
        /// NativeSendRequestThreadedCallback, which runs the user callback on a thread-pool thread.
        /// It is refused when TLS is on.
        /// </summary>
        public IAsyncResult BeginThreadedSendRequest(AsyncCallback asyncCallback, object state, Stream request) {
            if (_validator != null) {
                throw new InvalidOperationException("Encrypted communication is only supported for calls on the main thread!");
            }

            lock (this) {
                if (!this.IsConnected) {
                    throw new OnlineManagerException("Channel not connected");
                }
                NativeHeapOutStream heapstream = request as NativeHeapOutStream;
                if (null == heapstream) {
                    throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
                }
                heapstream.Flush();
                SendRequestAsyncResult result = new SendRequestAsyncResult(state, asyncCallback, heapstream, this.RawCommunicationBufferSize);
                PFASYNCCALLBACK pfCallback = new PFASYNCCALLBACK(this.NativeSendRequestThreadedCallback);
                result._nativeAsyncResult.pfCallback = pfCallback;
                CallbackAdministrator.RegisterCallback(result._nativeAsyncResult.pfCallback);
                ERROR err = (ERROR)GatewayClientDll.BeginSendRequest(_connection.Handle, _hChannel, result._pduRequest, ref result._pduReply, ref result._nativeAsyncResult);
                if (ERROR.Pending != err) {
                    result.SetResult(err, true);
                }
                _htSendRequestAsyncResults[result._nativeAsyncResult.ulRequestId] = result;
                return result;
            }
        }


        /// <summary>
        /// Polls IsCompleted with 10 ms sleeps instead of using ActiveWait. It returns null instead
        /// of throwing for an unknown result or a timeout under 10 seconds: 5 gives null, while 30
        /// waits up to 30 s and then throws NetTimeout. On timeout the hashtable entry is left in
        /// place.
        /// </summary>
        public Stream EndSendRequestWithoutActiveWait(IAsyncResult result, int nTimeoutSeconds) {
            SendRequestAsyncResult iResult = result as SendRequestAsyncResult;
            lock (this) {
                if (null == iResult || !_htSendRequestAsyncResults.ContainsKey(iResult._nativeAsyncResult.ulRequestId) || (nTimeoutSeconds < 10)) {
                    return null;
                }
            }

            TimeSpan span = new TimeSpan(0, 0, nTimeoutSeconds);
            DateTime now = DateTime.Now;
            while (!result.IsCompleted) {
                Thread.Sleep(10);
                if (DateTime.Now - now > span) {
                    Utils.ThrowResultException(ERROR.NetTimeout);
                }
            }

            lock (this) {
                _htSendRequestAsyncResults.Remove(iResult._nativeAsyncResult.ulRequestId);
                if (ERROR.Ok != iResult.Result) Utils.ThrowResultException(iResult.Result);
                return iResult.Reply;
            }
        }

        /// <summary>
        /// Runs on the thread the native library calls back on. The lookup by request ID happens
        /// under the lock, and the completion happens outside it. EndSendRequest fills the reply
        /// PDU. A request ID not in the table is ignored.
        /// </summary>
        internal void NativeSendRequestThreadedCallback(ref ASYNCRESULT pAsyncRes) {
            SendRequestAsyncResult callbackResult = null;
            lock (this) {
                CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                callbackResult = (SendRequestAsyncResult)_htSendRequestAsyncResults[pAsyncRes.ulRequestId];
            }
            if (null != callbackResult) {
                ERROR err = (ERROR)GatewayClientDll.EndSendRequest(ref pAsyncRes, ref callbackResult._pduReply);
                callbackResult.SetResult(err, false);
                callbackResult.SetWaitHandle();
                if (null != callbackResult.Callback) {
                    // Queued through Worker so the native callback thread returns without running
                    // the user code.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(this.Worker), callbackResult);
                }
            }
        }

        /// <summary>
        /// Runs the user callback of a threaded send. Any other kind of state object is ignored.
        /// </summary>
        public void Worker(object state) {
            SendRequestAsyncResult sendRequestResult = state as SendRequestAsyncResult;
            if (null != sendRequestResult) {
                sendRequestResult.Callback(sendRequestResult);
            }
        }

        /// <summary>
        /// Completes the stored open result with the handle, buffer size and byte order from
        /// EndOpenChannel. The user callback runs while the lock is held, so it must not wait on
        /// another thread that needs this channel's lock.
        /// </summary>
        internal void NativeOpenChannelCallback(ref ASYNCRESULT pAsyncRes) {
            lock (this) {
                CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                if (null != _openChannelAsyncResult) {
                    uint hChannel;
                    uint commBufferSize;
                    byte targetByteOrder;
                    ERROR err = (ERROR)GatewayClientDll.EndOpenChannel(ref pAsyncRes, out hChannel, out commBufferSize, out targetByteOrder);
                    _openChannelAsyncResult.SetResult(err, hChannel, commBufferSize, targetByteOrder, false);
                    _openChannelAsyncResult.SetWaitHandle();
                    if (null != _openChannelAsyncResult.Callback) {
                        _openChannelAsyncResult.Callback(_openChannelAsyncResult);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the open and send callbacks, it uses the kept _cbDisconnect delegate and does not
        /// deregister it. It marks the stored close complete and raises the user callback under the
        /// lock.
        /// </summary>
        internal void NativeCloseChannelCallback(ref ASYNCRESULT pAsyncRes) {
            lock (this) {
                if (null != _closeChannelAsyncResult) {
                    GatewayClientDll.EndCloseChannel(ref pAsyncRes);
                    _closeChannelAsyncResult.IsCompleted = true;
                    _closeChannelAsyncResult.SetWaitHandle();
                    if (null != _closeChannelAsyncResult.Callback) {
                        _closeChannelAsyncResult.Callback(_closeChannelAsyncResult);
                    }
                }
            }
        }

        /// <summary>
        /// Completion path for BeginInternalSendRequest. The user callback is marshalled to the
        /// primary thread through InvokeInPrimaryThread, so secure-send completions also run there.
        /// </summary>
        internal void NativeSendRequestCallback(ref ASYNCRESULT pAsyncRes) {
            SendRequestAsyncResult callbackResult;
            lock (this) {
                CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                callbackResult = (SendRequestAsyncResult)_htSendRequestAsyncResults[pAsyncRes.ulRequestId];
            }
            if (null != callbackResult) {
                ERROR err = (ERROR)GatewayClientDll.EndSendRequest(ref pAsyncRes, ref callbackResult._pduReply);
                callbackResult.SetResult(err, false);
                callbackResult.SetWaitHandle();
                if (null != callbackResult.Callback) {
                    APEnvironment.Engine.InvokeInPrimaryThread(
                        callbackResult.Callback,
                        new object[] { callbackResult }, true);
                }
            }
        }

        /// <summary>
        /// For GWInvalidConn, it first starts disconnecting the whole gateway connection without
        /// waiting, then throws through Utils.
        /// </summary>
        protected void ThrowResultException(ERROR result) {
            if (ERROR.GWInvalidConn == result) {
                _connection.BeginDisconnect(null, null);
            }

            Utils.ThrowResultException(result);
        }

        /// <summary>
        /// Frees the disconnect delegate's GCHandle. Exceptions, such as from freeing a handle that
        /// was never allocated, are swallowed.
        /// </summary>
        public void Dispose() {
            try {
                if (_gcHandleDisconnect != null) {
                    _gcHandleDisconnect.Free();
                }
            } catch {
            }
        }
        #endregion


        /// <summary>
        /// Created on the first secure send and then reused; null means no TLS session. It is reset
        /// to null after a failed handshake.
        /// </summary>
        private SslStream _sslStream;
        private InternalSecureStream _internalSecureStream;
        /// <summary>
        /// True from the write of a secure request until its EndSecureSendRequest (or its read
        /// failure), so only one encrypted exchange is in flight.
        /// </summary>
        private bool _bBusy;
        /// <summary>
        /// The ID of the secure request whose data was written last, exposed through
        /// CurrentSecureRequestID.
        /// </summary>
        private uint _uiCurrentSecureRequestID;
        /// <summary>
        /// Incremented before each secure send and never reset, so the first ID is 1 and IDs keep
        /// rising across TLS sessions.
        /// </summary>
        private uint _uiNextSecureRequestID;

        /// <summary>
        /// A separate lock from lock(this), guarding the TLS stream setup, the secure table, the
        /// pending queue and _bBusy.
        /// </summary>
        private object LOCK_SECURE_ASYNC_RESULT = new object();
        private Hashtable _htSecureSendRequestAsyncResults = new Hashtable();
        /// <summary>
        /// FIFO queue of secure request IDs waiting for the active one to end.
        /// </summary>
        private List<uint> _pendingRequestIDs = new List<uint>();

        public uint CurrentSecureRequestID { get { return _uiCurrentSecureRequestID; } }

        #region ISecureChannel implementation

        /// <summary>
        /// Needs both a validator and a NodeName; otherwise it throws before touching the channel.
        /// </summary>
        protected IAsyncResult BeginSecureSendRequest(AsyncCallback asyncOnlineDeviceCallback, object stateOnlineDevice, Stream request)
        {
            if (_validator == null || string.IsNullOrEmpty(_stNodeName))
            {
                throw new TlsCommunicationException("No TLS Validator or hostname!");
            }

            if (!IsConnected)
            {
                throw new OnlineManagerException("Channel not connected");
            }

            NativeHeapOutStream heapstream = request as NativeHeapOutStream;
            if (null == heapstream)
            {
                throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
            }

            // Control multiple calls, due to simultaneous encrypted requests
            lock (LOCK_SECURE_ASYNC_RESULT)
            {
                // If we don't have a running TLS connection yet, initialize it.
                if (_sslStream == null)
                {
                    // Only TLS 1.2 is offered for the handshake.
                    SslProtocols sslProtocols = (SslProtocols)Enum.Parse(typeof(SslProtocols), "Tls12");

                    try
                    {
                        // The handshake runs synchronously inside the secure lock, over an
                        // InternalSecureStream bound to this channel.
                        _internalSecureStream = new InternalSecureStream(this);

                        // Create an SSL stream that leaves the internal secure stream open when it's disposed.
                        // Read and write operations over this stream are encrypted with TLS1.2.
                        _sslStream = new SslStream(_internalSecureStream, true,
                            new RemoteCertificateValidationCallback(ValidateServerCertificate),
                            new LocalCertificateSelectionCallback(SelectLocalCertficate));

                        string customTargetName = string.Empty;

                        // A validator that implements ITlsCommunicationValidator2 may supply
                        // another target name for authentication. A null or empty answer falls
                        // back to NodeName. Certificate revocation checking is on in every branch.
                        if (_validator is ITlsCommunicationValidator2)
                        {
                            customTargetName = ((ITlsCommunicationValidator2)_validator).GetCustomNodeNameForClientAuthentication(_stNodeName);

                            if (!string.IsNullOrEmpty(customTargetName))
                            {
                                _sslStream.AuthenticateAsClient(customTargetName, null,
                                    sslProtocols, true);
                            }
                            else
                            {
                                _sslStream.AuthenticateAsClient(_stNodeName, null,
                                    sslProtocols, true);
                            }
                        }
                        else
                        {
                            _sslStream.AuthenticateAsClient(_stNodeName, null,
                                sslProtocols, true);
                        }

                        // The validator receives the authenticated stream for its own checks
                        // before any request is written.
                        _validator.CheckTlsStream(_stNodeName, _sslStream);
                        _internalSecureStream.ReadEncryptedResponseFinish();
                    }
                    catch (Exception exc)
                    {
                        // Any failure closes both streams and resets _sslStream, so a later call
                        // repeats the handshake.
                        if (_sslStream != null) _sslStream.Close();
                        if (_internalSecureStream != null) _internalSecureStream.Close();
                        _sslStream = null;

                        // Lost connections and authentication failures become FailedToInit,
                        // IOExceptions become NotSupported, and other exceptions are wrapped with
                        // their message. An existing TlsCommunicationException is rethrown as it
                        // is.
                        if (exc is DeviceConnectionTerminatedException || exc is AuthenticationException)
                        {
                            throw new TlsCommunicationException(Strings.ErrTls_FailedToInit);
                        }

                        if (exc is IOException)
                        {
                            throw new TlsCommunicationException(Strings.ErrTls_NotSupported);
                        }

                        if (!(exc is TlsCommunicationException))
                        {
                            throw new TlsCommunicationException(exc.Message);
                        }

                        throw exc;
                    }
                }

                _uiNextSecureRequestID++;
                // Sized with CommunicationBufferSize, the TLS-reduced payload size, rather than
                // the raw size.
                SecureRequestAsyncResult result = new SecureRequestAsyncResult(stateOnlineDevice, asyncOnlineDeviceCallback, heapstream, CommunicationBufferSize, _uiNextSecureRequestID);
                _htSecureSendRequestAsyncResults[_uiNextSecureRequestID] = result;

                // if another request is already pending, add call to pending list
                // Do not change state _bBusy
                if (_bBusy == false)
                {
                    _bBusy = true;
                    BeginWriteSslStream(result);
                }
                else
                {
                    _pendingRequestIDs.Add(_uiNextSecureRequestID);
                }

                return result;
            }
        }

        /// <summary>
        /// Both callers hold LOCK_SECURE_ASYNC_RESULT. Only the bytes up to the stream's Position
        /// are copied from the native buffer into a managed array for SslStream.
        /// </summary>
        internal void BeginWriteSslStream(SecureRequestAsyncResult secureAsyncResult)
        {
            _uiCurrentSecureRequestID = secureAsyncResult.SecureRequestID;

            byte[] tmpBuffer = new byte[secureAsyncResult.RequestStream.Position];
            Marshal.Copy(secureAsyncResult.RequestStream.Buffer, tmpBuffer, 0, (int)secureAsyncResult.RequestStream.Position);
            // The write goes into InternalSecureStream, which only buffers the encrypted bytes.
            // BeginWrite must therefore complete synchronously, and TlsDataWrittenCallback then
            // sends the buffered data as a normal request. The write runs in every build; only the
            // check of its result is compiled out of Release builds.
            IAsyncResult writeResult = _sslStream.BeginWrite(tmpBuffer, 0, tmpBuffer.Length, new AsyncCallback(TlsDataWrittenCallback), secureAsyncResult);
            Debug.Assert(writeResult.CompletedSynchronously, "LazyDotNetResult should have completed syncronously!");
        }

        /// <summary>
        /// Ends the write and takes the encrypted bytes buffered for this secure ID as a native
        /// request stream. It then sends them as a plain channel request, whose completion calls
        /// EncryptedSendRequestCallback. Results that are null or not completed are ignored.
        /// </summary>
        internal void TlsDataWrittenCallback(IAsyncResult lazyAsyncResult)
        {
            if (lazyAsyncResult != null && lazyAsyncResult.IsCompleted)
            {
                _sslStream.EndWrite(lazyAsyncResult);

                SecureRequestAsyncResult secureAsyncResult = (SecureRequestAsyncResult)lazyAsyncResult.AsyncState;
                Stream encryptedObject = _internalSecureStream.CreateEncryptedSendStream(secureAsyncResult.SecureRequestID);

                uint uiRequestID;
                secureAsyncResult.InternalRequestAsyncResult = BeginInternalSendRequest(
                    new AsyncCallback(EncryptedSendRequestCallback),
                    secureAsyncResult,
                    encryptedObject,
                    out uiRequestID) as SendRequestAsyncResult;

            }
        }

        /// <summary>
        /// Reached through NativeSendRequestCallback, so it runs on the primary thread. It passes
        /// the encrypted reply to InternalSecureStream and decrypts it through _sslStream into a
        /// buffer of the raw size.
        /// </summary>
        internal void EncryptedSendRequestCallback(IAsyncResult result)
        {
            if (result is SendRequestAsyncResult && result.IsCompleted)
            {
                int read = 0;
                byte[] rgb = new byte[RawCommunicationBufferSize];

                SecureRequestAsyncResult secureAsyncResult = result.AsyncState as SecureRequestAsyncResult;

                CryptHeader cryptHeader = null;

                try
                {
                    cryptHeader = _internalSecureStream.ReadEncryptedResponseStart(result);

                    // With one TLS block, a single Read is used. Otherwise Read is repeated until
                    // ServiceLength bytes arrive, the buffer is full, or Read returns 0. Each step
                    // asks for at most one maximum record, capped to the room left. For example,
                    // with room for 1.5 records and one record already read, the next request is
                    // for the remaining half.
                    if (cryptHeader.TlsBlockCount == 1)
                    {
                        read = _sslStream.Read(rgb, 0, rgb.Length);
                    }
                    else
                    {
                        // Tls Blocks sind nicht konstant (z.B. letzter Block kann kleiner sein.
                        while ((read < cryptHeader.ServiceLength))
                        {
                            int nBlock = Utils.CMPOPENSSL_MAX_RECORD_SIZE;
                            if (read + Utils.CMPOPENSSL_MAX_RECORD_SIZE > rgb.Length)
                            {
                                nBlock = rgb.Length - read;
                            }
                            int toRead = _sslStream.Read(rgb, read, (int)nBlock);
                            if (toRead == 0)
                            {
                                break;
                            }
                            read += toRead;
                        }
                    }

                    _internalSecureStream.ReadEncryptedResponseFinish();

                    // all data was read - raise inner callback
                    secureAsyncResult.SetResult(read, rgb, ERROR.Ok, true);
                    secureAsyncResult.SetWaitHandle();
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.WriteLine(exc.Message);
                    secureAsyncResult.SetResult(read, rgb, ERROR.TLS_IO_SYSTEM, true);
                    secureAsyncResult.SetWaitHandle();
                    // On failure, _bBusy is cleared so the next secure send writes at once. The
                    // partial data is reported with TLS_IO_SYSTEM. On success, _bBusy stays set
                    // until EndSecureSendRequest.
                    _bBusy = false;
                }
                finally
                {
                    // The callback is raised whenever one was passed.
                    if (secureAsyncResult != null)
                    {
                        if (secureAsyncResult.Callback != null)
                        {
                            APEnvironment.Engine.InvokeInPrimaryThread(
                                secureAsyncResult.Callback,
                                new object[] { secureAsyncResult }, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks under the secure lock, waits outside it so the completion can arrive, then takes
        /// the lock again to build the reply. It also starts the next queued request and only then
        /// checks the error.
        /// </summary>
        protected Stream EndSecureSendRequest(IAsyncResult result)
        {
            lock (LOCK_SECURE_ASYNC_RESULT)
            {
                if ((result is SecureRequestAsyncResult) == false)
                {
                    throw new ArgumentException("Invalid IAsyncResult in EndSecureRequest");
                }

                SecureRequestAsyncResult secResult = (SecureRequestAsyncResult)result;

                if (_htSecureSendRequestAsyncResults.ContainsKey(secResult.SecureRequestID) == false)
                {
                    throw new ArgumentException("Invalid IAsyncResult in EndSecureRequest");
                }
            }

            if (result.IsCompleted == false)
            {
                DefaultGatewayConnection.ActiveWait(result);
            }

            SecureRequestAsyncResult requestPending = null;
            MemoryStream replyStream = null;

            lock (LOCK_SECURE_ASYNC_RESULT)
            {
                SecureRequestAsyncResult iSecResult = (SecureRequestAsyncResult)result;

                // Exposes the first Length decrypted bytes read-only, without copying the buffer.
                replyStream = new MemoryStream(iSecResult.Buffer,                       // buffer
                                                            0,                                  // offset
                                                            iSecResult.Length,  // length
                                                            false,                          // writeable
                                                            true);                          // CommunicationBuffer is exposed

                _htSecureSendRequestAsyncResults.Remove(iSecResult.SecureRequestID);

                // start the next pending request
                if (_pendingRequestIDs.Count > 0 && _htSecureSendRequestAsyncResults.ContainsKey(_pendingRequestIDs[0]))
                {
                    requestPending = (SecureRequestAsyncResult)_htSecureSendRequestAsyncResults[_pendingRequestIDs[0]];
                    _pendingRequestIDs.RemoveAt(0);
                    _bBusy = true;
                }
                else
                {
                    _bBusy = false;
                }

                if (requestPending != null)
                {
                    BeginWriteSslStream(requestPending);
                }

                if (ERROR.Ok != iSecResult.Result)
                {
                    // On error this throws after the entry is removed and the next pending
                    // request has started.
                    ThrowResultException(iSecResult.Result);
                }

            }
            return replyStream;
        }

        /// <summary>
        /// Like CreateRequestStream, it uses the raw buffer size rather than the TLS-reduced size.
        /// </summary>
        public Stream CreateSecureRequestStream()
        {
            lock (this)
            {
                if (!IsConnected)
                {
                    throw new OnlineManagerException("Channel not connected");
                }
                return new NativeHeapOutStream(RawCommunicationBufferSize);
            }
        }

        /// <summary>
        /// When non-null, BeginSendRequest takes the TLS path and BeginThreadedSendRequest refuses
        /// to run.
        /// </summary>
        private ITlsCommunicationValidator _validator;

        /// <summary>
        /// This property takes an object, which validates the server certificate for this connection.
        /// 
        /// If set, requests are sent encrypted with TLS over the original communication.
        /// </summary>
        public ITlsCommunicationValidator TlsCommunicationValidator { get { return _validator; } 
            // Every set, including to null, recalculates the buffer sizes from their current
            // values.
            set { _validator = value; 
                this.RecalculateChannelBufferSize(); } }

        /// <summary>
        /// The name of the server, used for the TLS authentication.
        /// </summary>
        public string NodeName { get { return _stNodeName; } set { _stNodeName = value; } }

        /// <summary>
        /// This callback will be called when the TLS session is initialized.
        /// </summary>
        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // The certificate decision is delegated to the validator with NodeName, even when a
            // custom target name was used for AuthenticateAsClient.
            return _validator.ValidateServerCert(_stNodeName, certificate, chain, sslPolicyErrors);
        }

        private X509Certificate SelectLocalCertficate(object sender, string stServerName, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            // The choice of client certificate is delegated. stServerName is the target name
            // SslStream was authenticated against.
            return _validator.SelectCertForClientAuthentication(stServerName, localCertificates, remoteCertificate, acceptableIssuers);
        }

        #endregion ISecureChannel implementation
    }

}
