// Stand-in helper of the simulated devices: the trace manager of a simulated controller (service
// group 15). It keeps the packets that clients download (their settings as sent, and the variables
// with the monitoring byte code or the area and offset that reads each), lists, opens, starts, stops
// and deletes them, and while a packet runs it records the values of its variables from the memory of
// the device every n-th cycle of the device's tasks (one cycle every CycleMicros). The samples are
// handed back with their time stamps (milliseconds since the device started, or microseconds when the
// packet asks for them), at most as many a variable as the buffer of the packet holds. The trigger
// and the condition of a packet are kept with its settings but not evaluated: a packet records from
// its start to its stop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using TraceTag = PELTELOR.ElreVia.Core.ServiceTag;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class SimulatedTraceManager
    {
        public const ushort SERVICE_GROUP = (ushort)ServiceId.TraceManagement;

        private readonly Func<byte[], int, byte[]> _executeRead;
        private readonly Func<ushort, byte[]> _area;
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private readonly List<Packet> _packets = new List<Packet>();
        private int _nNextHandle = 1;

        /// <summary>The trace manager of a device whose memory is read by a monitoring byte code or by area.</summary>
        public SimulatedTraceManager(Func<byte[], int, byte[]> executeRead, Func<ushort, byte[]> area)
        {
            _executeRead = executeRead;
            _area = area;
            CycleMicros = 10000;
        }

        /// <summary>The cycle time of the tasks of the device, in microseconds.</summary>
        public uint CycleMicros { get; set; }

        /// <summary>The names of the packets the device holds.</summary>
        public IList<string> PacketNames
        {
            get { return _packets.Select(p => p.Name).ToList(); }
        }

        /// <summary>Whether the packet of the name is recording.</summary>
        public bool IsRunning(string stPacketName)
        {
            return _packets.Any(p => p.Name == stPacketName && p.Running);
        }

        /// <summary>Answers a command of the trace service group.</summary>
        public List<ServiceTag> Answer(ushort usCommand, List<ServiceTag> tags)
        {
            RecordRunningPackets();
            Packet packet = PacketOf(tags);
            switch ((TraceCommand)usCommand)
            {
                case TraceCommand.createPacket:
                    return CreatePacket(tags);
                case TraceCommand.addVariable:
                    return packet == null ? Result(ERROR.NoObject) : AddVariable(packet, tags.FirstOrDefault(t => t.Id == (uint)TraceTag.trace_variable_info));
                case TraceCommand.completePacket:
                    if (packet != null && (packet.Flags & PacketFlags.AUTOSTART) != 0)
                        Start(packet);
                    return Result(packet == null ? ERROR.NoObject : ERROR.Ok);
                case TraceCommand.startPacket:
                    if (packet != null)
                        Start(packet);
                    return Result(packet == null ? ERROR.NoObject : ERROR.Ok);
                case TraceCommand.stopPacket:
                    if (packet != null)
                        packet.Running = false;
                    return Result(packet == null ? ERROR.NoObject : ERROR.Ok);
                case TraceCommand.resetTrigger:
                case TraceCommand.cfgClose:
                    return Result(packet == null ? ERROR.NoObject : ERROR.Ok);
                case TraceCommand.deletePacket:
                    return Result(_packets.Remove(packet) ? ERROR.Ok : ERROR.NoObject);
                case TraceCommand.readPacketList:
                    return new List<ServiceTag> { new ServiceTag((uint)TraceTag.trace_packet_name_list, _packets.Select(p => ServiceTag.Of((uint)DataTag.cmdgTracePacketListEntry, p.Name))) };
                case TraceCommand.cfgOpen:
                    Packet named = _packets.FirstOrDefault(p => p.Name == ReadName(tags));
                    if (named == null)
                        return Result(ERROR.NoObject);
                    return new List<ServiceTag> { ServiceTag.Of((uint)DataTag.cmdgTraceNPacketHandle, named.Handle), ServiceTag.Of((uint)DataTag.cmdgIoCmnResult, (ushort)ERROR.Ok) };
                case TraceCommand.readPacketConfig:
                    if (packet == null)
                        return Result(ERROR.NoObject);
                    return packet.Settings.Concat(packet.Variables.Select(v => v.Info)).ToList();
                case TraceCommand.readPacket:
                    return ReadPacket(tags);
                default:
                    return Result(ERROR.NotSupported);
            }
        }

        private static List<ServiceTag> Result(ERROR error)
        {
            return new List<ServiceTag> { ServiceTag.Of((uint)DataTag.cmdgIoCmnResult, (ushort)error) };
        }

        private static string ReadName(List<ServiceTag> tags)
        {
            ServiceTag name = tags.FirstOrDefault(t => t.Id == (uint)DataTag.cmdgTraceStPacketName);
            return name == null ? null : name.ReadString(Encoding.ASCII);
        }

        private static uint ReadUInt(IEnumerable<ServiceTag> tags, DataTag id)
        {
            ServiceTag tag = tags.FirstOrDefault(t => t.Id == (uint)id);
            return tag == null ? 0 : BitConverter.ToUInt32(tag.Data, 0);
        }

        private Packet PacketOf(List<ServiceTag> tags)
        {
            ServiceTag handle = tags.FirstOrDefault(t => t.Id == (uint)DataTag.cmdgTraceNPacketHandle);
            return handle == null ? null : _packets.FirstOrDefault(p => p.Handle == BitConverter.ToInt32(handle.Data, 0));
        }

        /// <summary>A new packet with the settings of the request; one of the same name is replaced.</summary>
        private List<ServiceTag> CreatePacket(List<ServiceTag> tags)
        {
            Packet packet = new Packet
            {
                Handle = _nNextHandle++,
                Name = ReadName(tags),
                Settings = tags,
                EveryNCycles = Math.Max(1, ReadUInt(tags, DataTag.cmdgTraceUiEveryNCycles)),
                BufferEntries = Math.Max(1, ReadUInt(tags, DataTag.cmdgTraceUiBufferEntries)),
                Flags = (PacketFlags)ReadUInt(tags, DataTag.cmdgTracePfPacketFlags)
            };
            _packets.RemoveAll(p => p.Name == packet.Name);
            _packets.Add(packet);
            return new List<ServiceTag> { ServiceTag.Of((uint)DataTag.cmdgTraceNPacketHandle, packet.Handle) };
        }

        /// <summary>
        /// Adds the variable of the info tag to the packet: it is read by its monitoring byte code, or
        /// by its area and offset; another form of address is not supported.
        /// </summary>
        private List<ServiceTag> AddVariable(Packet packet, ServiceTag info)
        {
            if (info == null)
                return Result(ERROR.Failed);
            AddressFlags flags = (AddressFlags)ReadUInt(info.Children, DataTag.cmdgTraceAddressFlags);
            Variable variable = new Variable { Handle = _nNextHandle++, Size = (int)ReadUInt(info.Children, DataTag.cmdgTraceUiSize) };
            ServiceTag code = info[(uint)DataTag.cmdgTraceMonitoring2Bytecode];
            ServiceTag area = info[(uint)DataTag.cmdgTraceUsArea];
            if ((flags & AddressFlags.Monitoring2) != 0 && code != null)
            {
                byte[] byteCode = code.Data.Take((int)ReadUInt(info.Children, DataTag.cmdgTraceMonitoring2ByteCodeSize)).ToArray();
                variable.Read = () => _executeRead(byteCode, variable.Size);
            }
            else if ((flags & AddressFlags.Detailed) != 0 && area != null)
            {
                ushort usArea = BitConverter.ToUInt16(area.Data, 0);
                int nOffset = (int)ReadUInt(info.Children, DataTag.cmdgTraceUiOffset);
                variable.Read = () => _area(usArea).Skip(nOffset).Take(variable.Size).ToArray();
            }
            else
                return Result(ERROR.NotSupported);
            variable.Info = new ServiceTag(info.Id, new[] { ServiceTag.Of((uint)DataTag.cmdgTraceNHandle, variable.Handle) }.Concat(info.Children));
            packet.Variables.Add(variable);
            return new List<ServiceTag> { ServiceTag.Of((uint)DataTag.cmdgTraceNHandle, variable.Handle) };
        }

        private long NowMicros
        {
            get { return _clock.ElapsedTicks * 1000000L / Stopwatch.Frequency; }
        }

        private void Start(Packet packet)
        {
            if (packet.Running)
                return;
            long lNow = NowMicros;
            packet.Running = true;
            packet.StartMicros = lNow;
            packet.StartDate = DateTime.UtcNow;
            packet.NextCycle = lNow / CycleMicros + 1;
        }

        /// <summary>
        /// Records the samples of the running packets up to now: every n-th cycle since the last
        /// recorded one, the values the memory holds now, no more than the buffer holds.
        /// </summary>
        private void RecordRunningPackets()
        {
            long lCycle = NowMicros / CycleMicros;
            foreach (Packet packet in _packets.Where(p => p.Running))
            {
                long lFirst = Math.Max(packet.NextCycle, lCycle - (packet.BufferEntries - 1) * packet.EveryNCycles);
                lFirst = (lFirst + packet.EveryNCycles - 1) / packet.EveryNCycles * packet.EveryNCycles;
                foreach (Variable variable in packet.Variables)
                {
                    byte[] value = null;
                    for (long lSample = lFirst; lSample <= lCycle; lSample += packet.EveryNCycles)
                        variable.Samples.Add(Tuple.Create(packet.TimeStamp(lSample * CycleMicros), value = value ?? variable.Read()));
                    if (variable.Samples.Count > packet.BufferEntries)
                        variable.Samples.RemoveRange(0, variable.Samples.Count - (int)packet.BufferEntries);
                }
                packet.NextCycle = lCycle + 1;
            }
        }

        /// <summary>
        /// The status of the packet of the request, then, for each of its variables (or the one
        /// variable the request names), its handle and the samples from the time stamp asked for on:
        /// the time stamp (4 bytes) and the value of each.
        /// </summary>
        private List<ServiceTag> ReadPacket(List<ServiceTag> tags)
        {
            ServiceTag variableHandle = tags.FirstOrDefault(t => t.Id == (uint)DataTag.cmdgTraceNHandle);
            Packet packet = PacketOf(tags);
            if (packet == null && variableHandle != null)
                packet = _packets.FirstOrDefault(p => p.Variables.Any(v => v.Handle == BitConverter.ToInt32(variableHandle.Data, 0)));
            if (packet == null)
                return Result(ERROR.NoObject);
            uint uiFrom = ReadUInt(tags, DataTag.cmdgTraceTicksTmpPacket);
            List<ServiceTag> reply = Result(ERROR.Ok);
            reply.Add(new ServiceTag((uint)TraceTag.trace_mini_status, new[]
            {
                ServiceTag.Of((uint)DataTag.cmdgTracePsPacketState, (uint)(packet.Running ? PacketState.PKS_STARTED : PacketState.PKS_STOPPED)),
                ServiceTag.Of((uint)DataTag.cmdgTraceTicksTraceStart, (long)packet.TimeStamp(packet.StartMicros)),
                ServiceTag.Of((uint)DataTag.cmdgTraceTsTriggerState, (uint)TriggerState.TS_IDLE),
                ServiceTag.Of((uint)DataTag.cmdgTraceTicksTriggerTime, 0L),
                ServiceTag.Of((uint)DataTag.cmdgTraceDateTraceStart, (uint)(packet.StartDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds)
            }));
            foreach (Variable variable in packet.Variables.Where(v => variableHandle == null || v.Handle == BitConverter.ToInt32(variableHandle.Data, 0)))
            {
                MemoryStream samples = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(samples);
                foreach (Tuple<uint, byte[]> sample in variable.Samples.Where(s => s.Item1 >= uiFrom))
                {
                    writer.Write(sample.Item1);
                    writer.Write(sample.Item2);
                }
                writer.Flush();
                reply.Add(ServiceTag.Of((uint)DataTag.cmdgTraceNHandle, variable.Handle));
                reply.Add(new ServiceTag((uint)TraceTag.trace_buffer_data, samples.ToArray()));
            }
            return reply;
        }

        private class Packet
        {
            public int Handle;
            public string Name;
            public List<ServiceTag> Settings;
            public uint EveryNCycles;
            public uint BufferEntries;
            public PacketFlags Flags;
            public bool Running;
            public long StartMicros;
            public DateTime StartDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            public long NextCycle;
            public readonly List<Variable> Variables = new List<Variable>();

            public uint TimeStamp(long lMicros)
            {
                return (uint)((Flags & PacketFlags.USEMICROSECONDS) != 0 ? lMicros : lMicros / 1000);
            }
        }

        private class Variable
        {
            public int Handle;
            public int Size;
            public ServiceTag Info;
            public Func<byte[]> Read;
            public readonly List<Tuple<uint, byte[]>> Samples = new List<Tuple<uint, byte[]>>();
        }
    }
}
