// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core
{
    public interface ISecondLevelPlaceholderResolution2 : ISecondLevelPlaceholderResolution
    {
        string ResolvePlaceholder(ITargetSettings targetSettings, Guid typeGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string resolutionInfo);
    }
}
