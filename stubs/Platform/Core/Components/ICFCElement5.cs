// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCElement5 : ICFCElement4
    {
        bool ContainsExtensibleInputs { get; set; }
    }
}
