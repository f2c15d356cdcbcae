// Stand-in for the platform's callback that provides credentials when a device asks for a login.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public delegate void ProvideCredentialsHandler(object sender, IOnlineManagerProvideCredentialsArgs args);
}
