// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICFCItem3 : PELTELOR.ElreVia.Utilities.ICFCItem2
    {
        string StatementsNoErrors { get; }
    }
}
