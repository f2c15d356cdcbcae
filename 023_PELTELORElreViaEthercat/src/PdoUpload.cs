/*
 * Reads a slave's PDO configuration through CoE SDO uploads, driven by a 50 ms Windows Forms timer
 * that steps a small state machine. Each round reads every sub-index of the indices in
 * _liIndexToRead. UploadProcess sends a request through IETCServices, CoeWriter encodes it,
 * CoeReader decodes and reassembles the segmented reply into coeCommand, and CoEServiceFinished
 * advances _uiStep so the next tick moves on. FinishUpload hands each round's values to the
 * process data page and derives the next round's indices, starting from 0x1C00; the walk stops,
 * and the page refreshes its lists, when a round yields no index or an error occurs.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat.Safety;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Ethercat
{
    class PDOUpload
    {
        #region local class
        /// <summary>
        /// One value read: the index and sub-index it came from and the raw reply bytes.
        /// </summary>
        internal class UploadData
        {
            public UInt16 usIndex;
            public byte bySubIndex;
            public byte[] byData;
        }
        #endregion

        //constructor
        public PDOUpload(EthercatProcessDataPage control, Guid deviceGuid, IDeviceObject hostDevice)
        { 
            _control = control;
            try
            {
                // The host device's description may name its own service class; a null result or
                // an OnlineSettingsException falls back to the standard ETCServices.
                object obj = OnlineSettings.CreateCustomClassInstance(OnlineSettings.ETC_SERVICE, hostDevice);
                if (obj != null)
                    _services = (obj as IETCServices);
                else
                    _services = new ETCServices();
            }
            catch (OnlineSettingsException e)
            {
                APEnvironment.MessageService.Error("Created standard etc service because of error in device description '" + e.m_dev.DeviceInfo.Name + "':\n" + e.Message, "PdoUploadException");
                _services = new ETCServices();
            }
            // Every request sent through this service targets the slave identified by deviceGuid.
            _services.SlaveGuid = deviceGuid;
        }

        //properties
        public IETCServices Services
        {
            get
            {
                return _services;
            }
        }

        #region public methods

        /// <summary>
        /// Seeds the first round and starts ticking; the ticks do all further work until
        /// FinishUpload stops the timer. Clearing _liUpData drops values left from a previous
        /// upload's last round.
        /// </summary>
        internal void StartPDOUpload()
        {
            _liUpData.Clear();
            ResetData();
            // Added after ResetData, which empties the list.
            _liIndexToRead.Add(0x1C00);
            _UploadTimer.Interval = 50;  //timer for callback process | because of this timer all access must be blocking!
            _UploadTimer.Tick += new EventHandler(UploadProcess);
            _UploadTimer.Enabled = true;
        }
        /// <summary>
        /// Puts the state machine back to step 0 at the first list entry, so the next tick starts a
        /// fresh round; because it also empties the index list, callers add indices afterwards.
        /// </summary>
        private void ResetData()
        {
            _liIndexToRead.Clear();
            _uiTimeout = 0;
            _uiStep = 0;
            _bError = false;
            _byReadIndex = 0;
        }

        /// <summary>
        /// Ends a round. Without error the round's values are appended to the page's liUpdData,
        /// which therefore grows across all rounds; on error both lists are emptied, so the scan
        /// below finds nothing and the upload stops.
        /// </summary>
        private void FinishUpload()
        {
            if (_bError == false)
            {
                _control.liUpdData.AddRange(_liUpData);
            }
            else //_bError == true
            {
                _control.liUpdData.Clear();
                _liUpData.Clear();
            }

            ResetData();

            //check which sm index are assigned to read corresponding pdo assign indices > add to _liIndexToRead
            foreach (UploadData data in _liUpData)
            {
                if (data.usIndex == 0x1C00 && data.byData != null && data.byData.Length != 0)
                {
                    switch (data.byData[0])
                    {
                        case 3:
                        case 4:
                            _liIndexToRead.Add((UInt16)(0x1C10 + data.bySubIndex - 1));
                            break;
                        default:
                            break;
                    }
                }
                // Only entries with at least two bytes hold a full 16-bit index; shorter ones are
                // skipped.
                if (data.usIndex >= 0x1C10 && data.usIndex < 0x1C30 && data.byData != null && data.byData.Length > 1)
                {
                    UInt16 usIndexToRead = (UInt16)((data.byData[1] << 8) | (data.byData[0]));
                    _liIndexToRead.Add(usIndexToRead);
                }
            }

            // No new index ends the upload: the timer stops and the page rebuilds its lists from
            // liUpdData. Otherwise the timer keeps running and, with the step reset to 0, the next
            // tick starts reading the new list.
            if (_liIndexToRead.Count == 0)
            {
                _UploadTimer.Stop();
                _UploadTimer.Tick -= new EventHandler(UploadProcess);
                _control.UpdateLists();
            }
            else
            {
                // Cleared so the next scan sees only the next round's values.
                _liUpData.Clear();
            }
        }

        /// <summary>
        /// Runs once per tick. Steps 1 and 4 only wait for CoEServiceFinished to add one after a
        /// reply. For each index, step 0 reads sub-index 0, step 2 takes that value as the highest
        /// sub-index, steps 3 and 5 read and store sub-indices 1 to that maximum one at a time, and
        /// step 6 moves to the next index or ends the round.
        /// </summary>
        private void UploadProcess(object sender, EventArgs e)
        {
            // Steps that send or move on reset this counter, so it counts the ticks spent waiting
            // for one reply.
            _uiTimeout++;
            switch (_uiStep)
            {
                case 0:
                    _byMaxSubIndex = 0;
                    _bySubIndex = 0;
                    _uiTimeout = 0;
                    _uiStep++;
                    coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                    coeCommand.uiIndex = (UInt16)_liIndexToRead[_byReadIndex];
                    coeCommand.bySubIndex = 0;
                    // A refused send sets the error flag, which ends the upload at the bottom of
                    // this tick.
                    if (_services.SendETCService(ETCOnlineServiceType.eStartSDOUpDown,
                                                    coeCommand,
                                                    new EtcWriterCallback(CoeWriter),
                                                    new EtcReaderCallback(CoeReader),
                                                    new AsyncCallback(CoEServiceFinished)) == false)
                    {
                        _bError = true;
                    }
                    break;

                case 2: //SDOREADRESPONSE
                    if (coeCommand.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)  //[0x1C00:0(0)] = 0xHHUUBBMM (Sync Manager BuildingBlock Communication type 0=unused 1=mailboxoutput 2=mailboxinput 3=processdataoutput 4=processdatainput, Used Number of Buildingblocks)
                    {
                        // A value of 0 means no sub-indices follow, so the index is skipped by
                        // jumping to step 6.
                        _byMaxSubIndex = Convert.ToByte(coeCommand.byData[0]);
                        if (_byMaxSubIndex > 0)
                        {
                            _uiStep++;
                        }
                        else
                        {
                            _uiStep = 6;
                        }
                    }
                    break;

                case 3:
                    _uiTimeout = 0;
                    _uiStep++;
                    _bySubIndex++;

                    coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                    coeCommand.uiIndex = (UInt16)_liIndexToRead[_byReadIndex];
                    coeCommand.bySubIndex = _bySubIndex;
                    coeCommand.uiCompleteDataSize = 0;
                    if (_services.SendETCService(ETCOnlineServiceType.eStartSDOUpDown,
                                                    coeCommand,
                                                    new EtcWriterCallback(CoeWriter),
                                                    new EtcReaderCallback(CoeReader),
                                                    new AsyncCallback(CoEServiceFinished)) == false)
                    {
                        _bError = true;
                    }
                    break;

                case 5:
                    UploadData newdata = new UploadData();
                    newdata.usIndex = coeCommand.uiIndex;
                    newdata.bySubIndex = coeCommand.bySubIndex;
                    newdata.byData = coeCommand.byData; //pointer copied, no length info
                    _liUpData.Add(newdata);

                    // Example: with a maximum of 3, sub-indices 1, 2 and 3 are read; before 3 is
                    // stored the step drops back to 3 for the next one, after it the step goes on
                    // to 6.
                    if (_bySubIndex < _byMaxSubIndex)
                    {
                        _uiStep -= 2;
                    }
                    else
                    {
                        _uiStep++;
                    }
                    break;

                case 6:
                    _uiTimeout = 0;
                    _byReadIndex++;
                    if (_byReadIndex >= _liIndexToRead.Count)
                    {
                        _uiStep = 100;
                        // FinishUpload calls ResetData, which sets the step back to 0 at once;
                        // either the timer stops or the next tick starts the new round.
                        FinishUpload();
                    }
                    else
                    {
                        // Six minus six gives step 0, which reads the next index from sub-index 0.
                        _uiStep -= 6;
                    }
                    break;

                // Returns to step 3 while the sub-index counter has not passed the highest
                // sub-index.
                case 12:
                    _uiTimeout = 0;
                    if (_bySubIndex <= _byMaxSubIndex)
                    {
                        _uiStep = 3;
                    }
                    break;

                default:
                    break;
            }

            // With a 50 ms tick, 101 waiting ticks, about 5 s, count as a timeout.
            bool bTimeout = _uiTimeout > 100;
            if (bTimeout)
            {
                _bError = true;
            }

            // With the error flag set, FinishUpload empties the collected data and stops the
            // timer.
            if (_bError == true)
            {
                FinishUpload();
            }

            if (bTimeout)
            {
                APEnvironment.MessageService.Error(SafetyStrings.ErrorTimeout, "ErrorTimeout");
            }

        }

        /// <summary>
        /// Encodes one SDO request: command, reserved byte, index, sub-index, reserved byte,
        /// complete size, packet offset, then packet size. Only writes carry data, a slice of
        /// byData starting at the packet offset; reads send a size of 0.
        /// </summary>
        private void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCCoERequestResponse service = etcService.Service as ETCCoERequestResponse;
            if (service != null)
            {
                if (writer != null)
                {
                    writer.Write((byte)service.bySDOCommand);
                    writer.Write((byte)0);	//reserved
                    writer.Write(service.uiIndex);
                    writer.Write(service.bySubIndex);
                    writer.Write((byte)0);	//reserved5
                    writer.Write(service.uiCompleteDataSize);
                    writer.Write(service.uiPacketOffset);
                    if( service.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE )
                    {
                        writer.Write(service.byPacketSize);
                        if( service.byPacketSize > 0 )
                        {
                            byte[] writeData = new byte[service.byPacketSize];
                            Buffer.BlockCopy( service.byData, (int)(service.uiPacketOffset),
                                              writeData,0,
                                              service.byPacketSize );
                            writer.Write(writeData);
                        }
                    }
                    else
                    {
                        writer.Write( (byte)0 );	// PacketSize = 0
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a reply into the service's request object. It returns false right after
        /// resending the same service for the next segment, and true once the reply is final, after
        /// writing the command and size back for CoEServiceFinished and UploadProcess to read.
        /// </summary>
        private bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCCoERequestResponse service = etcService.Service as ETCCoERequestResponse;
            if (service != null)
            {
                try
                {
                    ETCCoERequestResponse.ETCCoESDOCommands equResponse = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
                    reader.ReadByte();	//reserved
                    service.uiIndex = reader.ReadUShort();
                    service.bySubIndex = reader.ReadByte();
                    reader.ReadByte();	//reserved5
                    // The complete size arrives as a 16-bit value although it is held in 32 bits.
                    UInt32 uiCompleteDataSize = reader.ReadUShort();
                    UInt16 uiPacketOffset = reader.ReadUShort();
                    byte byPacketSize = reader.ReadByte();
                    byte[] byData = reader.ReadBytes();

                    if (equResponse == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                    {
                        // The first segment sizes a new buffer to the complete size; a segment
                        // that would not fit is dropped rather than copied. Example: complete size
                        // 10, first segment 6 bytes: 6 are copied, the offset moves to 6 and the
                        // service is resent; the 4-byte segment at offset 6 completes it.
                        if (0 == (uiPacketOffset))
                            service.byData = new byte[uiCompleteDataSize];//synchronize buffer size
                        if (service.byData.Length >= (uiPacketOffset + byPacketSize))
                            Buffer.BlockCopy(byData, 0, service.byData, uiPacketOffset, byPacketSize);
                        if (uiCompleteDataSize > (uiPacketOffset + byPacketSize))
                        {
                            service.uiPacketOffset += byPacketSize;
                            this._services.SendAsyncService(etcService);
                            return false;
                        }
                    }
                    if (equResponse == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE)
                    {
                        // Write segments are at most 255 bytes. Example: complete size 600 with
                        // 255 bytes sent: the next packets are 255 and then 90 bytes, and reaching
                        // offset 600 ends the transfer.
                        if ((service.uiPacketOffset + service.byPacketSize) < service.uiCompleteDataSize)
                        {
                            service.uiPacketOffset += service.byPacketSize;
                            UInt16 byLeft = (UInt16)(service.uiCompleteDataSize - service.uiPacketOffset);
                            if (byLeft > 0)
                            {
                                if (byLeft > 255)
                                    byLeft = 255;
                                service.byPacketSize = (byte)byLeft;
                                this._services.SendAsyncService(etcService);
                                return false;
                            }
                        }
                    }
                    if (equResponse == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                    {
                        // An error reply's payload is copied into a fresh buffer of the complete
                        // size.
                        service.byData = new byte[uiCompleteDataSize];
                        if (service.byData.Length >= (uiPacketOffset + byPacketSize))
                            Buffer.BlockCopy(byData, 0, service.byData, uiPacketOffset, byPacketSize);
                    }
                    service.uiCompleteDataSize = (UInt16)uiCompleteDataSize;
                    service.bySDOCommand = equResponse;
                }
                catch
                {// avoid exception of buffer length
                    // Any exception while decoding marks the reply as an SDO error of size 0; the
                    // step then does not advance, so the upload ends through the tick timeout.
                    service.uiCompleteDataSize = 0;
                    service.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Completion callback for each service: a read or write response advances _uiStep by one,
        /// moving UploadProcess out of its waiting step, while an SDO error leaves the step
        /// unchanged. A missing service object sets the error flag and step 0, so the next tick's
        /// error check ends the upload.
        /// </summary>
        private void CoEServiceFinished(IAsyncResult result)
        {

            IETCOnlineService service = result.AsyncState as IETCOnlineService;
            bool bForceError = false;
            if (service == null)
                bForceError = true;
            if (service != null)
            {
                ETCCoERequestResponse request = service.Service as ETCCoERequestResponse;
                if (request != null)
                {
                    if (request.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE) //read request
                    {
                        _uiStep++;
                    }
                    if (request.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE) //write request
                    {
                        _uiStep++;
                    }
                }
            }
            if (bForceError)
            {
                _bError = true;
                _uiStep = 0;
            }
        }
        #endregion
        #region private variables
        EthercatProcessDataPage _control;

        /// <summary>
        /// Indices read in the current round, walked by _byReadIndex.
        /// </summary>
        private List<UInt32> _liIndexToRead = new List<UInt32>();
        /// <summary>
        /// Values collected in the current round.
        /// </summary>
        private List<UploadData> _liUpData = new List<UploadData>();
        private UInt32 _uiTimeout = 0;      //omit endless loop
        private UInt32 _uiStep;
        private bool _bError = false;
        private Byte _byMaxSubIndex = 0;
        private Byte _bySubIndex = 0;
        /// <summary>
        /// Position in _liIndexToRead of the index being read.
        /// </summary>
        private Byte _byReadIndex = 0;

        private IETCServices _services;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so UploadProcess and FinishUpload
        /// run there.
        /// </summary>
        private System.Windows.Forms.Timer _UploadTimer = new System.Windows.Forms.Timer();


        #region CoE services
        /// <summary>
        /// Single request object reused for every SDO transfer; UploadProcess fills it before
        /// sending and reads the reply's command and data from it afterwards.
        /// </summary>
        ETCCoERequestResponse coeCommand = new ETCCoERequestResponse();
        #endregion
        #endregion

    }
}
