// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IDataLocationInformation3 : IDataLocationInformation2
    {
        Guid ApplicationGuid { get; }
    }
}
