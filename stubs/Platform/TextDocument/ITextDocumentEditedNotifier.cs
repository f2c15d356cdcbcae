// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TextDocument
{
    public interface ITextDocumentEditedNotifier
    {
        event EventHandler TextDocumentEdited;
    }
}
