/*
 * Chooses the editor for EtherCAT master, slave and module connectors, and asks an online device
 * which network adapters a master can use. GetMatch accepts masters in any role but slaves and
 * modules only in the initiator role, and Create builds the matching editor. GetAdapters connects
 * and pages through the socket-adapter service with a start index until the device signals
 * completion. It then calls a second service that lists masters and adds those whose MAC is not
 * yet known, and it disconnects on every exit. GetWString turns the fixed-size UTF-16 fields of
 * the adapter records into strings.
 */
using System;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System.Collections;


namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{A1ADFFA9-28CB-44d1-9528-C0F208F82EF3}")]
    public class EthercatEditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == ETCConstants.MASTER_TYPE)
            {
                // Every accepted connector gets 1000 and every declined one gets -1, so the score
                // only says whether this factory applies.
                return 1000;
            }
            else if (connector.ModuleType == ETCConstants.SLAVE_TYPE && connector.ConnectorRole == ConnectorRole.Initiator)
            {
                return 1000;
            }
            else if (connector.ModuleType == ETCConstants.MODULE_TYPE && connector.ConnectorRole == ConnectorRole.Initiator)
            {
                return 1000;
            }
            else
            {
                return -1;
            }
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            if (connector.ModuleType == ETCConstants.MASTER_TYPE)
            {
                return new EthercatMasterConnectorEditor() as IConnectorEditor;
            }
            else if (connector.ModuleType == ETCConstants.SLAVE_TYPE)
            {
                // deviceObject must also implement IObject; otherwise the cast yields null and the
                // member access throws.
                return new EthercatSlaveConnectorEditor((deviceObject as IObject).MetaObject.ObjectGuid) as IConnectorEditor;
            }
            else if (connector.ModuleType == ETCConstants.MODULE_TYPE)
            {
                return new EthercatModuleConnectorEditor();
            }
            // Create does not check the connector role that GetMatch requires, and it returns null
            // for any other module type.
            return null;
        }

