// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.ActionObject
{
    public interface IActionObject2 : IActionObject, IObject
    {
        void SetImplementation(ISTImplementationObject stImplObject);
    }
}
