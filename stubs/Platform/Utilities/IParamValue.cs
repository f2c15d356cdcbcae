// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IParamValue
    {
        string DeclId { get; }

        string Value { get; }
    }
}
