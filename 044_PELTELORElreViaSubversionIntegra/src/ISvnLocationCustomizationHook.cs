/*
 * A hook receives one args object per location creation. The args expose the node, display name,
 * normalized name and collision format string. All are get-only, so ModifyLocation is the only way
 * to replace the last two, and it replaces them together.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnLocationCustomizationArgs
    {
        IPSNode Node { get; }
        string DisplayName { get; }
        string NormalizedName { get; }
        string CollisionFormatString { get; }

        void ModifyLocation( string stNormalizedName, string stCollisionFormatString );
    }

    [ReleasedInterface]
    public interface ISvnLocationCustomizationHook
	{
        void CustomizeLocationCreation( ISvnLocationCustomizationArgs args );
    }
}
