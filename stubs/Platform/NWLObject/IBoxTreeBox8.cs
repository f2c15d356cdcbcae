// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox8 : IBoxTreeBox7
    {
        bool ProvidesSTSnippet { get; }

        bool ContainsExtensibleInputs { get; }
    }
}
