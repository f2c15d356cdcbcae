// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectMgrHelper
    {
        public static object FindObject<T>(int projectHandle, Action<object> arg1)
        {
            throw new NotImplementedException();
        }
    }
}
