// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class CAMArea
    {
        public CAMArea(int arg0, int arg1, int arg2, int arg3)
        {
        }
        public double dSlaveEnd { get; set; }

        public int dSlaveStart { get; set; }

        public double dMasterEnd { get; set; }

        public int dMasterStart { get; set; }

        public object Clone()
        {
            throw new NotImplementedException();
        }
    }
}
