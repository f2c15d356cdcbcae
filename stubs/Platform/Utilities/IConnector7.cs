// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IConnector7 : IConnector6
    {
        ArrayList AdditionalInterfaces { get; }
    }
}
