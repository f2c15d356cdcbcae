// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VarDeclObject
{
    public interface ITextVarDeclObject : IVarDeclObject
    {
        ITextDocument TextDocument { get; }
    }
}
