// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IFbInstance3 : IFbInstance2
    {
        string InitMethodName { get; set; }

        string FbNameDiag { get; set; }
    }
}
