// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettings
    {
        IAddress Address { get; }

        Guid Gateway { get; }
    }
}
