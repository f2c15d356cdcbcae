// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class Submodule
    {
        public System.Collections.Generic.IList<PELTELOR.ElreVia.ProfinetIO.GSDML.RecordData> recordData { get; set; }

        public System.Collections.Generic.IList<object> outputs { get; set; }

        public System.Collections.Generic.IList<object> inputs { get; set; }

        public object outputPS { get; set; }

        public System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.ParamChannelInfo> outputInfos { get; set; }

        public object inputPS { get; set; }

        public System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.ParamChannelInfo> inputInfos { get; set; }

        public PELTELOR.ElreVia.DeviceObject.ISubModuleProp SubModuleProp { get; set; }

        public ushort subslotNumber { get; set; }

        public int submoduleNr { get; set; }

        public object submoduleName { get; set; }

        public int recordDataCount { get; set; }

        public uint api { get; set; }
        public uint identNr { get; set; }
    }
}
