// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IDefTypeValue
    {
        IEnumerable<string> Values { get; }
    }
}
