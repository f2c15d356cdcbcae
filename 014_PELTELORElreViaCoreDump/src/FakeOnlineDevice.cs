/*
 * Implements IOnlineDevice16 without any connection behind it. Connection, disconnection, End
 * calls, shared connect, boot application, monitoring expression and identification members return
 * without doing anything. Most service, query and factory members throw NotImplementedException.
 * The only values it hands back are a constant device Guid, a 200 ms monitoring interval and a
 * settable suspension flag. Callers can therefore open and close a connection with it, but
 * anything that executes a service, reads a property backed by the device or creates a sub-handler
 * fails at once. Nothing in this class raises its login or logout events.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// A dummy that implements the IOnlineDevice and all newer interfaces
    /// (up to and including IOnlineDevice16) but simply does nothing
    /// </summary>
    internal class FakeOnlineDevice : IOnlineDevice16
    {
        /// <summary>
        /// A fixed Guid returned by DeviceObjectGuid, so every instance reports the same device
        /// object identity.
        /// </summary>
        static readonly Guid FAKE_DEVICE_GUID = new Guid("{93AB420D-C88F-4F02-BBD6-08A88F437DEF}");

        #region IServiceWriter2 Members

        /// <summary>
        /// Throws whatever the timeout is, so no service reply can ever be obtained from this
        /// device.
        /// </summary>
        public IServiceReader ExecuteServiceSyncronously(IServiceWriter serviceWriter, TimeSpan timeout)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IOnlineDevice16 Members

        /// <summary>
        /// TimeSpan.TicksPerMillisecond is 10,000, so this holds 2,000,000 ticks, which is 200 ms.
        /// Nothing in the class changes it.
        /// </summary>
        long _nMonitoringTicks = TimeSpan.TicksPerMillisecond * 200;
        public long MonitoringIntervalTicks
        {
            get { return _nMonitoringTicks; }
        }

        #endregion

        #region IOnlineDevice15 Members

        /// <summary>
        /// Both IOnlineDevice15 monitoring builders throw before their out parameters are assigned.
        /// </summary>
        public byte[] CreateReadMonitoringService2(IAddressInfo ai, int id, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        public IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiByteSize, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IOnlineDevice14 Members

        /// <summary>
        /// A plain stored flag. The setter keeps the value and the getter returns it, but nothing
        /// else in this class reads it.
        /// </summary>
        bool _bAreStatusAndMonitoringUpdatesSuspended = false;
        public bool AreStatusAndMonitoringUpdatesSuspended
        {
            get
            {
                return _bAreStatusAndMonitoringUpdatesSuspended;
            }
            set
            {
                _bAreStatusAndMonitoringUpdatesSuspended = value;
            }
        }

        #endregion

        #region IOnlineDevice13 Members

        /// <summary>
        /// Monitoring byte code cannot be produced; the call throws before uiByteSize is assigned.
        /// </summary>
        public IList<byte> CreateMonitoring2ReadByteCode(IVarRef varRef, out uint uiByteSize)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IOnlineDevice12 Members

        public byte[] CreateReadMonitoringService(IVarRef varRef, int id)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IOnlineDevice10 Members


        /// <summary>
        /// The thread id is ignored, because the call throws before any work starts.
        /// </summary>
        public IAsyncResult BeginExecuteThreadedService(IServiceWriter service, AsyncCallback callback, object state, int nThreadID)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IOnlineDevice9 Members

        /// <summary>
        /// Has no connection to drop, so it returns immediately.
        /// </summary>
        public void ForceDisconnect()
        {
        }

        #endregion

        #region IOnlineDevice8 Members

        public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IOnlineDevice7 Members

		/// <summary>
		/// Always returns the same FAKE_DEVICE_GUID value.
		/// </summary>
		public Guid DeviceObjectGuid
        {
			get { return FAKE_DEVICE_GUID; }
        }

		public IPLCShellServiceHandler CreatePLCShellServiceHandler()
		{
			throw new NotImplementedException();
		}

        #endregion

        #region IOnlineDevice6 Members


        /// <summary>
        /// Reading this property throws, so callers cannot size transfers from it.
        /// </summary>
        public int CommunicationBufferSize
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Both overloads throw, so the application list cannot be read through IOnlineDevice6.
        /// </summary>
        public void ReadApplicationList2(int nStartIndex, int nMaxCount, out string[] appNames, out IOnlineApplicationInfo[] appInfos)
        {
            throw new NotImplementedException();
        }

        public void ReadApplicationList2(out string[] appNames, out IOnlineApplicationInfo[] appInfos)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IOnlineDevice5 Members

        /// <summary>
        /// Returns without doing anything.
        /// </summary>
        public void ResetOrigin()
        {
        }

        #endregion

        #region IOnlineDevice4 Members

        /// <summary>
        /// Both login credential getters throw instead of returning a value.
        /// </summary>
        public string LoggedOnUsername
        {
            get { throw new NotImplementedException(); }
        }

        public string LoggedOnPassword
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IOnlineDevice3 Members

        /// <summary>
        /// Throws before names and states are assigned.
        /// </summary>
        public void ReadApplicationList(out string[] names, out ApplicationState[] states)
        {
            throw new NotImplementedException();
        }

        public IDeviceTraceManager CreateTraceManager(ITraceObjectFactory factory)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Boot application loading and registration are accepted and ignored.
        /// </summary>
        public void LoadBootApplication(string stAppName)
        {
        }

        public void RegisterBootApplication(string stAppName)
        { }
        
        #endregion

        #region IOnlineDevice2 Members

        /// <summary>
        /// Adding and removing monitoring expressions are both no-ops, so no expression is ever
        /// stored.
        /// </summary>
        public void AddMonitoringExpression(IMonitoringExpression monexp)
        { }

        public void RemoveMonitoringExpression(IMonitoringExpression monexp)
        { }
        
        /// <summary>
        /// Every factory for a management object, handler or service in this region throws
        /// NotImplementedException.
        /// </summary>
        public IDeviceUserManagement CreateUserManagement()
        {
            throw new NotImplementedException();
        }

        public IDeviceRightsManagement CreateRightsManagement()
        {
            throw new NotImplementedException();
        }

        public bool HasProperty(TargetProperties tarp)
        {
            throw new NotImplementedException();
        }

        public Guid GetGatewayInUse()
        {
            throw new NotImplementedException();
        }

        public IDeviceAddress GetDeviceAddressInUse()
        {
            throw new NotImplementedException();
        }

        public IDirectoryFunctionService CreateDirFunctionService()
        {
            throw new NotImplementedException();
        }

        public ILoggerServiceHandler CreateLoggerServiceHandler()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The asynchronous start throws, while SharedConnect and EndSharedConnect return normally.
        /// Only the synchronous shared connect path works.
        /// </summary>
        public IAsyncResult BeginSharedConnect(object owner, AsyncCallback callback, object state)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The IAsyncResult is ignored, so any value, null included, is accepted.
        /// </summary>
        public void EndSharedConnect(IAsyncResult asyncResult)
        {
        }

        public void SharedConnect(object owner)
        {
        }

        /// <summary>
        /// As with connecting, only the synchronous shared disconnect and the End call return; the
        /// Begin call throws.
        /// </summary>
        public IAsyncResult BeginSharedDisconnect(object owner, AsyncCallback callback, object state)
        {
            throw new NotImplementedException();
        }

        public void EndSharedDisconnect(IAsyncResult asyncResult)
        {
        }

        public void SharedDisconnect(object owner)
        {
        }

        /// <summary>
        /// The identification passed in is discarded.
        /// </summary>
        public void SetDeviceIdentification(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId)
        { }

        #endregion

        #region IOnlineDevice Members

        /// <summary>
        /// Reading the prepared variable list throws.
        /// </summary>
        public IOnlineVarRef[] PreparedVarRefs
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Writing variables, querying service status and creating file transfers all throw.
        /// </summary>
        public void WriteVariables(IOnlineVarRef[] variables)
        {
            throw new NotImplementedException();
        }

        public void GetServiceStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
        {
            throw new NotImplementedException();
        }

        public IFileDownload CreateFileDownload(System.IO.Stream file, string stTargetFileName)
        {
            throw new NotImplementedException();
        }

        public IFileUpload CreateFileUpload(System.IO.Stream file, string stRuntimeFileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Succeeds without doing anything, so code that connects first can proceed. IsConnected,
        /// however, cannot confirm the connection.
        /// </summary>
        public void Connect()
        {
        }

        /// <summary>
        /// The asynchronous connect throws, although EndConnect would accept any result.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback callback, object state)
        {
            throw new NotImplementedException();
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
        }

        /// <summary>
        /// Throws, so the connection state cannot be queried, even after Connect.
        /// </summary>
        public bool IsConnected
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Disconnect and EndDisconnect return normally; BeginDisconnect throws.
        /// </summary>
        public void Disconnect()
        {
        }

        public IAsyncResult BeginDisconnect(AsyncCallback callback, object state)
        {
            throw new NotImplementedException();
        }

        public void EndDisconnect(IAsyncResult asyncResult)
        {
        }

        /// <summary>
        /// Neither overload creates a service writer, so no tagged service can be built for
        /// ExecuteService.
        /// </summary>
        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand)
        {
            throw new NotImplementedException();
        }

        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId)
        {
            throw new NotImplementedException();
        }

        public ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Synchronous and asynchronous execution, and the End call that collects a result, all
        /// throw.
        /// </summary>
        public IServiceReader ExecuteService(IServiceWriter service)
        {
            throw new NotImplementedException();
        }

        public IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state)
        {
            throw new NotImplementedException();
        }

        public IServiceReader EndExecuteService(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No session exists; reading this property throws.
        /// </summary>
        public int SessionId
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Both overloads of ReadApplicationList throw, and so does DeleteApplication.
        /// </summary>
        public string[] ReadApplicationList(int nStartIndex, int nMaxCount)
        {
            throw new NotImplementedException();
        }

        public string[] ReadApplicationList()
        {
            throw new NotImplementedException();
        }

        public void DeleteApplication(string stApplication)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Handlers may subscribe, but nothing in this class raises this or the other three login
        /// and logout events.
        /// </summary>
        public event BeforeDeviceLoginEventHandler BeforeDeviceLogin;

        public event AfterDeviceLoginEventHandler AfterDeviceLogin;

        public event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

        public event AfterDeviceLogoutEventHandler AfterDeviceLogout;

        #endregion
    }
}
