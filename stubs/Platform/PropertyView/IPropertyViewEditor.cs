// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEditor
    {
        object AcceptEdit(PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription nodeDescription, System.Windows.Forms.Control control);

        System.Windows.Forms.Control BeginEdit(PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription nodeDesc, int nColumnIndex, char cImmediate, ref bool dummy);

        bool OneClickEdit(PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription desc, int nColumnIndex);
    }
}