#region Request SockAdapter Details from master LLC

        /// <summary>
        /// Group and command ids passed to CreateService in GetAdapters.
        /// </summary>
        internal enum CommandGroup : ushort
        {
            EtherCAT = 0x0007,
        }
        internal enum EtcCommands : ushort
        {
            SRV_ETC_GETSOCKADAPTERINFO = 0x0076,
            GetMasterDeviceAddr = 0x0077
        }
       
        // -----------------------------------------
        public const int TAG_ERROR = 0xFF7F;
        public const int TAG_EXTERROR_INFO = 0xFF7E;
        public const int TAG_USER_NOTIFY = 0xFF7D;
        // -----------------------------
        // Types of answer tags      
        public const int TAG_SERVICE_RESULT = 0x0001;

        public const int TAG_ETC_SOCKADAPTER = 0x0011;
        public const int TAG_ETC_SOCKADAPTER_NEXT_INDEX = 0x0012;

        /// <summary>
        /// The master-list ids are static readonly rather than const, so GetAdapters compares them
        /// with if/else instead of using them as switch cases.
        /// </summary>
        public static readonly UInt32 TAG_ETC_MASTERLIST = 0x0081;
        public static readonly UInt32 TAG_ETC_MASTERNAME = 0x0002;
        public static readonly UInt32 TAG_ETC_MASTERDESC = 0x0003;     
        public static readonly UInt32 TAG_ETC_MASTERMAC  = 0x0004;     
        // -----------------------------

        public static NetworkAdapter[] GetAdapters(IOnlineDevice dev)
        {
            // Connect runs before the connection check. The finally block disconnects on every
            // exit path, including the not-connected exception and the unknown-tag exception.
            dev.Connect();
            try
            {
                if (dev.IsConnected)
                {
                    // Start index for the paged socket-adapter request; a reply can carry the next
                    // index to ask for.
                    UInt32 uiStartAdapterID = 0x00000000;
                    bool isComplete = false;
                    ushort ResultCode = 0;

                    ArrayList arl = new ArrayList();

                    // Step 1 get list of adapter stMacAddress
                    while (!isComplete)
                    {
                        // The request repeats until a reply sets isComplete. An error tag, or any
                        // service result other than 27, ends the loop; 27 asks for another round
                        // with the updated start index.
                        ITaggedServiceWriter w = dev.CreateService((ushort)EthercatEditorFactory.CommandGroup.EtherCAT, (ushort)EthercatEditorFactory.EtcCommands.SRV_ETC_GETSOCKADAPTERINFO);
                        w.AddDataTag(TAG_ETC_SOCKADAPTER_NEXT_INDEX, ContentAlignment.Align40).Write(uiStartAdapterID);
                        IServiceReader r = dev.ExecuteService(w);

                        foreach (IServiceTagReader tReader in r)
                        {
                            // Only data tags are evaluated in this reply; group tags are skipped.
                            if (!tReader.IsDataTag)
                                continue;

                            switch (tReader.TagId)
                            {
                                case TAG_ERROR:
                                    ResultCode = tReader.ReadUShort();
                                    isComplete = true;	// a problem -> terminate request
                                    break;
                                case TAG_SERVICE_RESULT:
                                    ResultCode = tReader.ReadUShort();
                                    switch (ResultCode)
                                    {
                                        // Only 27 keeps the loop going. 0 and every other code end
                                        // it, so a failing code stops the request without an
                                        // exception, and the adapters collected so far are still
                                        // returned.
                                        case 27:
                                            {
                                                // in this case we expect another reply
                                                isComplete = false;
                                            }
                                            break;
                                        case 0:
                                            isComplete = true;
                                            break;

                                        default:
                                            {
                                                isComplete = true;
                                                // a problem -> terminate request
                                            }
                                            break;
                                    }
                                    break;
                                case TAG_ETC_SOCKADAPTER:
                                    {
                                        NetworkAdapter na = new NetworkAdapter();

                                        // The tag reader is sequential, so these four unsigned
                                        // ints are read only to move past them. The reads must
                                        // follow the record layout in this exact order.
                                        UInt32 uiTemp = tReader.ReadUInt();

                                        uiTemp = tReader.ReadUInt();

                                        uiTemp = tReader.ReadUInt();

                                        uiTemp = tReader.ReadUInt();

                                        // The first 512-byte UTF-16 field becomes stName and the
                                        // second becomes stDescription; GetWString cuts each one
                                        // at its first 0x0000 code unit.
                                        byte[] abtDesc = tReader.ReadBytes(1024/2);
                                        na.stName = GetWString(abtDesc, r.ByteOrder);
                                        byte[] abtFrndlyNm = tReader.ReadBytes(1024 / 2);
                                        na.stDescription = GetWString(abtFrndlyNm, r.ByteOrder);
                                        byte[] abtMacAddr = tReader.ReadBytes(6);
                                        MacAddress mac = new MacAddress();
                                        mac.SetMacAddress(abtMacAddr);
                                        na.stMacAddress = mac.GetMacAddress();

            
                                        // The visibility word, the IP value and the three 4-byte
                                        // address fields are read so that the whole record is
                                        // consumed. Only the visibility word is used: the adapter
                                        // is kept only when it equals 1.
                                        ushort wIsVisible = tReader.ReadUShort();

                                        uint dwIpAddress = tReader.ReadUInt();

                                        byte[] bIPAddress = tReader.ReadBytes(4);
                                        byte[] bSubnetMask = tReader.ReadBytes(4);
                                        byte[] bDefaultGateway = tReader.ReadBytes(4);


                                        if (wIsVisible == 1)
                                            arl.Add(na);

                                    }
                                    break;
                                case TAG_ETC_SOCKADAPTER_NEXT_INDEX:
                                    // This index is used for the next request; if a reply carries
                                    // no such tag, the same index is sent again.
                                    uiStartAdapterID = tReader.ReadUInt();
                                    break;

                                default:
                                    // Any tag id not handled above aborts the whole call with an
                                    // exception, and the finally block still disconnects.
                                    throw new Exception(string.Format("Unkown Reply Tag: {0:X}", tReader.TagId));


                            }
                        }

                    }

                    // Step 2 read properties for each adapter using the findmaster service
                    ITaggedServiceWriter w2 = dev.CreateService((ushort)EthercatEditorFactory.CommandGroup.EtherCAT, (ushort)EthercatEditorFactory.EtcCommands.GetMasterDeviceAddr);
                    // no parameter needed
                    IServiceReader r2 = dev.ExecuteService(w2);

                    // This check runs only in debug builds; in a release build a null reply fails
                    // in the foreach below.
                    Debug.Assert(r2 != null);

                    foreach (IServiceTagReader tReader in r2)
                    {
                        // In this reply each master is a group tag. Its data sub-tags carry the
                        // MAC, the name and the description, and the name and description are read
                        // as ASCII.
                        if (tReader.IsDataTag == false)
                        {

                            MacAddress macAddr = new MacAddress();
                            NetworkAdapter adapter = new NetworkAdapter();

                            
                            foreach (IServiceTagReader sReader in tReader)
                            {
                                if (sReader.IsDataTag)
                                {
                                    if (sReader.TagId == TAG_ETC_MASTERMAC)
                                    {
                                        byte[] bMac = sReader.ReadBytes(6);
                                        macAddr.SetMacAddress(bMac);
                                        adapter.stMacAddress = macAddr.GetMacAddress();
                                    }
                                    else if (sReader.TagId == TAG_ETC_MASTERNAME)
                                    {
                                        adapter.stName = sReader.ReadString(Encoding.ASCII);

                                    }
                                    else if (sReader.TagId == TAG_ETC_MASTERDESC)
                                    {
                                        adapter.stDescription =  sReader.ReadString(Encoding.ASCII);
                                    }
                                }
                            }
                            // A master is added only if no listed adapter has the same MAC
                            // (compared case-insensitively). Because the list grows as masters are
                            // added, a MAC repeated within this reply is also added only once.
                            bool found = false;
                            foreach (NetworkAdapter a in arl)
                            {
                                if (String.Compare(a.stMacAddress, adapter.stMacAddress, StringComparison.InvariantCultureIgnoreCase) == 0)
                                {
                                    found = true;
                                }
                            }

                            if (!found)
                            {
                                arl.Add(adapter);
                            }
                        }
                    }

                    // Copies the untyped list into the typed result: the visible step-1 adapters
                    // first, in reply order, then the newly found masters.
                    NetworkAdapter[] a_na = new NetworkAdapter[arl.Count];

                    for (int i = 0; i < arl.Count; i++)
                    {
                        a_na[i] = (NetworkAdapter)arl[i];
                    }

                    return a_na;
                }
                else
                {
                    throw new PELTELOR.ElreVia.Core.Online.DeviceNotConnectedException("Not logged in to device");
                }
            }
            finally
            {
                dev.Disconnect();
            }
        }
        /// <summary>
        /// Decodes a fixed-size UTF-16 field up to its first 0x0000 code unit, using little- or
        /// big-endian UTF-16 according to the target byte order. Example: little-endian bytes 41 00
        /// 42 00 00 00 stop at i = 2 and decode 4 bytes to "AB". A field with no terminator,
        /// shorter than 2 bytes, or with an unknown byte order yields the empty string.
        /// </summary>
        private static string GetWString(byte[] txtBytes, TargetByteOrder targetByteOrder)
        {
            if (txtBytes != null && txtBytes.Length >= 2)
            {
                for (int i = 0; i < txtBytes.Length / 2; i++)
                {
                    // Only even offsets are tested, so a zero pair that straddles two code units
                    // does not end the string.
                    if (txtBytes[i * 2] == 0 && txtBytes[i * 2 + 1] == 0)
                    {
                        switch (targetByteOrder)
                        {
                            case TargetByteOrder.LittleEndian:
                                {
                                    return Encoding.Unicode.GetString(txtBytes, 0, i * 2);
                                }
                            case TargetByteOrder.BigEndian:
                                {
                                    return Encoding.BigEndianUnicode.GetString(txtBytes, 0, i * 2);
                                }
                            default:
                                {
                                    return string.Empty;
                                }
                        }
                    }
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
