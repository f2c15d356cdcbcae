// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataDictW
    {
        void Set(string stName, PELTELOR.ElreVia.Composer.IModuleDataElem elem);

        bool Remove(string propEmbeddedVisus);

        PELTELOR.ElreVia.Composer.IModuleDataElem Get(string propEmbeddedVisus);

        void Insert(string stName, PELTELOR.ElreVia.Composer.IModuleDataElem elem);
    }
}
