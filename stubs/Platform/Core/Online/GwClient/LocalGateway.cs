// Stand-in for the gateway service of this machine, which the gateway's native client library
// (stubs/GWClient) reaches over TCP: it listens on 127.0.0.1 only, at the port the setting
// ELREVIA_GATEWAY_PORT names, else at 11740 (if that port is taken, at a free one, which it then
// sets as ELREVIA_GATEWAY_PORT of this process). It lists the simulated devices of this process as
// its nodes, opens channels to them and hands each request of a channel to its device.
// A request is a length (4 bytes), a command (1 byte) and its data; a reply a length, an error code
// (2 bytes, an ERROR) and its data, little endian. Commands: 1 the nodes (count, then of each the
// address bytes, node, device and vendor name, target type, id and version), 2 open a channel to
// an address (channel, buffer size, byte order), 3 send a request on a channel (the reply),
// 4 close a channel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    [SystemInterface("PELTELOR.ElreVia.Core.Online.GwClient.LocalGateway")]
    public class LocalGateway : ISystemInstanceRequiresInitialization
    {
        public const string PORT_SETTING = "ELREVIA_GATEWAY_PORT";
        public const int DEFAULT_PORT = 11740;
        private const int BUFFER_SIZE = 0x10000;

        private TcpListener _listener;
        private readonly Dictionary<uint, SimulatedDevice> _channels = new Dictionary<uint, SimulatedDevice>();
        private uint _nextChannel;

        /// <summary>The port it listens at; 0 before it listens.</summary>
        public int Port { get; private set; }

        public void OnAllSystemInstancesAvailable()
        {
            Start();
        }

        /// <summary>Listens (once) at the port of the setting, else at the default or a free one.</summary>
        public void Start()
        {
            lock (this)
            {
                if (_listener != null)
                    return;
                string stSetting = Environment.GetEnvironmentVariable(PORT_SETTING);
                int nPort;
                if (int.TryParse(stSetting, out nPort) && nPort > 0)
                {
                    _listener = Listen(nPort);
                }
                else
                {
                    try
                    {
                        _listener = Listen(DEFAULT_PORT);
                    }
                    catch (SocketException)
                    {
                        _listener = Listen(0);
                        Environment.SetEnvironmentVariable(PORT_SETTING, ((IPEndPoint)_listener.LocalEndpoint).Port.ToString());
                    }
                }
                Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
                _listener.BeginAcceptTcpClient(Accept, null);
            }
        }

        private static TcpListener Listen(int nPort)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, nPort);
            listener.Start();
            return listener;
        }

        /// <summary>Serves a client that connected, on a thread of its own, and waits for the next (no thread waits for one).</summary>
        private void Accept(IAsyncResult result)
        {
            TcpClient client;
            try
            {
                client = _listener.EndAcceptTcpClient(result);
            }
            catch (Exception)
            {
                return;
            }
            client.NoDelay = true;
            Thread thread = new Thread(() => Serve(client)) { IsBackground = true, Name = "Local gateway connection" };
            thread.Start();
            _listener.BeginAcceptTcpClient(Accept, null);
        }

        /// <summary>Answers the requests of one client until it disconnects.</summary>
        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                BinaryReader reader = new BinaryReader(stream);
                BinaryWriter writer = new BinaryWriter(stream);
                while (true)
                {
                    byte[] request;
                    try
                    {
                        int nLength = reader.ReadInt32();
                        request = reader.ReadBytes(nLength);
                        if (request.Length < nLength || nLength < 1)
                            return;
                    }
                    catch (IOException)
                    {
                        return;
                    }
                    MemoryStream reply = new MemoryStream();
                    ERROR error = Answer(request, new BinaryWriter(reply));
                    writer.Write((int)reply.Length + 2);
                    writer.Write((ushort)error);
                    writer.Write(reply.ToArray());
                    writer.Flush();
                }
            }
        }

        private ERROR Answer(byte[] request, BinaryWriter reply)
        {
            BinaryReader data = new BinaryReader(new MemoryStream(request, 1, request.Length - 1));
            switch (request[0])
            {
                case 1:
                    IList<SimulatedDevice> devices = SimulatedDevice.All;
                    reply.Write((ushort)devices.Count);
                    foreach (SimulatedDevice device in devices)
                    {
                        byte[] address = AddressBytes(device.Address);
                        reply.Write((ushort)address.Length);
                        reply.Write(address);
                        foreach (string st in new[] { device.NodeName, device.DeviceName, device.VendorName })
                        {
                            byte[] text = Encoding.UTF8.GetBytes(st ?? string.Empty);
                            reply.Write((ushort)text.Length);
                            reply.Write(text);
                        }
                        reply.Write(device.TargetType);
                        reply.Write(device.TargetId);
                        reply.Write(device.TargetVersion);
                    }
                    return ERROR.Ok;
                case 2:
                    SimulatedDevice found = SimulatedDevice.Find(SimulatedDevice.AddressFromBytes(data.ReadBytes(data.ReadUInt16())));
                    if (found == null)
                        return ERROR.NetNoRoute;
                    uint uiChannel;
                    lock (_channels)
                    {
                        uiChannel = ++_nextChannel;
                        _channels.Add(uiChannel, found);
                    }
                    reply.Write(uiChannel);
                    reply.Write((uint)BUFFER_SIZE);
                    reply.Write(ENDIANNESS.LITTLE);
                    return ERROR.Ok;
                case 3:
                    SimulatedDevice target;
                    lock (_channels)
                        _channels.TryGetValue(data.ReadUInt32(), out target);
                    if (target == null)
                        return ERROR.CHCChInvalid;
                    byte[] answer;
                    try
                    {
                        answer = target.Process(data.ReadBytes(request.Length - 5));
                    }
                    catch (Exception)
                    {
                        return ERROR.CHSReqNotHandled;
                    }
                    if (answer.Length > BUFFER_SIZE)
                        return ERROR.NetMsgSize;
                    reply.Write(answer);
                    return ERROR.Ok;
                case 4:
                    lock (_channels)
                        return _channels.Remove(data.ReadUInt32()) ? ERROR.Ok : ERROR.CHCChInvalid;
                default:
                    return ERROR.NotSupported;
            }
        }

        /// <summary>"hhhh.hhhh" as two bytes a component, high byte first (as SimulatedDevice.AddressFromBytes reads them).</summary>
        private static byte[] AddressBytes(string stAddress)
        {
            return stAddress.Split('.').SelectMany(st =>
            {
                ushort us = Convert.ToUInt16(st, 16);
                return new[] { (byte)(us >> 8), (byte)us };
            }).ToArray();
        }
    }
}
