// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ActionObject
{
    public interface IActionObject2 : PELTELOR.ElreVia.ActionObject.IActionObject, PELTELOR.ElreVia.Core.Objects.IObject
    {
        void SetImplementation(PELTELOR.ElreVia.STObject.ISTImplementationObject stImplObject);
    }
}
