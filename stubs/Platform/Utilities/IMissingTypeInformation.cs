// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IMissingTypeInformation
    {
        IEnumerable<MissingTypeInformation2> Where(Action<object> arg0);
    }
}
