/*
 * Authentication info with a settable user name and password. InitialUsername is read-only, next
 * to the editable Username.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnUsernamePasswordAuthenticationInfo : ISvnAuthenticationInfo
    {
        string InitialUsername { get; }
        string Username { get; set; }
        string Password { get; set; }
    }
}
