// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class SubModuleData
    {
        public static RecordData ReadRecordDataStruct(object recStruct)
        {
            throw new NotImplementedException();
        }
        public virtual void SaveSubmodules(IConnector con, List<Submodule> submodules) { }

        public virtual List<Submodule> ReadSubmodules(IConnector con) { throw new NotImplementedException(); }

        public Submodule ReadSubmoduleStruct(object smStruct)
        {
            throw new NotImplementedException();
        }
    }
}
