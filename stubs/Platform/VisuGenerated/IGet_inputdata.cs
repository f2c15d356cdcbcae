// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IGet_inputdata
    {
        IVisu_EditboxInput Get_editboxinput();
    }
}
