// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISecondLevelPlaceholderResolution
    {
        string ResolvePlaceholder(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings, System.Guid typeGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace);
    }
}
