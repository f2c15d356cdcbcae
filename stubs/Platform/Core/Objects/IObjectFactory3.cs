// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectFactory3 : IObjectFactory2
    {
    }
}
