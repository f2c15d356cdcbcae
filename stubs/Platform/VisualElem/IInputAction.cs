// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputAction
    {
        object Clone();

        void Save(Control control);

        void Load(Control control, IVisualElem elemToConf);
    }
}
