// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public interface IGatewayConfigInterface
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Controls.Controls.GatewayOnlineConfigSetting> InterfaceSettingsOnline { get; }

        System.Guid AssociatedDriverGuid { get; }

        PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.GatewayConfigInterfaceType InterfaceType { get; }

        string HumanReadableName { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Controls.Controls.GatewayDefaultConfigSetting> InterfaceSettingsAvailable { get; }

        void UpdateGlobalValue(object configString, string stSetting);

        string GetGlobalValue(object configString);

        void UpdateSetting(object arg0);
        int MaxRouters { get; set; }

        bool UseDefaultMaxRouters { get; }

        int NumRouters { get; }
    }
}
