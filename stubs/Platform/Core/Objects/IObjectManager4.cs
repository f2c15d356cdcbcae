// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager4 : IObjectManager3
    {

        event EventHandler<ProjectClosingEventArgs> ProjectClosing;
    }
}
