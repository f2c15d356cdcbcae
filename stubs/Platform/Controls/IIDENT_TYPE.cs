// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public interface IIDENT_TYPE
    {
        int STRING { get; }

        int DIR_IDENT_NR { get; }

        int IP_ADR { get; }
    }
}
