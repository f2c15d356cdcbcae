// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataDict : IModuleDataElem
    {
        System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, PELTELOR.ElreVia.Composer.IModuleDataElem>> Elems { get; }

        int NumElems { get; }

        IModuleDataElem Get(string arg0);
    }
}
