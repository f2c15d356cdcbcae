using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibraryManagement;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Defines the <see cref="PELTELOR.ElreVia.DeviceEditorEthercat.IEtherCATServices"/>, which should be available during 
    /// debugging.
    /// </summary>
    [TypeGuid("{E46FD68B-89C8-4350-A7E7-383AC32264C5}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorEthercat.IEtherCATServices")]
    public class EthercatService : IEtherCATServices, IEtherCATCoEServices
    {
        #region Member Variables

        /// <summary>
        /// The pending services.
        /// </summary>
        private List<IETCServices> _liPendingServices = new List<IETCServices>();

        /// <summary>
        /// The services whose EEPROM read-back comparison found differing data.
        /// </summary>
        private List<IETCServices> _liVerifyFailedServices = new List<IETCServices>();

        #endregion

        #region Callback methods
        /// <summary>
        /// The CoE-Writer. Analog to the FileWriter, although simple, as it is data only, no file service
        /// </summary>
        /// <param name="writer">the data node writer</param>
        /// <param name="etcService">the etcService</param>
        internal static  void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCCoERequestResponse coeService = etcService.Service as ETCCoERequestResponse;

            if (coeService != null)
            {
                // Request layout: command byte, spare byte, 16-bit index, subindex, spare byte,
                // total size, packet offset, packet size, then the packet bytes. CoeReader reads
                // responses in the same order.
                writer.Write((byte)coeService.bySDOCommand);
                writer.Write((byte)0);
                writer.Write(coeService.uiIndex);
                writer.Write(coeService.bySubIndex);
                writer.Write((byte)0);
                writer.Write(coeService.uiCompleteDataSize);
                writer.Write(coeService.uiPacketOffset);
                // Only a write carries payload. It sends the slice byData[uiPacketOffset ..
                // uiPacketOffset + byPacketSize), so repeated calls from CoeReader walk through
                // the buffer.
                if (coeService.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
                {
                    writer.Write(coeService.byPacketSize);
                    if (coeService.byPacketSize > 0)
                    {
                        byte[] data;
                        data = new byte[coeService.byPacketSize];
                        System.Buffer.BlockCopy(coeService.byData, coeService.uiPacketOffset, data, 0, coeService.byPacketSize);
                        writer.Write(data);
                    }
                }
                else
                {
                    // Reads send a zero packet size in place of the size and data fields.
                    writer.Write((byte)0);
                }

            }
        }
        /// <summary>
        /// The CoE reader Callback. Analog to FileReader.
        /// </summary>
        /// <param name="reader">the data node reader</param>
        /// <param name="etcService">the etcService</param>
        /// <returns>true, if the response is complete; false, if further packets are requested</returns>
        internal static bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCCoERequestResponse coeService = etcService.Service as ETCCoERequestResponse;
            try
            {
                if (coeService != null)
                {
                    // Response layout mirrors CoeWriter: command, spare, index, subindex, spare,
                    // total size, offset, packet size, then the packet bytes.
                    ETCCoERequestResponse.ETCCoESDOCommands bySDOCommand = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
                    reader.ReadByte(); //Spare
                    coeService.uiIndex = reader.ReadUShort();
                    coeService.bySubIndex = reader.ReadByte();
                    reader.ReadByte(); //Spare
                    // The total size is only 16 bits on the wire, even though it is held in a uint
                    // here.
                    uint uiCompleteSize = reader.ReadUShort();
                    ushort uiPacketOffset = reader.ReadUShort();
                    byte bySize = reader.ReadByte();
                    byte[] data = reader.ReadBytes();

                    if (bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                    {
                        // Offset 0 starts a new read. The buffer is sized once from the announced
                        // total, and later packets are copied into it in place.
                        if (uiPacketOffset == 0)
                        {
                            coeService.byData = new byte[uiCompleteSize];
                        }
                        // A packet that would run past the allocated buffer is dropped rather than
                        // copied, but the offset still advances by its size.
                        if (coeService.byData.Length >= uiPacketOffset + bySize)
                        {
                            Buffer.BlockCopy(data, 0, coeService.byData, uiPacketOffset, bySize);
                        }
                        // More read data is pending. The same service object is re-sent with the
                        // advanced offset, and false tells the caller the exchange is not finished
                        // yet. Example: with a total of 600 and packets of 255, requests go out at
                        // offsets 0, 255 and 510, and the 90-byte packet ends the read.
                        if (uiCompleteSize > uiPacketOffset + bySize)
                        {
                            coeService.uiPacketOffset += bySize;
                            etcService.EtcService.SendAsyncService(etcService);
                            return false; //repeat idle, no service received;
                        }
                    }

                    // Write continuation: the slave acknowledged the packet at uiPacketOffset, so
                    // the offset advances by that packet and the next slice is sent. Example: with
                    // 600 bytes the packets are 255, 255 and 90, at offsets 0, 255 and 510.
                    if (bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE && coeService.uiPacketOffset + coeService.byPacketSize < coeService.uiCompleteDataSize)
                    {
                        coeService.uiPacketOffset += coeService.byPacketSize;
                        ushort usPacketSize = (ushort)(coeService.uiCompleteDataSize - coeService.uiPacketOffset);
                        if (usPacketSize > 255)
                        {
                            usPacketSize = 255;
                        }
                        coeService.byPacketSize = (byte)usPacketSize;
                        etcService.EtcService.SendAsyncService(etcService);
                        return false; //repeat idle, no service received;
                    }

                    // On an error response the payload carries the abort code. CoESdoRead and
                    // CoESdoWrite read it as a 32-bit value from the first four bytes of byData.
                    if (bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                    {
                        coeService.byData = new byte[uiCompleteSize];
                        if (coeService.byData.Length >= uiPacketOffset + bySize)
                        {
                            Buffer.BlockCopy(data, 0, coeService.byData, uiPacketOffset, bySize);
                        }
                    }

                    // This runs only after the continuation checks above. The write branch must
                    // compare against the request's total size, and this line replaces that total
                    // with the size reported in the response.
                    coeService.uiCompleteDataSize = (ushort)uiCompleteSize;
                    coeService.bySDOCommand = bySDOCommand;
                }
            }
            catch
            {
                // Any read failure is reported as an SDO error with size 0, so callers take their
                // abort-code branch instead of the success branch.
                coeService.uiCompleteDataSize = 0;
                coeService.byData = new byte[4];
                coeService.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
            }
            return true;
        }
        /// <summary>
        /// Removes the running services from the pending list from IEtherCATServices.
        /// </summary>
        /// <param name="result">the result object</param>
        private void CoEServiceFinished(System.IAsyncResult result)
        {
            // Only CoE services are removed here. File and EEPROM services are removed by
            // DownloadServiceFinished, so each service type's own callback ends the wait in
            // WaitService.
            ETCOnlineService etcService = result.AsyncState as ETCOnlineService;
            if (etcService != null && etcService.Service is ETCCoERequestResponse)
            {
                _liPendingServices.Remove(etcService.EtcService);
            }
        }

        /// <summary>
        /// Returns the meta object of the master for a given slave device. 
        /// Calculates the auto address if auto increment addressing is used.
        /// </summary>
        /// <param name="slaveDevice">The slave IDeviceObject.</param>
        /// <param name="usPhysicalSlaveAddress">The physical slave address.</param>
        /// <returns></returns>
        internal static IMetaObject GetSlaveData(IDeviceObject slaveDevice, out ushort usPhysicalSlaveAddress)
        {
            usPhysicalSlaveAddress = 0;
            IMetaObject moMaster = ETCNotification.GetMaster(slaveDevice.MetaObject.ProjectHandle, slaveDevice.MetaObject.ObjectGuid);

            if (moMaster != null)
            {
                IDeviceObject master = moMaster.Object as IDeviceObject;
                foreach (IConnector connector in master.Connectors)
                {
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
                    {
                        bool bAutoConfigured = false;
                        IParameter autoConfigured = connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                        if (!String.IsNullOrEmpty(autoConfigured.Value))
                        {
                            int iBitMask;
                            // If parsing fails, iBitMask stays 0, so an unreadable value counts as
                            // not auto-configured.
                            Int32.TryParse(autoConfigured.Value, out iBitMask);
                            bAutoConfigured = ((iBitMask & 1) != 0);
                        }
                        if (bAutoConfigured)
                        {
                            usPhysicalSlaveAddress = (ushort)ETCHelper.CalculateAutoAddress(slaveDevice.MetaObject.ObjectGuid, moMaster.ProjectHandle);
                            // Example: a calculated auto address of 3 gives slave address 1004.
                            usPhysicalSlaveAddress += 1001;
                            return moMaster;
                        }
                        foreach (IConnector slaveConnector in slaveDevice.Connectors)
                        {
                            if (slaveConnector.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
                            {
                                string sPhysAdr = slaveConnector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value;
                                if (!String.IsNullOrEmpty(sPhysAdr))
                                {
                                    // An unparsable address still returns the master, with the
                                    // address left at 0.
                                    UInt16.TryParse(sPhysAdr, out usPhysicalSlaveAddress);
                                    return moMaster;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        #region HelperFunctions
        /// <summary>
        /// Waits until for a max of 30 s or until the requested service is finished.
        /// </summary>
        /// <param name="service">the service to wait for</param>
        /// <returns>false, if the response is still missing at timeout</returns>
        internal bool WaitService(ETCServices service)
        {
            bool bSuccess = true;
            do
            {
                // Pumps the Windows message loop so the online callbacks can run and remove the
                // service from _liPendingServices. The loop ends once that removal has happened.
                Application.DoEvents(); //Wait for answer
                TimeSpan ts = DateTime.Now - service.StartTime;
                if (ts.Seconds > 30)
                {
                    bSuccess = false;
                    break;
                }

            } while (_liPendingServices.Contains(service));
            return bSuccess;
        }
        #endregion

        #region IEtherCATCoEServices Members
        /// <summary>
        /// Reads the data of a SDO from the specified slave. IOnlineDevice are retrieved automatically.
        /// </summary>
        /// <param name="slaveDevice">The slave which should be reqested,</param>
        /// <param name="usIndex">The index of the SDO</param>
        /// <param name="bySubIndex">The subindex of the SDO</param>
        /// <param name="byData">The returned data</param>
        /// <param name="uiAbortCode">returns the ABORT code, if SDO could not be read</param>
        /// <returns></returns>
        public bool CoE_SdoRead(IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode)
        {
            return CoESdoRead(null, slaveDevice, usIndex, bySubIndex, out byData, out uiAbortCode);
        }
        /// <summary>
        /// Reads the data of a SDO from the specified slave.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="slaveDevice">The slave which should be reqested,</param>
        /// <param name="usIndex">The index of the SDO</param>
        /// <param name="bySubIndex">The subindex of the SDO</param>
        /// <param name="byData">The returned data</param>
        /// <param name="uiAbortCode">returns the ABORT code, if SDO could not be read</param>
        /// <returns></returns>
        public bool CoESdoRead(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode)
        {
            System.Diagnostics.Debug.Assert(slaveDevice != null);

            ushort usPhysicalSlaveAddress;
            IMetaObject moMaster = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress);

            if (moMaster != null)
            {
                return CoESdoRead(onlineDevice, moMaster.ObjectGuid, usPhysicalSlaveAddress, usIndex, bySubIndex, out byData, out uiAbortCode);
            }
            else
            {
                byData = null;
                uiAbortCode = 0;
                return false;
            }
        }

        /// <summary>
        /// Reads the data of a SDO from the specified slave. IOnlineDevice are retrieved automatically.
        /// </summary>
        /// <param name="masterGuid">The master GUID.</param>
        /// <param name="usPhysicalSlaveAddress">The PhysicalSlaveAddress.</param>
        /// <param name="usIndex">The index of the SDO</param>
        /// <param name="bySubIndex">The subindex of the SDO</param>
        /// <param name="byData">The returned data</param>
        /// <param name="uiAbortCode">returns the ABORT code, if SDO could not be read</param>
        /// <returns></returns>
        public bool CoE_SdoRead(Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode)
        {
            return CoESdoRead(null, masterGuid, usPhysicalSlaveAddress, usIndex, bySubIndex, out byData, out uiAbortCode);
        }
        /// <summary>
        /// Reads the data of a SDO from the specified slave.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="masterGuid">The master GUID.</param>
        /// <param name="usPhysicalSlaveAddress">The PhysicalSlaveAddress.</param>
        /// <param name="usIndex">The index of the SDO</param>
        /// <param name="bySubIndex">The subindex of the SDO</param>
        /// <param name="byData">The returned data</param>
        /// <param name="uiAbortCode">returns the ABORT code, if SDO could not be read</param>
        /// <returns></returns>
        public bool CoESdoRead(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode)
        {
            bool bReturn = false;
            uiAbortCode = 0;
            // An empty array, not null, is returned when the read fails or times out.
            byData = new byte[0];

            ETCServices serv = new ETCServices();
            serv.MasterGuid = masterGuid;
            serv.SlaveAddress = usPhysicalSlaveAddress;

            ETCCoERequestResponse coeCmd = new ETCCoERequestResponse();
            coeCmd.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
            coeCmd.uiIndex = usIndex;
            coeCmd.bySubIndex = bySubIndex;

            if (onlineDevice != null)
            {
                serv.OnlineDevice = onlineDevice; //the OnlineDevice of the debugged PLC project
            }

            // The service must be in the pending list before sending. The finished callback
            // removes it, and that removal is what ends WaitService. If the send fails, the entry
            // is taken out again right away.
            _liPendingServices.Add(serv); //Store the ETCServices so that it can be deleted onCom.finished callback.
            if (!serv.SendETCService(ETCOnlineServiceType.CoE, coeCmd, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
            {
                _liPendingServices.Remove(serv);
                return false; //Failed to send service
            }

            if (WaitService(serv))
            {
                if (coeCmd.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                {
                    uiAbortCode = System.BitConverter.ToUInt32(coeCmd.byData, 0);
                }
                else
                {
                    byData = coeCmd.byData;
                    bReturn = true;
                }
            }

            // Without a caller-supplied online device, ETCServices opens its own, so it is closed
            // here. A caller-supplied device is left open for the caller.
            if (onlineDevice == null)
            {
                serv.CloseService(); //OnlineDevice has been created within ETCService ==> Close
            }
            return bReturn;
        }

        /// <summary>
        /// Writes data to the SDO at the specified slave.
        /// </summary>
        /// <param name="slaveDevice">The slave device.</param>
        /// <param name="usIndex">The SDO index.</param>
        /// <param name="bySubIndex">The SDO subindex.</param>
        /// <param name="byData">The byte array to be written.</param>
        /// <param name="uiAbortCode">In the case of SDO error, the respond AbortCode is returned.</param>
        /// <returns></returns>
        public bool CoE_SdoWrite(IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode)
        {
            return CoESdoWrite(null, slaveDevice, usIndex, bySubIndex, byData, out uiAbortCode);
        }

        /// <summary>
        /// Writes data to the SDO at the specified slave.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="slaveDevice">The slave device.</param>
        /// <param name="usIndex">The SDO index.</param>
        /// <param name="bySubIndex">The SDO subindex.</param>
        /// <param name="byData">The byte array to be written.</param>
        /// <param name="uiAbortCode">In the case of SDO error, the respond AbortCode is returned.</param>
        /// <returns></returns>
        public bool CoESdoWrite(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode)
        {
            System.Diagnostics.Debug.Assert(slaveDevice != null);

            ushort usPhysicalSlaveAddress;
            IMetaObject moMaster = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress);

            if (moMaster != null)
            {
                return CoESdoWrite(onlineDevice, moMaster.ObjectGuid, usPhysicalSlaveAddress, usIndex, bySubIndex, byData, out uiAbortCode);
            }
            else
            {
                uiAbortCode = 0;
                return false;
            }
        }

        /// <summary>
        /// Writes data to the SDO at the specified slave.
        /// </summary>
        /// <param name="masterGuid">The master GUID.</param>
        /// <param name="usPhysicalSlaveAddress">Phsyical address of the slave.</param>
        /// <param name="usIndex">The SDO index.</param>
        /// <param name="bySubIndex">The SDO subindex.</param>
        /// <param name="byData">The byte array to be written.</param>
        /// <param name="uiAbortCode">In the case of SDO error, the respond AbortCode is returned.</param>
        /// <returns></returns>
        public bool CoE_SdoWrite(Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode)
        {
            return CoESdoWrite(null, masterGuid, usPhysicalSlaveAddress, usIndex, bySubIndex, byData, out uiAbortCode);
        }

        /// <summary>
        /// Writes data to the SDO at the specified slave.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="masterGuid">The master GUID.</param>
        /// <param name="usPhysicalSlaveAddress">Phsyical address of the slave.</param>
        /// <param name="usIndex">The SDO index.</param>
        /// <param name="bySubIndex">The SDO subindex.</param>
        /// <param name="byData">The byte array to be written.</param>
        /// <param name="uiAbortCode">In the case of SDO error, the respond AbortCode is returned.</param>
        /// <returns></returns>
        public bool CoESdoWrite(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode)
        {
            bool bReturn = false;
            uiAbortCode = 0;
            ETCServices serv = new ETCServices();
            serv.MasterGuid = masterGuid;
            serv.SlaveAddress = usPhysicalSlaveAddress;

            ETCCoERequestResponse coeCmd = new ETCCoERequestResponse();
            coeCmd.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
            coeCmd.uiIndex = usIndex;
            coeCmd.bySubIndex = bySubIndex;
            // The first packet is at most 255 bytes. CoeReader sends the remaining packets as each
            // write response arrives.
            coeCmd.uiCompleteDataSize = (ushort)byData.Length;
            coeCmd.byPacketSize = (byData.Length > 255) ? (byte)255 : (byte)byData.Length;
            coeCmd.uiPacketOffset = 0;
            coeCmd.byData = byData;

            if (onlineDevice != null)
            {
                serv.OnlineDevice = onlineDevice; //the OnlineDevice of the debugged PLC project
            }

            _liPendingServices.Add(serv); //Store the ETCServices so that it can be deleted onCom.finished callback.
            if (!serv.SendETCService(ETCOnlineServiceType.CoE, coeCmd, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished))
            {
                _liPendingServices.Remove(serv);
                return false; //Failed to send service
            }

            if (WaitService(serv))
            {
                if (coeCmd.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                {
                    uiAbortCode = System.BitConverter.ToUInt32(coeCmd.byData, 0);
                }
                else
                {
                    bReturn = true;
                }
            }

            if (onlineDevice == null)
            {
                serv.CloseService(); //OnlineDevice has been created within ETCService ==> Close
            }
            return bReturn;
        }

        #endregion

        #region FoE
        /// <summary>
        /// The FoE reader Callback.
        /// </summary>
        /// <param name="reader">the data node reader</param>
        /// <param name="etcService">the IETCOnlineService</param>
        /// <returns>true, if the response is complete; false, if further packets are requested</returns>
        internal static bool FileReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCUpDownload fileservice = etcService.Service as ETCUpDownload;

            try
            {
                if (fileservice != null)
                {
                    // skip 84 bytes PLC user data
                    reader.ReadBytes(84);
                    reader.ReadUInt(); // dwLengthOfFoEData

                    fileservice.byResponse = (ETCUpDownload.Response)reader.ReadByte();
                    reader.ReadBytes(3);

                    uint uiDataSize = reader.ReadUInt();
                    uint uiPacketOffset = reader.ReadUInt();
                    ushort uiPacketsize = reader.ReadUShort();
                    byte[] data = reader.ReadBytes();

                    if (fileservice.byResponse == ETCUpDownload.Response.ReadResponse)
                    {
                        // Offset 0 restarts the upload with an empty buffer. StoreFilePacket then
                        // grows it packet by packet to match what has actually arrived.
                        if (uiPacketOffset == 0)
                        {
                            fileservice.byData = new byte[0];
                        }
                        fileservice.uiPacketSize = uiPacketsize;
                        fileservice.uiCompleteDataSize = uiDataSize;
                        fileservice.byData = StoreFilePacket(fileservice.byData, uiDataSize, uiPacketOffset, uiPacketsize, data);
                        // More fragments follow. The service is re-sent with the offset advanced
                        // by the received packet, and false keeps the exchange open.
                        if (uiDataSize > uiPacketOffset + uiPacketsize) //other data fragments are following
                        {
                            fileservice.uiPacketOffset += uiPacketsize;
                            etcService.EtcService.SendAsyncService(etcService);
                            return false; //repeat idle, no service received;
                        }
                    }

                    // Download continuation: after the first packet, whose size the caller sets,
                    // each further packet is at most 1000 bytes. Example: 3000 bytes go out as
                    // 255, 1000, 1000 and 745.
                    if (fileservice.byResponse == ETCUpDownload.Response.WriteResponse && fileservice.uiPacketOffset + fileservice.uiPacketSize < fileservice.uiCompleteDataSize)
                    {
                        fileservice.uiPacketOffset += fileservice.uiPacketSize;
                        uint usPacketSize = (uint)(fileservice.uiCompleteDataSize - fileservice.uiPacketOffset);
                        if (usPacketSize > 1000)
                        {
                            usPacketSize = 1000;
                        }
                        fileservice.uiPacketSize = (ushort)usPacketSize;
                        etcService.EtcService.SendAsyncService(etcService);
                        return false; //repeat idle, no service received;
                    }

                    if (fileservice.byResponse == ETCUpDownload.Response.ErrorResponse)
                    {
                        // An error packet is stored into a fresh buffer. GetDownloadError reads
                        // the error code and text from it.
                        fileservice.byData = StoreFilePacket(new byte[0], uiDataSize, uiPacketOffset, uiPacketsize, data);
                    }

                    fileservice.uiCompleteDataSize = uiDataSize;
                }
            }
            catch
            {
                fileservice.uiCompleteDataSize = 0;
            }
            finally
            {
                if (etcService.EtcService is ETCServices)
                {
                    EtherCATProgressCallback callback = (etcService.EtcService as ETCServices).ProgressCallback;
                    if (callback != null && fileservice.uiCompleteDataSize != 0)
                    {
                        // Progress is the percentage of the total covered by the current packet,
                        // clamped to 100. Example: offset 2000, packet 1000, total 5000 gives 60.
                        uint progress = (fileservice.uiPacketOffset + fileservice.uiPacketSize) * 100 / fileservice.uiCompleteDataSize;
                        progress = Math.Min(progress, 100);
                        callback(progress);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Copies a received packet into the buffer, growing the buffer only by the data actually received.
        /// </summary>
        /// <param name="buffer">the data received so far</param>
        /// <param name="uiTotalSize">the announced complete size</param>
        /// <param name="uiOffset">the offset of the packet</param>
        /// <param name="uiSize">the size of the packet</param>
        /// <param name="data">the packet data</param>
        /// <returns>the buffer containing the packet</returns>
        private static byte[] StoreFilePacket(byte[] buffer, uint uiTotalSize, uint uiOffset, ushort uiSize, byte[] data)
        {
            // The end is computed in 64 bits so offset plus size cannot wrap around.
            ulong ulEnd = (ulong)uiOffset + uiSize;
            // A packet is ignored if it ends beyond the announced total, or if it starts past the
            // data received so far, which would leave a gap. The buffer is then returned
            // unchanged.
            if (ulEnd > uiTotalSize || uiOffset > (uint)buffer.Length)
            {
                return buffer;
            }
            // Example: with 255 bytes buffered, a 1000-byte packet at offset 255 resizes the
            // buffer to 1255.
            if ((ulong)buffer.Length < ulEnd)
            {
                Array.Resize(ref buffer, (int)ulEnd);
            }
            Buffer.BlockCopy(data, 0, buffer, (int)uiOffset, uiSize);
            return buffer;
        }
        /// <summary>
        /// The FoE Writer.
        /// </summary>
        /// <param name="writer">the data node writer</param>
        /// <param name="etcService">the etcService</param>
        internal static void FileWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCUpDownload download = etcService.Service as ETCUpDownload;

            if (download != null)
            {
                // The file name field is fixed at 81 bytes, zero-padded and ASCII-encoded. A name
                // longer than 81 bytes makes CopyTo throw.
                byte[] filename = new byte[81];
                byte[] bytename = Encoding.ASCII.GetBytes(download.stFoeFileName);
                bytename.CopyTo(filename, 0);

                writer.Write(filename, 0, 81);
                // Padding follows the name and the response byte so the 32-bit fields after them
                // stay aligned.
                writer.AlignWithFillByte(0);
                writer.Write(download.uiPassword);
                writer.Write((byte)download.byResponse);
                writer.AlignWithFillByte(0);
                writer.Write(download.uiCompleteDataSize);
                writer.Write(download.uiPacketOffset);
                // Only download types carry payload: the packet size and the slice starting at
                // uiPacketOffset. Uploads send a single zero byte instead.
                if (etcService.ServiceType == ETCOnlineServiceType.FoEDownload || etcService.ServiceType == ETCOnlineServiceType.EEPROMDownload)
                {
                    writer.Write(download.uiPacketSize);
                    if (download.uiPacketSize > 0)
                    {
                        byte[] data;
                        data = new byte[download.uiPacketSize];
                        System.Buffer.BlockCopy(download.byData, (int)download.uiPacketOffset, data, 0, download.uiPacketSize);
                        writer.Write(data);
                    }
                }
                else
                {
                    writer.Write((byte)0);
                }
            }
        }
        /// <summary>
        /// Downloads the service finished callback method.
        /// </summary>
        /// <param name="result">the result object of the service</param>
        public void DownloadServiceFinished(IAsyncResult result)
        {
            ETCOnlineService etcService = result.AsyncState as ETCOnlineService;
            if (etcService != null)
            {
                ETCUpDownload fileservice = etcService.Service as ETCUpDownload;
                if (fileservice != null)
                {
                    // A read response carrying compare data is the verification pass after an
                    // EEPROM download. A length mismatch or any differing byte sets the
                    // verify-failed text.
                    if (fileservice.byResponse == ETCUpDownload.Response.ReadResponse)
                    {
                        bool bCompareSuccess = false;
                        if (fileservice.byCompareData != null)
                        {
                            if (fileservice.byCompareData.Length == fileservice.byData.Length)
                            {
                                for (int i = 0; i < fileservice.byData.Length; i++)
                                {
                                    if (fileservice.byData[i] != fileservice.byCompareData[i])
                                    {
                                        bCompareSuccess = true;
                                    }
                                }
                            }
                            else
                            {
                                bCompareSuccess = true;
                            }
                        }
                        if (bCompareSuccess)
                        {
                            fileservice.stErrorText = Strings.VerifyEepromFailed;
                            _liVerifyFailedServices.Add(etcService.EtcService);
                        }
                    }
                    // A completed EEPROM download starts an upload of the same length, on the same
                    // ETCServices, with the written bytes kept as compare data. The service stays
                    // in the pending list, so WaitService keeps waiting until that verification
                    // upload finishes.
                    if (fileservice.byResponse == ETCUpDownload.Response.WriteResponse && etcService.ServiceType == ETCOnlineServiceType.EEPROMDownload)
                    {
                        ETCUpDownload newservice = new ETCUpDownload();
                        newservice.stFilename = String.Empty;
                        newservice.uiCompleteDataSize = fileservice.uiCompleteDataSize;
                        newservice.uiPacketOffset = 0;
                        newservice.byData = new byte[0];
                        newservice.byCompareData = fileservice.byData;
                        newservice.uiPacketSize = 0;
                        if (newservice.uiPacketSize == newservice.uiCompleteDataSize)
                        {
                            newservice.uiPacketSize--;
                        }
                        etcService.EtcService.SendETCService(ETCOnlineServiceType.EEPROMUpload, newservice, new EtcWriterCallback(FileWriter), new EtcReaderCallback(FileReader), DownloadServiceFinished);
                        return; //keep ETCServices in order to be able to close it, when the compare service was successful.
                    }

                    if (fileservice.byResponse == ETCUpDownload.Response.ErrorResponse)
                    {
                        GetDownloadError(fileservice);
                    }
                }
                // This removal ends WaitService for file, upload and final verification services.
                _liPendingServices.Remove(etcService.EtcService);
            }
        }

        /// <summary>
        /// Gets the string representation of the downlaod error.
        /// </summary>
        /// <param name="fileservice">the IETCOnlineService</param>
        internal void GetDownloadError(ETCUpDownload fileservice)
        {
            // The first four bytes are the error code, little-endian. Example: bytes 02 00 00 00
            // give code 2. The bytes from offset 4 up to the reported size are taken as text, one
            // char per byte.
            uint uiError = (uint)(fileservice.byData[0] + 256 * fileservice.byData[1] + 65536 * fileservice.byData[2] + 16777216 * fileservice.byData[3]);
            String sError = String.Empty;
            for (int p = 4; p < fileservice.uiCompleteDataSize && p < fileservice.byData.Length; p++)
            {
                sError = sError + ((char)fileservice.byData[p]).ToString();
            }
            string sFoeError = String.Empty;
            switch (uiError)
            {
                case 0:
                    sFoeError = Strings.ErrorECATFoE_0;
                    break;
                case 1:
                    sFoeError = Strings.ErrorECATFoE_1;
                    break;
                case 2:
                    sFoeError = Strings.ErrorECATFoE_2;
                    break;
                case 3:
                    sFoeError = Strings.ErrorECATFoE_3;
                    break;
                case 4:
                    sFoeError = Strings.ErrorECATFoE_4;
                    break;
                case 5:
                    sFoeError = Strings.ErrorECATFoE_5;
                    break;
                case 6:
                    sFoeError = Strings.ErrorECATFoE_6;
                    break;
                case 7:
                    sFoeError = Strings.ErrorECATFoE_7;
                    break;
                case 8:
                    sFoeError = Strings.ErrorECATFoE_8;
                    break;
                case 9:
                    sFoeError = Strings.ErrorECATFoE_9;
                    break;
                case 10:
                    sFoeError = Strings.ErrorECATFoE_10;
                    break;
                case 200:
                    sFoeError = Strings.ErrorECATFoE_200;
                    break;
                case 201:
                    sFoeError = Strings.ErrorECATFoE_201;
                    break;
                case 202:
                    sFoeError = Strings.ErrorECATFoE_202;
                    break;
                // Unknown codes put the code and the text into the general message, and the text
                // is cleared so it is not appended a second time below.
                default:
                    sFoeError = String.Format(Strings.ErrorECATFoE_GeneralError, uiError, sError);
                    sError = String.Empty;
                    break;
            }
            // Known codes get the slave's text appended after the localized message, if there is
            // any.
            if (!String.IsNullOrEmpty(sError))
            {
                sFoeError += " " + sError;
            }
            fileservice.stErrorText = sFoeError;
        }

        #endregion

        #region IETCFoE Members

        /// <summary>
        /// FoEs the download.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="masterGuid">The master GUID.</param>
        /// <param name="usPhysicalSlaveAddress">The phsyical address of teh server</param>
        /// <param name="uiPassword">The password.</param>
        /// <param name="stFileName">Name of the file.</param>
        /// <param name="byData">The filedata.</param>
        /// <param name="stErrorText">The returned FoE error text.</param>
        /// <param name="callback">progress callback</param>
        /// <returns></returns>
        public bool FoEDownload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, uint uiPassword, string stFileName, byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
        {
            bool bReturn = false;

            ETCServices serv = new ETCServices();
            serv.MasterGuid  = masterGuid;
            serv.SlaveAddress = usPhysicalSlaveAddress;
            if (onlineDevice != null)
            {
                serv.OnlineDevice = onlineDevice; //the OnlineDevice of the debugged PLC project
            }
            serv.ProgressCallback = callback;

            ETCUpDownload download = new ETCUpDownload();
            download.uiPassword = uiPassword;
            download.stFoeFileName = stFileName;
            download.uiCompleteDataSize = (uint)byData.Length;
            download.uiPacketOffset = 0;
            download.byData = byData;
            // The first packet is capped at 255 bytes, and one byte is held back when the whole
            // file would fit in it. Example: 100 bytes go out as 99 and then 1. A 1000-byte file
            // starts with 255.
            download.uiPacketSize = (ushort)Math.Min(255u, download.uiCompleteDataSize);
            if (download.uiPacketSize == download.uiCompleteDataSize)
            {
                download.uiPacketSize--;
            }

            _liPendingServices.Add(serv); //Store the ETCServices so that it can be deleted onCom.finished callback.
            if (!serv.SendETCService(ETCOnlineServiceType.FoEDownload, download, new EtcWriterCallback(FileWriter), new EtcReaderCallback(FileReader), DownloadServiceFinished))
            {
                _liPendingServices.Remove(serv);
                stErrorText = "FoE Download not successfull";
                return false; //Failed to send service
            }

            // Success only needs the last response not to be an error. A timeout, or a failed
            // verification after an EEPROM write, leaves the result false or the error text set.
            if (WaitService(serv))
            {
                if (download.byResponse != ETCUpDownload.Response.ErrorResponse)
                {
                    bReturn = true;
                }
            }

            if (onlineDevice == null)
            {
                serv.CloseService(); //OnlineDevice has been created within ETCService ==> close
            }
            // The error text is whatever DownloadServiceFinished or GetDownloadError stored. It is
            // returned even when the call succeeds.
            stErrorText = download.stErrorText;
            return bReturn;
        }
        /// <summary>
        /// FoEs the download.
        /// </summary>
        /// <param name="onlineDevice">IOnlineDevice</param>
        /// <param name="slaveDevice">The slave IDeviceObject.</param>
        /// <param name="uiPassword">The password.</param>
        /// <param name="stFileName">Name of the file.</param>
        /// <param name="byData">The filedata.</param>
        /// <param name="stErrorText">The returned FoE error text.</param>
        /// <param name="callback">progress callback</param>
        /// <returns></returns>
        public bool FoEDownload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, uint uiPassword, string stFileName, byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
        {
            System.Diagnostics.Debug.Assert(slaveDevice != null);

            ushort usPhysicalSlaveAddress;
            IMetaObject moMaster = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress);

            if (moMaster != null)
            {
                return FoEDownload(onlineDevice, moMaster.ObjectGuid, usPhysicalSlaveAddress, uiPassword, stFileName, byData, out stErrorText, callback);
            }
            else
            {
                stErrorText = "Master not found";
                return false;
            }
        }

        /// <summary>
        /// Fo the upload.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="masterGuid">The master GUID.</param>
        /// <param name="usPhysicalSlaveAddress">The Physical slave address.</param>
        /// <param name="uiPassword">The password.</param>
        /// <param name="stFileName">Name of the file.</param>
        /// <param name="byData">returns the uploaded (filedata).</param>
        /// <param name="stErrorText">The returned FoE error text.</param>
        /// <param name="callback">progress callback</param>
        /// <returns></returns>
        public bool FoEUpload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, uint uiPassword, string stFileName, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
        {
            bool bReturn = false;

            ETCServices serv = new ETCServices();
            serv.MasterGuid = masterGuid;
            serv.SlaveAddress = usPhysicalSlaveAddress;
            if (onlineDevice != null)
            {
                serv.OnlineDevice = onlineDevice; //the OnlineDevice of the debugged PLC project
            }
            serv.ProgressCallback = callback;

            ETCUpDownload download = new ETCUpDownload();
            download.stFoeFileName = stFileName;
            download.uiPassword = uiPassword;
            download.uiCompleteDataSize = 0;
            download.uiPacketOffset = 0;
            // The upload starts from an empty buffer with size 0. FileReader learns the total from
            // the first response.
            download.byData = new byte[0];
            download.uiPacketSize = 0;

            _liPendingServices.Add(serv); //Store the ETCServices so that it can be deleted onCom.finished callback.
            if (!serv.SendETCService(ETCOnlineServiceType.FoEUpload, download, new EtcWriterCallback(FileWriter), new EtcReaderCallback(FileReader), DownloadServiceFinished))
            {
                _liPendingServices.Remove(serv);
                stErrorText = "FoE Download not successfull";
                byData = null;
                return false; //Failed to send service
            }

            if (WaitService(serv))
            {
                if (download.byResponse != ETCUpDownload.Response.ErrorResponse)
                {
                    bReturn = true;
                }
            }

            if (onlineDevice == null)
            {
                serv.CloseService(); //OnlineDevice has been created within ETCService ==> close
            }
            // On a timeout this still returns whatever had arrived by then.
            byData = download.byData;
            stErrorText = download.stErrorText;
            return bReturn;
        }
        /// <summary>
        /// FoEs the upload.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="slaveDevice">The slave IDeviceObject.</param>
        /// <param name="uiPassword">The password.</param>
        /// <param name="stFileName">Name of the file.</param>
        /// <param name="byData">returns the uploaded (filedata).</param>
        /// <param name="stErrorText">The returned FoE error text.</param>
        /// <param name="callback">progress callback</param>
        /// <returns></returns>
        public bool FoEUpload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, uint uiPassword, string stFileName, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
        {
            System.Diagnostics.Debug.Assert(slaveDevice != null);

            ushort usPhysicalSlaveAddress;
            IMetaObject moMaster = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress);

            if (moMaster != null)
            {
                return FoEUpload(onlineDevice, moMaster.ObjectGuid, usPhysicalSlaveAddress, uiPassword, stFileName, out byData, out stErrorText, callback);
            }
            else
            {
                byData = null;
                stErrorText = "Master not found";
                return false;
            }
        }

        /// <summary>
        /// EEpROMs the upload.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="masterGuid">The master GUID.</param>
        /// <param name="usPhysicalSlaveAddress">The physical slave address.</param>
        /// <param name="uiDataSize">Size of the data to be uploaded.</param>
        /// <param name="byData">returns the uploaded (eeprom) data.</param>
        /// <param name="stErrorText">The returned FoE error text.</param>
        /// <param name="callback">progress callback</param>
        /// <returns></returns>
        public bool EEpromUpload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, uint uiDataSize, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
        {
            bool bReturn = false;

            ETCServices serv = new ETCServices();
            serv.MasterGuid = masterGuid;
            serv.SlaveAddress = usPhysicalSlaveAddress;
            if (onlineDevice != null)
            {
                serv.OnlineDevice = onlineDevice; //the OnlineDevice of the debugged PLC project
            }
            serv.ProgressCallback = callback;

            ETCUpDownload download = new ETCUpDownload();
            // The requested size is sent as the total in the first request, so the slave knows how
            // much EEPROM data to return.
            download.uiCompleteDataSize = uiDataSize;
            download.uiPacketOffset = 0;
            download.byData = new byte[0];
            download.uiPacketSize = 0;

            _liPendingServices.Add(serv); //Store the ETCServices so that it can be deleted onCom.finished callback.
            if (!serv.SendETCService(ETCOnlineServiceType.EEPROMUpload, download, new EtcWriterCallback(FileWriter), new EtcReaderCallback(FileReader), DownloadServiceFinished))
            {
                _liPendingServices.Remove(serv);
                stErrorText = "EEprom Download not successfull";
                byData = null;
                return false; //Failed to send service
            }

            if (WaitService(serv))
            {
                if (download.byResponse != ETCUpDownload.Response.ErrorResponse)
                {
                    bReturn = true;
                }
            }

            if (onlineDevice == null)
            {
                serv.CloseService(); //OnlineDevice has been created within ETCService ==> close
            }
            byData = download.byData;
            stErrorText = download.stErrorText;
            return bReturn;
        }
        /// <summary>
        /// EEpROMs the upload.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="slaveDevice">The slave IDeviceObject.</param>
        /// <param name="uiDataSize">Size of the data to be uploaded.</param>
        /// <param name="byData">returns the uploaded (eeprom) data.</param>
        /// <param name="stErrorText">The returned FoE error text.</param>
        /// <param name="callback">progress callback</param>
        /// <returns></returns>
        public bool EEpromUpload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, uint uiDataSize, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
        {
            System.Diagnostics.Debug.Assert(slaveDevice != null);

            ushort usPhysicalSlaveAddress;
            IMetaObject moMaster = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress);

            if (moMaster != null)
            {
                return EEpromUpload(onlineDevice, moMaster.ObjectGuid, usPhysicalSlaveAddress, uiDataSize, out byData, out stErrorText, callback);
            }
            else
            {
                byData = null;
                stErrorText = "Master not found";
                return false;
            }
        }

        /// <summary>
        /// EEpROMs the download.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="masterGuid">The master GUID.</param>
        /// <param name="usPhysicalSlaveAddress">The phsyical address of the server.</param>
        /// <param name="byData">The data to be downloaded.</param>
        /// <param name="stErrorText">The returned FoE error text.</param>
        /// <param name="callback">progress callback</param>
        /// <returns></returns>
        public bool EEpromDownload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
        {
            bool bReturn = false;

            ETCServices serv = new ETCServices();
            serv.MasterGuid = masterGuid;
            serv.SlaveAddress = usPhysicalSlaveAddress;
            if (onlineDevice != null)
            {
                serv.OnlineDevice = onlineDevice; //the OnlineDevice of the debugged PLC project
            }
            serv.ProgressCallback = callback;

            ETCUpDownload download = new ETCUpDownload();
            download.uiCompleteDataSize = (uint)byData.Length;
            download.uiPacketOffset = 0;
            download.byData = byData;
            // Same first-packet rule as FoEDownload. Once the last write response arrives,
            // DownloadServiceFinished starts the read-back comparison against byData.
            download.uiPacketSize = (ushort)Math.Min(255u, download.uiCompleteDataSize);
            if (download.uiPacketSize == download.uiCompleteDataSize)
            {
                download.uiPacketSize--;
            }

            _liPendingServices.Add(serv); //Store the ETCServices so that it can be deleted onCom.finished callback.
            if (!serv.SendETCService(ETCOnlineServiceType.EEPROMDownload, download, new EtcWriterCallback(FileWriter), new EtcReaderCallback(FileReader), DownloadServiceFinished))
            {
                _liPendingServices.Remove(serv);
                stErrorText = "EEprom Download not successfull";
                byData = null;
                return false; //Failed to send service
            }

            if (WaitService(serv))
            {
                if (download.byResponse != ETCUpDownload.Response.ErrorResponse)
                {
                    bReturn = true;
                }
            }

            if (onlineDevice == null)
            {
                serv.CloseService(); //OnlineDevice has been created within ETCService ==> close
            }
            if (_liVerifyFailedServices.Remove(serv))
            {
                download.stErrorText = Strings.VerifyEepromFailed;
                bReturn = false;
            }
            stErrorText = download.stErrorText;
            return bReturn;
        }
        /// <summary>
        /// EEpROMs the download.
        /// </summary>
        /// <param name="onlineDevice">the IOnlineDevice to use for this request</param>
        /// <param name="slaveDevice">The slave IDeviceObject.</param>
        /// <param name="byData">The data to be downloaded.</param>
        /// <param name="stErrorText">The returned FoE error text.</param>
        /// <param name="callback">progress callback</param>
        /// <returns></returns>
        public bool EEpromDownload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
        {
            System.Diagnostics.Debug.Assert(slaveDevice != null);

            ushort usPhysicalSlaveAddress;
            IMetaObject moMaster = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress);

            if (moMaster != null)
            {
                return EEpromDownload(onlineDevice, moMaster.ObjectGuid, usPhysicalSlaveAddress, byData, out stErrorText, callback);
            }
            else
            {
                byData = null;
                stErrorText = "Master not found";
                return false;
            }
        }
        /// <summary>
        /// Sets the op mode.
        /// </summary>
        /// <param name="onlineDevice">The online device.</param>
        /// <param name="slaveDevice">The slave IDeviceObject.</param>
        /// <param name="opmode">The opmode.</param>
        public void SetOpMode(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, EtcOpModes opmode)
        {
            System.Diagnostics.Debug.Assert(slaveDevice != null);

            ushort usPhysicalSlaveAddress;
            IMetaObject moMaster = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress);

            if (moMaster != null)
            {
                SetOpMode(onlineDevice, moMaster.ObjectGuid, usPhysicalSlaveAddress, opmode);
            }
        }
        /// <summary>
        /// Sets the op mode to SafeOp or Op.
        /// </summary>
        /// <param name="onlineDevice">The logile device.</param>
        /// <param name="masterGuid">The master GUID.</param>
        /// <param name="usPhysicalSlaveAddress">The used physical slave address.</param>
        /// <param name="opmode">The requested op mode.</param>
        public void SetOpMode(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, EtcOpModes opmode)
        {
           
            ETCServices serv = new ETCServices();
            serv.MasterGuid = masterGuid;
            serv.SlaveAddress = usPhysicalSlaveAddress;
            if (onlineDevice != null)
            {
                serv.OnlineDevice = onlineDevice; //the OnlineDevice of the debugged PLC project
            }

            // The op-mode command is neither added to _liPendingServices nor waited on here, so
            // any response is not checked by this method.
            ETCopModeCommand opmodeCmd = new ETCopModeCommand(opmode);
            serv.SendOpModeService(opmodeCmd);

            if (onlineDevice == null)
            {
                serv.CloseService(); //OnlineDevice has been created within ETCService ==> close
            }
        }

        #endregion
    }
}
