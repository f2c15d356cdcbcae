// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IViews
    {
        object Where(Action<object> arg0);
    }
}
