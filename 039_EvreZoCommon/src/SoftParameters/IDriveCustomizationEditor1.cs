/*
 * Adds an overload that creates a soft validity function under a caller-given name.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IDriveCustomizationEditor1 : IDriveCustomizationEditor
    {
        string CreateSoftValidityFunction(string functionName);
    }

}
