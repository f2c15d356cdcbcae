/*
 * Drives the online exchange with an EL6900, EL6910 or EK1960 terminal over CoE SDO services. It
 * covers login, downloading and starting a generated safety project, uploading object data, and
 * adding, deleting or re-passwording users. Each operation runs as a step machine on a 50 ms
 * timer, DownloadProcess or UploadProcess: request steps are even, and CoEServiceFinished advances
 * the odd wait step after each reply. CoeWriter and CoeReader serialise requests, split writes
 * into packets of at most 255 bytes and join segmented reads. All runs share one request object,
 * the step and timeout counters and the download and upload record lists. Multi-stage operations
 * chain through _FinishedCallback, which FinishProcess calls when a run ends; the UI control is
 * disabled meanwhile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat.Safety;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Ethercat
{
	public partial class EL69xxProject
	{
		#region Variables

		#region Public Members

		/// <summary>
		/// StartDownload executes this command with the project handle, the safety application's
		/// GUID and a temporary file path, then reads the records to send from that file.
		/// </summary>
		public Guid GUIDGENERATEEL6900 = new Guid("{A690A303-A94A-46a5-B961-BBFA648D1CFA}");
        /// <summary>
        /// EL69xxProject_CommandExecuted compares against this; a cancelled execution sets _bError.
        /// </summary>
        public Guid GUIDCOMPAREEL6900 = new Guid("{D4FFCFA7-4D64-42EB-BC4D-1B57265BE9A2}");
				
		#endregion // Public Members

		#region Private Enum

		/*
		 *	Action the user wants perform at the end of the program down/upload
		 */ 
		private enum LoginEnum
		{
			Download,
			/// <summary>
			/// Ends the run at step 100 right after a successful login, without writing project
			/// data. The user-management flows use it, then send their own records in a second run.
			/// </summary>
			LoginOnly,
			/// <summary>
			/// Makes the EL6900 login at step 10 send 0x02 in byte 0 instead of 0x01, and ends the
			/// run at step 14 instead of writing records.
			/// </summary>
			DeleteProject
		}
		#endregion // Private Enum
		
		#region Private Members

		private IETCServices _services;
		/// <summary>
		/// StartDownloadProcess and StartUploadProcess attach the Tick handlers, and FinishDownload
		/// and FinishUpload detach them. A start must be paired with a finish before the next
		/// start, or the handler would run twice per tick.
		/// </summary>
		private Timer _DownloadTimer = new Timer();
		private Timer _UploadTimer = new Timer();
		private Control _control;
		/// <summary>
		/// One request/response object is reused by every step, and one step's reply is read by the
		/// next. For example, step 18 takes its subindex from byData[0] of the preceding 0x10F3
		/// read, and UploadProcess inspects bySDOCommand and byData here.
		/// </summary>
		private ETCCoERequestResponse coeCommand = new ETCCoERequestResponse();
		/// <summary>
		/// Records are sent one by one at step 14, selected by _uiTransmitCount.
		/// </summary>
		private List<TwinCATSafetyData> _liDownData = new List<TwinCATSafetyData>();
		/// <summary>
		/// Uploads collect records here. After a project download it is filled from _liDownData so
		/// ShowUploadData lists what was sent. FinishProcess passes it to the next stage inside
		/// HistoryAsyncHandler.
		/// </summary>
		private List<TwinCATSafetyData> _liUpData = new List<TwinCATSafetyData>();
		/// <summary>
		/// FinishProcess invokes this next stage when a run reaches step 100 without error. It is
		/// compared with _UserCallback to decide whether the control is re-enabled.
		/// </summary>
		private AsyncCallback _FinishedCallback;
		private string _stUser = EtherCATSafetyParameterPage.stAdmin;
		private string _stSerialNumber = "0";
		private string _stPassword = string.Empty;
		private EL69xx _EL69xxtype;
		private XMLFileHelper _xmlHelper;
		/// <summary>
		/// Every sending step increments this, and CoEServiceFinished increments it again on the
		/// reply. 100 ends the run. 12 is forced after an SDO error. 18 reads the 0x10F3 entry the
		/// device reported. 200 marks a cancelled project start.
		/// </summary>
		private uint _uiStep;
		/// <summary>
		/// Counts timer ticks since the last request; sending steps reset it. Above 100 ticks
		/// (about 5 s at 50 ms) a run fails, except while waiting at download step 5.
		/// </summary>
		private uint _uiTimeout;
		/// <summary>
		/// Indexes the record being written. StartProject does not reset it, so the second download
		/// pass resumes at the record where the first pass stopped.
		/// </summary>
		private uint _uiTransmitCount;
		private byte _byUserIndex;
		/// <summary>
		/// Read from bytes 58–59 of object 0x2000. Each 0x2000 write stores this value plus one at
		/// the same offset.
		/// </summary>
		private ushort _usVersionControl;
		/// <summary>
		/// Seeds the EL6900 CRC. It is also written into the 0xFE02 block at offset 2 and the
		/// 0xFE01 header at offset 20.
		/// </summary>
		private ushort _usEL69xxFQuameVikAddress = 1;
		private byte _byNumberOfCRCRestore;
		private ushort _usUserVersion = 1;
		/// <summary>
		/// Stays false on the first download pass, which stops before the 0xFE01:0 or 0x2000:0
		/// record. StartProject sets it after a second login, so that record is then sent.
		/// </summary>
		private bool _bStart;
		private LoginEnum _LoginAction;
		private bool _bError;
		private List<uint> _liIndexToRead = new List<uint>();
		/// <summary>
		/// Byte 0 of subindex 0 gives the highest subindex to read. On EL6910/EK1960, for 0xFE10
		/// and 0xFE13, byte 0 of each subindex read replaces it.
		/// </summary>
		private byte _byMaxSubIndex;
		private byte _bySubIndex;
		private byte _byReadIndex;
		private IDeviceObject _device;
		private IConnectorEditorFrame _frame;
		private int _nConnectorID;
		/// <summary>
		/// When _FinishedCallback equals this, the chain has returned to the user-facing operation
		/// and FinishProcess re-enables the control. RereadUserList passes it to ReadUserList.
		/// </summary>
		private AsyncCallback _UserCallback;
		private byte _byIndexToDelete;
		private byte _byIndexPasswordToChange;
		#endregion //	Private Members	
		#endregion // Variables

		#region Constructors

		/// <summary>
		/// If OnlineSettings creates a device-specific ETC service class, that is used. Otherwise
		/// the default ETCServices is used, including when the device description throws an
		/// OnlineSettingsException, which is reported. Either service is then bound to the slave
		/// GUID.
		/// </summary>
		public EL69xxProject(Control control, Guid guidEL69xx, IDeviceObject hostDevice, EL69xx EL69xxtype)
		{
			_control = control;
			_EL69xxtype = EL69xxtype;
			try
			{
				object obj = OnlineSettings.CreateCustomClassInstance(OnlineSettings.ETC_SERVICE, hostDevice);
				if (obj != null)
				{
					_services = obj as IETCServices;
				}
				else
				{
					_services = new ETCServices();
				}
			}
			catch (OnlineSettingsException ex)
			{
				APEnvironment.MessageService.Error("Created standard etc service because of error in device description '" + ex.m_dev.DeviceInfo.Name + "':\n" + ex.Message, "SafetyParameterOnlineException" );
				_services = new ETCServices();
			}
			_services.SlaveGuid = guidEL69xx;
		}
		
		#endregion // Constructors

		#region Properties

		public EL69xx EL69xxtype
		{
			get { return _EL69xxtype; }
			set { _EL69xxtype = value; }
		}
		public XMLFileHelper xmlhelper
		{
			get { return _xmlHelper; }
			set { _xmlHelper = value; }
		}

		public IETCServices Services
		{
			get { return _services; }
		}

		#endregion // Properties

		#region Public Methods

		#region Generic 

		/// <summary>
		/// Request layout: command byte, reserved byte, index, subindex, reserved byte, complete
		/// size and packet offset. Writes follow with packet size and payload; reads follow with a
		/// single zero size byte. Nothing is written if the service holds another object type or
		/// the writer is null.
		/// </summary>
		void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService )
		{
			ETCCoERequestResponse coeReqRes = etcService.Service as ETCCoERequestResponse;
			if (coeReqRes != null && writer != null)
			{
				writer.Write((byte)coeReqRes.bySDOCommand);
				writer.Write((byte)0);
				writer.Write(coeReqRes.uiIndex);
				writer.Write((byte)coeReqRes.bySubIndex);
				writer.Write((byte)0); // 1Byte Reserved
				writer.Write(coeReqRes.uiCompleteDataSize);
				writer.Write(coeReqRes.uiPacketOffset); 
				if (coeReqRes.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
				{
					writer.Write(coeReqRes.byPacketSize);
					if (coeReqRes.byPacketSize > 0)
					{
						byte[] tmpData = new byte[coeReqRes.byPacketSize];
						// Only the packet at the current offset is sent. Example: an 0x800-byte
						// block at offset 510 with packet size 255 sends bytes 510–764.
						System.Buffer.BlockCopy(coeReqRes.byData, coeReqRes.uiPacketOffset, tmpData, 0, coeReqRes.byPacketSize);
						writer.Write(tmpData);
					}
				}
				else
				{
					writer.Write((byte)0);
				}
			}
		}

		/// <summary>
		/// Parses a reply laid out like the request and joins or continues segments. It returns
		/// false right after resending the same service for the next segment. It returns true once
		/// the transfer is complete, failed or unreadable; uiCompleteDataSize and bySDOCommand then
		/// hold the reply's size and command.
		/// </summary>
		bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
		{
			ETCCoERequestResponse coeReqRes = etcService.Service as ETCCoERequestResponse;

			try
			{
				if (coeReqRes != null)
				{
					ETCCoERequestResponse.ETCCoESDOCommands bySDOCommand = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
					reader.ReadByte(); // 1 Byte Reserved
					reader.ReadUShort(); // index;
					reader.ReadByte(); // subindex;
					reader.ReadByte();	// 1 byte reserved
					ushort usCompleteSize = reader.ReadUShort();
					ushort usO = reader.ReadUShort();
					byte bySize = reader.ReadByte();
					byte[] byData = reader.ReadBytes();

					if(bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
					{
						// Offset 0 allocates the full result buffer, and later segments copy in at
						// their offset. The bounds check skips a segment that would overrun the
						// buffer.
						if(usO == 0)
						{
							coeReqRes.byData = new byte[usCompleteSize];
						}
						if(coeReqRes.byData.Length >= usO + bySize)
						{
							System.Buffer.BlockCopy(byData, 0, coeReqRes.byData, usO, bySize);
						}
						// More data is outstanding, so the offset moves past this segment and the
						// next one is requested on the same service object.
						if(usCompleteSize > usO + bySize)
						{
							coeReqRes.uiPacketOffset += bySize;
							_services.SendAsyncService(etcService);
							return false;
						}
					}
					if (bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE)
					{
						// Writing continues while data remains after the acknowledged packet, and
						// the next packet is the remainder capped at 255. Example for 2048 bytes:
						// packets at offsets 0, 255 … 1785 carry 255 bytes each, and offset 2040
						// carries the last 8. Nine packets in all.
						if (coeReqRes.uiPacketOffset + coeReqRes.byPacketSize < coeReqRes.uiCompleteDataSize)
						{
							coeReqRes.uiPacketOffset += coeReqRes.byPacketSize;
							ushort usPayloadSize = (ushort)(coeReqRes.uiCompleteDataSize - coeReqRes.uiPacketOffset);
							if (usPayloadSize > 255)
							{
								usPayloadSize = 255;
							}
							coeReqRes.byPacketSize = (byte)usPayloadSize;
							_services.SendAsyncService(etcService);
							return false;
						}
					}
					// The buffer is replaced by the error payload the device sent, so later
					// readers of byData see that instead of the request data.
					if(bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
					{
						coeReqRes.byData = new byte[usCompleteSize];
						if(coeReqRes.byData.Length >= usO + bySize)
						{
							System.Buffer.BlockCopy(byData, 0, coeReqRes.byData, usO, bySize);
						}
					}
					coeReqRes.uiCompleteDataSize = usCompleteSize;
					coeReqRes.bySDOCommand = bySDOCommand;
				}
			}
			catch
			{
				// Any parse failure becomes an SDO error with zero size, which sends the step
				// machine down its error path.
				coeReqRes.uiCompleteDataSize = 0;
				coeReqRes.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
			}
			return true;
		}

		/// <summary>
		/// Handles every completed SDO exchange. A read or write reply moves the step from its odd
		/// wait value to the next even one. Replies from particular objects then override the step:
		/// 0x10F3 entries end or redirect the run, the 0xFA00:3 state byte reports login and
		/// download errors, and SDO errors jump to step 12. A result without a service ends the
		/// download with an error.
		/// </summary>
		void CoEServiceFinished( IAsyncResult result ) 
		{
			IETCOnlineService service = result.AsyncState as IETCOnlineService;
			bool bNull = false;

			if (service == null)
			{
				bNull = true;
			}

			if (service != null)
			{
				ETCCoERequestResponse coeReqRes = service.Service as ETCCoERequestResponse;
				if (coeReqRes != null)
				{
					if(coeReqRes.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
					{
						_uiStep++;
						if(coeReqRes.uiIndex == 0x2000 && coeReqRes.bySubIndex == 0)
						{
							_usVersionControl = BitConverter.ToUInt16(coeReqRes.byData, 58);
						}
						// A non-zero 0x10F3 subindex is read only at step 18. The XML helper turns
						// its data into an error text; without a helper a generic error is shown.
						// The run then ends.
						if (coeReqRes.uiIndex == 0x10F3 && coeReqRes.bySubIndex > 0)
						{
							bool bokCreate = false;
							if (_xmlHelper != null)
							{
								string errorstring = _xmlHelper.CreateDiagMessage(coeReqRes.byData,GlobalOptionsHelper.GetCurrentConverterToIEC());
								APEnvironment.MessageService.Error(errorstring, "EL6910Message" );
								bokCreate = true;
							}
							if (bokCreate == false)
							{
								APEnvironment.MessageService.Error(SafetyStrings.ErrorRepsonseError, "EL6910Message");
							}
							_bError = true;
							_uiStep = 100;
							FinishDownload();
						}
						if (coeReqRes.uiIndex == 0x10F3 && coeReqRes.bySubIndex == 0)
						{
							// A one-byte answer names the subindex that step 18 reads next, taken
							// from coeCommand.byData[0]. Any other length fails the run.
							if (coeReqRes.byData.Length == 1)
							{
								_uiStep = 18;
							}
							else
							{
								_bError = true;
								_uiStep = 100;
							}
						}
						// Byte 44 is a result code. 0 passes and ends a login-only run. Any other
						// code fails the run and selects a message below; unlisted codes fail
						// without a message.
						if (coeReqRes.uiIndex == 0xFA00 && coeReqRes.bySubIndex == 3)
						{
							if (coeReqRes.byData[44] != 0)
							{
								_bError = true;
								_uiStep = 100;
							}
							switch (coeReqRes.byData[44])
							{
								case 0x00:
									if (_LoginAction == LoginEnum.LoginOnly)
									{
										_uiStep = 100;
									}
									break;
								case 0x01:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorWrongPassword, "ErrorWrongPassword");
									break;
								case 0x02:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorWrongUser, "ErrorWrongUser");
									break;
								case 0x03:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorCRC, "ErrorCRC");
									break;
								case 0x05:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorWrongSerialNumber, "ErrorWrongSerialNumber");
									break;
								case 0x06:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorLoginWatchdog, "ErrorLoginWatchdog");
									break;
								case 0x07:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorNoAccess, "ErrorNoAccess");
									break;
								case 0x08:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorVersionControl, "ErrorVersionControl");
									break;
								case 0x10:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorOutputMapping, "ErrorOutputMapping");
									break;
								case 0x11:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorGroupData, "ErrorGroupData");
									break;
								case 0x12:
									{
										// A resource key is built from byte 0 of the record being
										// written and byte 46 of the state. Example: 0x05 and 0x1A
										// give "ErrorFB_5_0x1A". A missing resource falls back to
										// a generic message.
										byte byFbIDLast = _liDownData[(int)_uiTransmitCount].byData[0];
										byte byFbIDCurrent = coeReqRes.byData[46];
										string stProperty = APEnvironment.Engine.ResourceManager.GetString(typeof(SafetyStrings), "ErrorFB_" + byFbIDLast.ToString() + "_0x" + byFbIDCurrent.ToString("X"));
										if(stProperty != null)
										{
											APEnvironment.MessageService.Error( String.Format(SafetyStrings.ErrorDownload, stProperty), "ErrorDownload" );
										}
										else
										{
											APEnvironment.MessageService.Error(SafetyStrings.ErrorFBUnknown, "ErrorFBUnknown");
										}
									}
									break;
								case 0x13:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorConnectionData, "ErrorConnectionData");
									break;
								case 0x14:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorEnableData, "ErrorEnableData");
									break;
								case 0x15:
									APEnvironment.MessageService.Error(SafetyStrings.ErrorInconsistentData, "ErrorInconsistentData");
									break;
								case 0x16:				// FB data Error
									{
										// Byte 45 narrows this code; values other than 1–3 fail
										// silently.
										byte byFBData = coeReqRes.byData[45];
										switch(byFBData)
										{
											case 0x1:
												APEnvironment.MessageService.Error(SafetyStrings.ErrorProcessDataInput, "ErrorProcessDataInput");
												break;
											case 0x2:
												APEnvironment.MessageService.Error(SafetyStrings.ErrorProcessDataOutput, "ErrorProcessDataOutput");
												break;
											case 0x3:
												APEnvironment.MessageService.Error(SafetyStrings.ErrorProcessDataLength, "ErrorProcessDataLength");
												break;
										}
									}
									break;
							}
						}
					}
					if(coeReqRes.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE)
					{
						_uiStep++;
						// The acknowledgement of the 0xFE00:1 login write is where a login-only
						// EL6910/EK1960 run ends.
						if(coeReqRes.uiIndex == 0xFE00 && coeReqRes.bySubIndex == 1 && _LoginAction == LoginEnum.LoginOnly)
						{
							_uiStep = 100;
						}
					}
					// Errors jump to step 12 to read the device state. An error from the state
					// read itself (0xFA00:3) or from 0x10F3 leaves the step unchanged, so the run
					// ends once the timeout passes 100 ticks. In UploadProcess, step 12 instead
					// decides whether to skip the rest of the index.
					if(coeReqRes.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
					{
						if(coeReqRes.uiIndex != 0xFA00 || coeReqRes.bySubIndex != 3)	// Answer of error State answer (we have tried too many times)
						{
							if (coeReqRes.uiIndex != 0x10F3)
							{
								_uiStep = 12;		// Force error to read state
							}
						}
					}
				}
			}
			// With no service the reply cannot be evaluated, so the download is stopped with an
			// error and the step is reset.
			if(bNull)
			{
				_bError = true;
				FinishDownload();
				_uiStep = 0;
			}
		}

		/// <summary>
		/// Writes the login block at byStartIndex. Up to 16 name characters go in as single bytes,
		/// the 16-byte MD5 of the password at +16, and the serial as little-endian UInt32 at +32.
		/// EL6900 then gets the user index at +36; EL6910/EK1960 are sealed with FillCRC. Example:
		/// serial "4660" (0x1234) gives 34 12 00 00 at +32.
		/// </summary>
		void FillLoginData(byte[] byData, byte byStartIndex)
		{
			char[] chArr = _stUser.Substring(0, (_stUser.Length < 16 ? _stUser.Length : 16 )).ToCharArray();
			int nIndex = 0;
			for(; nIndex < chArr.Length; nIndex++)
			{
				byData[byStartIndex + nIndex] = (byte)chArr[nIndex];
			}

			MD5 md5 = MD5.Create();
			byte[] btPW = Encoding.Default.GetBytes(_stPassword);
			byte[] btHashPW = md5.ComputeHash(btPW);

			for(nIndex = 0; nIndex < btHashPW.Length; nIndex++)
			{
				byData[byStartIndex + 16 + nIndex] = btHashPW[nIndex];
			}

			UInt32 uiSerial;
			// A serial that does not parse as UInt32 leaves +32 to +35 unchanged.
			if(UInt32.TryParse(_stSerialNumber, out uiSerial))
			{
				byData[byStartIndex + 32] = (byte)((uiSerial        ) & 0xff);
				byData[byStartIndex + 33] = (byte)((uiSerial >>  8  ) & 0xff);
				byData[byStartIndex + 34] = (byte)((uiSerial >> 16  ) & 0xff);
				byData[byStartIndex + 35] = (byte)((uiSerial >> 24  ) & 0xff);
			}
			// For EL6900 the caller adds the CRC when needed. EL6910/EK1960 blocks are sealed
			// here, so nothing may be written into byData after this call.
			switch (_EL69xxtype)
			{
				case EL69xx.EL6900:
				{
					byData[byStartIndex + 36] = _byUserIndex;
					break;
				}
				case EL69xx.EL6910:
				case EL69xx.EK1960:
				{
					FillCRC(byData);
					break;
				}
			}
		}

		/// <summary>
		/// Writes the CRC16 into the trailing bytes of byData, so it must run after every other
		/// byte has been filled. For EL6900 the CRC covers all but the last 2 bytes and is seeded
		/// with the FQuameVik address.
		/// </summary>
		void FillCRC(byte[] byData)
		{
			Crc16Ccitt crc = new Crc16Ccitt();
			byte[] chCRC;
			switch (_EL69xxtype)
			{
				case EL69xx.EL6900:
				{
					chCRC = crc.ComputeChecksumBytes(byData, Crc16Ccitt.POLYNOM_EL6900, _usEL69xxFQuameVikAddress, (byData.Length - 2));
					// Example: a 64-byte record covers bytes 0–61 and stores the CRC's first byte
					// at 63 and its second at 62.
					byData[byData.Length - 1] = chCRC[0];
					byData[byData.Length - 2] = chCRC[1];
					break;
				}
				case EL69xx.EL6910:
				case EL69xx.EK1960:
				{
					// An 0x800-byte block gets the CRC over its first 0x7F8 bytes, stored at
					// 0x7F8–0x7F9, and its last six bytes are zeroed. Other lengths exclude the
					// last 4 bytes. Example: a 44-byte login block covers bytes 0–39 and stores
					// the CRC at 40 and 41.
					if (byData.Length == 0x800)
					{
						chCRC = crc.ComputeChecksumBytes(byData,Crc16Ccitt.POLYNOM_EL6910, 0, 0x7F8);
						byData[0x7F8] = chCRC[0];
						byData[0x7F9] = chCRC[1];
						for (int i = 0x7FA; i < byData.Length; i++)
						{
							byData[i] = 0x00;
						}
					}
					else
					{
						chCRC = crc.ComputeChecksumBytes(byData, Crc16Ccitt.POLYNOM_EL6910, 0, (byData.Length - 4));
						byData[byData.Length - 4] = chCRC[0];
						byData[byData.Length - 3] = chCRC[1];
					}
					break;
				}
			}
		}
		
		/// <summary>
		/// Shows the uploaded (or just downloaded) records, one line each: index, subindex and the data
		/// bytes in hex.
		/// </summary>
		void ShowUploadData(IAsyncResult result)
		{
			StringBuilder sb = new StringBuilder();
			foreach (TwinCATSafetyData data in _liUpData)
			{
				// Example: index 0xFE10, subindex 2 and data {1, 171} give "16#FE10:2 01-AB". Null
				// data prints nothing after the space.
				sb.AppendLine(string.Format("16#{0:X4}:{1} {2}", data.usIndex, data.bySubIndex, data.byData == null ? string.Empty : BitConverter.ToString(data.byData)));
			}
			APEnvironment.MessageService.Information(sb.ToString(), "UploadData");
		}

		/// <summary>
		/// One tick of the download/login machine: 0 reads 0x100A; 2 reads 0x2000 (EL6900); 4
		/// writes the login; 6 reads 0xFA00:3 (EL6900); 8 writes 0x2000 (EL6900) or 0xFE02
		/// (EL6910/EK1960); 10 logs in again (EL6900); 12 reads the state; 14 writes one record; 16
		/// loops or ends. Exceptions inside a step are swallowed, and the timeout checks below
		/// still run.
		/// </summary>
		void DownloadProcess( object sender, EventArgs e )
		{
			_uiTimeout++;
			try
			{
				switch( _uiStep )
				{
					case 0:
						{
							_uiTimeout = 0;
							_uiStep++;
							coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
							coeCommand.uiIndex = 0x100A;
							coeCommand.bySubIndex = 0;
							coeCommand.uiPacketOffset = 0;
							if( !_services.SendETCService( ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished ) )
							{
								_bError = true;
							}
							break;
						}
					// EL6910/EK1960 have no version counter to read and go straight to the login.
					case 2:
						{
							switch (_EL69xxtype)
							{
								case EL69xx.EL6900:
									{
										_uiTimeout = 0;
										_uiStep++;
										coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
										coeCommand.uiIndex = 0x2000;
										coeCommand.bySubIndex = 0;
										if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
										{
											_bError = true;
										}
										break;
									}
								case EL69xx.EL6910:
								case EL69xx.EK1960:
									{
										_uiStep = 4;
										break;
									}
							}
							break;
    					}
					// EL6900 writes 64 bytes to 0xFA00:1: command 0x01 and the login block from
					// offset 4, without CRC. EL6910/EK1960 write 44 bytes to 0xFE00:1 holding only
					// the CRC-sealed login block. Both fit in one packet.
					case 4:
						{
							_uiTimeout = 0;
							_uiStep++;
							coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
							switch (_EL69xxtype)
							{
								case EL69xx.EL6900:
									{
										coeCommand.uiIndex = 0xFA00;
										coeCommand.bySubIndex = 1;
										coeCommand.uiCompleteDataSize = 64;
										coeCommand.byPacketSize = (byte)coeCommand.uiCompleteDataSize;
										coeCommand.uiPacketOffset = 0;

										byte[] byData = new byte[coeCommand.uiCompleteDataSize];
										coeCommand.byData = byData;
										byData[0] = 0x01;
										FillLoginData(byData, 4);
										break;
									}
								case EL69xx.EL6910:
								case EL69xx.EK1960:
									{
										coeCommand.uiIndex = 0xFE00;
										coeCommand.bySubIndex = 1;
										coeCommand.uiCompleteDataSize = 44;
										coeCommand.byPacketSize = (byte)coeCommand.uiCompleteDataSize;
										coeCommand.uiPacketOffset = 0;

										byte[] byData = new byte[coeCommand.uiCompleteDataSize];
										coeCommand.byData = byData;
										FillLoginData(byData, 0);
										break;
									}
							}

							if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
							{
								_bError = true;
							}
							break;
						}

					case 6:
						{
							_uiTimeout = 0;
							_uiStep++;
							switch (_EL69xxtype)
							{
								case EL69xx.EL6900:
									{
										coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
										coeCommand.uiIndex = 0xFA00;
										coeCommand.bySubIndex = 3;

										if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
										{
											_bError = true;
										}
										break;
									}
								case EL69xx.EL6910:
								case EL69xx.EK1960:
									{
										// Only the first record's pass goes to step 8 for the
										// 0xFE02 write. A resumed second pass goes via 10 to 14
										// and skips it.
										if (_uiTransmitCount == 0)
										{
											_uiStep = 8;
										}
										else
										{
											_uiStep = 10;
										}
										break;
									}
							}
							break;
						}

					// EL6900 writes a CRC-sealed 0x40-byte 0x2000 record with the login block at
					// 20 and the version counter plus one at 58. EL6910/EK1960 either end a
					// login-only run or write the 0x800-byte 0xFE02 block in 255-byte packets.
					case 8:
						{
							_uiTimeout = 0;
							_uiStep++;

							switch (_EL69xxtype)
							{
								case EL69xx.EL6900:
									{
										coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
										coeCommand.uiIndex = 0x2000;
										coeCommand.bySubIndex = 0;
										coeCommand.uiCompleteDataSize = 0x40;
										coeCommand.byPacketSize = 0x40;
										coeCommand.uiPacketOffset = 0;

										byte[] byData = new byte[0x40];
										coeCommand.byData = byData;
										FillLoginData(byData, 20);
										BitConverter.GetBytes((short)(_usVersionControl + 1)).CopyTo(byData, 58);
										FillCRC(byData);

										if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
										{
											_bError = true;
										}
										break;
									}
								case EL69xx.EL6910:
								case EL69xx.EK1960:
									{
										if (_LoginAction == LoginEnum.LoginOnly)
										{
											_uiStep = 100;
										}
										else
										{
											coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
											coeCommand.uiIndex = 0xFE02;
											coeCommand.bySubIndex = 0;
											coeCommand.uiCompleteDataSize = 0x800;
											coeCommand.byPacketSize = 0xFF;
											coeCommand.uiPacketOffset = 0;

											byte[] byData = new byte[coeCommand.uiCompleteDataSize];
											coeCommand.byData = byData;
											// Sent before the project on EL6910/EK1960, carrying
											// code 0x07 and the FQuameVik address at byte 2.
											byData[0] = 0x07;
											BitConverter.GetBytes(_usEL69xxFQuameVikAddress).CopyTo(byData, 2);
											FillCRC(byData);

											if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
											{
												_bError = true;
											}
										}
										break;
									}
							}
							break;
						}
					// EL6900 logs in again through 0xFA00:1 before the state read at step 12.
					// EL6910/EK1960 go straight to the records.
					case 10:
						{
							_uiTimeout = 0;
							_uiStep++;
							switch (_EL69xxtype)
							{
								case EL69xx.EL6900:
									{
										coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
										coeCommand.uiIndex = 0xFA00;
										coeCommand.bySubIndex = 0x01;
										coeCommand.uiCompleteDataSize = 0x40;
										coeCommand.byPacketSize = 0x40;
										coeCommand.uiPacketOffset = 0;

										byte[] byData = new byte[coeCommand.uiCompleteDataSize];
										coeCommand.byData = byData;
										if (_LoginAction == LoginEnum.DeleteProject)
										{
											byData[0] = 0x02;
										}
										else
										{
											byData[0] = 0x01;
										}
										FillLoginData(byData, 4);

										if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
										{
											_bError = true;
										}
										break;
									}
								case EL69xx.EL6910:
								case EL69xx.EK1960:
									{
										_uiStep = 14;
										break;
									}
							}
							break;
						}

					// CoEServiceFinished also lands here after an SDO error. EL6900 reads
					// 0xFA00:3, whose byte 44 is evaluated. EL6910/EK1960 read 0x10F3:0, whose
					// one-byte answer leads to step 18.
					case 12:
						{
							_uiTimeout = 0;
							_uiStep++;
							coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
							coeCommand.uiPacketOffset = 0;
							switch (_EL69xxtype)
							{
								case EL69xx.EL6900:
									{
										coeCommand.uiIndex = 0xFA00;
										coeCommand.bySubIndex = 3;
										break;
									}
								case EL69xx.EL6910:
								case EL69xx.EK1960:
									{
										coeCommand.uiIndex = 0x10F3;
										coeCommand.bySubIndex = 0;
										break;
									}
							}

							if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
							{
								_bError = true;
							}
							break;
						}
					// A delete run ends here, right after login. Otherwise the current record's
					// index, subindex and data become the request. Example: a 0x40-byte record
					// goes as one packet, an 0x800-byte one as nine.
					case 14:
						{
							if (_LoginAction == LoginEnum.DeleteProject)
							{
								FinishDownload();
								_uiStep = 100;
							}
							else
							{
								_uiTimeout = 0;
								_uiStep++;
								coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
								coeCommand.uiIndex = _liDownData[(int)_uiTransmitCount].usIndex;
								coeCommand.bySubIndex = _liDownData[(int)_uiTransmitCount].bySubIndex;
								coeCommand.byData = _liDownData[(int)_uiTransmitCount].byData;
								coeCommand.uiCompleteDataSize = (ushort)coeCommand.byData.Length;
								coeCommand.byPacketSize = (byte)((coeCommand.byData.Length < 255) ? coeCommand.byData.Length : 255);
								coeCommand.uiPacketOffset = 0;

								// With _bStart false the run ends before this record, handing over
								// to ProjectDownloaded and StartProject. The second pass fills the
								// header in place and sends it.
								if (coeCommand.uiIndex == 0xFE01 && coeCommand.bySubIndex == 0)
								{
									if (!_bStart)
									{
										_uiStep = 100;
										FinishDownload();
										break;
									}

									// The header is filled in place: user version at byte 10, Unix
									// seconds (UInt64) at 12, FQuameVik address at 20 and user name at
									// 26. The CRC comes last.
									BitConverter.GetBytes((UInt16)_usUserVersion).CopyTo(coeCommand.byData, 10);
									// Seconds since 1970-01-01 are taken from local DateTime.Now
									// and truncated; for example, 90.7 s becomes 90.
									TimeSpan tdiff = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
									BitConverter.GetBytes((UInt64)Math.Floor(tdiff.TotalSeconds)).CopyTo(coeCommand.byData, 12);
									BitConverter.GetBytes((UInt16)_usEL69xxFQuameVikAddress).CopyTo(coeCommand.byData, 20);
									char[] chArr = _stUser.Substring(0, (_stUser.Length < 16 ? _stUser.Length : 16)).ToCharArray();
									for (int i = 0; i < chArr.Length; i++)
									{
										coeCommand.byData[26 + i] = (byte)chArr[i];
									}
									FillCRC(coeCommand.byData);
								}

								// EL6900 counterpart of the 0xFE01 header, with the same
								// first-pass stop. All fields are written before FillCRC so the
								// CRC covers them; the timestamp here is 32-bit.
								if (coeCommand.uiIndex == 0x2000 && coeCommand.bySubIndex == 0)
								{
									if (!_bStart)
									{
										_uiStep = 100;
										FinishDownload();
										break;
									}
									FillLoginData(coeCommand.byData, 20);
									coeCommand.byData[1] = _byNumberOfCRCRestore;
									BitConverter.GetBytes((UInt16)(_usVersionControl + 1)).CopyTo(coeCommand.byData, 58);
									BitConverter.GetBytes((UInt16)_usUserVersion).CopyTo(coeCommand.byData, 10);
									DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
									BitConverter.GetBytes((UInt32)Math.Floor((DateTime.Now - epoch).TotalSeconds)).CopyTo(coeCommand.byData, 12);
									FillCRC(coeCommand.byData);
								}

								if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
								{
									_bError = true;
								}
							}
							break;
						}
					// Step 16 − 2 = 14 sends the next record. Example with 3 records: steps 14–16
					// run for indices 0, 1 and 2, then the run ends at 100.
					case 16:
						{
							if (_uiTransmitCount < _liDownData.Count - 1)
							{
								_uiStep -= 2;
								_uiTransmitCount++;
							}
							else
							{
								_uiStep = 100;
								FinishDownload();
							}
							break;
						}
					// The one-byte 0x10F3:0 answer is still in coeCommand.byData[0] and names the
					// entry to read. Its reply ends the run with an error message.
					case 18:
						{
							_uiTimeout = 0;
							_uiStep++;
							coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
							coeCommand.uiIndex = 0x10F3;
							coeCommand.bySubIndex = coeCommand.byData[0];
							if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
							{
								_bError = true;
							}
							break;
						}

					case 100:
						{
							FinishDownload();
							break;
						}
				}
			}
			catch
			{
			}
			// A login write that gets no reply within 100 ticks is not an error here. The machine
			// moves on to step 6 and checks the state instead.
			if (_uiTimeout > 100 && _uiStep == 5)
			{
				_uiStep++;
				_uiTimeout = 0;
			}
			// Any other wait longer than 100 ticks fails the run. FinishDownload stops the timer,
			// so this tick is the last.
			if (_uiTimeout > 100)
			{
				_bError = true;
			}
			if (_bError)
			{
				FinishDownload();
			}
			if (_uiTimeout > 100)
			{
				APEnvironment.MessageService.Error(SafetyStrings.ErrorTimeout, "ErrorTimeout");
			}
		}

		/// <summary>
		/// Every run ends here. The control is re-enabled when the chain is back at the user's
		/// callback or has failed. The next stage gets _liUpData only after step 100 without error.
		/// If both callbacks are null they count as equal, which RereadUserList relies on.
		/// </summary>
		void FinishProcess()
		{
			if (_FinishedCallback == _UserCallback || _bError)	// We come from User Midleware back to user interface, or we had an error
			{
				Control( true );
			}
			if (_uiStep == 100 && !_bError && _FinishedCallback != null )
			{
				HistoryAsyncHandler result = new HistoryAsyncHandler(_liUpData);
				_FinishedCallback(result);
			}
		}

		/// <summary>
		/// The callback is cleared first, so stopping both machines cannot start another stage.
		/// </summary>
		public void CloseService()
		{
			_FinishedCallback = null;
			FinishDownload();
			FinishUpload();
			_services.CloseService();
		}

		/// <summary>
		/// The tick is detached before FinishProcess, because the next stage may attach it again.
		/// </summary>
		void FinishDownload()
		{
			_DownloadTimer.Stop();
			_DownloadTimer.Tick -= new EventHandler( DownloadProcess );
			_services.CloseService();
			FinishProcess();
		}

		/// <summary>
		/// Second half of a project download. It asks for the login again with the user name
		/// editable, then reruns from step 4 with _bStart set. _uiTransmitCount is kept, so it
		/// resumes at the 0xFE01/0x2000 record. Cancelling fails the operation and re-enables the
		/// control.
		/// </summary>
		void StartProject()
		{
			LoginForm frm = new LoginForm( SafetyStrings.FormStartProject );
			frm.SetFormData(_stUser, string.Empty, _stSerialNumber, true );
			if( frm.ShowDialog() == DialogResult.OK )
			{
				_bStart = true;
				frm.GetFormData(out _stUser, out _stPassword, out _stSerialNumber );
			_uiStep = 4;
			_uiTimeout = 0;
			// With both callbacks set to ProjectStarted, FinishProcess re-enables the control when
			// this pass ends.
			_FinishedCallback = _UserCallback = ProjectStarted;
				StartDownloadProcess();
			}
			else
			{
				_bError = true;
				FinishProcess();
				_uiStep = 200;
				APEnvironment.MessageService.Information(SafetyStrings.DownloadCanceled, "DownloadCanceled");
			}
		}

		/// <summary>
		/// Depth-first search for an IApplicationObject below mos. Children are checked before the
		/// node itself, and the first match is opened for reading. Returns null when none exists.
		/// </summary>
		internal static IMetaObject FindSafetyApplication(IMetaObjectStub mos)
		{
			foreach(Guid guidChild in mos.SubObjectGuids)
			{
				IMetaObject moChild = FindSafetyApplication(APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, guidChild));
				if (moChild != null)
				{
					return moChild;
				}
			}

			if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
			{
				return APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			}
			return null;
		}
		/// <summary>
		/// One tick of the upload machine over _liIndexToRead. Step 0 reads subindex 0. Step 2
		/// stores that answer as the record, or takes it as the highest subindex. Step 3 reads the
		/// next subindex, and step 5 stores it and loops to 3. Step 6 moves to the next index or
		/// ends. Step 12 follows SDO errors.
		/// </summary>
		void UploadProcess(object sender, EventArgs e)
		{
			_uiTimeout++;
			switch (_uiStep)
			{
				case 0:
					{
						_byMaxSubIndex = 0;
						_bySubIndex = 0;
						_uiTimeout = 0;
						_uiStep++;
						coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
						coeCommand.uiIndex = (ushort)(_liIndexToRead[_byReadIndex]);
						coeCommand.bySubIndex = 0;
						coeCommand.uiPacketOffset = 0;
						if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
						{
							_bError = true;
						}
						break;
					}
				case 2:
					{
						if (coeCommand.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
						{
							// Example: a 64-byte answer is the data itself. A one-byte answer of 3
							// means subindexes 1–3 follow. A one-byte answer of 0 skips the index.
							if (coeCommand.byData.Length > 4)
							{
								TwinCATSafetyData goData = new TwinCATSafetyData();
								goData.usIndex = coeCommand.uiIndex;
								goData.bySubIndex = coeCommand.bySubIndex;
								goData.byData = coeCommand.byData;
								_liUpData.Add(goData);
								_uiStep = 6;
							}
							else
							{
								_byMaxSubIndex = coeCommand.byData[0];
								if (_byMaxSubIndex > 0)
								{
									_uiStep++;
								}
								else
								{
									_uiStep = 6;
								}
							}
						}
						break;
					}
				// After an SDO error, reached via step 12, the rest of this index is skipped.
				// Otherwise the next subindex is requested with the size reset.
				case 3:
					{
						if (coeCommand.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
						{
							_uiStep = 6;
						}
						else
						{
							_uiTimeout = 0;
							_uiStep++;
							_bySubIndex++;
							coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
							coeCommand.uiIndex = (ushort)_liIndexToRead[_byReadIndex];
							coeCommand.bySubIndex = _bySubIndex;
							coeCommand.uiPacketOffset = 0;
							coeCommand.uiCompleteDataSize = 0;
							if (!_services.SendETCService(ETCOnlineServiceType.SDO, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
							{
								_bError = true;
							}
						}
						break;
					}
				case 5:
					{
						TwinCATSafetyData goData = new TwinCATSafetyData();
						goData.usIndex = coeCommand.uiIndex;
						goData.bySubIndex = coeCommand.bySubIndex;
						goData.byData = coeCommand.byData;
						_liUpData.Add(goData);
						switch (_EL69xxtype)
						{
							case EL69xx.EL6910:
							case EL69xx.EK1960:
							{
								// For these indices each subindex's byte 0 redefines how far the
								// loop reads.
								switch (coeCommand.uiIndex)
								{
									case 0xFE10:
									case 0xFE13:
									{
										_byMaxSubIndex = coeCommand.byData[0];
										break;
									}

								}
								break;
							}
						}

						// Step 5 − 2 = 3 requests the next subindex. Example: with highest
						// subindex 3, records 1, 2 and 3 are stored before step 6.
						if( _bySubIndex >= _byMaxSubIndex )
						{
							_uiStep++;
						}
						else
						{
							_uiStep -= 2;
						}
						break;
					}
				// Step 6 − 6 = 0 restarts for the next index. After the last index, FinishUpload
				// hands _liUpData to the callback.
				case 6:
					{
						_uiTimeout = 0;
						_byReadIndex++;
						if (_byReadIndex < _liIndexToRead.Count)
						{
							_uiStep -= 6;
						}
						else
						{
							_uiStep = 100;
							FinishUpload();	
						}
						break;
					}
				// An SDO error before any subindex count is known fails the upload. Otherwise step
				// 3 sees the error and skips to the next index.
				case 12:
					{
						_uiTimeout = 0;
						if( _byMaxSubIndex == 0 )
						{
							_bError = true;
						}
						if( _bySubIndex <= _byMaxSubIndex )
						{
							_uiStep = 3;
						}
						break;
					}
			}
			if (_uiTimeout > 100)
			{
				_bError = true;
			}
			if (_bError)
			{
				FinishUpload();
			}
			if (_uiTimeout > 100)
			{
				APEnvironment.MessageService.Error(SafetyStrings.ErrorTimeout, "ErrorTimeout");
			}
		}

		void FinishUpload()
		{
			_UploadTimer.Stop();
			_UploadTimer.Tick -= new EventHandler(UploadProcess);
			_services.CloseService();
			FinishProcess();
		}

		void EL69xxProject_CommandExecuted(object sender, CommandExecutedEventArgs e)
		{
			if (e.CommandGuid == GUIDCOMPAREEL6900)
			{
				if (e.ExcecutionCancelled)	// User evaluated question "You have no source can you use only code?" with CANCEL, so we cancel and dont want to do anything
				{
					_bError = true;							// Set flag for error so no funcitons are called
				}
			}
		}

		/// <summary>
		/// Generates the project into a temporary file, parses it into _liDownData and deletes the
		/// file. If records were read, it stores the address, user version and CRC-restore count
		/// and opens the login with the user name fixed. Nothing starts if no safety application is
		/// found or nothing was read; an exception from the command returns at once.
		/// </summary>
		public void StartDownload(IConnectorEditorFrame frame, int nConnectorID, string stUser, byte byUserIndex, ushort usEL69xxFQuameVikAddress, ushort usUserVersion, byte byNumberOfCRCRestore)
		{
			IDeviceObject device = frame.GetAssociatedDeviceObject(false);
			_device = device;
			_byUserIndex = byUserIndex;
			string stTempFile = string.Empty;
			if(device != null && device.MetaObject != null)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
				IMetaObject mo = EL69xxProject.FindSafetyApplication(mos);
				if(mo != null)
				{
					try
					{
						string[] param = new string[3];
	
						param[0] = mos.ProjectHandle.ToString();
						param[1] = mo.ObjectGuid.ToString();
						param[2] = stTempFile = Path.GetTempFileName();
						// GetTempFileName creates the file. Deleting it means any file found
						// afterwards comes from the command.
						if(AuthFile.Exists(stTempFile))
						{
							AuthFile.Delete(stTempFile);
						}
						((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUIDGENERATEEL6900, param);
					}
					catch
					{
						return;
					}
				}
			}
			_liDownData.Clear();
			_bStart = false;
			_LoginAction = LoginEnum.Download;
			if(!string.IsNullOrEmpty(stTempFile))
			{
				AuthFileStream stream = null;
				try
				{
					stream = new AuthFileStream(stTempFile, FileMode.Open);
					if(stream != null)
					{
						BinaryReader br = new BinaryReader(stream, System.Text.Encoding.ASCII);
						// Each record is a subindex byte, a reserved byte and a UInt16 index,
						// followed by data whose length depends on the index. 0xFE01 and
						// 0xFE10–0xFE15 have 0x800 bytes, 0x2040 has 0x80, and all others have
						// 0x40.
						while(br.PeekChar() != -1)
						{
							TwinCATSafetyData data = new TwinCATSafetyData();
							data.bySubIndex = br.ReadByte();
							br.ReadByte();	// 1Byte Reserved
							data.usIndex = br.ReadUInt16();
							int nLength = 0;
							switch (data.usIndex)
							{
								case 0xFE01:
								case 0xFE10:
								case 0xFE11:
								case 0xFE12:
								case 0xFE13:
								case 0xFE14:
								case 0xFE15:
								{
									nLength = 0x800;
									break;
								}
								case 0x2040:
								{
									nLength = 0x80;
									break;
								}
								default:
								{
									nLength = 0x40;
									break;
								}
							}
							// Records with index 0 are consumed but not kept.
							if (data.usIndex > 0 && nLength > 0)
							{
								data.byData = br.ReadBytes(nLength);
								_liDownData.Add(data);
							}
						}
						br.Close();

					}
				}
				catch
				{
					// A read failure discards everything parsed so far, so no partial project is
					// sent.
					_liDownData.Clear();
				}
				finally
				{
					if(stream != null)
					{
						stream.Close();
					}
				}
				if(AuthFile.Exists(stTempFile))
				{
					AuthFile.Delete(stTempFile);
				}
				if(_liDownData.Count > 0)
				{
					_usEL69xxFQuameVikAddress = usEL69xxFQuameVikAddress;
					_usUserVersion = usUserVersion;
					_byNumberOfCRCRestore = byNumberOfCRCRestore;
					_LoginAction = LoginEnum.Download;
					Login(frame, nConnectorID, stUser, true);
				}
			}
		}

		/// <summary>
		/// The dialog is prefilled with the user and the slave serial from the connector's host
		/// parameters, and a changed serial is written back. The login run then starts for
		/// _LoginAction. Cancelling sets the error and ends through FinishProcess, re-enabling the
		/// control.
		/// </summary>
		internal void Login(IConnectorEditorFrame frame, int nConnectorID, string stUser, bool bUserReadOnly)
		{
			IDeviceObject device = frame.GetAssociatedDeviceObject(false);
			_device = device;
			string stSlaveSerial = string.Empty;

			IConnector connector = frame.GetConnector(nConnectorID, false);
			if (connector.HostParameterSet.Contains((UInt32)ETCConstants.ETC_SERIALOFSLAVE))
			{
				stSlaveSerial = connector.HostParameterSet.GetParameter((UInt32)ETCConstants.ETC_SERIALOFSLAVE).Value;
			}

			_stUser = stUser;
			LoginForm frm = new LoginForm(SafetyStrings.FormLogin);
			frm.SetFormData(stUser, string.Empty, stSlaveSerial, bUserReadOnly);
			if (frm.ShowDialog() == DialogResult.OK)
			{
				frm.GetFormData(out _stUser, out _stPassword, out _stSerialNumber);
				if( stSlaveSerial != _stSerialNumber )
				{
					connector = frame.GetConnector(nConnectorID, true);
					if (connector != null && connector.HostParameterSet.Contains((UInt32)ETCConstants.ETC_SERIALOFSLAVE))
					{
						connector.HostParameterSet.GetParameter((UInt32)ETCConstants.ETC_SERIALOFSLAVE).Value = _stSerialNumber;
					}
				}
				StartLogin();
			}
			else
			{
				_bError = true;
				FinishProcess();
			}
		}

		/// <summary>
		/// The first tick runs the current _uiStep, so callers set the step before starting.
		/// </summary>
		internal void StartDownloadProcess()
		{
			_DownloadTimer.Interval = 50;
			_DownloadTimer.Tick += new EventHandler(DownloadProcess);
			_DownloadTimer.Enabled = true;
		}

		internal void StartUploadProcess()
		{
			_UploadTimer.Interval = 50;
			_UploadTimer.Tick += new EventHandler(UploadProcess);
			_UploadTimer.Enabled = true;
		}

		/// <summary>
		/// Login-only runs start at the login write (step 4), all others at step 0. Only a plain
		/// download chains ProjectDownloaded; other runs keep the callback their caller set.
		/// </summary>
		internal void StartLogin()
		{
			Control(false);
			if( _LoginAction == LoginEnum.LoginOnly )
			{
				_uiStep = 4;
				_uiTransmitCount = 0;
				StartDownloadProcess();
			}
			else
			{
				_uiStep = 0;
				_uiTransmitCount = 0;
				StartDownloadProcess();
				if(_LoginAction == LoginEnum.Download)
				{
					_FinishedCallback = ProjectDownloaded;
				}
			}
			_bError = false;
		}

		/// <summary>
		/// Runs after a successful login-only run. It restarts the machine at step 14 to write
		/// _liDownData from its first record, then chains RereadUserList.
		/// </summary>
		void UserLoginFinished(IAsyncResult result)
		{
			Control(false);

			_uiStep = 14;
			_uiTransmitCount = 0;
			_bError = false;
			_FinishedCallback = RereadUserList;
			StartDownloadProcess();
		}

		/// <summary>
		/// Runs when the first pass has stopped before the 0xFE01/0x2000 record. It lists the
		/// records of _liDownData and, unless an error occurred, asks for the project start.
		/// </summary>
		void ProjectDownloaded(IAsyncResult result)
		{
			_liUpData.Clear();
			_liUpData.AddRange(_liDownData);
			_uiStep = 0;
			ShowUploadData(null);
			if (!_bError)
			{
				StartProject();
			}
		}

		void ProjectStarted(IAsyncResult result)
		{
			if (_uiStep == 100)
			{
				APEnvironment.MessageService.Information(SafetyStrings.DownloadSuccessfull, "DownloadSuccessfull");
			}
		}

		/// <summary>
		/// Starts a login-only run whose completion, UserLoginFinished, sends the records the
		/// user-management flows prepared in _liDownData.
		/// </summary>
		internal void StartDownload()
		{
			_bError = false;
			_uiStep = 4;
			_uiTransmitCount = 0;
			_FinishedCallback = UserLoginFinished;
			StartDownloadProcess();
			Control(false);
		}

		/// <summary>
		/// The index list depends on the terminal type. ShowUploadData is both the next stage and
		/// the user callback, so the control is re-enabled when it runs.
		/// </summary>
		public void StartUpload(IDeviceObject device)
		{
			Control(false);
			_liUpData.Clear();
			_liIndexToRead.Clear();
			switch (_EL69xxtype)
			{
				case EL69xx.EL6900:
					{
						_liIndexToRead.Add(0x2040);
						_liIndexToRead.Add(0x2020);
						_liIndexToRead.Add(0x2010);
						_liIndexToRead.Add(0x2030);
						_liIndexToRead.Add(0x2000);
						break;
					}
				case EL69xx.EL6910:
				case EL69xx.EK1960:
					{
						_liIndexToRead.Add(0xFE10);
						_liIndexToRead.Add(0xFE11);
						_liIndexToRead.Add(0xFE12);
						_liIndexToRead.Add(0xFE13);
						_liIndexToRead.Add(0xFE14);
						_liIndexToRead.Add(0xFE15);
						break;
					}
			}
			_byReadIndex = 0;
			_uiStep = 0;
			StartUploadProcess();
			_bError = false;
			_device = device;
			_FinishedCallback = _UserCallback = ShowUploadData;
		}

		/// <summary>
		/// The delete run starts at step 0 like a download. For EL6900, step 10 sends 0x02, and
		/// step 14 ends the run without writing records.
		/// </summary>
		public void StartDeleteProject(IConnectorEditorFrame frame, int nConnectorID, string stUser, byte byUserIndex, ushort usEL69xxFQuameVikAddress)
		{
			IDeviceObject device = frame.GetAssociatedDeviceObject(false);
			_device = device;
			_byUserIndex = byUserIndex;
			_usEL69xxFQuameVikAddress = usEL69xxFQuameVikAddress;
			_LoginAction = LoginEnum.DeleteProject;
			Login(frame, nConnectorID, stUser, true);
		}

		public void StartReadCompleteIndex(IDeviceObject device, AsyncCallback UserCallback, List<uint> liIndexToRead)
		{
			_UserCallback = UserCallback;
			ReadCompleteIndex(device, UserCallback, liIndexToRead);
		}
		/// <summary>
		/// The list is stored by reference, so the caller must not change it while the upload runs.
		/// </summary>
		internal void ReadCompleteIndex(IDeviceObject device, AsyncCallback FinishedCallback, List<uint> liIndexToRead)
		{
			_device = device;
			_FinishedCallback = FinishedCallback;
			_bError = false;
			_liUpData.Clear();
			_liIndexToRead = liIndexToRead;
			_byReadIndex = 0;
			_uiStep = 0;
			StartUploadProcess();
			Control( false );
		}

		internal void Control( bool bEnable )
		{
			_control.Enabled = bEnable;
		}

		/// <summary>
		/// Reads 0x2008 (EL6900) or 0xFE09 (EL6910/EK1960) and passes the records to callback.
		/// _frame must already be set by AddUser, DeleteUser or ChangePassword.
		/// </summary>
		internal void ReadUserList( AsyncCallback callback )
		{
			List<uint> LiIndex = new List<uint>();
			switch (_EL69xxtype)
			{
				case EL69xx.EL6900:
					{
						LiIndex.Add(0x2008);
						break;
					}
				case EL69xx.EL6910:
				case EL69xx.EK1960:
					{
						LiIndex.Add(0xFE09);
						break;
					}
			}
			IDeviceObject device = _frame.GetAssociatedDeviceObject(false);
			ReadCompleteIndex(device, callback, LiIndex);
		}

		/// <summary>
		/// Fills an allocated record in place with up to 16 name bytes at 0 and the password's MD5
		/// at 16, then seals it with FillCRC.
		/// </summary>
		internal void FillIndex2008(TwinCATSafetyData data, string stUser, string stPassword)
		{
			char[] chArr = stUser.Substring(0, (stUser.Length < 16 ? stUser.Length : 16)).ToCharArray();
			int nIndex = 0;
			for (; nIndex < chArr.Length; nIndex++)
			{
				data.byData[nIndex] = (byte)chArr[nIndex];
			}

			MD5 md5 = MD5.Create();
			byte[] btPW = Encoding.Default.GetBytes(stPassword);
			byte[] btHashPW = md5.ComputeHash(btPW);

			for (nIndex = 0; nIndex < btHashPW.Length; nIndex++)
			{
				data.byData[16 + nIndex] = btHashPW[nIndex];
			}
			FillCRC(data.byData);
		}

		/// <summary>
		/// Final stage after records were written. It rereads the list for the user's callback;
		/// with none, as in ChangePassword, it ends the chain and re-enables the control.
		/// </summary>
		void RereadUserList(IAsyncResult result)
		{
			if (_UserCallback != null)
			{
				ReadUserList(_UserCallback);
			}
			else
			{
				_FinishedCallback = null;
				FinishProcess();
			}
		}

		/// <summary>
		/// The chain runs: read list → AddUserUploadFinished logs in as admin →
		/// AddUserLoginFinished asks for the new user and builds records → StartDownload writes
		/// them → RereadUserList returns the fresh list to UserChangedCallback.
		/// </summary>
		public void AddUser(IConnectorEditorFrame frame, int nConnectorID, AsyncCallback UserChangedCallback, ushort usEL69xxFQuameVikAddress )
		{
			_frame = frame;
			_nConnectorID = nConnectorID;
			_UserCallback = UserChangedCallback;
			_usEL69xxFQuameVikAddress = usEL69xxFQuameVikAddress;
			_byUserIndex = 0;
			ReadUserList(AddUserUploadFinished);
		}

		void AddUserUploadFinished(IAsyncResult result)
		{
			if (result.AsyncState != null)
			{
				_FinishedCallback = AddUserLoginFinished;
				_LoginAction = LoginEnum.LoginOnly;
				Login(_frame, _nConnectorID, EtherCATSafetyParameterPage.stAdmin, true);
			}
		}

		void AddUserLoginFinished(IAsyncResult result)
		{
			Control(false);
			ChangePassword frm = new ChangePassword(string.Empty, false);
			if (frm.ShowDialog() == DialogResult.OK)
			{
				// The array holds the same record objects as _liUpData, so the edits below change
				// those records too.
				TwinCATSafetyData[] goUpdata = new TwinCATSafetyData[_liUpData.Count];
				_liUpData.CopyTo(goUpdata);
				_liDownData.Clear();
				switch (_EL69xxtype)
				{
					case EL69xx.EL6900:
						{

							// byIndex is 0xFF until subindex 1 is seen. byIndex + 2 is computed as
							// int (257), so earlier records pass, and uploads read subindex 1
							// first.
							byte byIndex = 0xff;
							TwinCATSafetyData lastData = null;
							foreach (TwinCATSafetyData data in goUpdata)
							{
								if (data.usIndex == 0x2008)
								{
									if (data.bySubIndex == 0x01)
									{
										// Byte 32 is incremented and the record resealed. Example:
										// 2 becomes 3, subindexes 2–4 are kept, and subindex 4
										// receives the new user below.
										byIndex = data.byData[32];
										data.byData[32] = (byte)(byIndex + 1);
										FillCRC(data.byData);
										_liDownData.Add(data);
									}
									else if (data.bySubIndex <= byIndex + 2)
									{
										_liDownData.Add(data);
									}
									if (data.bySubIndex == byIndex + 2)
									{
										lastData = data;
									}
								}
							}

							if (lastData != null)
							{
								FillIndex2008(lastData, frm.GetUser, frm.GetPassword);
							}

							StartDownload();
							break;
						}
					case EL69xx.EL6910:
					case EL69xx.EK1960:
						{
							foreach (TwinCATSafetyData data in goUpdata)
							{
								if (data.usIndex == 0xFE09)
								{
									// Byte 0 counts users, and the new user takes the 48-byte slot
									// after the last one. Example: 2 users puts slot 3 at offset
									// 144, and byte 0 becomes 3.
									byte byIndex = data.byData[0];
									byIndex++;					// Increment because we add a new user
									int nIndex = byIndex * 48;
									char[] chArr = frm.GetUser.Substring(0, (frm.GetUser.Length < 16) ? frm.GetUser.Length : 16).ToCharArray();
									for(int i = 0; i < chArr.Length; i++)
									{
										data.byData[nIndex + i] = (byte)chArr[i];
									}

									MD5 md5 = MD5.Create();
									byte[] btPW = Encoding.Default.GetBytes(frm.GetPassword);
									byte[] btHashPW = md5.ComputeHash(btPW);

									for (int i = 0; i < btHashPW.Length; i++)
									{
										data.byData[nIndex + 16 + i] = btHashPW[i];
									}
									data.byData[nIndex + 32] = 0x7E;
									data.byData[nIndex + 33] = 0x80;
									data.byData[nIndex + 34] = 0x00;
									data.byData[nIndex + 35] = 0x00;
									data.byData[nIndex + 47] = 0x07;
									data.byData[0] = byIndex;

									FillCRC(data.byData);
									_liDownData.Add(data);
								}
							}
							StartDownload();
							break;
						}
				}
			}
			else
			{
				_bError = true;
				FinishProcess();
			}
		}

		/// <summary>
		/// Follows the same chain as AddUser, ending in DeleteUserLoginFinished, which removes the
		/// user and compacts the table.
		/// </summary>
		public void DeleteUser(IConnectorEditorFrame frame, int nConnectorID, AsyncCallback UserChangedCallback, ushort usEL69xxFQuameVikAddress, byte byIndexToDelete )
		{
			_frame = frame;
			_nConnectorID = nConnectorID;
			_UserCallback = UserChangedCallback;
			_usEL69xxFQuameVikAddress = usEL69xxFQuameVikAddress;
			_byIndexToDelete = (byte)(byIndexToDelete - 1);		// -1 so that 1 is the admin+
			_byUserIndex = 0;										
			ReadUserList(DeleteUserUploadFinished);
		}

		void DeleteUserUploadFinished(IAsyncResult result)
		{
			if (result.AsyncState != null)
			{
				_FinishedCallback = DeleteUserLoginFinished;
				_LoginAction = LoginEnum.LoginOnly;
				Login(_frame, _nConnectorID, EtherCATSafetyParameterPage.stAdmin, true);
			}
		}

		void DeleteUserLoginFinished(IAsyncResult result)
		{
			TwinCATSafetyData[] goUpdata = new TwinCATSafetyData[_liUpData.Count];
			_liUpData.CopyTo(goUpdata);
			_liDownData.Clear();
			switch (_EL69xxtype)
			{
				case EL69xx.EL6900:
					{
						// Byte 32 of subindex 1 is decremented. All other records except subindex
						// _byIndexToDelete + 2 are renumbered from 2 and resealed, then a blank
						// record is appended. Example: index 2 drops subindex 3, 4 and 5 become 3
						// and 4, and the blank goes to 5.
						byte byAltIndex = 2;	//Index starts at 2
						foreach (TwinCATSafetyData data in goUpdata)
						{
							if (data.usIndex == 0x2008)
							{
								if (data.bySubIndex == 0x01)
								{
									data.byData[32] = (byte)(data.byData[32] - 1);
									FillCRC(data.byData);
									_liDownData.Add(data);
								}
								else if (data.bySubIndex != _byIndexToDelete + 2)		// Index starts at 2
								{
									data.bySubIndex = byAltIndex++;
									FillCRC(data.byData);
									_liDownData.Add(data);
								}
							}
						}

						TwinCATSafetyData lastIndex = new TwinCATSafetyData();
						lastIndex.bySubIndex = byAltIndex;
						lastIndex.usIndex = 0x2008;
						lastIndex.byData = new byte[0x40];
						FillCRC(lastIndex.byData);
						_liDownData.Add(lastIndex);
						StartDownload();
						break;
					}
				case EL69xx.EL6910:
				case EL69xx.EK1960:
					{
						foreach (TwinCATSafetyData data in goUpdata)
						{
							if (data.usIndex == 0xFE09)
							{
								// Slots from the deleted index onward shift down one, the last
								// used slot is cleared, and byte 0 is decremented. Example: with 3
								// users, deleting 2 copies slot 3 into slot 2 and zeroes slot 3.
								// Only a non-zero count starts the download.
								int nNumberOfUser	= data.byData[0];
								int nDeleteUser = _byIndexToDelete + 1;
								if (nNumberOfUser > 0)
								{
									for(int i = nDeleteUser; i < nNumberOfUser  ; i++)
									{
										int nSource = i * 48;
										for(int b = 0; b < 48; b++)
										{
											data.byData[b + nSource] = data.byData[b + nSource + 48];
										}
										data.byData[nSource + 47] = 0x7;
									}
									for(int i = 0; i < 48; i++)
									{
										data.byData[i + (nNumberOfUser * 48)] = 0x00;
									}
									data.byData[(nNumberOfUser * 48) + 47]	= 0x7;
									data.byData[0] = (byte)(nNumberOfUser - 1);		// Decrement so than one is less.

									FillCRC(data.byData);
									_liDownData.Add(data);
									StartDownload();
								}
							}
						}
						break;
					}
			}
		}

		/// <summary>
		/// EL6900 logs in directly. EL6910/EK1960 first read 0xFE09 so the existing slot can be
		/// edited. _UserCallback is null, so RereadUserList ends the chain without rereading.
		/// </summary>
		public void ChangePassword(IConnectorEditorFrame frame, int nConnectorID, ushort usEL69xxFQuameVikAddress, string stUser, byte byIndex)
		{
			_frame = frame;
			_nConnectorID = nConnectorID;
			_UserCallback = null;
			_usEL69xxFQuameVikAddress = usEL69xxFQuameVikAddress;
			_stUser = stUser;
			_byIndexPasswordToChange = byIndex;
			_byUserIndex = byIndex;
			switch (_EL69xxtype)
			{
				case EL69xx.EL6900:
					{
						ChangePasswordLogin(null);
						break;
					}
				case EL69xx.EL6910:
				case EL69xx.EK1960:
					{
						List<uint> LiIndex = new List<uint>();
						LiIndex.Add(0xFE09);
						IDeviceObject device = _frame.GetAssociatedDeviceObject(false);
						ReadCompleteIndex(device, ChangePasswordLogin, LiIndex);
						break;
					}
			}
		}
		
		void ChangePasswordLogin(IAsyncResult result)
		{
			_FinishedCallback = ChangePasswordLoginFinished;
			_LoginAction = LoginEnum.LoginOnly;
			Login(_frame, _nConnectorID, _stUser, true);
		}

		/// <summary>
		/// After the login it asks for the new password. EL6900 writes a fresh 0x2008 record at
		/// subindex index + 1. EL6910/EK1960 overwrite the hash in the user's slot, set byte 47 and
		/// reseal the block.
		/// </summary>
		void ChangePasswordLoginFinished(IAsyncResult result)
		{
			ChangePassword frm = new ChangePassword(_stUser, true);
			if (frm.ShowDialog() == DialogResult.OK)
			{
				switch (_EL69xxtype)
				{
					case EL69xx.EL6900:
					{
						TwinCATSafetyData data = new TwinCATSafetyData();
						data.usIndex = 0x2008;
						data.bySubIndex = (byte)(_byIndexPasswordToChange + 1);
						data.byData = new byte[0x40];
						FillIndex2008(data, frm.GetUser, frm.GetPassword);
						_liDownData.Clear();
						_liDownData.Add(data);
						StartDownload();
						break;
					}
					case EL69xx.EL6910:
					case EL69xx.EK1960:
					{
						foreach (TwinCATSafetyData data in _liUpData)
						{
							if (data.usIndex == 0xFE09)
							{
								// Example: index 2 puts the hash at bytes 112–127.
								int nShift = _byIndexPasswordToChange * 48;
								MD5 md5 = MD5.Create();
								byte[] btPW = Encoding.Default.GetBytes(frm.GetPassword);
								byte[] btHashPW = md5.ComputeHash(btPW);

								for (int i = 0; i < btHashPW.Length; i++)
								{
									data.byData[nShift + 16 + i] = btHashPW[i];
								}
								data.byData[nShift + 47] = 0x02;
                                FillCRC(data.byData);
								_liDownData.Clear();
								_liDownData.Add(data);
								StartDownload();
							}
						}
						break;
					}
				}
			}
			else
			{
				_bError = true;
				FinishProcess();
			}
		}

		#endregion // Generic
		
		#endregion // Public Methods
	}
}
