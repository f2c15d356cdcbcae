// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ILMPlaceholderInfo
    {
        ILibParameterTable ParamTable { get; set; }

        object PlaceholderInfo { get; }
    }
}
