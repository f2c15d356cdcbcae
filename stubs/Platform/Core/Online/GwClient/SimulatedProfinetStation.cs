// Stand-in for a PROFINET IO device on the network of a simulated controller (a device, so it lives
// in memory on this machine): its station name and addresses as the controller's scan finds them,
// its identity, the submodules plugged in its slots, the data records it holds and the alarms it
// reports. The simulated controller answers its scan and fieldbus services from these.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class SimulatedProfinetStation
    {
        public SimulatedProfinetStation(string stStationName, byte[] mac)
        {
            StationName = stStationName;
            StationType = string.Empty;
            Mac = mac;
            IPAddress = new byte[4];
            SubnetMask = new byte[4];
            DefaultGateway = new byte[4];
            ModuleType = 81;
            Submodules = new List<Submodule>();
            Records = new Dictionary<string, byte[]>();
            Alarms = new List<Alarm>();
        }

        /// <summary>The connector type of the station as the scan reports it.</summary>
        public int ModuleType { get; set; }

        public string StationName { get; set; }

        public string StationType { get; set; }

        public byte[] Mac { get; set; }

        public byte[] IPAddress { get; set; }

        public byte[] SubnetMask { get; set; }

        public byte[] DefaultGateway { get; set; }

        public ushort VendorId { get; set; }

        public ushort DeviceId { get; set; }

        /// <summary>Whether the station exchanges I/O data with its controller.</summary>
        public bool DataExchange { get; set; }

        public List<Submodule> Submodules { get; private set; }

        /// <summary>The data records, by <see cref="RecordKey"/>; a record not here reads as not found.</summary>
        public Dictionary<string, byte[]> Records { get; private set; }

        public List<Alarm> Alarms { get; private set; }

        /// <summary>The IP address as one number, its first byte highest.</summary>
        public uint Address
        {
            get { return (uint)(IPAddress[0] << 24 | IPAddress[1] << 16 | IPAddress[2] << 8 | IPAddress[3]); }
        }

        public static string RecordKey(uint uiApi, ushort usSlot, ushort usSubslot, ushort usIndex)
        {
            return string.Format("{0}:{1}:{2}:0x{3:X4}", uiApi, usSlot, usSubslot, usIndex);
        }

        public void Plug(ushort usSlot, uint uiModuleIdent, ushort usSubslot, uint uiSubmoduleIdent)
        {
            Submodules.Add(new Submodule { Slot = usSlot, ModuleIdent = uiModuleIdent, Subslot = usSubslot, SubmoduleIdent = uiSubmoduleIdent });
        }

        /// <summary>Back to the factory settings: no name and no IP parameters.</summary>
        public void ResetToFactory()
        {
            StationName = string.Empty;
            IPAddress = new byte[4];
            SubnetMask = new byte[4];
            DefaultGateway = new byte[4];
        }

        /// <summary>
        /// The tags of the station's scan answer: numbers big-endian, names ASCII (1 name, 2 type,
        /// 3 MAC, 4 IP address, 5 subnet mask, 6 gateway, 7 vendor, 8 device, 10 real identification
        /// data, 11 data exchange).
        /// </summary>
        public IEnumerable<KeyValuePair<ushort, byte[]>> ScanTags()
        {
            yield return Tag(1, Encoding.ASCII.GetBytes(StationName ?? string.Empty));
            yield return Tag(2, Encoding.ASCII.GetBytes(StationType ?? string.Empty));
            yield return Tag(3, Mac);
            yield return Tag(4, IPAddress);
            yield return Tag(5, SubnetMask);
            yield return Tag(6, DefaultGateway);
            yield return Tag(7, new[] { (byte)(VendorId >> 8), (byte)VendorId });
            yield return Tag(8, new[] { (byte)(DeviceId >> 8), (byte)DeviceId });
            if (Submodules.Count > 0)
                yield return Tag(10, RealIdentificationData());
            yield return Tag(11, new[] { (byte)(DataExchange ? 1 : 0) });
        }

        /// <summary>
        /// The real identification data block (type 0x0013, version 1.1, big-endian): API 0 with
        /// each slot, its module ident and its subslots with their submodule idents.
        /// </summary>
        public byte[] RealIdentificationData()
        {
            var body = new BigEndianWriter();
            body.Write((ushort)1);
            body.Write(0u);
            var slots = Submodules.GroupBy(s => s.Slot).OrderBy(g => g.Key).ToList();
            body.Write((ushort)slots.Count);
            foreach (var slot in slots)
            {
                body.Write(slot.Key);
                body.Write(slot.First().ModuleIdent);
                body.Write((ushort)slot.Count());
                foreach (Submodule submodule in slot.OrderBy(s => s.Subslot))
                {
                    body.Write(submodule.Subslot);
                    body.Write(submodule.SubmoduleIdent);
                }
            }
            byte[] content = body.ToArray();
            var block = new BigEndianWriter();
            block.Write((ushort)0x0013);
            block.Write((ushort)(content.Length + 2));
            block.Write((byte)1);
            block.Write((byte)1);
            block.Write(content);
            return block.ToArray();
        }

        private static KeyValuePair<ushort, byte[]> Tag(ushort usTag, byte[] data)
        {
            return new KeyValuePair<ushort, byte[]>(usTag, data);
        }

        public class Submodule
        {
            public ushort Slot { get; set; }

            public uint ModuleIdent { get; set; }

            public ushort Subslot { get; set; }

            public uint SubmoduleIdent { get; set; }
        }

        /// <summary>A diagnosis alarm of a submodule, kept until it is acknowledged.</summary>
        public class Alarm
        {
            public DateTime Time { get; set; }

            public ushort Slot { get; set; }

            public ushort Subslot { get; set; }

            public ushort AlarmType { get; set; }

            public ushort Specifier { get; set; }

            public ushort UserStructIdentifier { get; set; }

            public byte[] Data { get; set; }
        }

        /// <summary>Writes numbers with their highest byte first, as PROFINET frames carry them.</summary>
        public class BigEndianWriter
        {
            readonly MemoryStream _stream = new MemoryStream();

            public void Write(byte by)
            {
                _stream.WriteByte(by);
            }

            public void Write(ushort us)
            {
                Write(new[] { (byte)(us >> 8), (byte)us });
            }

            public void Write(uint ui)
            {
                Write(new[] { (byte)(ui >> 24), (byte)(ui >> 16), (byte)(ui >> 8), (byte)ui });
            }

            public void Write(byte[] data)
            {
                _stream.Write(data, 0, data.Length);
            }

            public byte[] ToArray()
            {
                return _stream.ToArray();
            }
        }
    }
}
