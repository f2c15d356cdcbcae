// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IDataBindings
    {
        void Add(Binding arg0);
    }
}
