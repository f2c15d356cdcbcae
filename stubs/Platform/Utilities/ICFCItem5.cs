// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCItem5 : PELTELOR.ElreVia.Core.Components.ICFCItem4
    {
        bool IsPartOfAGroup { get; }

        System.Guid? ElementGroupId { get; set; }

        string FullStatementsNotImplicit { get; }

        long Id { get; }
    }
}
