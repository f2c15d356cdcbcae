// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibManItem2 : ILibManItem
    {
        Exception TryLoad();
    }
}
