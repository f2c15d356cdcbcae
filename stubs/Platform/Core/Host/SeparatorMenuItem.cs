// Stand-in for the frame's menu separator.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{d0257db7-7c65-4eb5-8c74-3e766049e3a2}")]
    public class SeparatorMenuItem : MenuItem
    {
    }
}
