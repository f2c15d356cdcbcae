/*
 * Extends ISvnAuthenticationInfo with a password that can be both read and set.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnPasswordAuthenticationInfo : ISvnAuthenticationInfo
    {
        string Password { get; set; }
    }
}
