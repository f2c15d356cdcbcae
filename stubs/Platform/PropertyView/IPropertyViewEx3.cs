// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEx3 : PELTELOR.ElreVia.PropertyView.IPropertyViewEx2
    {
        long GetEditPositionOffset(PELTELOR.ElreVia.PropertyView.IPropertyViewNode nodeSel, int arg1);

        void SetEditPositionOffset(PELTELOR.ElreVia.PropertyView.IPropertyViewNode nodeSel, int arg1, long arg2, bool bCancelEdit);

        void ChangeSelection(PELTELOR.ElreVia.PropertyView.IPropertyViewNode[] arg0);

        void UpdateModel();

        void CheckEditorViewInFront();

        PELTELOR.ElreVia.PropertyView.IPropertyViewNode[] GetSelectedNodes();
    }
}
