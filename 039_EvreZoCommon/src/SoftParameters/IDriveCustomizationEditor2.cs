/*
 * Adds one call that regenerates the soft parameters held in the device.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IDriveCustomizationEditor2 : IDriveCustomizationEditor1
    {
        void RegenerateSoftParametersInDevice();
    }
}
