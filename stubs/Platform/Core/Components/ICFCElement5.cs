// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCElement5 : PELTELOR.ElreVia.Core.Components.ICFCElement4
    {
        bool ContainsExtensibleInputs { get; }
    }
}
