// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox8 : PELTELOR.ElreVia.Core.IBoxTreeBox7
    {
        bool ProvidesSTSnippet { get; }

        bool ContainsExtensibleInputs { get; }
    }
}
