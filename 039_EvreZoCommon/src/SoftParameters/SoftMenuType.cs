using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Menu root types; the values are used as mask dictionary keys and stored.
    /// </summary>
    [TypeGuid("{58696BAC-585F-49D0-A35D-5AAA6221363F}")]
    public enum SoftMenuType
    {
        NONE = 0,
        SOFT_MENU_ROOT_SETUP = 1,
        SOFT_MENU_ROOT_MONITOR = 2,
        SOFT_MENU_ROOT_WIZARD_APPLICATION = 3,
        SOFT_MENU_ROOT_ADVANCED_SETUP_APPLICATION = 4,
        SOFT_MENU_ROOT_ADVANCED_MONITOR_APPLICATION = 5,
        SOFT_MENU_ROOT_TOP_MENU = 6,
        // Node types of the menus below the roots (086 gives them to its menus and converts the
        // legacy ones by them).
        Menu = 7,
        ValidityRule = 8,
        MAIN = 9,
        DRIVE_CONF = 10,
        DRIVE_OPE = 11,
        DRIVE_GUI = 12,
        MOTOR = 13,
        OPTION = 14,
        FB = 15,
        CustomTopMenu = 16,
        GKPWizard = 17,
        ControlScreen = 18,
        QuickMonitorGroup = 19,
        MonitorGroup = 20,
        ParameterList = 21,
        ParameterEditor = 22,
        HidApplicationOnlyMenu = 23,
        RightClickFolder = 24
    }
}
