// Stand-in for the platform (declared from what its callers use).
using System;
using System.Data.SQLite;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.Core.Components
{
    public class DevdescDAO
    {
        public DevdescDAO(SQLiteConnection con)
        {
        }
        public DevdescEntry InsertDevdesc(object id, object version, int gsdmlID, string dapID)
        {
            throw new NotImplementedException();
        }

        public void DeleteDevdesc(DevdescEntry devdescEntry)
        {
            throw new NotImplementedException();
        }

        public DapEntry FindDAP(ushort vendorID, ushort deviceID, string dapID, string filename, DateTime filedate)
        {
            throw new NotImplementedException();
        }

        public DevdescEntry FindDevdesc(object id, object version)
        {
            throw new NotImplementedException();
        }
    }
}
