// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IMissingTypeInformation
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.MissingTypeInformation2> Where(System.Action<object> arg0);
    }
}
