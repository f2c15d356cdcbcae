// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.OnlineCommands;

namespace PELTELOR.ElreVia.Core
{
    public interface ILoginService
    {
        event EventHandler<LoginServiceEventArgs> CompoundLoginFinished;
    }
}
