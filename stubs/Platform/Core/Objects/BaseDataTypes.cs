// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class BaseDataTypes
    {
        public static bool IsStructureType(object baseDataType)
        {
            throw new NotImplementedException();
        }
    }
}
