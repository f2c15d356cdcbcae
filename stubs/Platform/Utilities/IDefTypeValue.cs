// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IDefTypeValue : PELTELOR.ElreVia.Composer.IDefType
    {
        IEnumerable<string> Values { get; }
    }
}
