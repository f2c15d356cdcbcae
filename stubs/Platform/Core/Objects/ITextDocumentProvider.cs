// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITextDocumentProvider
    {
        PELTELOR.ElreVia.TextDocument.ITextDocument GetTextDocument(PELTELOR.ElreVia.Core.Objects.IObject rightObject);
    }
}
