// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclareService5 : IAutoDeclareService4
    {
    }
}
