// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject2 : IOnlineApplicationObject
    {
        string ApplicationName { get; }
    }
}
