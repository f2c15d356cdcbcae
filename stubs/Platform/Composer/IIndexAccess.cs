// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    public interface IIndexAccess : IInstanceAccess
    {
        IList<long> Indices { get; }

        IInstanceAccess Base { get; }
    }
}
