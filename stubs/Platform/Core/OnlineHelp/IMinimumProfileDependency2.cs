// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface IMinimumProfileDependency2 : PELTELOR.ElreVia.Utilities.IMinimumProfileDependency
    {
    }
}
