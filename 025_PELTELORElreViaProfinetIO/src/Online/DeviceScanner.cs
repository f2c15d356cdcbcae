/*
 * Scans a controller's PROFINET network and turns each answering station into a PNScanInfo. Scan
 * gets the scan service from the platform's instance factory and connects it to the root device.
 * It opens service group 80, parses the answer into scan connectors and disconnects, then converts
 * each connector with GetScanInfo. GetScanInfo reads a connector's tag-to-bytes map by tag number:
 * names are read as ASCII, addresses are copied into fixed-length arrays, and numbers are read as
 * big-endian unsigned values. A missing tag gives an empty string, an all-zero array or 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// Scans the PROFINET network of a controller through the platform's scan service and reads
    /// the identification that each station answered (its DCP data and, when the station sent it,
    /// its real identification data).
    /// </summary>
    internal class DeviceScanner
    {
        /// <summary>The scan service group of PROFINET.</summary>
        internal const int ServiceGroup = 80;

        /// <summary>The tags of a station's scan answer.</summary>
        internal const ushort TagStationName = 1;
        internal const ushort TagStationType = 2;
        internal const ushort TagMac = 3;
        internal const ushort TagIPAddress = 4;
        internal const ushort TagSubnetMask = 5;
        internal const ushort TagDefaultGateway = 6;
        internal const ushort TagVendorId = 7;
        internal const ushort TagDeviceId = 8;
        internal const ushort TagIdentNr = 9;
        internal const ushort TagIdentData = 10;
        internal const ushort TagDataExchange = 11;

        /// <summary>The stations on the controller's network; throws when the controller cannot be reached.</summary>
        internal List<PNScanInfo> Scan(IDeviceObject rootDevice)
        {
            // The using block disposes the service on every path, also when the connect fails and
            // the exception is thrown.
            using (ICustomScanService service = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ICustomScanService).FullName) as ICustomScanService)
            {
                if (service == null || !service.Connect(rootDevice))
                    throw new OnlineManagerException("Unable to connect");
                List<IScanConnector> connectors = service.ParseScanResult(service.OpenScanService(ServiceGroup));
                // Disconnect runs only after parsing has succeeded. If opening or parsing throws,
                // the service is still disposed but not disconnected.
                service.Disconnect();
                List<PNScanInfo> result = new List<PNScanInfo>();
                foreach (IScanConnector connector in connectors)
                    result.Add(GetScanInfo(connector));
                return result;
            }
        }

        /// <summary>
        /// The station's identification from the tags of its answer (numbers big-endian, names
        /// ASCII); a missing address is all zero.
        /// </summary>
        internal static PNScanInfo GetScanInfo(IScanConnector connector)
        {
            PNScanInfo info = new PNScanInfo();
            info.deviceType = connector.ModuleType;
            info.StationName = Text(connector, TagStationName);
            info.StationType = Text(connector, TagStationType);
            info.Mac = Bytes(connector, TagMac, 6);
            info.IPAddress = Bytes(connector, TagIPAddress, 4);
            info.SubnetMask = Bytes(connector, TagSubnetMask, 4);
            info.DefaultGateway = Bytes(connector, TagDefaultGateway, 4);
            info.iVendorId = (int)Number(connector, TagVendorId);
            info.iProductID = (int)Number(connector, TagDeviceId);
            // A missing tag and an ident number of 0 both make Number return 0, so this flag tells
            // them apart.
            info.hasIdentNr = connector.Tags.ContainsKey(TagIdentNr);
            info.IdentNr = Number(connector, TagIdentNr);
            // Any nonzero value counts as data exchange, and a missing tag gives false.
            info.dataExchange = Number(connector, TagDataExchange) != 0;
            byte[] identData;
            if (connector.Tags.TryGetValue(TagIdentData, out identData))
            {
                info.identDataBytes = identData;
                // The identification data is kept both as raw bytes and parsed, and the parse
                // reads it big-endian.
                info.IdentData = RealIdentificationData.Read(new ByteData(identData, TargetByteOrder.BigEndian));
            }
            return info;
        }

        private static string Text(IScanConnector connector, ushort tag)
        {
            byte[] data;
            // Every byte of the tag is decoded as an ASCII character, with no handling of any
            // terminator.
            return connector.Tags.TryGetValue(tag, out data) ? Encoding.ASCII.GetString(data) : string.Empty;
        }

        private static byte[] Bytes(IScanConnector connector, ushort tag, int length)
        {
            byte[] data;
            // For example, a MAC tag of 4 bytes fills the first four bytes and the last two stay
            // 0. A tag longer than the length is cut off.
            byte[] result = new byte[length];
            if (connector.Tags.TryGetValue(tag, out data))
                Array.Copy(data, result, Math.Min(length, data.Length));
            return result;
        }

        private static uint Number(IScanConnector connector, ushort tag)
        {
            byte[] data;
            uint result = 0;
            if (connector.Tags.TryGetValue(tag, out data))
            {
                // For example, bytes 0x01 0x2C give 0x012C = 300. With more than four bytes, the
                // earlier ones are shifted out of the uint and only the last four remain.
                foreach (byte b in data)
                    result = (result << 8) | b;
            }
            return result;
        }
    }
}
