// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorExtension
    {
        System.Collections.Generic.IEnumerable<ILibManEditorExtensionPage> Pages { get; }

        void Save(bool bCommit);

        void Initialize(ILibManEditor4 arg0);

        void Reload();
    }
}
