/*
 * Adds EditGVL, which takes a variable type and returns a bool, with the full variable name passed
 * by ref.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IDriveCustomizationEditor3 : IDriveCustomizationEditor2
    {
        bool EditGVL(TypeClass variableType, ref string variableFullName);
    }
}
