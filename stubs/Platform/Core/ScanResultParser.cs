// Stand-in for the platform's reader of a device scan's answer: the result of the service (tag 1,
// a gateway error code) and each device found, a complex tag a device with its connector type in
// tag 0 and the tags of its answer, read into a scanned connector.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public class ScanResultParser
    {
        private readonly IServiceReader _reader;

        public ScanResultParser(IServiceReader reader)
        {
            _reader = reader;
        }

        public List<IScanConnector> ReadData(out ushort usError)
        {
            usError = (ushort)GatewayErrors.Ok;
            var result = new List<IScanConnector>();
            foreach (IServiceTagReader tag in _reader)
            {
                if (tag.IsDataTag)
                {
                    if (tag.TagId == 1)
                        usError = tag.ReadUShort();
                    continue;
                }
                IScanConnector connector = ReadConnector(tag);
                if (connector != null)
                    result.Add(connector);
            }
            return result;
        }

        /// <summary>The device of a complex tag, or null when it names no connector type.</summary>
        public static IScanConnector ReadConnector(IServiceTagReader device)
        {
            ScanConnector connector = null;
            foreach (IServiceTagReader tag in device)
            {
                if (tag.TagId == 0 && tag.IsDataTag)
                    connector = new ScanConnector(tag.ReadUShort());
                else if (connector != null && tag.IsDataTag)
                    connector.Tags[(ushort)tag.TagId] = tag.ReadBytes();
            }
            return connector;
        }
    }
}
