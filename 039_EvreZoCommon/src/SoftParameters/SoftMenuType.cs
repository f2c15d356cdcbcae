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
        SOFT_MENU_ROOT_TOP_MENU = 6
    }
}
