// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class DevdescDAO
    {
        public DevdescDAO(System.Data.SQLite.SQLiteConnection con)
        {
        }
        public PELTELOR.ElreVia.ProfinetIO.GSDML.DevdescEntry InsertDevdesc(object id, object version, int gsdmlID, string dapID)
        {
            throw new System.NotImplementedException();
        }

        public void DeleteDevdesc(PELTELOR.ElreVia.ProfinetIO.GSDML.DevdescEntry devdescEntry)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Components.DapEntry FindDAP(ushort vendorID, ushort deviceID, string dapID, string filename, System.DateTime filedate)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.DevdescEntry FindDevdesc(object id, object version)
        {
            throw new System.NotImplementedException();
        }
    }
}
