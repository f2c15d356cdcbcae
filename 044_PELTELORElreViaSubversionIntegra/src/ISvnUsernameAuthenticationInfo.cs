/*
 * Authentication info that holds only a user name, which can be read and replaced.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnUsernameAuthenticationInfo : ISvnAuthenticationInfo
    {
        string Username { get; set; }
    }
}
