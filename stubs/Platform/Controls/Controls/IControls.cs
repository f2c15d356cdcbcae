// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IControls
    {
        void Add(object control);

        Control[] Find(string arg0, bool arg1);
    }
}
