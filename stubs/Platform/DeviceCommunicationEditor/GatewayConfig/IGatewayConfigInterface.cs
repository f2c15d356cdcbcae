// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public interface IGatewayConfigInterface
    {
        IEnumerable<GatewayOnlineConfigSetting> InterfaceSettingsOnline { get; }

        Guid AssociatedDriverGuid { get; }

        GatewayConfigInterfaceType InterfaceType { get; }

        string HumanReadableName { get; }

        IEnumerable<GatewayDefaultConfigSetting> InterfaceSettingsAvailable { get; }

        void UpdateGlobalValue(object configString, string stSetting);

        string GetGlobalValue(object configString);

        void UpdateSetting(object arg0);
        int MaxRouters { get; set; }

        bool UseDefaultMaxRouters { get; }

        int NumRouters { get; }
    }
}
