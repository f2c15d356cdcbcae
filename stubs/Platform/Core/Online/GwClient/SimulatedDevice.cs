// Stand-in for a controller (the device that runs the applications), reached through the local
// gateway: it answers the services of the online manager from memory. It knows its identity, logs
// clients in and out, lists its applications and their states, logs clients in to an application it
// holds and keeps the breakpoints they set and clear in its code, reads, writes and forces the memory
// that the monitoring byte code addresses, records traces of that memory (its trace manager), runs a
// few PLC shell commands, and keeps a logger of what happened. As a PROFINET IO controller it answers
// the scan of the stations on its network, their nomination, and the fieldbus services (record data
// read and write, diagnosis, acknowledge, factory reset) from the stations it is given, also as the
// answer of the device scan of the controller. As the controller of EtherCAT masters it answers the
// services of their slaves (CoE SDO read and write, FoE and EEPROM up- and download, operation mode,
// alias address) from the slaves it is given. It keeps the user management downloaded to it (before
// that, it reports its administrator alone); while that holds users, a login that names none of them
// is answered with a request for credentials.
// A service it does not know is answered as unsupported.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class SimulatedDevice
    {
        public const string DEFAULT_ADDRESS = "0000.0001";

        private const int HEADER_SIZE = 16;
        private const uint TAG_UNSUPPORTED = 65407;
        private const uint FIRST_SESSION_ID = 0x1000;
        private const int AREA_SIZE = 0x10000;

        private const byte OP_READ = 0x01;
        private const byte OP_READ_BIT = 0x02;
        private const byte OP_WRITE = 0x11;
        private const byte OP_WRITE_BIT = 0x12;
        private const byte OP_FORCE = 0x21;
        private const byte OP_FORCE_BIT = 0x22;

        private const byte SDO_WRITE = 1;
        private const byte SDO_READ_RESPONSE = 2;
        private const byte SDO_WRITE_RESPONSE = 3;
        private const byte SDO_ERROR = 4;
        private const byte FILE_READ_RESPONSE = 1;
        private const byte FILE_WRITE_RESPONSE = 2;
        private const byte FILE_ERROR_RESPONSE = 3;

        private static readonly object s_lock = new object();
        private static readonly List<SimulatedDevice> s_devices = new List<SimulatedDevice>();

        private readonly object _lock = new object();
        private readonly HashSet<uint> _sessions = new HashSet<uint>();
        private readonly Dictionary<uint, SimulatedApplication> _appSessions = new Dictionary<uint, SimulatedApplication>();
        private readonly Dictionary<ushort, byte[]> _areas = new Dictionary<ushort, byte[]>();
        private readonly Dictionary<string, byte[]> _forces = new Dictionary<string, byte[]>();
        private readonly List<SimulatedLogEntry> _log = new List<SimulatedLogEntry>();
        private uint _uiNextSession = FIRST_SESSION_ID;
        private List<ServiceTag> _userManagement;

        static SimulatedDevice()
        {
            Add(DEFAULT_ADDRESS, "localdevice");
        }

        private SimulatedDevice(string stAddress, string stNodeName)
        {
            Address = stAddress;
            NodeName = stNodeName;
            DeviceName = "Simulated controller";
            VendorName = "ElreVia";
            TargetType = 0x1006;
            TargetId = 0x00001234;
            TargetVersion = 0x03050F00;
            Properties = TargetProperties.SUPPORTED_MONITORING_V2;
            Applications = new List<SimulatedApplication>();
            ProfinetStations = new List<SimulatedProfinetStation>();
            EthercatSlaves = new List<SimulatedEthercatSlave>();
            Trace = new SimulatedTraceManager((byteCode, nSize) => Execute(byteCode, nSize, null), Area);
        }

        public static IList<SimulatedDevice> All
        {
            get
            {
                lock (s_lock)
                    return s_devices.ToList();
            }
        }

        /// <summary>A device at the address; one that is there already is replaced.</summary>
        public static SimulatedDevice Add(string stAddress, string stNodeName)
        {
            SimulatedDevice device = new SimulatedDevice(stAddress, stNodeName);
            lock (s_lock)
            {
                s_devices.RemoveAll(d => string.Equals(d.Address, stAddress, StringComparison.OrdinalIgnoreCase));
                s_devices.Add(device);
            }
            return device;
        }

        public static void Remove(SimulatedDevice device)
        {
            lock (s_lock)
                s_devices.Remove(device);
        }

        public static SimulatedDevice Find(string stAddress)
        {
            lock (s_lock)
                return s_devices.FirstOrDefault(d => string.Equals(d.Address, stAddress, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The address components as bytes, two a component, read back as "hhhh.hhhh".</summary>
        public static string AddressFromBytes(byte[] byAddress)
        {
            List<string> parts = new List<string>();
            for (int i = 0; i + 1 < (byAddress == null ? 0 : byAddress.Length); i += 2)
                parts.Add(((byAddress[i] << 8) | byAddress[i + 1]).ToString("X4"));
            return string.Join(".", parts);
        }

        public string Address { get; private set; }

        public string NodeName { get; private set; }

        public string DeviceName { get; set; }

        public string VendorName { get; set; }

        public uint TargetType { get; set; }

        public uint TargetId { get; set; }

        public uint TargetVersion { get; set; }

        public TargetProperties Properties { get; set; }

        public IList<SimulatedApplication> Applications { get; private set; }

        /// <summary>The trace manager that records the traces downloaded to the device.</summary>
        public SimulatedTraceManager Trace { get; private set; }

        /// <summary>The sessions of the clients logged in.</summary>
        public int SessionCount
        {
            get
            {
                lock (_lock)
                    return _sessions.Count;
            }
        }

        public IList<SimulatedLogEntry> Log
        {
            get
            {
                lock (_lock)
                    return _log.ToList();
            }
        }

        /// <summary>The memory of an area: 64 KiB, zero until written.</summary>
        public byte[] Area(ushort usArea)
        {
            lock (_lock)
            {
                byte[] memory;
                if (!_areas.TryGetValue(usArea, out memory))
                    _areas[usArea] = memory = new byte[AREA_SIZE];
                return memory;
            }
        }

        public bool IsForced(ushort usArea, int nOffset)
        {
            lock (_lock)
                return _forces.ContainsKey(usArea + ":" + nOffset);
        }

        /// <summary>Answers one request: the service header, then the tags.</summary>
        public byte[] Process(byte[] request)
        {
            if (request.Length < HEADER_SIZE)
                throw new InvalidDataException("The request is shorter than a service header.");
            BinaryReader reader = new BinaryReader(new MemoryStream(request));
            ushort usProtocol = reader.ReadUInt16();
            ushort usHeaderLength = reader.ReadUInt16();
            ushort usGroup = reader.ReadUInt16();
            ushort usCommand = reader.ReadUInt16();
            uint uiSession = reader.ReadUInt32();
            uint uiContentLength = reader.ReadUInt32();
            int nContent = usHeaderLength + 4;
            List<ServiceTag> tags = ServiceTag.ReadAll(request, nContent, Math.Min(request.Length, nContent + (int)uiContentLength));
            List<ServiceTag> reply;
            lock (_lock)
                reply = Answer(usGroup, usCommand, uiSession, tags);

            byte[] content = ServiceTag.ContentOf(reply);
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(usProtocol);
            writer.Write((ushort)(HEADER_SIZE - 4));
            writer.Write((ushort)(usGroup | 0x80));
            writer.Write(usCommand);
            writer.Write(uiSession);
            writer.Write((uint)content.Length);
            writer.Write(content);
            writer.Flush();
            return stream.ToArray();
        }

        private List<ServiceTag> Answer(ushort usGroup, ushort usCommand, uint uiSession, List<ServiceTag> tags)
        {
            if (usGroup == SimulatedTraceManager.SERVICE_GROUP)
                return Trace.Answer(usCommand, tags);
            switch ((usGroup << 16) | usCommand)
            {
                case (1 << 16) | 1:
                    return Identify();
                case (1 << 16) | 2:
                    return Login(tags);
                case (1 << 16) | 3:
                    return Logout(tags);
                case (1 << 16) | 5:
                    return new List<ServiceTag>();
                case (2 << 16) | 1:
                    return LoginToApplication(tags);
                case (2 << 16) | 2:
                    return LogoutFromApplication(tags);
                case (2 << 16) | 19:
                    return SetBreakpoint(tags);
                case (2 << 16) | 41:
                    return RemoveBreakpoint(tags);
                case (2 << 16) | 0x18:
                    return ApplicationNames();
                case (2 << 16) | 0x25:
                    return ApplicationStates();
                case (12 << 16) | 1:
                    // Until a user management is downloaded, the device reports its administrator alone.
                    return _userManagement ?? new List<ServiceTag> { ServiceTag.Of(1, 0u), ServiceTag.Of(2, 0u), new ServiceTag(129, new[] { ServiceTag.Of(3, "Administrator"), ServiceTag.Of(5, "") }) };
                case (12 << 16) | 2:
                    _userManagement = tags;
                    return new List<ServiceTag> { ServiceTag.Of(TAG_UNSUPPORTED, (ushort)ERROR.Ok) };
                case (5 << 16) | 1:
                    return new List<ServiceTag> { ServiceTag.Of(0x10, "StdLogger") };
                case (5 << 16) | 2:
                    return tags.Where(t => t.Id == 0x11).Select(t => ServiceTag.Of(0x12, BitConverter.ToUInt32(t.Data, 0), ComponentName(BitConverter.ToUInt32(t.Data, 0)))).ToList();
                case (5 << 16) | 3:
                    return LogEntries(tags);
                case (0x11 << 16) | 1:
                    // Older EtherCAT driver libraries send their services in the shell's group.
                    return tags.Any(t => t.Id == 0x81) ? EthercatService(tags) : Shell(tags);
                case (23 << 16) | 1:
                    return EthercatService(tags);
                case (27 << 16) | 1:
                    return Read(tags);
                case (27 << 16) | 2:
                case (27 << 16) | 3:
                    return Write(tags, usCommand == 3);
                case (80 << 16) | 1:
                    return ProfinetScan();
                case (11 << 16) | 1:
                    return ScanModules(tags);
                case (11 << 16) | 3:
                    return ProfinetNominate(tags);
                case (25 << 16) | 1:
                    return ProfinetService(tags);
                default:
                    return new List<ServiceTag> { ServiceTag.Of(TAG_UNSUPPORTED, (ushort)ERROR.NotSupported) };
            }
        }

        private List<ServiceTag> Identify()
        {
            return new List<ServiceTag>
            {
                ServiceTag.Of(1, TargetType, TargetId, TargetVersion),
                ServiceTag.Of(2, 0u, Encoding.Unicode.GetBytes(DeviceName + "\0")),
                ServiceTag.Of(3, 0u, Encoding.Unicode.GetBytes(VendorName + "\0")),
                ServiceTag.Of(4, 0u, Encoding.Unicode.GetBytes(NodeName + "\0"))
            };
        }

        /// <summary>The names of the users in the user management downloaded to the device.</summary>
        public IEnumerable<string> Users
        {
            get { return (_userManagement ?? new List<ServiceTag>()).Where(t => t.Id == 129 && t[3] != null).Select(t => t[3].ReadString(Encoding.ASCII)); }
        }

        /// <summary>
        /// Logs a client in with a new session. While the device has users, a login that names none of
        /// them gets the crypt type, a challenge and a denial instead: the client asks for credentials.
        /// </summary>
        private List<ServiceTag> Login(List<ServiceTag> tags)
        {
            ServiceTag login = tags.FirstOrDefault(t => t.Id == 0x81);
            string stUser = login == null || login[0x10] == null ? "" : login[0x10].ReadString(Encoding.ASCII);
            if (Users.Any() && !Users.Contains(stUser))
                return new List<ServiceTag> { ServiceTag.Of(34, 0u), ServiceTag.Of(35, 0u), new ServiceTag(130, new[] { ServiceTag.Of(32, (ushort)ERROR.OperationDenied) }) };
            uint uiSession = _uiNextSession++;
            _sessions.Add(uiSession);
            AddLog(LogSeverity.Information, 1, string.Format("Client logged in, session {0}", uiSession));
            return new List<ServiceTag>
            {
                new ServiceTag(130, new[]
                {
                    ServiceTag.Of(32, (ushort)ERROR.Ok),
                    ServiceTag.Of(33, uiSession),
                    ServiceTag.Of(36, (uint)Properties)
                })
            };
        }

        private List<ServiceTag> Logout(List<ServiceTag> tags)
        {
            ServiceTag session = tags.FirstOrDefault(t => t.Id == 1);
            if (session != null && _sessions.Remove(BitConverter.ToUInt32(session.Data, 0)))
                AddLog(LogSeverity.Information, 1, string.Format("Client logged out, session {0}", BitConverter.ToUInt32(session.Data, 0)));
            return new List<ServiceTag>();
        }

        /// <summary>
        /// Logs a client in to the application named in tag 1: the result, a new application session,
        /// and the ids of its code and data; an application the device does not hold is no object.
        /// </summary>
        private List<ServiceTag> LoginToApplication(List<ServiceTag> tags)
        {
            ServiceTag name = tags.FirstOrDefault(t => t.Id == 1);
            SimulatedApplication application = name == null ? null : Applications.FirstOrDefault(a => a.Name == name.ReadString(Encoding.ASCII));
            if (application == null)
                return new List<ServiceTag> { new ServiceTag(129, new[] { ServiceTag.Of(16, (ushort)ERROR.NoObject) }) };
            uint uiSession = _uiNextSession++;
            _appSessions[uiSession] = application;
            AddLog(LogSeverity.Information, 1, string.Format("Client logged in to application {0}, session {1}", application.Name, uiSession));
            return new List<ServiceTag>
            {
                new ServiceTag(129, new[] { ServiceTag.Of(16, (ushort)ERROR.Ok, uiSession, application.CodeGuid.ToByteArray(), application.DataGuid.ToByteArray()) })
            };
        }

        /// <summary>Ends the application session of tag 0; the breakpoints set in it are removed.</summary>
        private List<ServiceTag> LogoutFromApplication(List<ServiceTag> tags)
        {
            SimulatedApplication application = ApplicationOfSession(tags.FirstOrDefault(t => t.Id == 0));
            if (application != null)
            {
                application.Breakpoints.Clear();
                _appSessions.Remove(BitConverter.ToUInt32(tags.First(t => t.Id == 0).Data, 0));
            }
            return new List<ServiceTag>();
        }

        /// <summary>
        /// Sets a breakpoint in the code of the application of the session (tag 17): tag 18 holds the
        /// area, the number of successors, the temporary flag and the address.
        /// </summary>
        private List<ServiceTag> SetBreakpoint(List<ServiceTag> tags)
        {
            ServiceTag selector = tags.FirstOrDefault(t => t.Id == 129);
            SimulatedApplication application = selector == null ? null : ApplicationOfSession(selector[17]);
            ServiceTag address = selector == null ? null : selector[18];
            if (application == null || address == null)
                return new List<ServiceTag> { ServiceTag.Of(TAG_UNSUPPORTED, (ushort)ERROR.AppBPBreakpointNotSet) };
            BinaryReader reader = address.OpenData();
            ushort usArea = reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadInt32();
            application.Breakpoints.Add(Tuple.Create(usArea, reader.ReadUInt32()));
            return new List<ServiceTag>();
        }

        /// <summary>Removes the breakpoint at the area and offset of tag 3 from the application of the session (tag 1).</summary>
        private List<ServiceTag> RemoveBreakpoint(List<ServiceTag> tags)
        {
            ServiceTag selector = tags.FirstOrDefault(t => t.Id == 0x81);
            SimulatedApplication application = selector == null ? null : ApplicationOfSession(selector[1]);
            ServiceTag address = selector == null ? null : selector[3];
            bool bRemoved = false;
            if (application != null && address != null)
            {
                BinaryReader reader = address.OpenData();
                bRemoved = application.Breakpoints.Remove(Tuple.Create(reader.ReadUInt16(), reader.ReadUInt32()));
            }
            return new List<ServiceTag> { ServiceTag.Of(4, (ushort)(bRemoved ? ERROR.Ok : ERROR.NoObject)) };
        }

        private SimulatedApplication ApplicationOfSession(ServiceTag session)
        {
            SimulatedApplication application;
            if (session == null || session.Data.Length < 4 || !_appSessions.TryGetValue(BitConverter.ToUInt32(session.Data, 0), out application))
                return null;
            return application;
        }

        private List<ServiceTag> ApplicationNames()
        {
            return new List<ServiceTag> { new ServiceTag(129, Applications.Select(a => ServiceTag.Of(3, a.Name))) };
        }

        private List<ServiceTag> ApplicationStates()
        {
            return new List<ServiceTag> { new ServiceTag(129, Applications.Select(a => ServiceTag.Of(4, (byte)a.State, a.Name))) };
        }

        private List<ServiceTag> LogEntries(List<ServiceTag> tags)
        {
            ServiceTag since = tags.FirstOrDefault(t => t.Id == 0x13);
            long lSince = since == null ? 0 : BitConverter.ToInt64(since.Data, 0);
            return _log.Where(e => e.TimeStamp.Ticks > lSince).Select(e => new ServiceTag(0x81, new[]
            {
                ServiceTag.Of(0x20, e.TimeStamp.Ticks),
                ServiceTag.Of(0x21, (uint)e.Severity),
                ServiceTag.Of(0x22, e.ComponentId),
                ServiceTag.Of(0x23, 0u),
                ServiceTag.Of(0x24, 0),
                ServiceTag.Of(0x25, e.Text)
            })).ToList();
        }

        private static string ComponentName(uint uiComponentId)
        {
            return uiComponentId == 1 ? "CmpDevice" : uiComponentId == 2 ? "CmpPlcShell" : "Cmp" + uiComponentId;
        }

        /// <summary>The PLC shell: "help" lists the commands, "rtsinfo" tells the identity of the device,
        /// "mem area offset length" dumps memory.</summary>
        private List<ServiceTag> Shell(List<ServiceTag> tags)
        {
            ServiceTag command = tags.FirstOrDefault(t => t.Id == 0x10);
            string stCommand = command == null ? string.Empty : command.ReadString(Encoding.ASCII).Trim();
            string[] words = stCommand.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string stReply;
            if (words.Length == 0 || words[0] == "help")
                stReply = "help: list the commands\nrtsinfo: the identity of the device\nmem <area> <offset> <length>: dump memory";
            else if (words[0] == "rtsinfo")
                stReply = string.Format("{0} ({1}), node {2}, version {3:X8}", DeviceName, VendorName, NodeName, TargetVersion);
            else if (words[0] == "mem" && words.Length == 4)
            {
                byte[] memory = Area(ushort.Parse(words[1]));
                int nOffset = int.Parse(words[2]);
                int nLength = Math.Min(int.Parse(words[3]), memory.Length - nOffset);
                stReply = BitConverter.ToString(memory, nOffset, Math.Max(0, nLength));
            }
            else
                stReply = "Unknown command: " + words[0];
            AddLog(LogSeverity.Information, 2, "PLC shell: " + stCommand);
            return new List<ServiceTag> { ServiceTag.Of(0x20, stReply) };
        }

        /// <summary>
        /// Reads the expressions of a monitoring request. The list holds an id (the low 14 bits)
        /// with a size code above it (1, 2 or 4 bytes, or 0 when the size follows as 4 bytes), the
        /// length of the byte code and the byte code; the second form holds a complex tag per
        /// expression. The reply holds the id and the value of each.
        /// </summary>
        private List<ServiceTag> Read(List<ServiceTag> tags)
        {
            MemoryStream result = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(result);
            ServiceTag list = tags.FirstOrDefault(t => t.Id == (uint)Monitoring2Tags.ReadExpressionList);
            if (list != null)
            {
                BinaryReader reader = list.OpenData();
                while (reader.BaseStream.Length - reader.BaseStream.Position >= 4)
                {
                    ushort usIdWithSize = reader.ReadUInt16();
                    if (usIdWithSize == 0)
                        break;
                    int nSizeCode = usIdWithSize >> Monitoring2Constants.MonitoringID_BitflagsOffset;
                    int nSize = nSizeCode == 0 ? (int)reader.ReadUInt32() : nSizeCode == 3 ? 4 : nSizeCode;
                    byte[] byteCode = reader.ReadBytes(reader.ReadUInt16());
                    writer.Write((ushort)(usIdWithSize & Monitoring2Constants.MonitoringID_SizeFlagMask));
                    writer.Write(Execute(byteCode, nSize, null));
                }
            }
            ServiceTag list2 = tags.FirstOrDefault(t => t.Id == (uint)Monitoring2Tags.ReadExpressionList2);
            if (list2 != null)
            {
                foreach (ServiceTag expression in list2.Children.Where(t => t.Id == (uint)Monitoring2Tags.ReadExpression))
                {
                    ushort usId = BitConverter.ToUInt16(expression[(uint)ReadExpInfoTags.ExpId].Data, 0);
                    int nSize = (int)BitConverter.ToUInt32(expression[(uint)ReadExpInfoTags.AddrInfoBytes].Data, 0);
                    int nCodeLength = BitConverter.ToUInt16(expression[(uint)ReadExpInfoTags.AddrInfoLength].Data, 0);
                    byte[] byteCode = expression[(uint)ReadExpInfoTags.AddrInfoData].Data.Take(nCodeLength).ToArray();
                    byte[] value = Execute(byteCode, nSize, null);
                    writer.Write(usId);
                    writer.Write(value.Length);
                    writer.Write(value);
                }
            }
            writer.Flush();
            return new List<ServiceTag> { new ServiceTag((uint)MonitoringTags.VariableResult, result.ToArray()) };
        }

        /// <summary>
        /// Writes or forces the values of a request: each entry is the way the value is applied,
        /// the length and the bytes of the value, the length of the byte code and the byte code.
        /// </summary>
        private List<ServiceTag> Write(List<ServiceTag> tags, bool bForce)
        {
            ServiceTag list = tags.FirstOrDefault(t => t.Id == (uint)Monitoring2Tags.ExpressionList);
            if (list != null)
            {
                BinaryReader reader = list.OpenData();
                while (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
                {
                    Monitoring2EntityCreationMode mode = (Monitoring2EntityCreationMode)reader.ReadUInt16();
                    byte[] value = reader.ReadBytes((int)reader.ReadUInt32());
                    int nCodeLength = reader.ReadUInt16();
                    if (nCodeLength == 0)
                        break;
                    byte[] byteCode = reader.ReadBytes(nCodeLength);
                    Execute(byteCode, value.Length, mode == Monitoring2EntityCreationMode.ForceOld || mode == Monitoring2EntityCreationMode.ForceOldRestore ? null : value);
                    if (bForce)
                        Force(byteCode, mode);
                }
            }
            return new List<ServiceTag>();
        }

        private void Force(byte[] byteCode, Monitoring2EntityCreationMode mode)
        {
            string stKey = BitConverter.ToUInt16(byteCode, 1) + ":" + BitConverter.ToInt32(byteCode, 3);
            if (mode == Monitoring2EntityCreationMode.Force)
                _forces[stKey] = byteCode;
            else
                _forces.Remove(stKey);
        }

        /// <summary>
        /// Runs one monitoring byte code: the operation, the area, the offset and the size (or the
        /// bit). A read returns the value; a write stores the value given.
        /// </summary>
        private byte[] Execute(byte[] byteCode, int nSize, byte[] value)
        {
            byte byOperation = byteCode[0];
            byte[] memory = Area(BitConverter.ToUInt16(byteCode, 1));
            int nOffset = BitConverter.ToInt32(byteCode, 3);
            bool bBit = byOperation == OP_READ_BIT || byOperation == OP_WRITE_BIT || byOperation == OP_FORCE_BIT;
            if (bBit)
            {
                int nBit = byteCode[7];
                if (value != null && byOperation != OP_READ_BIT)
                    memory[nOffset] = (byte)(value[0] != 0 ? memory[nOffset] | (1 << nBit) : memory[nOffset] & ~(1 << nBit));
                return new[] { (byte)((memory[nOffset] >> nBit) & 1) };
            }
            int nLength = BitConverter.ToInt32(byteCode, 7);
            if (value != null && byOperation != OP_READ)
                Array.Copy(value, 0, memory, nOffset, Math.Min(nLength, value.Length));
            byte[] result = new byte[nSize];
            Array.Copy(memory, nOffset, result, 0, Math.Min(nSize, nLength));
            return result;
        }

        private void AddLog(LogSeverity severity, uint uiComponentId, string stText)
        {
            DateTime now = DateTime.UtcNow;
            if (_log.Count > 0 && now <= _log[_log.Count - 1].TimeStamp)
                now = _log[_log.Count - 1].TimeStamp.AddTicks(1);
            _log.Add(new SimulatedLogEntry(now, severity, uiComponentId, stText));
        }

        /// <summary>The PROFINET IO devices on the controller's network.</summary>
        public IList<SimulatedProfinetStation> ProfinetStations { get; private set; }

        /// <summary>The scan of the PROFINET network: a complex tag a station, its connector type in tag 0, then the tags of its answer.</summary>
        private List<ServiceTag> ProfinetScan()
        {
            return ProfinetStations.Select(s => new ServiceTag(0x81, new[] { ServiceTag.Of(0, (ushort)s.ModuleType) }
                .Concat(s.ScanTags().Select(t => new ServiceTag(t.Key, t.Value))))).ToList();
        }

        /// <summary>
        /// The device scan of a bus below the root device of the request (tag 129, its tag 4 the
        /// connector type first): the result 0 in tag 1, and for a PROFINET controller (80) the
        /// stations on its network as the PROFINET scan lists them; other buses have no modules here.
        /// </summary>
        private List<ServiceTag> ScanModules(List<ServiceTag> tags)
        {
            ServiceTag request = tags.FirstOrDefault(t => t.Id == 129);
            ServiceTag root = request == null ? null : request[4];
            List<ServiceTag> reply = new List<ServiceTag> { ServiceTag.Of(1, (ushort)0) };
            if (root != null && root.Data.Length >= 2 && BitConverter.ToUInt16(root.Data, 0) == 80)
                reply.AddRange(ProfinetScan());
            return reply;
        }

        /// <summary>
        /// Names the station of the MAC address block (11) with the name (10), IP address (12) and
        /// subnet mask (13) blocks of the request; the result (0, or 1 for no such station) in tag 1.
        /// </summary>
        private List<ServiceTag> ProfinetNominate(List<ServiceTag> tags)
        {
            ServiceTag request = tags.FirstOrDefault(t => t.Id == 129);
            Dictionary<int, byte[]> blocks = new Dictionary<int, byte[]>();
            foreach (ServiceTag block in request == null ? new List<ServiceTag>() : request.Children.Where(t => t.Id == 3))
            {
                BinaryReader reader = block.OpenData();
                int nBlock = reader.ReadInt32();
                reader.ReadUInt16();
                reader.ReadUInt16();
                blocks[nBlock] = reader.ReadBytes(block.Data.Length - 8);
            }
            byte[] mac;
            SimulatedProfinetStation station = blocks.TryGetValue(11, out mac) ? ProfinetStations.FirstOrDefault(s => s.Mac.SequenceEqual(mac.Take(6))) : null;
            if (station == null)
                return new List<ServiceTag> { ServiceTag.Of(1, (ushort)1) };
            if (blocks.ContainsKey(10))
                station.StationName = new ServiceTag(0, blocks[10]).ReadString(Encoding.ASCII);
            if (blocks.ContainsKey(12))
                station.IPAddress = blocks[12].Take(4).ToArray();
            if (blocks.ContainsKey(13))
                station.SubnetMask = blocks[13].Take(4).ToArray();
            AddLog(LogSeverity.Information, 80, string.Format("PROFINET station {0} nominated", station.StationName));
            return new List<ServiceTag> { ServiceTag.Of(1, (ushort)0) };
        }

        /// <summary>
        /// A fieldbus service for the station of an IP address: tag 129 holds in tag 1 the module
        /// instance, the address, the reference number and the service, in tag 3 its data. The
        /// reply carries the reference number (2) and the answer (4); a station that is not on the
        /// network is answered with error 770.
        /// </summary>
        private List<ServiceTag> ProfinetService(List<ServiceTag> tags)
        {
            ServiceTag request = tags.FirstOrDefault(t => t.Id == 129);
            ServiceTag header = request == null ? null : request[1];
            if (header == null)
                return new List<ServiceTag> { ServiceTag.Of(TAG_UNSUPPORTED, (ushort)ERROR.NotSupported) };
            BinaryReader reader = header.OpenData();
            reader.ReadUInt32();
            uint uiAddress = reader.ReadUInt32();
            byte[] referenceNumber = reader.ReadBytes(16);
            byte byService = reader.ReadByte();
            ServiceTag data = request[3];
            BinaryReader input = new BinaryReader(new MemoryStream(data == null ? new byte[0] : data.Data));
            SimulatedProfinetStation station;
            byte[] answer;
            switch (byService)
            {
                case 4:
                case 5:
                    answer = ProfinetRecord(ProfinetStations.FirstOrDefault(s => s.Address == uiAddress), input, byService == 5);
                    break;
                case 2:
                case 3:
                    station = ProfinetStations.FirstOrDefault(s => s.Address == uiAddress);
                    if (station == null)
                        return new List<ServiceTag> { ServiceTag.Of(0xFF7F, (ushort)770) };
                    input.ReadUInt32();
                    ushort usSlot = input.ReadUInt16(), usSubslot = input.ReadUInt16();
                    Predicate<SimulatedProfinetStation.Alarm> ofSubmodule = a => a.Slot == usSlot && (usSubslot == 0 || a.Subslot == usSubslot);
                    if (byService == 3)
                    {
                        station.Alarms.RemoveAll(ofSubmodule);
                        answer = new byte[0];
                    }
                    else
                        answer = ProfinetAlarms(station, station.Alarms.FindAll(ofSubmodule));
                    break;
                case 6:
                    byte[] mac = input.ReadBytes(6);
                    station = ProfinetStations.FirstOrDefault(s => s.Mac.SequenceEqual(mac));
                    if (station != null)
                        station.ResetToFactory();
                    answer = ServiceTag.Of(0, station == null ? 0xC00C0032 : 0u, 0u).Data;
                    break;
                default:
                    return new List<ServiceTag> { ServiceTag.Of(0xFF7F, (ushort)770) };
            }
            return new List<ServiceTag> { new ServiceTag(129, new[] { ServiceTag.Of(2, referenceNumber), new ServiceTag(4, answer) }) };
        }

        /// <summary>
        /// Reads or writes a data record of a station (big-endian answer: the stack status, the
        /// command, the PNIO status, the API, for a read the data length, the slot, subslot and
        /// index, two additional values, for a read a reserved word and the data). A station
        /// that is not on the network gets the stack status "not projected" (0xC00C0032); a read of
        /// a record it does not hold the PNIO status "invalid index" (0xDE80B000).
        /// </summary>
        private byte[] ProfinetRecord(SimulatedProfinetStation station, BinaryReader input, bool bWrite)
        {
            uint uiApi = input.ReadUInt32();
            byte[] data = null;
            int nLength = bWrite ? input.ReadInt32() : 0;
            ushort usSlot = input.ReadUInt16(), usSubslot = input.ReadUInt16(), usIndex = input.ReadUInt16();
            string stKey = SimulatedProfinetStation.RecordKey(uiApi, usSlot, usSubslot, usIndex);
            uint uiStatus = 0, uiPnio = 0;
            if (station == null)
                uiStatus = 0xC00C0032;
            else if (bWrite)
                station.Records[stKey] = input.ReadBytes(nLength);
            else if (!station.Records.TryGetValue(stKey, out data))
                uiPnio = 0xDE80B000;
            data = data ?? new byte[0];
            var writer = new SimulatedProfinetStation.BigEndianWriter();
            writer.Write(uiStatus);
            writer.Write(bWrite ? 5u : 4u);
            writer.Write(uiPnio);
            writer.Write(uiApi);
            if (!bWrite)
                writer.Write((uint)data.Length);
            writer.Write(usSlot);
            writer.Write(usSubslot);
            writer.Write(usIndex);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            if (!bWrite)
            {
                writer.Write((ushort)0);
                writer.Write(data);
            }
            return writer.ToArray();
        }

        /// <summary>
        /// The alarms: their count, then each with its time (seconds since 1970), its item length,
        /// version 1.0, type, API 0, slot, subslot, module and submodule ident, specifier, user
        /// structure identifier and up to 36 bytes of data.
        /// </summary>
        private static byte[] ProfinetAlarms(SimulatedProfinetStation station, List<SimulatedProfinetStation.Alarm> alarms)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((ushort)alarms.Count);
            foreach (SimulatedProfinetStation.Alarm alarm in alarms)
            {
                SimulatedProfinetStation.Submodule submodule = station.Submodules.FirstOrDefault(s => s.Slot == alarm.Slot && s.Subslot == alarm.Subslot);
                byte[] data = (alarm.Data ?? new byte[0]).Take(36).ToArray();
                writer.Write((uint)(alarm.Time - new DateTime(1970, 1, 1)).TotalSeconds);
                writer.Write((byte)0);
                writer.Write((byte)1);
                writer.Write((ushort)(0x1C + data.Length));
                writer.Write((byte)1);
                writer.Write((byte)0);
                writer.Write(alarm.AlarmType);
                writer.Write(0u);
                writer.Write(alarm.Slot);
                writer.Write(alarm.Subslot);
                writer.Write(submodule == null ? 0u : submodule.ModuleIdent);
                writer.Write(submodule == null ? 0u : submodule.SubmoduleIdent);
                writer.Write(alarm.Specifier);
                writer.Write(alarm.UserStructIdentifier);
                writer.Write(data);
                writer.Write(new byte[36 - data.Length]);
            }
            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>The slaves on the buses of the controller's EtherCAT masters.</summary>
        public IList<SimulatedEthercatSlave> EthercatSlaves { get; private set; }

        /// <summary>
        /// A service of an EtherCAT master for one of its slaves: tag 129 holds in tag 1 the master's
        /// instance, the slave's address, the reference number and the service, in tag 3 its data.
        /// The reply carries the reference number (2) and the answer (4); a service the controller
        /// does not know gets the state 0x0301.
        /// </summary>
        private List<ServiceTag> EthercatService(List<ServiceTag> tags)
        {
            ServiceTag request = tags.FirstOrDefault(t => t.Id == 0x81);
            ServiceTag header = request == null ? null : request[1];
            if (header == null)
                return new List<ServiceTag> { ServiceTag.Of(TAG_UNSUPPORTED, (ushort)ERROR.NotSupported) };
            BinaryReader reader = header.OpenData();
            uint uiInstance = reader.ReadUInt32();
            ushort usAddress = reader.ReadUInt16();
            byte[] referenceNumber = reader.ReadBytes(16);
            ETCOnlineServiceType service = (ETCOnlineServiceType)reader.ReadByte();
            ServiceTag data = request[3];
            BinaryReader input = new BinaryReader(new MemoryStream(data == null ? new byte[0] : data.Data));
            SimulatedEthercatSlave slave = EthercatSlaves.FirstOrDefault(s => s.MasterInstance == uiInstance && s.Address == usAddress);
            byte[] answer = new byte[0];
            switch (service)
            {
                case ETCOnlineServiceType.CoE:
                    answer = EthercatSdo(slave, input);
                    break;
                case ETCOnlineServiceType.FoEDownload:
                case ETCOnlineServiceType.FoEUpload:
                case ETCOnlineServiceType.EEPROMDownload:
                case ETCOnlineServiceType.EEPROMUpload:
                    answer = EthercatFile(slave, usAddress, service, input);
                    break;
                case ETCOnlineServiceType.opModeSDO:
                    if (slave != null)
                        slave.OpMode = (EtcOpModes)input.ReadByte();
                    break;
                case ETCOnlineServiceType.SetAliasAddress:
                    if (slave != null)
                        slave.AliasAddress = input.ReadUInt16();
                    break;
                case ETCOnlineServiceType.ETC_SERVICE_MAILBOX_WRITE:
                    // The slaves have no mailbox protocols beyond SDO access: the mailbox type 0xFF of a failed mailbox.
                    answer = new byte[] { 0xFF, 0, 0, 0 };
                    break;
                default:
                    return new List<ServiceTag> { ServiceTag.Of(0xFF7F, (ushort)0x0301) };
            }
            return new List<ServiceTag> { new ServiceTag(0x81, new[] { ServiceTag.Of(2, referenceNumber), new ServiceTag(4, answer) }) };
        }

        /// <summary>
        /// Reads or writes an entry of the slave's object dictionary (the command, a spare byte, the
        /// index, the subindex, a spare byte, the total size, the offset and size of the packet and
        /// its bytes), up to 255 bytes a packet; the answer has the same layout. An entry that does
        /// not exist is answered with the abort code of a missing object (0x06020000) or subindex
        /// (0x06090011), a slave that is not on the bus with a timeout (0x05040000).
        /// </summary>
        private static byte[] EthercatSdo(SimulatedEthercatSlave slave, BinaryReader input)
        {
            byte byCommand = input.ReadByte();
            input.ReadByte();
            ushort usIndex = input.ReadUInt16();
            byte bySubIndex = input.ReadByte();
            input.ReadByte();
            ushort usTotal = input.ReadUInt16();
            ushort usOffset = input.ReadUInt16();
            byte[] packet = input.ReadBytes(input.ReadByte());
            uint uiKey = SimulatedEthercatSlave.ObjectKey(usIndex, bySubIndex);
            byte[] value = null;
            uint uiAbort = 0;
            if (slave == null)
                uiAbort = 0x05040000;
            else if (!slave.Objects.TryGetValue(uiKey, out value))
                uiAbort = slave.Objects.Keys.Any(k => k >> 8 == usIndex) ? 0x06090011u : 0x06020000u;
            if (uiAbort != 0)
                return SdoAnswer(SDO_ERROR, usIndex, bySubIndex, 4, 0, BitConverter.GetBytes(uiAbort));
            if (byCommand == SDO_WRITE)
            {
                if (usOffset == 0)
                    value = new byte[usTotal];
                Array.Copy(packet, 0, value, usOffset, Math.Max(0, Math.Min(packet.Length, value.Length - usOffset)));
                slave.Objects[uiKey] = value;
                return SdoAnswer(SDO_WRITE_RESPONSE, usIndex, bySubIndex, usTotal, usOffset, new byte[0]);
            }
            return SdoAnswer(SDO_READ_RESPONSE, usIndex, bySubIndex, (ushort)value.Length, usOffset, value.Skip(usOffset).Take(255).ToArray());
        }

        private static byte[] SdoAnswer(byte byCommand, ushort usIndex, byte bySubIndex, ushort usTotal, ushort usOffset, byte[] packet)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(byCommand);
            writer.Write((byte)0);
            writer.Write(usIndex);
            writer.Write(bySubIndex);
            writer.Write((byte)0);
            writer.Write(usTotal);
            writer.Write(usOffset);
            writer.Write((byte)packet.Length);
            writer.Write(packet);
            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>
        /// Writes or reads a file of the slave (FoE) or its EEPROM: the request holds the file name
        /// (81 bytes and fill), the password, the response byte and fill, the total size and the
        /// packet's offset, for a download the packet's size and bytes. The answer repeats the name
        /// block, then the packet's length, the response and fill, the total size, the offset, the
        /// packet's size and bytes (up to 1000 a packet). A file the slave does not hold is FoE
        /// error 1 (not found), a slave that is not on the bus error 0 with a text.
        /// </summary>
        private static byte[] EthercatFile(SimulatedEthercatSlave slave, ushort usAddress, ETCOnlineServiceType service, BinaryReader input)
        {
            byte[] nameBlock = input.ReadBytes(84);
            string stName = new ServiceTag(0, nameBlock).ReadString(Encoding.ASCII);
            input.ReadUInt32();
            input.ReadBytes(4);
            uint uiTotal = input.ReadUInt32();
            uint uiOffset = input.ReadUInt32();
            bool bEeprom = service == ETCOnlineServiceType.EEPROMDownload || service == ETCOnlineServiceType.EEPROMUpload;
            byte[] content;
            if (slave == null)
                return FileError(nameBlock, 0, "No slave at address " + usAddress);
            if (service == ETCOnlineServiceType.FoEDownload || service == ETCOnlineServiceType.EEPROMDownload)
            {
                byte[] packet = input.ReadBytes(input.ReadUInt16());
                content = bEeprom ? slave.Eeprom : slave.Files.ContainsKey(stName) ? slave.Files[stName] : null;
                if (uiOffset == 0 || content == null)
                    content = new byte[uiTotal];
                Array.Copy(packet, 0, content, uiOffset, Math.Max(0, Math.Min(packet.Length, content.Length - (int)uiOffset)));
                if (bEeprom)
                    slave.Eeprom = content;
                else
                    slave.Files[stName] = content;
                return FileAnswer(nameBlock, FILE_WRITE_RESPONSE, uiTotal, uiOffset, new byte[0]);
            }
            if (bEeprom)
                content = slave.Eeprom.Take((int)uiTotal).ToArray();
            else if (!slave.Files.TryGetValue(stName, out content))
                return FileError(nameBlock, 1, string.Empty);
            return FileAnswer(nameBlock, FILE_READ_RESPONSE, (uint)content.Length, uiOffset, content.Skip((int)uiOffset).Take(1000).ToArray());
        }

        private static byte[] FileError(byte[] nameBlock, uint uiError, string stText)
        {
            byte[] error = BitConverter.GetBytes(uiError).Concat(Encoding.ASCII.GetBytes(stText)).ToArray();
            return FileAnswer(nameBlock, FILE_ERROR_RESPONSE, (uint)error.Length, 0, error);
        }

        private static byte[] FileAnswer(byte[] nameBlock, byte byResponse, uint uiTotal, uint uiOffset, byte[] packet)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(nameBlock);
            writer.Write(new byte[84 - nameBlock.Length]);
            writer.Write((uint)packet.Length);
            writer.Write(byResponse);
            writer.Write(new byte[3]);
            writer.Write(uiTotal);
            writer.Write(uiOffset);
            writer.Write((ushort)packet.Length);
            writer.Write(packet);
            writer.Flush();
            return stream.ToArray();
        }
    }
}
