// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager6 : IObjectManager5
    {
        event EventHandler<ProjectLoadFinishedEventArgs> ProjectLoadFinished;
    }
}
