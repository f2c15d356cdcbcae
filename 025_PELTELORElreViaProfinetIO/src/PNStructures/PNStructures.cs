/*
 * Parses PDRealData byte data into port and interface records. PDRealData.Read walks a buffer as a
 * series of multiple-block headers, copies each block's payload into its own big-endian ByteData,
 * and then scans the nested blocks. PDPortDataReal and PDInterfaceDataReal blocks go to their
 * readers, and all other blocks are skipped. Each reader consumes fields in wire order from the
 * shared ByteData position, calling Align4 for padding, so the order of reads must match the block
 * layout exactly.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class PDPortDataReal
    {
        internal BlockHeader blockHeader;
        //reserved 02
        internal ushort slot;
        internal ushort subslot;
        internal byte LengthOwnPortName;
        internal string OwnPortName;
        internal byte NumberOfPeers;
        //padding
        internal Peer[] peers;
        // MAUType
        internal ushort MAUType;
        // padding 2
        //reserved2 padding
        internal ushort RTClass3_PortStatus; // CLRCheckingStatus
        internal uint MulticastBoundary;
        internal ushort LinkState;
        internal uint MediaType; //PortState

        internal static PDPortDataReal Read(ByteData byteData)
        {
            PDPortDataReal pdPortDataReal = new PDPortDataReal();
            pdPortDataReal.blockHeader = BlockHeader.Read(byteData);
            // Skips two reserved bytes that follow the block header.
            byteData.ReadBytes(2);
            pdPortDataReal.slot = byteData.ReadUInt16();
            pdPortDataReal.subslot = byteData.ReadUInt16();
            pdPortDataReal.LengthOwnPortName = byteData.ReadByte();
            pdPortDataReal.OwnPortName = byteData.ReadString(pdPortDataReal.LengthOwnPortName);
            pdPortDataReal.NumberOfPeers = byteData.ReadByte();
            byteData.Align4();

            // The array length comes from NumberOfPeers, so zero peers gives an empty array and
            // the loop does not run.
            pdPortDataReal.peers = new Peer[pdPortDataReal.NumberOfPeers];
            for (int i = 0; i < pdPortDataReal.NumberOfPeers; i++)
            {
                Peer peer = new Peer();
                // Names are length-prefixed: one length byte, then that many bytes read as a
                // string.
                peer.LengthPeerPortName = byteData.ReadByte();
                peer.PeerPortName = byteData.ReadString(peer.LengthPeerPortName);
                peer.LengthPeerStationName = byteData.ReadByte();
                peer.PeerStationName = byteData.ReadString(peer.LengthPeerStationName);
                byteData.Align4();
                peer.LineDelay = byteData.ReadUInt32();
                peer.PeerMACAddress = byteData.ReadBytes(6);
                byteData.Align4();
                pdPortDataReal.peers[i] = peer;
            }

            pdPortDataReal.MAUType = byteData.ReadUInt16();
            byteData.Align4();
            // Two bytes after the alignment that follows MAUType are skipped before the port
            // status field.
            byteData.ReadBytes(2);
            pdPortDataReal.RTClass3_PortStatus = byteData.ReadUInt16();
            pdPortDataReal.MulticastBoundary = byteData.ReadUInt32();
            pdPortDataReal.LinkState = byteData.ReadUInt16();
            byteData.Align4();
            pdPortDataReal.MediaType = byteData.ReadUInt32();

            return pdPortDataReal;
        }
    }

    class Peer
    {
        internal byte LengthPeerPortName;
        internal string PeerPortName;
        internal byte LengthPeerStationName;
        internal string PeerStationName;
        internal uint LineDelay;
        internal byte[] PeerMACAddress;
    }

    class PDRealData
    {
        internal MultipleBlockHeader mHeader;
        internal PDPortDataReal portData;
        internal PDInterfaceDataReal pdInterface;

        internal static List<PDRealData> Read(ByteData bytes)
        {
            List<PDRealData> pdRealData = new List<PDRealData>();

            // Runs until the read position reaches the end of the buffer; each pass consumes one
            // multiple block.
            while (bytes.Pos < (uint)bytes.Bytes.Length)
            {
                PDRealData pdRealDataItem = new PDRealData();
                pdRealDataItem.mHeader = MultipleBlockHeader.Read(bytes);


                //2 byte reserved padding 4
                uint blockLength = pdRealDataItem.mHeader.blockHeader.BlockLength;
                // The payload length is blockLength minus 12 (2 + 24 - 14); for example, a
                // blockLength of 50 gives 38 bytes. A shorter blockLength, or a payload larger
                // than what remains, stops parsing, and the partly read item is not added.
                if (blockLength < (2 + 24 - 14))
                    break;

                uint dataLength = blockLength - (2 + 24 - 14);
                if (bytes.Pos > (uint)bytes.Bytes.Length || dataLength > (uint)bytes.Bytes.Length - bytes.Pos)
                    break;

                byte[] padding = bytes.ReadBytes(dataLength);

                ByteData byteData = new ByteData(padding, TargetByteOrder.BigEndian);

                // Scans while Pos is below the payload length minus 6; for example, a 40-byte
                // payload is scanned while Pos is below 34. Each header is read only to peek at
                // its type and length, then the position is restored so the chosen reader starts
                // at the header.
                while (byteData.Pos < byteData.Bytes.Length - 6)
                {
                    uint pos = byteData.Pos;
                    BlockHeader header = BlockHeader.Read(byteData);
                    byteData.Pos = pos;

                    // Unknown block types are skipped by BlockLength plus 4 bytes, counted from
                    // the block start.
                    if (header.BlockType == 0x020F) // PDPortDataReal
                        pdRealDataItem.portData = PDPortDataReal.Read(byteData);

                    else if (header.BlockType == 0x0240) // PDInterfaceDataReal
                        pdRealDataItem.pdInterface = PDInterfaceDataReal.Read(byteData);

                    else
                        byteData.ReadBytes(header.BlockLength + 4u);
                }
                // An item is added even when neither block was found, leaving portData or
                // pdInterface null.
                pdRealData.Add(pdRealDataItem);
            }
            return pdRealData;
        }
    }

    class PDInterfaceDataReal
    {
        internal BlockHeader blockHeader;
        internal byte LengthOwnStationName;
        internal string OwnStationName;
        //padding
        internal byte[] MACAddressValue;
        byte[] IPParameterValue;

        /// <summary>
        /// Reads the station name, then the 6-byte MAC address and the 12-byte IP parameter value,
        /// aligning after each.
        /// </summary>
        internal static PDInterfaceDataReal Read(ByteData byteData)
        {
            PDInterfaceDataReal pdInterfaceDataReal = new PDInterfaceDataReal();
            pdInterfaceDataReal.blockHeader = BlockHeader.Read(byteData);
            pdInterfaceDataReal.LengthOwnStationName = byteData.ReadByte();
            pdInterfaceDataReal.OwnStationName = byteData.ReadString(pdInterfaceDataReal.LengthOwnStationName);
            byteData.Align4();
            pdInterfaceDataReal.MACAddressValue = byteData.ReadBytes(6);
            byteData.Align4();
            pdInterfaceDataReal.IPParameterValue = byteData.ReadBytes(12);
            byteData.Align4();

            return pdInterfaceDataReal;
        }
    }
}
