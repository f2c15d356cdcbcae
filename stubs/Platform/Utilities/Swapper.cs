// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class Swapper
    {
        public Swapper(bool bMotorola)
        {
        }
        public ushort Swap(object ret)
        {
            throw new NotImplementedException();
        }
    }
}
