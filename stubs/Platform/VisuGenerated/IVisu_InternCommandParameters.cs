// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisu_InternCommandParameters
    {
        void Set_dwparam2(string commandLNop);

        void Set_dwparam1(string programName);
    }
}
