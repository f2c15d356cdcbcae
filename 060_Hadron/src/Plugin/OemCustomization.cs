/*
 * Answers customization queries from the host by section and key, returning help topic paths,
 * flags, a module limit and interface names, or null for anything it does not know. GetValue first
 * checks a keyed store filled in the constructor, so an entry there wins over any hard-coded
 * branch with the same section and key, and only then walks fixed string comparisons per section.
 * HasValue follows the same two steps but only reports whether a value exists. Matching uses ==,
 * which is ordinal and case-sensitive, so "help" does not match "Help".
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CodeBase.Helper;
using Hadron.DeviceMatches;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace Hadron.Plugin
{
    [TypeGuid("{c348bd63-78ff-4852-8208-a957e2c0c571}")]
    public class OemCustomization : IOEMCustomizationProvider
    {
        #region variable declaration
        
        /// <summary>
        /// Help file names that GetValue combines with a topic path; this one serves both the
        /// New_Project and About topics.
        /// </summary>
        private const string HD8500HelpFile = "HD8500.chm";
        private const string VeltebexHadronHelpFile = "Veltebex.Hadron.chm";
        private const string VeltebexHadronSerialHelpFile = "Veltebex.Hadron.Serial.chm";
        private const string VeltebexHadronEthernetHelpFile = "Veltebex.Hadron.Ethernet.chm";
        private const string VeltebexHadronGraphicConfiguratorHelpFile = "Veltebex.Hadron.GraphicConfigurator.chm";
        private const string VeltebexHadronDiagnosticExplorerHelpFile = "Veltebex.Hadron.DiagnosticExplorer.chm";
        private const string VeltebexHadronConfigAndConsumptHelpFile = "Veltebex.Hadron.ConfigurationAndConsumption.chm";
        private const string VeltebexHadronBillOfMaterialsHelpFile = "Veltebex.Hadron.BillOfMaterials.chm";
        private const string VeltebexHelpCommands = "Veltebex.Help.Commands.chm";
        /// <summary>
        /// Keyed store checked before any hard-coded answer; the shown code fills it with the
        /// single entry added in the constructor.
        /// </summary>
        private readonly CustomizationValues _customizationValues;

        #endregion variable declaration

        #region constructor
        public OemCustomization()
        {
            _customizationValues = new CustomizationValues();
            // Registers a device match object under InternalPoints/DeviceMatch; GetValue and
            // HasValue reach it only through the store, as no hard-coded branch covers this pair.
            _customizationValues.Add("InternalPoints", "DeviceMatch", new CpuDeviceMatch());
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        ///   Returns the value of a customization.
        /// </summary>
        ///
        /// <param name="stSection">The section of the customization.</param>
        /// <param name="stKey">The key to the customization within section.</param>
        ///
        /// <returns>The value of the requested customization or <c>null</c> in case the customization is unknown.</returns>
        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public object GetValue(string stSection, string stKey)
        {
            // The out argument of TryGetValue overwrites this, and the result is returned only
            // when the store reports a hit.
            var rValue = (object)null;

            // A store hit returns at once, so a stored entry takes precedence over a hard-coded
            // one for the same section and key.
            if (_customizationValues.TryGetValue(stSection, stKey, out rValue)) return rValue;

            // Help keys map to a compiled help path of the form file::/topic.htm; for example
            // Serial yields the serial help file name followed by ::/Serial.htm. InvariantCulture
            // keeps the result independent of the user's locale.
            if (stSection == "Help")
            {
                if (stKey == "New_Project") return string.Format(CultureInfo.InvariantCulture, "{0}::/new_project.htm", HD8500HelpFile);
                if (stKey == "Serial") return string.Format(CultureInfo.InvariantCulture, "{0}::/Serial.htm", VeltebexHadronSerialHelpFile);
                if (stKey == "Serial_Advanced") return string.Format(CultureInfo.InvariantCulture, "{0}::/Serial_Advanced.htm", VeltebexHadronSerialHelpFile);
                if (stKey == "MemoryCardConfig") return string.Format(CultureInfo.InvariantCulture, "{0}::/Memory_Card_Config.htm", VeltebexHadronHelpFile);
                if (stKey == "Ethernet_Non-Redundant_CPU") return string.Format(CultureInfo.InvariantCulture, "{0}::/Ethernet_Non-Redundant_CPU.htm", VeltebexHadronEthernetHelpFile);
                if (stKey == "Ethernet_Redundant_CPU") return string.Format(CultureInfo.InvariantCulture, "{0}::/Ethernet_Redundant_CPU.htm", VeltebexHadronEthernetHelpFile);
                if (stKey == "Ethernet_Advanced") return string.Format(CultureInfo.InvariantCulture, "{0}::/Ethernet_Advanced.htm", VeltebexHadronEthernetHelpFile);
                if (stKey == "Graphic_Configurator") return string.Format(CultureInfo.InvariantCulture, "{0}::/Graphic_Configurator.htm", VeltebexHadronGraphicConfiguratorHelpFile);
                if (stKey == "Diagnostic_Explorer") return string.Format(CultureInfo.InvariantCulture, "{0}::/Diagnostic_Explorer.htm", VeltebexHadronDiagnosticExplorerHelpFile);
                if (stKey == "Configuration_And_Consumption") return string.Format(CultureInfo.InvariantCulture, "{0}::/Configuration_And_Consumption.htm", VeltebexHadronConfigAndConsumptHelpFile);
                if (stKey == "Bill_Of_Materials") return string.Format(CultureInfo.InvariantCulture, "{0}::/Bill_Of_Materials.htm", VeltebexHadronBillOfMaterialsHelpFile);
                if (stKey == "About") return string.Format(CultureInfo.InvariantCulture, "{0}::/About.htm", HD8500HelpFile);
                // An unlisted Help key falls out of this block, matches none of the later sections
                // and ends at the final null.
                if (stKey == "Update_Software_License") return string.Format(CultureInfo.InvariantCulture, "{0}::/Update_Software_License.htm", VeltebexHelpCommands);
            }

            // Flags come back boxed as object, so callers must unbox to bool;
            // IsModifyPlcIdentification yields false and NotAllowConfigureCluster yields true.
            if (stSection == "RedundancyConfiguration")
            {
                if (stKey == "IsModifyPlcIdentification") return false;
                if (stKey == "NotAllowConfigureCluster") return true;
            }

            if (stSection == "Devices")
            {
                // Returned as a boxed int, so callers cast the object to int rather than parse a
                // string.
                if (stKey == "LimitOfIOModules") return 64;
            }
            
            if (stSection == "DiagramEditor")
            {
                if (stKey == "IsImportExportContextMenuVisible") return true;
            }

            if (stSection == "Connectors")
            {
                if (stKey == "EthernetInterfaceName") return "Pelrito.ETH";
                if (stKey == "SerialInterfaceName") return "Pelrito.COM";
            }
            
            // Reached for an unknown section and also for a known section with an unknown key.
            return null;
        }

        /// <summary>
        ///   Checks whether a value of a customization exists at all.
        /// </summary>
        ///
        /// <param name="stSection">The section of the customization.</param>
        /// <param name="stKey">The key to the customization within section.</param>
        ///
        /// <returns>
        ///   TRUE if the requested value is available, FALSE if the section/ key is unknown.
        /// </returns>
        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public bool HasValue(string stSection, string stKey)
        {
            // Same store as GetValue, so the entry registered in the constructor counts as present
            // here too.
            if (_customizationValues.Contains(stSection, stKey)) return true;
                
            // These Help keys are the same ones GetValue turns into topic paths; a topic added to
            // one method and not the other makes the two disagree.
            if (stSection == "Help")
            {
                if (stKey == "New_Project") return true;
                if (stKey == "Serial") return true;
                if (stKey == "Serial_Advanced") return true;
                if (stKey == "MemoryCardConfig") return true;
                if (stKey == "Ethernet_Non-Redundant_CPU") return true;
                if (stKey == "Ethernet_Redundant_CPU") return true;
                if (stKey == "Ethernet_Advanced") return true;
                if (stKey == "Graphic_Configurator") return true;
                if (stKey == "Diagnostic_Explorer") return true;
                if (stKey == "Configuration_And_Consumption") return true;
                if (stKey == "Bill_Of_Materials") return true;
                if (stKey == "About") return true;
                if (stKey == "Update_Software_License") return true;
            }

            if (stSection == "Diagnostic")
            {
                if (stKey == "OldProjectsSeparatedDiagnosticVariables") return true;
            }

            if (stSection == "RedundancyConfiguration")
            {
                // True here means the key exists, not that its value is true; GetValue returns
                // false for IsModifyPlcIdentification.
                if (stKey == "IsModifyPlcIdentification") return true;
                if (stKey == "NotAllowConfigureCluster") return true;
            }

            if (stSection == "Devices")
            {
                if (stKey == "LimitOfIOModules") return true;
            }
            
            if (stSection == "DiagramEditor")
            {
                if (stKey == "IsImportExportContextMenuVisible") return true;
            }

            if (stSection == "Connectors")
            {
                if (stKey == "EthernetInterfaceName") return true;
                if (stKey == "SerialInterfaceName") return true;
            }

            // Any other section or key reports false.
            return false;
        }

        #endregion
    }
}
