/*
 * Shows a boolean trace setting as yes or no text taken from Strings. Storage, comparison and
 * writing back are inherited from EditableDiffNode.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;

    internal sealed class BoolEditableDiffNode : EditableDiffNode
    {
        /// <summary>
        /// Without an assignment description the base leaves it null, so AssignValue can write only
        /// packet-level entries such as Autostart and never a trace variable or axis setting.
        /// </summary>
        internal BoolEditableDiffNode(IDiffGenericContentProviderBase provider, bool bValue, ConfigurationEntry eConfigurationEntry)
            : base(provider, bValue, eConfigurationEntry)
        {
        }

        internal BoolEditableDiffNode(IDiffGenericContentProviderBase provider, bool bValue, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(provider, bValue, eConfigurationEntry, assignmentDescription)
        {
        }

        public override string GetString()
        {
            // Guards the unboxing cast below; a null value shows as empty text, as in the base
            // class.
            if (_value == null)
            {
                return string.Empty;
            }
            bool bYes = (bool)_value;
            if (bYes)
                return Strings.CompareYes_Text;
            return Strings.CompareNo_Text;
        }
    }
}
