// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclare5 : IAutoDeclare4
    {
        string OriginalName { get; }
    }
}
