/*
 * Drives a safety device over CoE SDO requests. It logs in, downloads a generated record list and
 * then starts or destroys the project, uploads whole objects, and adds, deletes or re-passwords
 * users. Each operation is a step counter advanced by Forms timer ticks every 50 ms:
 * DownloadProcess or UploadProcess sends a request, CoeWriter and CoeReader frame it and its
 * segments, and CoEServiceFinished moves the step on when the reply arrives. The step, timeout
 * counter, request object, record lists and credentials are shared fields, so operations run one
 * after another. When a run ends, FinishDownload or FinishUpload stops its timer and FinishProcess
 * passes the uploaded list to _FinishedCallback, which often starts the next phase of a chain such
 * as login, then write, then reread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Ethercat.Safety;


namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EL6900Project
    {
        /// <summary>
        /// Sets how far the download state machine runs after the password check. Download writes
        /// the full record list, stopping before the status record until the project is started.
        /// LoginOnly finishes as soon as the device reports no error. DeleteProject sends the
        /// destroy command and finishes at step 14.
        /// </summary>
        private enum LoginEnum
        {
            Download,
            LoginOnly,
            DeleteProject
        };

        /// <summary>
        /// Online service that carries every CoE request; chosen in the constructor and closed
        /// whenever a run finishes.
        /// </summary>
        IETCServices _services;
        /// <summary>
        /// Disabled while a run is pending; FinishProcess enables it again on error or at the end
        /// of a chain.
        /// </summary>
        Control _control;
        /// <summary>
        /// Invoked by FinishProcess with the uploaded list after a successful run; flows replace it
        /// to chain their next phase, and null ends the chain.
        /// </summary>
        AsyncCallback _FinishedCallback;
        /// <summary>
        /// State machine position shared by DownloadProcess, UploadProcess and CoEServiceFinished;
        /// in the download, even steps send a request, odd steps wait for its reply, and 100 means
        /// finished.
        /// </summary>
        uint _uiStep;
        /// <summary>
        /// Timer ticks since the last request; above 100 ticks, about 5 s at the 50 ms interval,
        /// the run fails with a timeout.
        /// </summary>
        uint _uiTimeout;
        /// <summary>
        /// Index into _liDownData of the record step 14 sends; it is not reset before the second
        /// download pass, so that pass resumes at the held-back status record.
        /// </summary>
        uint _uiTransmitCount;
        /// <summary>
        /// User slot written at offset 36 of the login block.
        /// </summary>
        byte _byUserIndex;
        /// <summary>
        /// Version counter taken from bytes 58–59 of the status object at step 2; the status writes
        /// send it plus one.
        /// </summary>
        ushort _usVersionControl;
        /// <summary>
        /// Copied into the SFU_STAT_REDUCE byte of the status record before it is sent.
        /// </summary>
        byte _byNumberOfCRCRestore;
        Timer _DownloadTimer = new Timer();
        Timer _UploadTimer = new Timer();
        /// <summary>
        /// One request object reused for every transfer; CoeReader writes reply data and the final
        /// command back into it, and UploadProcess reads results from it.
        /// </summary>
        ETCCoERequestResponse coeCommand = new ETCCoERequestResponse();
        /// <summary>
        /// Records written at step 14, in list order; filled from the generated file or by the user
        /// flows.
        /// </summary>
        List<TwinCATSafetyData> _liDownData = new List<TwinCATSafetyData>();
        /// <summary>
        /// Records collected by an upload, or copied from _liDownData after a download; callbacks
        /// receive them through HistoryAsyncHandler.
        /// </summary>
        List<TwinCATSafetyData> _liUpData = new List<TwinCATSafetyData>();
        string _stUser = EtherCATSafetyParameterPage.stAdmin;
        string _stSerialNumber = "0";
        string _stPassword = string.Empty;
        /// <summary>
        /// Seed for FillCRC; set by StartDownload, StartDeleteProject and the user flows before any
        /// block is sealed.
        /// </summary>
        ushort _usEL6900FQuameVikAddress = 1;
        ushort _usUserVersion = 1;
        /// <summary>
        /// False on the first download pass, so step 14 stops before the status record;
        /// StartProject sets it once a second login confirms the start.
        /// </summary>
        bool _bStart = false;
        /// <summary>
        /// Read by StartLogin, CoEServiceFinished and steps 10 and 14 to choose the path through
        /// the download machine.
        /// </summary>
        LoginEnum _LoginAction = LoginEnum.LoginOnly;
        /// <summary>
        /// Set by refused sends, timeouts, device error codes, cancelled dialogs or a cancelled
        /// compare command; checked after each tick to end the run, and it suppresses the finished
        /// callback.
        /// </summary>
        bool _bError;
        /// <summary>
        /// Object indices read in turn by the upload; _byReadIndex points at the current one.
        /// </summary>
        List<uint> _liIndexToRead = new List<uint>();
        /// <summary>
        /// Highest subindex of the current object, taken from byte 0 of its subindex 0; _bySubIndex
        /// counts up to it.
        /// </summary>
        byte _byMaxSubIndex;
        byte _bySubIndex;
        byte _byReadIndex;
        IDeviceObject _device;
        IConnectorEditorFrame _frame;
        int _nConnectorID;
        /// <summary>
        /// Caller-facing callback; when _FinishedCallback equals it, the run is the last of its
        /// chain and FinishProcess enables the control.
        /// </summary>
        AsyncCallback _UserCallback;
        /// <summary>
        /// Zero-based slot to remove, derived from DeleteUser's argument.
        /// </summary>
        byte _byIndexToDelete;
        byte _byIndexPasswordToChange;

        /// <summary>
        /// Command identifiers: the first is executed by StartDownload to generate the record file,
        /// the second is matched in EL6900Project_CommandExecuted.
        /// </summary>
        public Guid GUIDGENERATEEL6900 = new Guid("{A690A303-A94A-46a5-B961-BBFA648D1CFA}");
        public Guid GUIDCOMPAREEL6900 = new Guid("{D4FFCFA7-4D64-42EB-BC4D-1B57265BE9A2}");

        public EL6900Project(Control control, Guid guidEL69xx, IDeviceObject hostDevice)
        {
            _control = control;
            try
            {
                // Asks the online settings for a device-specific service class; if it returns
                // null, or the device description raises OnlineSettingsException, the standard
                // ETCServices is used, after the error is reported in the exception case.
                object etcService = OnlineSettings.CreateCustomClassInstance(OnlineSettings.ETC_SERVICE, hostDevice);
                if (etcService != null)
                {
                    _services = etcService as IETCServices;
                }
                else
                {
                    _services = new ETCServices();
                }
            }
            catch (OnlineSettingsException exc)
            {
                APEnvironment.MessageService.Error("Created standard etc service because of error in device description '" + exc.m_dev.DeviceInfo.Name + "':\n" + exc.Message,
                    "SafetyParameterOnlineException");
                _services = new ETCServices();
            }
            // Every request of this instance is addressed to the slave with this GUID.
            _services.SlaveGuid = guidEL69xx;
        }

        public IETCServices Services
        {
            get
            {
                return _services;
            }
        }

        #region EtcService

        /// <summary>
        /// Builds a request frame: command byte, a zero byte, index, subindex, an alignment zero,
        /// total size and current offset. Writes then add the packet size and that slice of byData;
        /// reads add a single zero in place of the size. Example: writing 300 bytes at offset 255
        /// with packet size 45 sends bytes 255 to 299.
        /// </summary>
        void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCCoERequestResponse coeCommand = etcService.Service as ETCCoERequestResponse;
            if (coeCommand != null && writer != null)
            {
                writer.Write((byte)coeCommand.bySDOCommand);
                writer.Write((byte)0);
                writer.Write(coeCommand.uiIndex);
                writer.Write(coeCommand.bySubIndex);
                writer.Write((byte)0); //Align

                writer.Write(coeCommand.uiCompleteDataSize);
                writer.Write(coeCommand.uiPacketOffset);

                if (coeCommand.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
                {
                    writer.Write(coeCommand.byPacketSize);
                    if (coeCommand.byPacketSize > 0)
                    {
                        byte[] buffer = new byte[coeCommand.byPacketSize];
                        // Only the current packet is copied, so byData must hold at least
                        // uiPacketOffset + byPacketSize bytes.
                        Buffer.BlockCopy(coeCommand.byData, coeCommand.uiPacketOffset, buffer, 0, coeCommand.byPacketSize);
                        writer.Write(buffer);
                    }
                }
                else
                {
                    writer.Write((byte)0);
                }
            }
            return;
        }

        /// <summary>
        /// Parses a reply into the shared request object. It returns false after it has resent the
        /// request for the next segment, and true when the transfer is complete or failed, after
        /// which CoEServiceFinished runs.
        /// </summary>
        bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCCoERequestResponse coeCommand = (etcService.Service as ETCCoERequestResponse);
            try
            {
                if (coeCommand != null)
                {
                    ETCCoERequestResponse.ETCCoESDOCommands bySDOCommand;
                    uint uiCompleteDataSize;
                    ushort uiPacketOffset;
                    byte byPacketsize;
                    byte[] data;

                    // Reply layout mirrors CoeWriter's frame; the bytes after the packet size are
                    // the payload.
                    bySDOCommand = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
                    reader.ReadByte(); // Dummy byte
                    coeCommand.uiIndex = reader.ReadUShort();
                    coeCommand.bySubIndex = reader.ReadByte();
                    reader.ReadByte(); // Align
                    uiCompleteDataSize = (uint)reader.ReadUShort();
                    uiPacketOffset = reader.ReadUShort();
                    byPacketsize = reader.ReadByte();
                    data = reader.ReadBytes();

                    // Read example: a 300-byte object arrives in packets of 255 and 45 bytes. The
                    // reply at offset 0 allocates 300 bytes and copies 255; since 300 > 255, the
                    // request offset moves to 255 and the request is resent. The second reply
                    // copies 45 bytes at 255; 300 is not above 300, so the read is complete.
                    if (bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                    {
                        if (uiPacketOffset == 0)
                        {
                            coeCommand.byData = new byte[uiCompleteDataSize];
                        }

                        // A packet that would run past the buffer is not copied.
                        if (coeCommand.byData.Length >= uiPacketOffset + byPacketsize)
                        {
                            Buffer.BlockCopy(data, 0, coeCommand.byData, uiPacketOffset, byPacketsize);
                        }

                        if (uiCompleteDataSize > uiPacketOffset + byPacketsize)
                        {
                            coeCommand.uiPacketOffset += byPacketsize;
                            _services.SendAsyncService(etcService);
                            return false;
                        }
                    }

                    // Write example: 300 bytes sent with packet size 255 from step 14. After the
                    // first reply, 0 + 255 < 300, so the offset becomes 255 and the next packet is
                    // the remaining 45 bytes, capped at 255. After the second reply, 255 + 45 is
                    // not below 300 and the write is complete.
                    if (bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE
                        && coeCommand.uiPacketOffset + coeCommand.byPacketSize < coeCommand.uiCompleteDataSize)
                    {
                        coeCommand.uiPacketOffset += coeCommand.byPacketSize;
                        ushort uiPacketSize;
                        uiPacketSize = (ushort)(coeCommand.uiCompleteDataSize - coeCommand.uiPacketOffset);
                        if (uiPacketSize > 0xff)
                            uiPacketSize = 0xff;
                        coeCommand.byPacketSize = (byte)uiPacketSize;

                        _services.SendAsyncService(etcService);
                        return false;
                    }

                    // An error reply's payload is kept in a fresh buffer sized by the reported
                    // total, so later code can still read it.
                    if (bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                    {
                        coeCommand.byData = new byte[uiCompleteDataSize];

                        if (coeCommand.byData.Length >= uiPacketOffset + byPacketsize)
                        {
                            Buffer.BlockCopy(data, 0, coeCommand.byData, uiPacketOffset, byPacketsize);
                        }
                    }

                    // The final command stored here is what CoEServiceFinished and UploadProcess
                    // branch on.
                    coeCommand.uiCompleteDataSize = (ushort)uiCompleteDataSize;
                    coeCommand.bySDOCommand = bySDOCommand;
                }
            }
            catch (Exception)
            {
                // Any parse failure becomes an error reply with no data, so the state machine sees
                // SDOERROR.
                coeCommand.uiCompleteDataSize = 0;
                coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
            }
            // finished

            return true;
        }

        /// <summary>
        /// Moves the shared step on when a request ends. A read or write reply moves it from the
        /// odd waiting step to the next even step. An error reply on any object other than the
        /// management error subindex jumps to step 12. Replies from the status object and the
        /// management error subindex are also inspected for the version counter and the device
        /// result code.
        /// </summary>
        void CoEServiceFinished(IAsyncResult result)
        {
            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;
            bool bFailure = false;
            // Without a service object the run cannot go on; it is marked failed and finished
            // below.
            if (etcService == null)
            {
                bFailure = true;
            }
            if (etcService != null)
            {
                ETCCoERequestResponse requestResponse = etcService.Service as ETCCoERequestResponse;
                if (requestResponse != null)
                {
                    if (requestResponse.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                    {
                        // From the waiting step to the next sending step, e.g. 7 to 8 after the
                        // password check.
                        _uiStep++;

                        if (requestResponse.uiIndex == Convert.ToUInt16(SafetyApplication.EL6900Indices.STATUS)
                            && requestResponse.bySubIndex == 0)
                        {
                            _usVersionControl = BitConverter.ToUInt16(requestResponse.byData, 58);
                        }

                        if (requestResponse.uiIndex == Convert.ToUInt16(SafetyApplication.EL6900Indices.MANAGEMENT)
                            && requestResponse.bySubIndex == (int)SafetyApplication.EL6900Management.SFU_MAN_ERR)
                        {
                            // Byte 44 of the management error reply holds the device result; any
                            // nonzero value ends the run at step 100 with an error, and the switch
                            // below names the error.
                            if (requestResponse.byData[44] != 0)
                            {
                                _bError = true; //Command failed!
                                _uiStep = 100;
                            }

                            switch (requestResponse.byData[44])
                            {
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_NONE:
                                    // A successful check ends LoginOnly runs here; Download and
                                    // DeleteProject keep the incremented step and continue at step
                                    // 8.
                                    if (_LoginAction == LoginEnum.LoginOnly)
                                    {
                                        _uiStep = 100;
                                    }
                                    //Login succesfull
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_WRONGPWD:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorWrongPassword, "ErrorWrongPassword");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_WRONGUSER:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorWrongUser, "ErrorWrongUser");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_CRC:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorCRC, "ErrorCRC");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_SERIALNUM:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorWrongSerialNumber, "ErrorWrongSerialNumber");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_PWDPROT:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorLoginWatchdog, "ErrorLoginWatchdog");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_ACCESS:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorNoAccess, "ErrorNoAccess");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_VERSIONCNTL:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorVersionControl, "ErrorVersionControl");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_OUTHWMAP:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorOutputMapping, "ErrorOutputMapping");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_INCONGRPDATA:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorGroupData, "ErrorGroupData");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_TEMPLATE:
                                    // Byte 0 of the record being sent picks the block and byte 46
                                    // gives its error; together they form a resource key. For
                                    // example, block 3 with error 0x1A gives "ErrorFB_3_0x1A", and
                                    // the hex has no padding, so 0x05 gives "0x5". Without a
                                    // matching string a generic message is shown.
                                    byte byIndex = _liDownData[(int)_uiTransmitCount].byData[0];
                                    byte byError = requestResponse.byData[46];
                                    string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(SafetyStrings), "ErrorFB_" + byIndex.ToString() + "_0x" + byError.ToString("X"));
                                    if (stError != null)
                                    {
                                        APEnvironment.MessageService.Error(string.Format(SafetyStrings.ErrorDownload, stError), "ErrorDownload");
                                    }
                                    else
                                    {
                                        APEnvironment.MessageService.Error(SafetyStrings.ErrorFBUnknown, "ErrorFBUnknown");
                                    }
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_CONNECTION:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorConnectionData, "ErrorConnectionData");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_ENABLE:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorEnableData, "ErrorEnableData");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_INVALIDPARAM:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorInconsistentData, "ErrorInconsistentData");
                                    break;
                                case (byte)SafetyApplication.SFU_ERR_CODE.SFU_ERR_PARAMINCONS:
                                    // Byte 45 narrows the inconsistency to input address, output
                                    // address or length; other values show no message.
                                    switch (requestResponse.byData[45])
                                    {
                                        case (byte)SafetyApplication.SFU_ERR_PARAM.SFU_ERR_PARAM_INPADDR:
                                            APEnvironment.MessageService.Error(SafetyStrings.ErrorProcessDataInput, "ErrorProcessDataInput");
                                            break;
                                        case (byte)SafetyApplication.SFU_ERR_PARAM.SFU_ERR_PARA_OUTPADDR:
                                            APEnvironment.MessageService.Error(SafetyStrings.ErrorProcessDataOutput, "ErrorProcessDataOutput");
                                            break;
                                        case (byte)SafetyApplication.SFU_ERR_PARAM.SFU_ERR_PARAM_LENGTH:
                                            APEnvironment.MessageService.Error(SafetyStrings.ErrorProcessDataLength, "ErrorProcessDataLength");
                                            break;
                                        default:
                                            break;
                                    } //switch(SFU_ERR_PARAM)
                                    break;
                                default:
                                    break;
                            } //switch(SFU_ERR_CODE)
                        }
                    }

                    if (requestResponse.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE)
                    {
                        // Write replies move on to the next sending step, e.g. 5 to 6 after the
                        // login block.
                        _uiStep++;
                    }

                    if (requestResponse.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                    {
                        // A failed request on another object jumps to step 12; there the download
                        // reads the management error subindex, whose result code names the cause,
                        // and the upload skips the failed subindex. An error on the error-subindex
                        // read itself leaves the step waiting until the timeout.
                        if (requestResponse.uiIndex != Convert.ToUInt16(SafetyApplication.EL6900Indices.MANAGEMENT)
                            || requestResponse.bySubIndex != (int)SafetyApplication.EL6900Management.SFU_MAN_ERR)
                        {
                            _uiStep = 12;
                        }
                    }
                } // if(requestResponse != null)
            } // if(etcService != null)

            if (bFailure)
            {
                _bError = true;
                FinishDownload();
                _uiStep = 0;
            }
            return;
        }

        #endregion

        #region Datahelpers
        /// <summary>
        /// Writes a 37-byte login block at byStartIndex: up to 16 name characters cut to their low
        /// byte, the 16-byte MD5 of the password (Encoding.Default bytes) at +16, the serial number
        /// little-endian at +32, and the user index at +36. Example: serial "1234" (0x4D2) gives D2
        /// 04 00 00 at +32..+35. A serial that does not parse as uint leaves those bytes as they
        /// were, and so do unused name bytes, which are zero in the fresh arrays the callers pass.
        /// </summary>
        void FillLoginData(byte[] byData, byte byStartIndex)
        {
            char[] stName = _stUser.Substring(0, _stUser.Length < 16 ? _stUser.Length : 16).ToCharArray();
            for (int i = 0; i < stName.Length; i++)
            {
                byData[byStartIndex + i] = (byte)stName[i];
            }
            MD5 md5Hash = MD5.Create();
            byte[] arUserPassword = Encoding.Default.GetBytes(_stPassword);
            byte[] arMD5Password = md5Hash.ComputeHash(arUserPassword);
            for (int i = 0; i < arMD5Password.Length; i++)
            {
                byData[byStartIndex + 16 + i] = arMD5Password[i];
            }
            uint uiSerNum;
            if (UInt32.TryParse(_stSerialNumber, out uiSerNum))
            {
                byData[byStartIndex + 32] = (byte)(uiSerNum & 0xff);
                byData[byStartIndex + 33] = (byte)((uiSerNum >> 8) & 0xff);
                byData[byStartIndex + 34] = (byte)((uiSerNum >> 16) & 0xff);
                byData[byStartIndex + 35] = (byte)((uiSerNum >> 24) & 0xff);
            }

            byData[byStartIndex + 36] = _byUserIndex;
        }

        /// <summary>
        /// The CRC covers every byte except the last two and is seeded with the FQuameVik address. It
        /// must therefore be computed after all other fields are filled, and recomputed after any
        /// change. The first CRC byte goes into the very last position.
        /// </summary>
        void FillCRC(byte[] byData)
        {
            Crc16Ccitt crc = new Crc16Ccitt();
            byte[] arCRC = crc.ComputeChecksumBytes(byData, Crc16Ccitt.POLYNOM_EL6900, _usEL6900FQuameVikAddress, byData.Length - 2);
            byData[byData.Length - 1] = arCRC[0];
            byData[byData.Length - 2] = arCRC[1];
        }
        #endregion

        /// <summary>
        /// Tick handler for the download and login machine. Step 0 reads 0x100A, 2 reads the status
        /// object, 4 writes the login block, 6 reads the management error, 8 writes the status
        /// block, 10 sends verify or destroy, 12 reads the management error again, 14 writes the
        /// current record, and 16 loops or finishes. Each sending step resets the timeout, moves to
        /// its odd waiting step and queues the request; CoEServiceFinished moves on to the next
        /// even step.
        /// </summary>
        private void DownloadProcess(object sender, EventArgs e)
        {
            _uiTimeout++;
            try
            {
                switch (_uiStep)
                {
                    case 0:
                        {
                            _uiTimeout = 0;
                            // The step is moved to the waiting step before the send, so
                            // CoEServiceFinished's increment lands on the next sending step even
                            // if the reply comes back during the send.
                            _uiStep++;

                            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                            coeCommand.uiIndex = 0x100A;
                            coeCommand.bySubIndex = 0;
                            coeCommand.uiPacketOffset = 0;
                            // A send the service refuses marks the run failed; the check after the
                            // switch then finishes it.
                            if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                                _bError = true;
                        }
                        break;
                    case 2:
                        {
                            //Read Version Control
                            _uiTimeout = 0;
                            _uiStep++;

                            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                            // CoEServiceFinished takes bytes 58–59 of this reply as
                            // _usVersionControl.
                            coeCommand.uiIndex = Convert.ToUInt16(SafetyApplication.EL6900Indices.STATUS);
                            coeCommand.bySubIndex = 0;
                            if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                                _bError = true;
                        }
                        break;
                    case 4:
                        {//Set User Password
                            _uiTimeout = 0;
                            _uiStep++;

                            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
                            coeCommand.uiIndex = Convert.ToUInt16(SafetyApplication.EL6900Indices.MANAGEMENT);
                            coeCommand.bySubIndex = Convert.ToByte(SafetyApplication.EL6900Management.SFU_MAN_USER);
                            coeCommand.uiCompleteDataSize = 64;
                            coeCommand.byPacketSize = 64;
                            coeCommand.uiPacketOffset = 0;
                            byte[] data = new byte[64];
                            coeCommand.byData = data;

                            // Params
                            data[(int)SafetyApplication.EL6900ManagementIndex.SFU_MAN_LOG] = 0x01;
                            // The login flag goes in the SFU_MAN_LOG byte and the login block at
                            // SFU_MAN_NAME; the device's verdict is read back at step 6.
                            FillLoginData(data, (int)SafetyApplication.EL6900ManagementIndex.SFU_MAN_NAME);

                            if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                                _bError = true;
                        }
                        break;
                    case 6:
                        {//Read Management, Check Password
                            _uiTimeout = 0;
                            _uiStep++;

                            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                            coeCommand.uiIndex = Convert.ToUInt16(SafetyApplication.EL6900Indices.MANAGEMENT);
                            coeCommand.bySubIndex = Convert.ToByte(SafetyApplication.EL6900Management.SFU_MAN_ERR);
                            if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                                _bError = true;
                        }
                        break;
                    case 8:
                        {//Write Safty Data
                            _uiTimeout = 0;
                            _uiStep++;

                            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
                            coeCommand.uiIndex = Convert.ToUInt16(SafetyApplication.EL6900Indices.STATUS);
                            coeCommand.bySubIndex = 0;
                            coeCommand.uiCompleteDataSize = 64;
                            coeCommand.byPacketSize = 64;
                            coeCommand.uiPacketOffset = 0;
                            byte[] data = new byte[64];
                            coeCommand.byData = data;
                            FillLoginData(data, (int)SafetyApplication.EL6900StatusIndex.SFU_STAT_LOG);
                            // Version counter plus one, e.g. 7 read at step 2 is written as 8; the
                            // CRC is computed last because it covers these bytes.
                            byte[] arVersion = BitConverter.GetBytes((Int16)(_usVersionControl + 1));
                            arVersion.CopyTo(data, (int)SafetyApplication.EL6900StatusIndex.SFU_STAT_VERSIONCNTL); //Increase version control
                            FillCRC(data);
                            if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                                _bError = true;
                        }
                        break;
                    case 10:
                        {//Start/Stop Safety Data
                            _uiTimeout = 0;
                            _uiStep++;

                            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
                            coeCommand.uiIndex = Convert.ToUInt16(SafetyApplication.EL6900Indices.MANAGEMENT);
                            coeCommand.bySubIndex = Convert.ToByte(SafetyApplication.EL6900Management.SFU_MAN_USER);
                            coeCommand.uiCompleteDataSize = 64;
                            coeCommand.byPacketSize = 64;
                            coeCommand.uiPacketOffset = 0;
                            byte[] data = new byte[64];
                            coeCommand.byData = data;
                            // DeleteProject sends the destroy command in byte 0, the other actions
                            // send verify; the read at step 12 shows whether the device accepted
                            // it.
                            if(_LoginAction == LoginEnum.DeleteProject)
                            {
                                data[0] = Convert.ToByte(SafetyApplication.SFU_CMD.SFU_CMD_DESTROY_PROJECT);
                            }
                            else
                            {
                                data[0] = Convert.ToByte(SafetyApplication.SFU_CMD.SFU_CMD_VERIFY_APP); //Verify and Start
                            }
                            FillLoginData(data, (int)SafetyApplication.EL6900ManagementIndex.SFU_MAN_NAME);
                            if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                                _bError = true;
                        }
                        break;
                    case 12:
                        {//Read Management, Check if Safety Application is running
                            _uiTimeout = 0;
                            _uiStep++;

                            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                            coeCommand.uiIndex = Convert.ToUInt16(SafetyApplication.EL6900Indices.MANAGEMENT);
                            coeCommand.bySubIndex = Convert.ToByte(SafetyApplication.EL6900Management.SFU_MAN_ERR);
                            if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                                _bError = true;
                        }
                        break;
                    case 14:
                        {//Write Safetydata, only destroy project, or send next safetyfile
                            // DeleteProject has no records to write and ends here with success.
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
                                // The packet size is one byte, so it is capped at 255 and
                                // CoeReader sends the rest; a 128-byte record goes as one packet.
                                coeCommand.byPacketSize = coeCommand.byData.Length < 0xff ? (byte)coeCommand.byData.Length : (byte)0xff;
                                coeCommand.uiPacketOffset = 0;

                                // On the first pass the status record is held back. The run ends
                                // with success, so ProjectDownloaded can show the data and ask to
                                // start the project, and _uiTransmitCount still points at this
                                // record for the second pass.
                                if(coeCommand.uiIndex == (int)SafetyApplication.EL6900Indices.STATUS
                                    && coeCommand.bySubIndex == 0
                                    )
                                {
                                    if(_bStart == false)
                                    {
                                        _uiStep = 100;
                                        FinishDownload();
                                        break;
                                    }
                                    else
                                    {
                                        // On the second pass the status record from the file is
                                        // completed in place with login, CRC restore count,
                                        // version plus one, user version and a timestamp, then
                                        // sealed with the CRC.
                                        FillLoginData(coeCommand.byData, (int)SafetyApplication.EL6900StatusIndex.SFU_STAT_LOG);
                                        coeCommand.byData[(int)SafetyApplication.EL6900StatusIndex.SFU_STAT_REDUCE] = _byNumberOfCRCRestore;
                                        BitConverter.GetBytes((Int16)(_usVersionControl + 1)).CopyTo(coeCommand.byData, (int)SafetyApplication.EL6900StatusIndex.SFU_STAT_VERSIONCNTL); //Increase version control
                                        BitConverter.GetBytes(_usUserVersion).CopyTo(coeCommand.byData, (int)SafetyApplication.EL6900StatusIndex.SFU_STAT_USERVERSION);
                                        DateTime dtEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                        // Seconds since 1970-01-01 counted from DateTime.Now, i.e.
                                        // local time rather than UTC, truncated to a uint.
                                        BitConverter.GetBytes((uint)Math.Floor((DateTime.Now - dtEpoch).TotalSeconds)).CopyTo(coeCommand.byData, (int)SafetyApplication.EL6900StatusIndex.SFU_STAT_TIMESTAMP);
                                        FillCRC(coeCommand.byData);
                                    }
                                }

                                if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                                    _bError = true;
                            }
                        } break;
                    case 16:
                        {//Check if we have to send other packages
                            // Example with 3 records: after records 0 and 1 the step goes back
                            // from 16 to 14 with the next index; after record 2 (Count − 1) the
                            // run finishes.
                            if (_uiTransmitCount < _liDownData.Count - 1)
                            {
                                //Start all over again, till all irndex are send
                                _uiStep -= 2;
                                _uiTransmitCount++;
                            }
                            else
                            {
                                //Finish
                                _uiStep = 100;
                                FinishDownload();
                            }
                        } break;
                    case 100:
                        {// Finish with success
                            // Reached when CoEServiceFinished sets 100 after a login-only success
                            // or a device error.
                            FinishDownload();
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }

            // A missing reply to the login write (step 5) is not an error: after 100 ticks the run
            // moves on to step 6 and reads the device's verdict instead.
            if ((_uiTimeout > 100) && (_uiStep == 5))
            {
                _uiStep++;
                _uiTimeout = 0;
            }

            // Any other wait beyond 100 ticks, about 5 s at the 50 ms interval, fails the run; the
            // timeout message is shown after the run has been finished.
            if (_uiTimeout > 100)
            {
                _bError = true;
            }

            // Ends the run on any error from this tick or from CoEServiceFinished; FinishProcess
            // then enables the control and skips the callback.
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
        /// Shows the uploaded (or just downloaded) records, one line each: index, subindex and the data
        /// bytes in hex.
        /// </summary>
        void ShowUploadData(IAsyncResult result)
        {
            StringBuilder sb = new StringBuilder();
            foreach (TwinCATSafetyData data in _liUpData)
            {
                // Example: index 0x2040, subindex 1, data 01 02 gives "16#2040:1 01-02"; a record
                // without data shows only its address.
                sb.AppendLine(string.Format("16#{0:X4}:{1} {2}", data.usIndex, data.bySubIndex, data.byData == null ? string.Empty : BitConverter.ToString(data.byData)));
            }
            APEnvironment.MessageService.Information(sb.ToString(), "UploadData");
        }

        /// <summary>
        /// The control is enabled again only at the end of a chain, when the finishing callback is
        /// the caller-facing one, or on error. Intermediate callbacks leave it disabled because
        /// they start the next phase. The callback runs only after a successful run reached step
        /// 100.
        /// </summary>
        void FinishProcess()
        {
            if (_FinishedCallback == _UserCallback || _bError == true)
                Control(true);
            if (_uiStep == 100 && !_bError)
                if (_FinishedCallback != null)
                {
                    _FinishedCallback(new HistoryAsyncHandler(_liUpData));
                }
        }

        public void CloseService()
        {
            // Clearing the callback first keeps both finish calls below from starting another
            // phase.
            _FinishedCallback = null;
            FinishDownload();
            FinishUpload();
            _services.CloseService();
        }

        /// <summary>
        /// The timer is stopped and the tick handler removed before FinishProcess, because the
        /// callback may start a new phase that adds the handler again; in the other order, that new
        /// subscription would be the one removed.
        /// </summary>
        void FinishDownload()
        {
            _DownloadTimer.Stop();
            _DownloadTimer.Tick -= new EventHandler(DownloadProcess);
            _services.CloseService();
            FinishProcess();
        }

        /// <summary>
        /// Second half of a download, started from ProjectDownloaded. On OK the run restarts at
        /// step 4 with _bStart set, so steps 8 to 12 write the status block and verify command, and
        /// step 14 resumes at the held-back status record. ProjectStarted is both finishing and
        /// caller callback, so the control is enabled at the end. Cancel fails the run and parks
        /// the step at 200, which no state handles.
        /// </summary>
        void StartProject()
        {
            LoginForm form = new LoginForm(SafetyStrings.FormStartProject);
            form.SetFormData(_stUser, string.Empty, _stSerialNumber, true);
            if (form.ShowDialog() == DialogResult.OK)
            {
                _bStart = true;
                form.GetFormData(out _stUser, out _stPassword, out _stSerialNumber);
                _uiStep = 4;
                _uiTimeout = 0;
                _FinishedCallback = _UserCallback = new AsyncCallback(ProjectStarted);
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
        /// Depth-first search below the given stub: children are searched before the node itself,
        /// so a descendant application object is returned before an ancestor one; null when the
        /// subtree has none.
        /// </summary>
        internal static IMetaObject FindSafetyApplication(IMetaObjectStub mos)
        {
            foreach (Guid subObjGuid in mos.SubObjectGuids)
            {
                IMetaObjectStub subMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, subObjGuid);
                IMetaObject resultMo = FindSafetyApplication(subMos);
                if (resultMo != null)
                    return resultMo;
            }
            if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
            {
                return APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            }

            return null;
        }

        #region Upload
        /// <summary>
        /// Tick handler that reads every subindex of each object in _liIndexToRead. Step 0 reads
        /// subindex 0, 2 takes its byte 0 as the highest subindex, 3 reads the next subindex, 5
        /// stores it, and 6 moves to the next object. CoEServiceFinished advances 1 to 2 and 4 to
        /// 5. Example: an object whose subindex 0 reports 3 yields records for subindices 1, 2 and
        /// 3.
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
                        // _byReadIndex must be below the list count; StartUpload and
                        // ReadCompleteIndex reset it to 0.
                        coeCommand.uiIndex = (ushort)_liIndexToRead[_byReadIndex];
                        coeCommand.bySubIndex = 0;
                        coeCommand.uiPacketOffset = 0;
                        if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                            _bError = true;
                    }
                    break;
                case 2:
                    {
                        // Waits here until the shared request holds a read response; the subindex
                        // 0 reply itself is not stored.
                        if (coeCommand.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                        {
                            _byMaxSubIndex = coeCommand.byData[0];

                            if (_byMaxSubIndex > 0)
                            {
                                _uiStep++;
                            }
                            else
                            {
                                // Objects that report no subindices are skipped.
                                _uiStep = 6;
                            }
                        }
                    } break;
                case 3:
                    {
                        _uiTimeout = 0;
                        _uiStep++;
                        _bySubIndex++;

                        coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                        coeCommand.uiIndex = (ushort)_liIndexToRead[_byReadIndex];
                        coeCommand.bySubIndex = _bySubIndex;
                        coeCommand.uiCompleteDataSize = 0;
                        coeCommand.uiPacketOffset = 0;
                        if (_services.SendETCService(ETCOnlineServiceType.ETCOnlineServiceCoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                            _bError = true;
                    } break;
                case 5:
                    {
                        TwinCATSafetyData data = new TwinCATSafetyData();
                        data.usIndex = coeCommand.uiIndex;
                        data.bySubIndex = coeCommand.bySubIndex;
                        // The record shares the byte array with the request; the next read
                        // allocates a new buffer in CoeReader at offset 0, so earlier records keep
                        // their data.
                        data.byData = coeCommand.byData;
                        _liUpData.Add(data);
                        if (_bySubIndex >= _byMaxSubIndex)
                        {
                            _uiStep++;
                        }
                        else
                        {
                            // Back to step 3, which increments the subindex before reading.
                            _uiStep -= 2;
                        }
                    } break;
                case 6:
                    {
                        _uiTimeout = 0;
                        _byReadIndex++;
                        if (_byReadIndex < _liIndexToRead.Count)
                        {
                            // 6 minus 6 returns to step 0 for the next object.
                            _uiStep -= 6;
                        }
                        else
                        {
                            _uiStep = 100;
                            FinishUpload();
                        }
                    } break;
                // Reached after an error reply: the failed subindex is dropped, and reading
                // continues with the next subindex or, after the last, the next object. An error
                // on the subindex 0 read leaves both counters at 0, so that object is skipped.
                case 12:
                    {
                        _uiTimeout = 0;
                        if (_bySubIndex < _byMaxSubIndex)
                        {
                            _uiStep = 3;
                        }
                        else
                        {
                            _uiStep = 6;
                        }
                    } break;
                default:
                    break;
            }
            // Same 100-tick limit as the download, without the login exception.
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
        #endregion

        /// <summary>
        /// A cancelled compare command marks the current run failed, so its next tick finishes it.
        /// </summary>
        void EL6900Project_CommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            if (e.CommandGuid == GUIDCOMPAREEL6900)
            {
                if (e.ExcecutionCancelled)
                {
                    _bError = true;
                }
            }
        }

        /// <summary>
        /// Generates the record file for the device's application, parses it into _liDownData and,
        /// if it yields records, opens the login dialog with a read-only user and starts the
        /// Download flow at step 0. Nothing starts when no application object is found, the command
        /// throws, or the file yields no records.
        /// </summary>
        public void StartDownload(IConnectorEditorFrame frame, int nConnectorID, string stUser, byte byUserIndex, ushort usEL6900FQuameVikAddress, ushort usUserVersion, byte byNumberOfCRCRestore)
        {
            IDeviceObject device = frame.GetAssociatedDeviceObject(false);
            _device = device;
            _byUserIndex = byUserIndex;
            string stCreatedCommandFile = string.Empty;
            if (device != null && device.MetaObject != null)
            {
                //Check if Plc Project exists
                IMetaObjectStub mosFirst = APEnvironment.ObjectMgr.GetMetaObjectStub(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
                IMetaObject mo = FindSafetyApplication(mosFirst);
                if (mo != null)
                {
                    try
                    {
                        // GetTempFileName creates an empty file; it is deleted so only the
                        // command's output can exist at this path.
                        stCreatedCommandFile = Path.GetTempFileName();
                        string[] arGenerateParameter = new string[3];
                        arGenerateParameter[0] = mosFirst.ProjectHandle.ToString();
                        arGenerateParameter[1] = mo.ObjectGuid.ToString();
                        arGenerateParameter[2] = stCreatedCommandFile;
                        if (File.Exists(stCreatedCommandFile))
                        {
                            File.Delete(stCreatedCommandFile);
                        }
                        // Arguments are the project handle, the application object GUID and the
                        // output path, in that order.
                        APEnvironment.Engine.CommandManager.ExecuteCommand(GUIDGENERATEEL6900, arGenerateParameter);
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
            if (!String.IsNullOrEmpty(stCreatedCommandFile))
            {
                FileStream fs = null;

                try
                {
                    fs = new FileStream(stCreatedCommandFile, FileMode.Open);

                    if (fs != null)
                    {
                        BinaryReader reader = new BinaryReader(fs);

                        // Each record is a subindex byte, one skipped byte, a 16-bit index, then
                        // 128 data bytes for object 0x2040 and 64 for any other. Two 64-byte
                        // records make a 136-byte file. A missing file throws and the list is
                        // cleared, so nothing is downloaded.
                        while (reader.PeekChar() != -1)
                        {
                            TwinCATSafetyData item = new TwinCATSafetyData();
                            item.bySubIndex = reader.ReadByte();
                            reader.ReadByte();
                            item.usIndex = reader.ReadUInt16();

                            int nDataLength = 0;
                            switch (item.usIndex)
                            {
                                case 0x2040:
                                    nDataLength = 128;
                                    break;
                                default:
                                    nDataLength = 64;
                                    break;
                            }
                            item.byData = reader.ReadBytes(nDataLength);
                            _liDownData.Add(item);
                        }
                        reader.Close();
                    }
                }
                catch { _liDownData.Clear(); }
                finally
                {
                    if (fs != null)
                        fs.Close();
                }
                // The temporary file is removed whether or not parsing worked.
                if (File.Exists(stCreatedCommandFile))
                {
                    File.Delete(stCreatedCommandFile);
                }
                // Device parameters are taken over only when there is something to download; they
                // seed the CRC and fill the status record.
                if (_liDownData.Count > 0)
                {
                    _usEL6900FQuameVikAddress = usEL6900FQuameVikAddress;
                    _usUserVersion = usUserVersion;
                    _byNumberOfCRCRestore = byNumberOfCRCRestore;
                    _LoginAction = LoginEnum.Download;
                    Login(frame, nConnectorID, stUser, true);
                }
            }

        }

        /// <summary>
        /// Shows the login dialog filled with the user and the serial number stored on the
        /// connector. On OK, a changed serial number is written back to the connector, fetched
        /// again for writing, and StartLogin runs the current _LoginAction. Cancel fails the run
        /// and enables the control.
        /// </summary>
        internal void Login(IConnectorEditorFrame frame, int nConnectorID, string stUser, bool bUserReadOnly)
        {
            IDeviceObject device = frame.GetAssociatedDeviceObject(false);
            _device = device;
            string stSerNum = string.Empty;
            IConnector conn = frame.GetConnector(nConnectorID, false);
            if (conn.HostParameterSet.Contains(ETCConstants.ETC_SERIALOFSLAVE))
            {
                stSerNum = conn.HostParameterSet.GetParameter(ETCConstants.ETC_SERIALOFSLAVE).Value;
            }
            _stUser = stUser;
            LoginForm form = new LoginForm(SafetyStrings.FormLogin);
            form.SetFormData(stUser, string.Empty, stSerNum, bUserReadOnly);

            if (form.ShowDialog() == DialogResult.OK)
            {
                form.GetFormData(out _stUser, out _stPassword, out _stSerialNumber);
                if (stSerNum != _stSerialNumber)
                {
                    conn = frame.GetConnector(nConnectorID, true);
                    if (conn != null)
                        if (conn.HostParameterSet.Contains(ETCConstants.ETC_SERIALOFSLAVE))
                        {
                            conn.HostParameterSet.GetParameter(ETCConstants.ETC_SERIALOFSLAVE).Value = _stSerialNumber;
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

        internal void StartDownloadProcess()
        {
            // The handler is removed only in FinishDownload, so each start must be paired with one
            // finish; two starts would run DownloadProcess twice per tick.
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
        /// LoginOnly starts at step 4 and ends after the check at step 6; Download and
        /// DeleteProject start at step 0. For Download the finishing callback becomes
        /// ProjectDownloaded; other actions keep the one their flow set.
        /// </summary>
        internal void StartLogin()
        {
            Control(false);
            if (_LoginAction == LoginEnum.LoginOnly)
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
                if (_LoginAction == LoginEnum.Download)
                {
                    _FinishedCallback = new AsyncCallback(ProjectDownloaded);
                }
            }
            _bError = false;
        }

        /// <summary>
        /// After the login phase of a user change, starts a new run at step 14 with record 0 to
        /// write _liDownData, then rereads the user list.
        /// </summary>
        void UserLoginFinished(IAsyncResult result)
        {
            Control(false);
            _uiStep = 14;
            _uiTransmitCount = 0;
            _bError = false;
            _FinishedCallback = new AsyncCallback(RereadUserList);
            StartDownloadProcess();
        }

        /// <summary>
        /// Shows the records just written and asks to start the project; StartProject sets the step
        /// to 4 for the second pass.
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
            // Only a run that reached step 100 reports success.
            if (_uiStep == 100)
                APEnvironment.MessageService.Information(SafetyStrings.DownloadSuccessfull, "DownloadSuccessfull");
        }

        /// <summary>
        /// Login phase from step 4 to 6 with the credentials of the last login, chained to
        /// UserLoginFinished, which writes the prepared records. Callers fill _liDownData and set
        /// _LoginAction to LoginOnly first; with another action, step 6 would continue to step 8.
        /// </summary>
        internal void StartDownload()
        {
            _bError = false;
            _uiStep = 4;
            _uiTransmitCount = 0;
            _FinishedCallback = new AsyncCallback(UserLoginFinished);
            StartDownloadProcess();
            Control(false);
        }

        /// <summary>
        /// Reads five fixed objects whole, in the listed order, and shows them; ShowUploadData is
        /// also the caller callback, so the control is enabled at the end.
        /// </summary>
        public void StartUpload(IDeviceObject device)
        {
            Control(false);
            _liUpData.Clear();
            _liIndexToRead.Clear();
            _liIndexToRead.Add(0x2040);
            _liIndexToRead.Add(0x2020);
            _liIndexToRead.Add(0x2010);
            _liIndexToRead.Add(0x2030);
            _liIndexToRead.Add(Convert.ToUInt16(SafetyApplication.EL6900Indices.STATUS));
            _byReadIndex = 0;
            _uiStep = 0;
            StartUploadProcess();
            _bError = false;
            _device = device;
            _FinishedCallback = _UserCallback = new AsyncCallback(ShowUploadData);
        }

        public void StartDeleteProject(IConnectorEditorFrame frame, int nConnectorID, string stUser, byte byUserIndex, ushort usEL6900FQuameVikAddress)
        {
            IDeviceObject device = frame.GetAssociatedDeviceObject(false);
            _device = device;
            _byUserIndex = byUserIndex;
            _usEL6900FQuameVikAddress = usEL6900FQuameVikAddress;
            _LoginAction = LoginEnum.DeleteProject;
            Login(frame, nConnectorID, stUser, true);
        }

        public void StartReadCompleteIndex(IDeviceObject device, AsyncCallback UserCallback, List<uint> liIndexToRead)
        {
            // Making the caller callback the finishing one ends the chain here, so FinishProcess
            // enables the control.
            _UserCallback = UserCallback;
            ReadCompleteIndex(device, UserCallback, liIndexToRead);
        }

        internal void ReadCompleteIndex(IDeviceObject device, AsyncCallback FinishedCallback, List<uint> liIndexToRead)
        {
            _device = device;
            _FinishedCallback = FinishedCallback;
            _bError = false;
            _liUpData.Clear();
            // The caller's list is used by reference, not copied, so it must not change while the
            // upload runs.
            _liIndexToRead = liIndexToRead;
            _byReadIndex = 0;
            _uiStep = 0;
            StartUploadProcess();
            Control(false);
        }

        internal void Control(bool bEnable)
        {
            _control.Enabled = bEnable;
        }

        internal void ReadUserList(AsyncCallback callback)
        {
            List<uint> liIndex = new List<uint>();
            liIndex.Add(Convert.ToUInt16(SafetyApplication.EL6900Indices.PASSWORD));
            // Needs _frame, which AddUser, DeleteUser and ChangePassword set before calling this.
            IDeviceObject device = _frame.GetAssociatedDeviceObject(false);
            ReadCompleteIndex(device, callback, liIndex);
        }

        /// <summary>
        /// Writes up to 16 name bytes at offset 0 and the password MD5 at 16, then the CRC; unlike
        /// FillLoginData there is no serial number or user index. byData must already exist; the
        /// callers pass 64 bytes.
        /// </summary>
        internal void FillIndex2008(TwinCATSafetyData data, string stUser, string stPassword)
        {
            char[] stName = stUser.Substring(0, stUser.Length < 16 ? stUser.Length : 16).ToCharArray();
            for (int i = 0; i < stName.Length; i++)
            {
                data.byData[i] = (byte)stName[i];
            }
            MD5 md5Hash = MD5.Create();
            byte[] arUserPassword = Encoding.Default.GetBytes(stPassword);
            byte[] arMD5Password = md5Hash.ComputeHash(arUserPassword);
            for (int i = 0; i < arMD5Password.Length; i++)
            {
                data.byData[16 + i] = arMD5Password[i];
            }
            FillCRC(data.byData);
        }

        void RereadUserList(IAsyncResult result)
        {
            // After the user records are written, the list is read again and handed to the
            // caller's callback, which as _UserCallback also ends the chain.
            if (_UserCallback != null)
            {
                ReadUserList(_UserCallback);
            }
            else
            {
                // Both callbacks are then null and therefore equal, so FinishProcess enables the
                // control.
                _FinishedCallback = null; //No more callback... Destroy it
                FinishProcess();
            }
        }

        /// <summary>
        /// Chain: read the user list, log in as admin (AddUserUploadFinished), ask for the new user
        /// (AddUserLoginFinished), log in again and write (UserLoginFinished), then reread the list
        /// for the caller.
        /// </summary>
        public void AddUser(IConnectorEditorFrame frame, int nConnectorID, AsyncCallback UserChangedCallback, ushort usEL6900FQuameVikAddress)
        {
            _frame = frame;
            _nConnectorID = nConnectorID;
            _UserCallback = UserChangedCallback;
            _usEL6900FQuameVikAddress = usEL6900FQuameVikAddress;
            _byUserIndex = 0;
            ReadUserList(new AsyncCallback(AddUserUploadFinished));
        }

        void AddUserUploadFinished(IAsyncResult result)
        {
            // Continues only if the upload delivered a state.
            if (result.AsyncState != null)
            {
                _FinishedCallback = new AsyncCallback(AddUserLoginFinished);
                _LoginAction = LoginEnum.LoginOnly;
                Login(_frame, _nConnectorID, EtherCATSafetyParameterPage.stAdmin, true);
            }
        }

        void AddUserLoginFinished(IAsyncResult result)
        {
            Control(false);
            Safety.ChangePassword dlgChange = new Safety.ChangePassword(string.Empty, false);
            if(dlgChange.ShowDialog() == DialogResult.OK)
            {
                // The array holds the same record objects as _liUpData, so the count and
                // credentials changed below also change the uploaded list.
                TwinCATSafetyData[] arChange = new TwinCATSafetyData[_liUpData.Count];
                _liUpData.CopyTo(arChange);
                _liDownData.Clear();
                byte bUserCount = 0xff;
                TwinCATSafetyData dataCPUUser = null;
                foreach (TwinCATSafetyData data in arChange)
                {
                    if (data.usIndex == Convert.ToUInt16(SafetyApplication.EL6900Indices.PASSWORD))
                    {
                        if (data.bySubIndex == 1)
                        {
                            // Byte 32 of subindex 1 holds the user count; it is raised by one and
                            // the record resealed. Example: count 2 becomes 3, subindices 2 to 4
                            // are kept, and subindex 4 (2 + 2) gets the new name and password.
                            // Records seen before subindex 1 compare against 0xff + 2 = 257 and
                            // are all kept.
                            bUserCount = data.byData[32];
                            data.byData[32] = (byte)(bUserCount + 1);
                            FillCRC(data.byData); //CRC has also changed
                            _liDownData.Add(data);
                        }
                        else
                        {
                            if (data.bySubIndex <= bUserCount + 2) //+2... One for ItemIndex=1, one for CPU User
                            {
                                _liDownData.Add(data);
                            }
                        }
                        if(data.bySubIndex == bUserCount + 2) //Index of CPU
                        {
                            dataCPUUser = data; //Last CPU User, will copy new password to this
                        }
                    }
                }
                // Without a record at that subindex, the new count is still written but no new
                // credentials.
                if(dataCPUUser != null)
                {
                    FillIndex2008(dataCPUUser, dlgChange.GetUser, dlgChange.GetPassword);
                }
                StartDownload();
            }
            else
            {
                // Cancelling the dialog fails the run and enables the control.
                _bError = true;
                FinishProcess();
            }
        }

        /// <summary>
        /// Same chain as AddUser, but the write phase removes one user slot.
        /// </summary>
        public void DeleteUser(IConnectorEditorFrame frame, int nConnectorID, AsyncCallback UserChangedCallback, ushort usEL6900FQuameVikAddress, byte byIndexToDelete)
        {
            _frame = frame;
            _nConnectorID = nConnectorID;
            _UserCallback = UserChangedCallback;
            _usEL6900FQuameVikAddress = usEL6900FQuameVikAddress;
            // Stored zero-based from a one-based argument; as a byte, 0 wraps to 255.
            _byIndexToDelete = (byte)(byIndexToDelete - 1);
            _byUserIndex = 0;
            ReadUserList(new AsyncCallback(DeleteUserUploadFinished));
        }

        void DeleteUserUploadFinished(IAsyncResult result)
        {
            if (result.AsyncState != null)
            {
                _FinishedCallback = new AsyncCallback(DeleteUserLoginFinished);
                _LoginAction = LoginEnum.LoginOnly;
                Login(_frame, _nConnectorID, EtherCATSafetyParameterPage.stAdmin, true);
            }
        }

        /// <summary>
        /// Decrements the count, drops the record at _byIndexToDelete + 2, renumbers the rest from
        /// subindex 2 without gaps, and appends an all-zero record at the next free subindex, each
        /// resealed with a CRC. Example: with records at 2 to 5, deleting slot 1 removes 3, moves 4
        /// and 5 to 3 and 4, and clears 5.
        /// </summary>
        void DeleteUserLoginFinished(IAsyncResult result)
        {
            TwinCATSafetyData[] arChange = new TwinCATSafetyData[_liUpData.Count];
            _liUpData.CopyTo(arChange);
            _liDownData.Clear();
            byte bIndex = 2;
            foreach (TwinCATSafetyData data in arChange)
            {
                if (data.usIndex == Convert.ToUInt16(SafetyApplication.EL6900Indices.PASSWORD))
                {
                    if (data.bySubIndex == 1)
                    {
                        // Example: a count of 3 becomes 2.
                        data.byData[32] = (byte)(data.byData[32] - 1);
                        FillCRC(data.byData); //CRC has also changed
                        _liDownData.Add(data);
                    }
                    else
                    {
                        if (data.bySubIndex != _byIndexToDelete + 2) //+1 Item Count, +1 one for CPU User
                        {
                            // Renumbering changes the shared record objects, so _liUpData sees the
                            // new subindices too.
                            data.bySubIndex = bIndex++;
                            FillCRC(data.byData); //Increase Index will change the CRC
                            _liDownData.Add(data);
                        }
                    }
                }
            }
            //Last Index - clear CPU User
            TwinCATSafetyData dataNew = new TwinCATSafetyData();
            dataNew.bySubIndex = bIndex;
            dataNew.usIndex = Convert.ToUInt16(SafetyApplication.EL6900Indices.PASSWORD);
            dataNew.byData = new byte[64];
            // Only the CRC bytes of the cleared record are nonzero.
            FillCRC(dataNew.byData);
            _liDownData.Add(dataNew);

            StartDownload();
        }

        /// <summary>
        /// Logs in as the given user at its slot, then ChangePasswordLoginFinished writes one
        /// PASSWORD record with the new credentials. _UserCallback is null, so RereadUserList ends
        /// the chain without reading the list again.
        /// </summary>
        public void ChangePassword(IConnectorEditorFrame frame, int nConnectorID, ushort usEL6900FQuameVikAddress, string stUser, byte byIndex)
        {
            _frame = frame;
            _nConnectorID = nConnectorID;
            _UserCallback = null;
            _usEL6900FQuameVikAddress = usEL6900FQuameVikAddress;
            _stUser = stUser;
            _byIndexPasswordToChange = byIndex;
            _FinishedCallback = new AsyncCallback(ChangePasswordLoginFinished);
            _LoginAction = LoginEnum.LoginOnly;
            _byUserIndex = byIndex;
            Login(_frame, _nConnectorID, _stUser, true);
        }

        void ChangePasswordLoginFinished(IAsyncResult result)
        {
            Safety.ChangePassword dlgChange = new Safety.ChangePassword(_stUser, true);
            if (dlgChange.ShowDialog() == DialogResult.OK)
            {
                TwinCATSafetyData data = new TwinCATSafetyData();
                data.usIndex = Convert.ToUInt16(SafetyApplication.EL6900Indices.PASSWORD);
                // Slot n is stored at subindex n + 1, e.g. slot 1 goes to subindex 2.
                data.bySubIndex = (byte)(_byIndexPasswordToChange + 1);
                data.byData = new byte[64];
                FillIndex2008(data, dlgChange.GetUser, dlgChange.GetPassword);
                _liDownData.Clear();
                _liDownData.Add(data);
                StartDownload();
            }
            else
            {
                // Cancelling the dialog fails the run and enables the control.
                _bError = true;
                FinishProcess();
            }
        }
    }
}
