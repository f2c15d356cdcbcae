// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILanguageModelData
    {
        object AlarmclassInternalIDEnumGuid { get; }

        object AlarmIDEnumGuid { get; }

        object FbInstanceGuid { get; }

        object MethodGetMaxRecordCountGuid { get; }

        object MethodGetFileLimitGuid { get; }

        object MethodGetSubDirectoryGuid { get; }

        object AlarmgroupInternalIDEnumGuid { get; }

        object InhibitOnlineChangeGuid { get; }

        object MethodFB_ReinitGuid { get; }

        object MethodFB_InitGuid { get; }

        object MethodGetStringID2Guid { get; }

        object MethodGetTextIDGuid { get; }

        object MethodGetStringIDGuid { get; }

        object MethodGetInternalIDGuid { get; }

        object MethodGetNameGuid { get; }

        object MethodRaiseEvent2Guid { get; }

        object MethodRaiseEventGuid { get; }

        object MethodGetTextListNameGuid { get; }

        object MethodGetValueProviderGuid { get; }

        object MethodSetActiveAlarmCountGuid { get; }

        object MethodSetActiveAlarmGuid { get; }

        object MethodGetEventsGuid { get; }

        object MethodGetAlarmsGuid { get; }

        Guid MethodIsDeactivatedGuid_LT_3_5_1_0 { get; }

        Guid MethodIsDeactivatedGuid_GE_3_5_1_0 { get; }
    }
}
