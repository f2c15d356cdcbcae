// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public class FMMU
    {
        public static int GetNumberofFMMUs(IConnector connector)
        {
            throw new NotImplementedException();
        }

        public static object[] GetFMMUsFromDevice(IConnector connector)
        {
            throw new NotImplementedException();
        }

        public static void EditFMMUInDevice(object currentChannel, int i, IConnector connector)
        {
            throw new NotImplementedException();
        }
    }
}
