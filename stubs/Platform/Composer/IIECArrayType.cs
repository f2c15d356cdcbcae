// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    public interface IIECArrayType
    {
        IList<IArrayRange> Ranges { get; }
        IIECType Base { get; }
    }
}
