// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListEnumerationObject
    {
        PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface { get; set; }
        PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator UniqueIdGenerator { get; }
    }
}
