// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextDocument
{
    public interface ITextDocumentEditedNotifier
    {
        event System.EventHandler TextDocumentEdited;
    }
}
