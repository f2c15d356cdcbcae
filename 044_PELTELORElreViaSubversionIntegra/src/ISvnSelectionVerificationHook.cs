/*
 * Lets a hook check and adjust a pending selection through its arguments.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnSelectionVerificationHook
    {
        void VerifySelection(ISvnSelectionVerificationArgs args);
    }
}
