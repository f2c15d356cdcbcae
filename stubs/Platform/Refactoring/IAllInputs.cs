// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IAllInputs
    {
        bool Any(Action<object> arg0);
    }
}
