// Stand-in for the platform's gateway connection customizer: an optional plug-in that may set the
// timeout of a gateway connection.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGatewayConnectionCustomizer
    {
        bool OverrideConnectionTimeout(IGatewayConnection connection, out int overrideTimeout);
    }
}
