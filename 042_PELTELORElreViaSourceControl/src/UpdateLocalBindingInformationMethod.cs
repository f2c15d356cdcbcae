/*
 * Holds the three choices UpdateLocalBindingInformation accepts for binding information that
 * differs: keep the old version, prompt the user, or update.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SourceControl
{
    public enum UpdateLocalBindingInformationMethod
    {
        [ReleasedEnumMember]
        KeepOldVersionIfDifferent,
        [ReleasedEnumMember]
        PromptUserIfDifferent,
        [ReleasedEnumMember]
        UpdateIfDifferent
    }
}
