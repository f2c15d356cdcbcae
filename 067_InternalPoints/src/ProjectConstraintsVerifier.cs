/*
 * Registers the inherited project constraint checks under the InternalPoints system interface
 * without changing them.
 */
using PELTELOR.ElreVia.Core.Components;
using CodeBase;

namespace InternalPoints
{
    [TypeGuid("{7dd7d54e-a94a-4ca8-bc1f-eed7f22da9ad}")]
    [SystemInterface("InternalPoints.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
    }
}
