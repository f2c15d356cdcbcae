// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AssignGenericAction<T>
    {
        public AssignGenericAction(object Content, object typesMap, object typesMap2, Action<object, object> arg3)
        {
        }
    }
}
