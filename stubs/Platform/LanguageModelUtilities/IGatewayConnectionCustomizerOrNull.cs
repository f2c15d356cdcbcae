// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IGatewayConnectionCustomizerOrNull
    {
        bool OverrideConnectionTimeout(PELTELOR.ElreVia.Core.IGatewayConnection connection, out int overrideTimeout);
    }
}
