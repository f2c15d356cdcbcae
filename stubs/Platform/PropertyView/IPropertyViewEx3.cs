// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEx3 : IPropertyViewEx2
    {
        long GetEditPositionOffset(IPropertyViewNode nodeSel, int arg1);

        void SetEditPositionOffset(IPropertyViewNode nodeSel, int arg1, long offset, bool bCancelEdit);

        void ChangeSelection(IPropertyViewNode[] arg0);

        void UpdateModel();

        void CheckEditorViewInFront();

        IPropertyViewNode[] GetSelectedNodes();
    }
}
