// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VarDeclObject
{
    public interface ITextVarDeclObject
    {
        PELTELOR.ElreVia.TextDocument.ITextDocument TextDocument { get; }
    }
}
