/*
 * Sends PROFINET online services to a device through the host's online connection and parses the
 * replies asynchronously. A caller sets MasterGuid and SlaveAddress, then calls one of the typed
 * Send methods. SendProfinetService resolves the root host object, computes a module instance
 * index for the master device, fills a ProfinetOnlineService and hands it to SendAsyncService.
 * SendAsyncService connects, preferring a shared connection, builds a tagged request and starts
 * BeginExecuteService with EtcCallback; EtcCallback walks the reply tags, passes data to the
 * command's reader callback and reports completion through ServiceEndCallback. A reply error of 10
 * schedules a resend through a WinForms timer, and CloseService releases whichever kind of
 * connection was opened.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	/// <summary>
	/// One instance caches a single online device and connection token, so all its Send calls share
	/// one connection until CloseService.
	/// </summary>
	public class ProfinetServices
	{
		/// <summary>
		/// Cached after the first successful lookup in GetOnlineService; stays null if the lookup
		/// throws, which makes the Send methods return false.
		/// </summary>
		private IOnlineDevice _onlineDevice = null;
		/// <summary>
		/// Identity token passed to both SharedConnect and SharedDisconnect, so the same object
		/// must be used for each.
		/// </summary>
		private object _ConnectObject = new object();
		/// <summary>
		/// Set only when SharedConnect was called; tells CloseService whether to call
		/// SharedDisconnect or Disconnect.
		/// </summary>
		private bool _bSharedConnect;
		private uint _uiSlaveAddress;
		/// <summary>
		/// While this is Guid.Empty, SendProfinetService returns false without building or sending
		/// anything.
		/// </summary>
		private Guid _masterGuid = Guid.Empty;
		/// <summary>
		/// Optional; advanced by one on each error-10 resend.
		/// </summary>
		private ProgressBar _progress = null;

		#region properties
		internal Guid MasterGuid
		{
			get
			{
				return _masterGuid;
			}
			set
			{
				_masterGuid = value;
			}
		}

		internal uint SlaveAddress
		{
			get
			{
				return _uiSlaveAddress;
			}
			set
			{
				_uiSlaveAddress = value;
			}
		}
		internal ProgressBar ProgressBar
		{
			get
			{
				return _progress;
			}
			set
			{
				_progress = value;
			}
		}
		#endregion
	
		#region internals
		/// <summary>
		/// Climbs from the master object through ParentObjectGuid until it reaches an object whose
		/// parent is Guid.Empty, and returns that root stub. For example, master, then its parent
		/// device, then the root: each loop step fetches the next stub. Returns null only when
		/// there is no primary project.
		/// </summary>
		private IMetaObjectStub GetHost()
		{
			IProject prj = SystemInstances.Engine.Projects.PrimaryProject;
			if (prj == null)
				return null;

			int prjHandle = prj.Handle;
			IMetaObjectStub iomStub = SystemInstances.ObjectMgr.GetMetaObjectStub(prjHandle, _masterGuid);
			while(iomStub.ParentObjectGuid != Guid.Empty)
			{
				iomStub = SystemInstances.ObjectMgr.GetMetaObjectStub(prjHandle, iomStub.ParentObjectGuid);
			}

			return iomStub;
		}

		/// <summary>
		/// Resolves the online device of the root host object once and caches it. Any exception
		/// from the lookup is swallowed, which leaves _onlineDevice null so callers can detect the
		/// failure.
		/// </summary>
		private void GetOnlineService()
		{
			if (_onlineDevice == null)
			{

				IMetaObjectStub iomStub = GetHost();
				if (iomStub != null && iomStub.ObjectGuid != Guid.Empty)
				{
					if (_onlineDevice == null)
					{
						try
						{
							_onlineDevice = SystemInstances.OnlineMgr.GetOnlineDevice(iomStub.ObjectGuid);
						}
						catch
						{
						}
					}
				}
				
			}
		}
		/// <summary>
		/// Disconnects in the same mode the connection was opened with, does nothing when no device
		/// was resolved, and swallows any exception. _onlineDevice is kept, so a later Send reuses
		/// it.
		/// </summary>
		public void CloseService()
		{
			try
			{
				if (_onlineDevice == null)
					return;

				if (_bSharedConnect)
				{
					IOnlineDevice3 onlineDevice = _onlineDevice as IOnlineDevice3;
					if(onlineDevice != null)
						onlineDevice.SharedDisconnect(_ConnectObject);
				}
				else
					_onlineDevice.Disconnect();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Each typed wrapper passes the command itself as the service object and its Write and
		/// Read methods as the request writer and reply reader. Only the service type differs
		/// between them.
		/// </summary>
		internal bool SendGetDiagService(GetDiagCommand cmd, AsyncCallback ServiceEndCallback)
		{
			return SendProfinetService(ProfinetOnlineService.ServicType.GET_DIAG, cmd, cmd.Write, cmd.Read, ServiceEndCallback);
		}

		internal bool SendAckDiagService(AckDiagCommand cmd, AsyncCallback ServiceEndCallback)
		{
			return SendProfinetService(ProfinetOnlineService.ServicType.ACK_DIAG, cmd, cmd.Write, cmd.Read, ServiceEndCallback);
		}

		internal bool SendRecordDataReadService(RecordDataReadCommand cmd, AsyncCallback ServiceEndCallback)
		{
			return SendProfinetService(ProfinetOnlineService.ServicType.RECORD_DATA_READ, cmd, cmd.Write, cmd.Read, ServiceEndCallback);
		}

		internal bool SendRecordDataWriteService(RecordDataWriteCommand cmd, AsyncCallback ServiceEndCallback)
		{
			return SendProfinetService(ProfinetOnlineService.ServicType.RECORD_DATA_WRITE, cmd, cmd.Write, cmd.Read, ServiceEndCallback);
		}

		internal bool SendResetFactorySettingsService(ResetFactorySettingsCommand cmd, AsyncCallback ServiceEndCallback)
		{
			return SendProfinetService(ProfinetOnlineService.ServicType.RESET_FACTORY_SETTINGS, cmd, cmd.Write, cmd.Read, ServiceEndCallback);
		}

		internal bool SendNominateService(DeviceNominateCommand cmd, AsyncCallback ServiceEndCallback)
		{
			return SendProfinetService(ProfinetOnlineService.ServicType.Device_Nominate, cmd, cmd.Write, cmd.Read, ServiceEndCallback);
		}

		#region online services
		/// <summary>
		/// Returns false when no master is set, there is no primary project, or no online device
		/// can be resolved. Otherwise it returns SendAsyncService's result, which only tells
		/// whether the request was started, not how it ended.
		/// </summary>
		internal bool SendProfinetService(ProfinetOnlineService.ServicType serviceType, object service, PNIOWriterCallback writercallback, PNIOReaderCallback readercallback, AsyncCallback ServiceEndCallback)
		{
			if (_masterGuid != Guid.Empty)
			{
				ProfinetOnlineService etcservice = new ProfinetOnlineService();
				IMetaObjectStub iomStubMaster = GetHost();
				if (iomStubMaster == null)
                    return false;

				IMetaObject hostobj = SystemInstances.ObjectMgr.GetObjectToRead(iomStubMaster.ProjectHandle, iomStubMaster.ObjectGuid);
				IMetaObject profiobj = SystemInstances.ObjectMgr.GetObjectToRead(iomStubMaster.ProjectHandle, _masterGuid);
				
				// The index counts same-type modules under the gateway device; see
				// GetModuleInstance.
				etcservice.ModuleInstance = GetModuleInstance(profiobj.Object as IDeviceObject);

				etcservice.SlaveAddress = SlaveAddress;

				etcservice.serviceType = serviceType;
				etcservice.service = service;
				etcservice.WriterCallback = writercallback;
				etcservice.ReaderCallback = readercallback;
				etcservice.ServiceEndCallback = ServiceEndCallback;

				GetOnlineService();
				if (_onlineDevice == null)
					return false;
				return SendAsyncService(etcservice);
			}

			return false;
		}

		/// <summary>
		/// Also called by resentTimer_Tick with the same ProfinetOnlineService, so its
		/// ReferenceNumber stays the same across retries. Returns true once a request has been
		/// started and false if no connection exists; exceptions from connecting propagate to the
		/// caller.
		/// </summary>
		internal bool SendAsyncService(ProfinetOnlineService etcservice)
		{
			try
			{
				// SharedConnect is tried first when the device implements IOnlineDevice3; plain
				// Connect is used only if the device is still not connected afterwards.
				if (_onlineDevice.IsConnected == false)
				{
					IOnlineDevice3 onlineDevice = _onlineDevice as IOnlineDevice3;
					if (onlineDevice != null)
					{
						onlineDevice.SharedConnect(_ConnectObject);
						_bSharedConnect = true;
					}
				}

				if (_onlineDevice.IsConnected == false)
				{
					_onlineDevice.Connect();
				}
			}
			catch (Exception e)
			{
				throw (e);
			}

			
			if (_onlineDevice.IsConnected)
			{
				// Nominate requests use their own fixed service and tag layout instead of the
				// generic header below. Their parameters come from
				// DeviceNominateCommand.WriteParameters rather than from the writer callback.
				if (etcservice.serviceType == ProfinetOnlineService.ServicType.Device_Nominate)
				{
					ITaggedServiceWriter service = _onlineDevice.CreateService(11, 3); 
					IComplexNodeWriter firstComplexNode = service.AddComplexTag(129);

					IDataNodeWriter node = firstComplexNode.AddDataTag(4, ContentAlignment.Align40);
					node.Write((ushort)80);

					node.Write(etcservice.ModuleInstance);

					node.Write(5);
					node.AlignWithFillByte(0);

					DeviceNominateCommand nomcmd = etcservice.service as DeviceNominateCommand;
					if (nomcmd != null)
					{
						nomcmd.WriteParameters(firstComplexNode);
					}

					// When the result reports synchronous completion, EtcCallback is called
					// directly here with that result.
					IAsyncResult res = _onlineDevice.BeginExecuteService(service, new AsyncCallback(EtcCallback), etcservice);
					if (res.CompletedSynchronously)
						EtcCallback(res);

					return true;
				}

				// Generic request: a header tag with module instance, slave address, the 16-byte
				// reference number and the service type byte, then an optional data tag filled by
				// the command's writer callback.
				ushort serviceId = (ushort)ProfinetOnlineService.CommandGroup.ETC_SG;
				ITaggedServiceWriter mastservice = _onlineDevice.CreateService(serviceId, (ushort)ProfinetOnlineService.EtcCommands.ETCCommand); 
				IComplexNodeWriter complexnode = mastservice.AddComplexTag(ProfinetOnlineService.TAG_ETC_SERVICE);

				IDataNodeWriter dnode = complexnode.AddDataTag(ProfinetOnlineService.TAG_ETC_SENDHEADER, ContentAlignment.Align40);
				dnode.Write(etcservice.ModuleInstance);
				dnode.Write(etcservice.SlaveAddress);
				// The reply echoes this number in its receive header, and EtcCallback passes
				// receive data to the reader only when the two match.
				dnode.Write(etcservice.ReferenceNumber.ToByteArray());
				dnode.Write((byte)etcservice.serviceType);
				
				// Pads the header tag with zero bytes up to its declared alignment before the next
				// tag is added.
				dnode.AlignWithFillByte(0);

				if (etcservice.WriterCallback != null)
				{
					dnode = complexnode.AddDataTag(ProfinetOnlineService.TAG_ETC_SENDDATA, ContentAlignment.Align40);
					etcservice.WriterCallback.Invoke(dnode, etcservice);
					dnode.AlignWithFillByte(0);
				}
				
				IAsyncResult result = _onlineDevice.BeginExecuteService(mastservice, new AsyncCallback(EtcCallback), etcservice);
				if (result.CompletedSynchronously)
					EtcCallback(result);

				return true;
			}

			return false;
		}

		/// <summary>enum <c>GlobalReplyTags</c> defines the Pids in global reply part of service.</summary>
		internal enum GlobalReplyTags
		{
			TAG_ERROR = 0xFF7F,
			TAG_EXTERROR_INFO = 0xFF7E,
			TAG_USER_NOTIFY = 0xFF7D,
			TAG_SERVICE_RESULT = 0x1
		};

		/// <summary>
		/// Ends the service call and scans the top-level reply tags in order. If EndExecuteService
		/// throws, the exception is stored on the service and ServiceEndCallback is invoked when
		/// one is set. A TAG_ERROR of 769 or 770 is stored in Error and reported, and a TAG_ERROR
		/// of 10 schedules a resend and stops processing. Data tag 1 and receive data inside
		/// TAG_ETC_SERVICE go to the reader callback.
		/// </summary>
		private void EtcCallback(IAsyncResult result)
		{
			IServiceReader reader = null;

			ProfinetOnlineService service = result.AsyncState as ProfinetOnlineService;
			try
			{
				reader = _onlineDevice.EndExecuteService(result);
			}
			catch (Exception e)
			{
				service.ServiceException = e;	
				if (service.ServiceEndCallback != null)
				{
					service.ServiceEndCallback.Invoke(result);
					return;
				}
			}
			
			// Reset on every reply, including replies to resends, so an error code from an earlier
			// attempt is not carried over.
			service.Error = 0;
	
			bool BreakAsync = false;
			if (reader != null)
			{
				// Set from the receive header. Receive data is passed on only after a header whose
				// bytes form this service's reference number has been read.
				Guid refnumber = Guid.Empty;
				foreach (IServiceTagReader node in reader)
				{
					if (node.IsDataTag)
					{
						if (node.TagId == ((ushort)GlobalReplyTags.TAG_ERROR))
						{
							ushort errorid = node.ReadUShort();
							if ((errorid == 770 || errorid == 769)
								&& service.ServiceEndCallback != null)
							{
								service.Error = errorid;
								service.ServiceEndCallback.Invoke(result);
							}
							 // Returns without calling ServiceEndCallback. The resend's own reply
							 // is expected to end the call.
							 if (errorid == 10)
							{
								if (_progress != null)
								{
									// Steps by one per resend and wraps at Maximum. For example,
									// with a range of 0 to 3 the values run 0, 1, 2, 3, 0.
									_progress.Value = (_progress.Value < _progress.Maximum) ? _progress.Value + 1 : _progress.Minimum;
								}
								
								// The timer carries the service in Tag so the Tick handler can
								// resend it after about 10 ms.
								System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
								timer.Interval = 10;
								timer.Tick += new EventHandler(resentTimer_Tick);
								timer.Tag = service;
								timer.Start();
								
								return;
							}
						}
						else if (node.TagId == 1)
						{
							// Tag 1 equals TAG_SERVICE_RESULT. It is passed to ReaderCallback
							// directly, without the reference-number check used for receive data.
							BreakAsync = service.ReaderCallback(node, service);
						}
					}
					if (!node.IsDataTag && node.TagId == ProfinetOnlineService.TAG_ETC_SERVICE)
					{
						foreach (IServiceTagReader subnode in node)
						{
							if (subnode.IsDataTag == false)
								continue;

							if (ProfinetOnlineService.TAG_ETC_RECEIVEHEADER == subnode.TagId)
							{
								byte[] refnumberbytes = subnode.ReadBytes();
								try
								{
									refnumber = new Guid(refnumberbytes);
								}
								catch
								{
								}
								continue;
							}
							if (ProfinetOnlineService.TAG_ETC_RECEIVEDATA == subnode.TagId)
							{
								if (service.ReaderCallback != null && service.ReferenceNumber == refnumber)
								{
									 BreakAsync = service.ReaderCallback.Invoke(subnode, service);
								}
								continue;
							}
						}
					}
					// A true result from a reader stops the scan of any further top-level tags.
					if (BreakAsync)
						break;
				}
			}

			// Completion is reported here only when a reader returned true. Otherwise the callback
			// ends without notifying the caller.
			if (BreakAsync && service.ServiceEndCallback != null)
				service.ServiceEndCallback.Invoke(result);
            
		}

		/// <summary>
		/// Stops the timer before resending, so each scheduled retry is sent only once.
		/// </summary>
		private void resentTimer_Tick(object sender, EventArgs e)
		{
			System.Windows.Forms.Timer timer = sender as System.Windows.Forms.Timer;
			if (timer != null)
			{
				timer.Stop();
				ProfinetOnlineService service = timer.Tag as ProfinetOnlineService;
				if (service != null)
				{
					SendAsyncService(service);
				}
			}
		}

		#endregion


		/// <summary>
		/// Get the ModuleInstance of host device for sending online service.
		/// </summary>
		private uint GetModuleInstance(IDeviceObject rootDevice)
		{
            // Works in two phases. First it climbs from the given device through its parents,
            // following explicit connectors to their device, until it reaches a device with a
            // gateway set or a parentless object; that device becomes gwDevice. It then walks
            // gwDevice's module tree depth-first, counting connectors whose module type equals the
            // given device's type, and returns the count reached before the given device itself.
            // For example, two same-type modules ahead of it give 2. It returns 0 when the start
            // object is not a device.
            bool bFind = false;
		    uint ModuleInstance = 0;
            IDeviceObject3 gwDevice = null;

            Guid gwObjGuid = rootDevice.MetaObject.ObjectGuid;
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(rootDevice.MetaObject.ProjectHandle, gwObjGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                do
                {
                    IMetaObject obj = SystemInstances.ObjectMgr.GetObjectToRead(rootDevice.MetaObject.ProjectHandle, gwObjGuid);
                    IDeviceObject gwProf = null;

                    if (obj.Object is IDeviceObject)
                        gwProf = (IDeviceObject)obj.Object;

                    if (obj.Object is IExplicitConnector)
                    {
                        IExplicitConnector conn = obj.Object as IExplicitConnector;
                        gwProf = conn.GetDeviceObject();
                        if (gwProf != null)
                        {
                            gwObjGuid = gwProf.MetaObject.ObjectGuid;
                        }
                    }

                    // A set gateway ends the climb at this device. A parentless object also ends
                    // it, using the device found at that level.
                    if (gwProf != null && gwProf.CommunicationSettings.Gateway != Guid.Empty)
                    {
                        bFind = true;
                        gwDevice = (IDeviceObject3)gwProf;
                    }
                    else
                    {
                        gwObjGuid = obj.ParentObjectGuid;
                        if (gwObjGuid == Guid.Empty)
                        {
                            bFind = true;
                            gwDevice = (IDeviceObject3)gwProf;
                        }
                    }
                } while (!bFind);
            }

            if (bFind)
            {
                IIoModuleIterator it = gwDevice.CreateModuleIterator();
                int iLevel = 0;
                do
                {
                    // Connector entries are devices or modules; only their module type and object
                    // Guid are compared.
                    if (it.Current.IsConnector)
                    {
                        //Device or Module
                        IIoModuleEditorHelper moduleHelper = it.Current.CreateEditorHelper();
                        IConnector conn = moduleHelper.GetConnector(false);
                        if (conn.ModuleType == rootDevice.DeviceIdentification.Type)
                        {
                            if (moduleHelper.ObjectGuid == rootDevice.MetaObject.ObjectGuid)
                                return ModuleInstance;
                            ModuleInstance += 1;
                        }
                        moduleHelper.Dispose();
                    }
                    // Depth-first walk: it descends when a child exists, otherwise it moves to the
                    // next sibling and climbs back up while a level has no siblings left. iLevel
                    // tracks the depth, and the walk ends when it is back at depth 0.
                    if (it.MoveToFirstChild())
                    {
                        iLevel += 1;
                        continue;
                    }
                    while (!it.MoveToNextSibling() && iLevel > 0)
                    {
                        it.MoveToParent();
                        iLevel -= 1;
                    }
                } while (iLevel > 0);
            }
			return ModuleInstance;
		}
		#endregion
	}
}
