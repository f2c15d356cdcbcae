/*
 * Covers conflict resolution mode, conflict marker use and auto locking. For each one there is a
 * settable project value and a read-only effective value. ISvnIntegration5 holds defaults of the
 * same three types.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnProjectConfiguration
    {
        SvnConflictResolutionMode EffectiveConflictResolutionMode { get; }
        SvnConflictResolutionMode ProjectConflictResolutionMode { get; set; }

        SvnConflictUseMarkerMode ProjectConflictResolutionUseMarkers { get; set; }
        SvnConflictUseMarkerMode EffectiveConflictResolutionUseMarkers { get; }
        SvnAutoLockingMode EffectiveAutoLockingMode { get; }
        SvnAutoLockingMode ProjectAutoLockingMode { get; set; }
    }
}
