// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IControls
    {
        void Add(object label3);

        System.Windows.Forms.Control[] Find(string arg0, bool arg1);
    }
}
