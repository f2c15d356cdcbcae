// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataDictW : PELTELOR.ElreVia.Core.Objects.IModuleDataDict
    {
        void Set(string stName, IModuleDataElem elem);

        bool Remove(string propEmbeddedVisus);

        IModuleDataElem Get(string propEmbeddedVisus);

        void Insert(string stName, IModuleDataElem elem);
    }
}
