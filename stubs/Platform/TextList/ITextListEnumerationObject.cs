// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListEnumerationObject
    {
        IVarDeclObject Interface { get; set; }
        IUniqueIdGenerator UniqueIdGenerator { get; }
    }
}
