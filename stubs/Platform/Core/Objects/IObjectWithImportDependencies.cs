// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectWithImportDependencies
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry> GetAdditionalEntriesToImport(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry> entries);
    }
}
