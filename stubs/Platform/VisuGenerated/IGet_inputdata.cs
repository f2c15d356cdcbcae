// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IGet_inputdata
    {
        PELTELOR.ElreVia.Core.IVisu_EditboxInput Get_editboxinput();
    }
}
