// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FMMU
    {
        public static int GetNumberofFMMUs(PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            throw new System.NotImplementedException();
        }

        public static object[] GetFMMUsFromDevice(PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            throw new System.NotImplementedException();
        }

        public static void EditFMMUInDevice(object currentChannel, int i, PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            throw new System.NotImplementedException();
        }
    }
}
