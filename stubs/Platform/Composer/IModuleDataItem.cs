// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleDataItem : PELTELOR.ElreVia.Composer.IModuleDataElem
    {
        object Value { get; }
    }
}
