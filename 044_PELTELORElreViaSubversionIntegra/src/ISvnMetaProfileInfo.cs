/*
 * Object info for a profile, extending ISvnObjectInfo2 with the profile's name and its Profile
 * object.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnMetaProfileInfo : ISvnObjectInfo2
    {
        string ProfileName { get; }
        Profile Profile { get; }
    }
}
