// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IIndexAccess : PELTELOR.ElreVia.Composer.IInstanceAccess
    {
        System.Collections.Generic.IList<long> Indices { get; }

        PELTELOR.ElreVia.Composer.IInstanceAccess Base { get; }
    }
}
