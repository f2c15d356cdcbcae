// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class CreateSourcePos
    {
        public CreateSourcePos(Action<object, object, object> arg0)
        {
        }
    }
}
