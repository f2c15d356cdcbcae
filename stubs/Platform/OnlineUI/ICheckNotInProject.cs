// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
    public interface ICheckNotInProject
    {
        event EventHandler CheckedChanged;
    }
}
