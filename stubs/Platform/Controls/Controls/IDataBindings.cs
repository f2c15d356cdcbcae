// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IDataBindings
    {
        void Add(System.Windows.Forms.Binding arg0);
    }
}
