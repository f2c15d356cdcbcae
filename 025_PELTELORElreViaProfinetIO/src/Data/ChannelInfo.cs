using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Composer;
using IIoMapping = PELTELOR.ElreVia.DeviceObject.IIoMapping;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>An input or output channel of a submodule (a parameter and its sub elements).</summary>
    internal class ChannelInfo
    {
        internal string name;
        internal string desc;
        internal string type;
        internal IIoMapping mapping;
        internal long posId;
        internal List<ChannelInfo> subChannels = new List<ChannelInfo>();
    }

    /// <summary>A channel that is a parameter of the connector, with its id and access right.</summary>
    internal class ParamChannelInfo : ChannelInfo
    {
        internal int paramID;
        internal AccessRight accessRight;
    }
}
