// Stand-in for the platform (declared from what its callers use): creates an object factory by
// its type guid, or null.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IAnyObjectFactoryProvider
    {
        IObjectFactory TryCreate(Guid typeGuid);
    }
}
