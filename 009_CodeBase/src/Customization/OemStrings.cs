/*
 * Holds string keys. Most values are a group prefix, an underscore and an item name; the last
 * three have no prefix. The groups cover behavioral hooks, cluster configuration, customized
 * login, project settings, stop, Ethernet and the project constraints verifier. Renaming a
 * constant leaves its value alone, but editing a value changes the text every user receives. The
 * SuppressMessage attributes only silence code-analysis naming rules and have no effect on the
 * values.
 */
using System.Diagnostics.CodeAnalysis;

namespace CodeBase.Customization
{
    public static class OemStrings
    {
        /// <summary>
        /// The value spells "Ip" while the constant name spells "IP", so copy values exactly rather
        /// than rebuilding them from constant names.
        /// </summary>
        public const string BehavioralHooksIPChangeWarning = "BehavioralHooks_IpChangeWarning";

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", Justification = "The name is written correctly.")]
        public const string BehavioralHooksLoginAtActivePlc = "BehavioralHooks_LoginAtActivePlc";

        public const string ClusterConfigurationNotSupported = "ClusterConfiguration_NotSupported";
        public const string ClusterConfigurationConfirmationMessage = "ClusterConfiguration_ConfirmationMessage";
        public const string ClusterConfigurationNotMatch = "ClusterConfiguration_NotMatch";

        /// <summary>
        /// Here the value ends in "PLC" while the name ends in "Plc"; the same mismatch appears in
        /// the ProjectDiffInPlc key below.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", Justification = "The name is written correctly.")]
        public const string CustomizedLoginNoActivePlc = "CustomizedLogin_NoActivePLC";

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", Justification = "The name is written correctly.")]
        public const string CustomizedLoginPleaseWait = "CustomizedLogin_PleaseWait";

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", Justification = "The name is written correctly.")]
        public const string CustomizedLoginProjectDiffInPlc = "CustomizedLogin_ProjectDiffInPLC";

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", Justification = "The name is written correctly.")]
        public const string CustomizedLoginRedundantProjectXCPUNonRedundant = "CustomizedLogin_RedundantProjectXCPUNonRedundant";

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", Justification = "The name is written correctly.")]
        public const string CustomizedLoginSimpleProjectXCPURedundant = "CustomizedLogin_SimpleProjectXCPURedundant";

        public const string CustomizedProjectSettingsChangeTimeDownloadSourceCode = "CustomizedProjectSettings_ChangeTimeDownloadSourceCode";

        public const string CustomizedStopActivePlc = "CustomizedStop_ActivePlc";

        /// <summary>
        /// Ethernet keys come in three sets (plain, A and B), each with Active and NonActive
        /// variants; only the A and B sets also have a key with no suffix.
        /// </summary>
        public const string EthernetIPActive = "Ethernet_IPActive";
        public const string EthernetIPNonActive = "Ethernet_IPNonActive";

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
        public const string EthernetIPA = "Ethernet_IPA";

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
        public const string EthernetIPAActive = "Ethernet_IPAActive";

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
        public const string EthernetIPANonActive = "Ethernet_IPANonActive";

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
        public const string EthernetIPB = "Ethernet_IPB";

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
        public const string EthernetIPBActive = "Ethernet_IPBActive";

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
        public const string EthernetIPBNonActive = "Ethernet_IPBNonActive";

        /// <summary>
        /// The value uses the prefix "ProjectConstraintsVerifier_", the only key in this group.
        /// </summary>
        public const string ProjectConstraintsVerifierVersionWarning = "ProjectConstraintsVerifier_VersionWarning";

        /// <summary>
        /// These three program comment keys have no prefix or underscore.
        /// </summary>
        public const string UserPrgComment = "UserPrgComment";

        public const string EngineeringPrgComment = "EngineeringPrgComment";

        public const string AlarmPrgComment = "AlarmPrgComment";
    }
}
