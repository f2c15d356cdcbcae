// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Composer
{
    public interface IMemberAccess : IInstanceAccess
    {
        IInstanceAccess Right { get; }

        IInstanceAccess Left { get; }
    }
}
