// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorExtensionPage2 : ILibManEditorExtensionPage
    {
        void GetSelection(ref long nPosition, ref int nLength);

        bool ContainsRange(long nPosition, int nLength);

        void Select(long nPosition, int nLength);
    }
}
