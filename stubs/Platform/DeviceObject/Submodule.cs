// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class Submodule
    {
        public IList<RecordData> recordData { get; set; }

        public IList<object> outputs { get; set; }

        public IList<object> inputs { get; set; }

        public object outputPS { get; set; }

        public List<ParamChannelInfo> outputInfos { get; set; }

        public object inputPS { get; set; }

        public List<ParamChannelInfo> inputInfos { get; set; }

        public ISubModuleProp SubModuleProp { get; set; }

        public ushort subslotNumber { get; set; }

        public int submoduleNr { get; set; }

        public object submoduleName { get; set; }

        public int recordDataCount { get; set; }

        public uint api { get; set; }
        public uint identNr { get; set; }
    }
}
