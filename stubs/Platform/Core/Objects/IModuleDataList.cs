// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataList : IModuleDataElem
    {
        IList<IModuleDataElem> Elems { get; }

        int NumElems { get; }
    }
}
