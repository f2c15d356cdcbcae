// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class SubModuleData
    {
        public static PELTELOR.ElreVia.ProfinetIO.GSDML.RecordData ReadRecordDataStruct(object recStruct)
        {
            throw new System.NotImplementedException();
        }
        public virtual void SaveSubmodules(PELTELOR.ElreVia.DeviceObject.IConnector con, System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.Submodule> submodules) { }

        public virtual System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.Submodule> ReadSubmodules(PELTELOR.ElreVia.DeviceObject.IConnector con) { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.DeviceObject.Submodule ReadSubmoduleStruct(object smStruct)
        {
            throw new System.NotImplementedException();
        }
    }
}
