/*
 * Holds the exact text of target setting section, subsection and setting names as string
 * constants. Most values are lower case with underscores, but the task section and maxnumoftasks
 * have no underscores, so lookups must use the values exactly as written.
 */
namespace CodeBase
{
    public static class TargetSettings
    {
        public const string MasterToolConfigurationSectionName = "mastertool_configuration";
        public const string TaskConfigurationSectionName = "taskconfiguration";

        /// <summary>
        /// The Ethernet and Profibus constant names spell "Extention", while their values spell
        /// "extension"; the CPU name spells "Ethenet" and its value "ethernet".
        /// </summary>
        public const string EthernetExtentionInterfacesSubsectionName = "ethernet_extension_interface_config";
        public const string ProfibusExtentionInterfaceSubsectionName = "profibus_extension_interface_config";
        public const string CpuEthenetConfigSubsectionName = "cpu_ethernet_interface_config";

        public const string MaxInterfacesSettingName = "max_interfaces";
        public const string HasFailModeSettingName = "has_fail_mode";
        public const string HasRedundancySettingName = "has_redundancy";

        /// <summary>
        /// The names and values do not always line up: MaxInstancesPerCpuSettingName holds
        /// "max_instances_cpu", with no "per", unlike the Ethernet and serial entries.
        /// </summary>
        public const string MaxInstancesPerEthernetSettingName = "max_instances_per_ethernet";
        public const string MaxInstancesPerSerialSettingName = "max_instances_per_serial";
        public const string MaxInstancesPerCpuSettingName = "max_instances_cpu";
        public const string MaxInstancesEthernetSettingName = "max_instances_ethernet";
        public const string MaxInstancesSerialSettingName = "max_instances_serial";
        public const string MaxControlCentersSettingName = "max_control_centers";
        public const string MaxIec61850SettingName = "max_iec_61850";

        public const string MaximumNumberOfTasksSettingName = "maxnumoftasks";
        public const string MaxNumberOfPointsSettingName = "max_points";
        public const string MaxNumberOfDirectPointsSettingName = "max_direct_points";
        public const string MaxMappingsSettingName = "max_mappings";

        /// <summary>
        /// These three hold lower-case flag names; SupportsRacksWithoutHotswap lacks the
        /// SettingName or EnableName suffix the others use.
        /// </summary>
        public const string ModuleConnectionsEnableName = "module_connections_enable";
        public const string LibraryRepositoryEnableName = "library_repository_enable";
        public const string SupportsRacksWithoutHotswap = "supports_racks_without_hotswap";
    }
}
