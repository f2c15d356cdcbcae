/*
 * Holds the five outcomes UpdateLocalBindingInformation returns. The attribute marks each member,
 * and the two WasDifferent values tell whether the old version was kept or updated.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SourceControl
{
    public enum UpdateLocalBindingInformationResult
    {
        [ReleasedEnumMember]
        Cancelled,
        [ReleasedEnumMember]
        RemoteInfoWasNotPresent,
        [ReleasedEnumMember]
        WasDifferent_KeptOldVersion,
        [ReleasedEnumMember]
        WasDifferent_Updated,
        [ReleasedEnumMember]
        WasEqual
    }
}
