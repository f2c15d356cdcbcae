using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// A submodule as the configuration reads it from the connector: its identification, its
    /// record data and its input and output channels.
    /// </summary>
    internal class Submodule
    {
        internal uint identNr;
        internal ushort subslotNumber;
        internal uint api;
        internal int submoduleNr;
        internal string submoduleName;
        internal int recordDataCount;
        internal List<RecordData> recordData = new List<RecordData>();
        internal List<ParamChannelInfo> inputInfos = new List<ParamChannelInfo>();
        internal List<ParamChannelInfo> outputInfos = new List<ParamChannelInfo>();
        internal ChannelInfo inputPS;
        internal ChannelInfo outputPS;
        internal List<IOParameterMapping> inputs = new List<IOParameterMapping>();
        internal List<IOParameterMapping> outputs = new List<IOParameterMapping>();
    }

    /// <summary>Which data a submodule carries (the struct member "SubmoduleProperties").</summary>
    [System.Flags]
    internal enum SubModuleProp : uint
    {
        NONE = 0,
        INPUT = 1,
        OUTPUT = 2
    }
}
