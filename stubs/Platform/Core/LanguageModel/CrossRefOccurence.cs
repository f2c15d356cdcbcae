// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum CrossRefOccurence
    {
        Declaration,
        Code,
        TypeCheck,
        Read,
        Write,
        Address,
        SELFDESCR,
        nameDeclaration
    }
}
