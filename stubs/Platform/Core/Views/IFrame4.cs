// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame4 : IFrame3
    {
        event ViewCancelEventHandler ViewClosing;
    }
}
