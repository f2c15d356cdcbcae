// Stand-in for the platform (declared from what its callers and implementers use): a factory that
// makes device descriptions of the DTMs of its protocol (bus category).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IFdtCreateDevDescFactory
    {
        Guid GetBusCategory { get; }
    }
}
