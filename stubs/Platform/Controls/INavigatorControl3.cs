// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls
{
    public interface INavigatorControl3 : INavigatorControl2
    {
    }
}
