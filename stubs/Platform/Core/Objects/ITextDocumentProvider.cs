// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITextDocumentProvider
    {
        ITextDocument GetTextDocument(IObject rightObject);
    }
}
