/*
 * Represents one color setting of a trace packet in the comparison, holding either a plain Color
 * or a named style color. When both are given, the named one wins. The constructor picks the
 * stored value, the icon and the configuration entry from that choice, and EqualsFlat and
 * GetString then work on whichever kind is stored. AssignValue writes a value back to a trace
 * variable, an axis or the diagram background of the packet found by the inherited
 * GetPacketToModify, and the value's runtime type picks between the plain and the style property.
 */
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    #region Using Directives

    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Variable;

    #endregion

    internal sealed class ColorEditableDiffNode : EditableDiffNode
    {
        /// <summary>
        /// Plain color from the constructor; it is compared only when neither node holds a named
        /// style color.
        /// </summary>
        private Color _color;

        /// <summary>
        /// When non-null, this decides the stored value, the icon and the entry, and equality goes
        /// by its canonical name.
        /// </summary>
        private INamedStyleColor _namedStyleColor;
        /// <summary>
        /// The constructor copies one of these two entries into _eConfigurationEntry, depending on
        /// which kind of color is stored.
        /// </summary>
        private ConfigurationEntry _eConfigurationEntryColor;
        private ConfigurationEntry _eConfigurationEntryNamedStyleColor;

        internal ColorEditableDiffNode(IDiffGenericContentProviderBase provider, Color color, ConfigurationEntry eConfigurationEntryColor, INamedStyleColor namedStyleColor, ConfigurationEntry eConfigurationEntryNamedStyleColor, IAssignmentDescription assignmentDescription)
            : base(provider, null, ConfigurationEntry.Undefined, assignmentDescription)
        {
            _color = color;
            _namedStyleColor = namedStyleColor;
            _eConfigurationEntryColor = eConfigurationEntryColor;
            _eConfigurationEntryNamedStyleColor = eConfigurationEntryNamedStyleColor;

            if (namedStyleColor == null)
            {
                _icon = ColorIconManager.Singleton.GetIconFromColor(color, 16);
                _eConfigurationEntry = eConfigurationEntryColor;
                _value = color;
            }
            else
            {
                // The icon shows the named color's OriginalColor, and the caller's named-style
                // entry becomes the one that later writes use.
                _icon = ColorIconManager.Singleton.GetIconFromColor(namedStyleColor.OriginalColor, 16);
                _eConfigurationEntry = eConfigurationEntryNamedStyleColor;
                _value = namedStyleColor;
            }
        }

        #region IDiffGenericNode Member

        /// <summary>
        /// Two nodes match only when both hold named colors with the same canonical name (ordinal,
        /// case-sensitive) or both hold plain colors accepted by Color.Equals. A named color and a
        /// plain color never match, even if they look alike.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            ColorEditableDiffNode node = other as ColorEditableDiffNode;

            if (node == null)
            {
                return false;
            }
            else if (_namedStyleColor != null
                && node._namedStyleColor != null)
            {
                return _namedStyleColor.CanonicalName.Equals(node._namedStyleColor.CanonicalName);
            }
            else if (_namedStyleColor == null
                && node._namedStyleColor == null)
            {
                // Color.Equals also compares the known-color state, so Color.Red and
                // Color.FromArgb(255, 0, 0) count as different here.
                return _color.Equals(node._color);
            }
            else
                return false;
        }
        #endregion

        public override string GetString()
        {
            if (_namedStyleColor == null)
                return _color.ToString();
            else
            {
                int iColor = 0;
                // A canonical name that parses as hexadecimal is shown as the color it encodes:
                // FF00FF00 parses to -16711936 and shows as Color [A=255, R=0, G=255, B=0]. A name
                // with non-hex characters fails the parse and is returned unchanged.
                if (int.TryParse(_namedStyleColor.CanonicalName,
                    System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.NumberFormatInfo.InvariantInfo,
                    out iColor))
                    return Color.FromArgb(iColor).ToString();
                return _namedStyleColor.CanonicalName;
            }
        }

        /// <summary>
        /// Resolves up to three targets from the packet, then lets _eConfigurationEntry pick the
        /// one to write. When GetPacketToModify yields no packet, every target stays null and
        /// nothing is written.
        /// </summary>
        public override void AssignValue(IObject modifiableObject, object value)
        {
            ITraceMgrPacket packet = GetPacketToModify(modifiableObject);

            // set trace variables
            ITraceMgrVariable variable = null;
            ITraceMgrVariable2 variable2 = null;
            ITraceMgrVariableAssignmentDescription traceMgrVariableAssignmentDescription = _assignmentDescription as ITraceMgrVariableAssignmentDescription;
            if (traceMgrVariableAssignmentDescription != null
                && packet != null)
            {
                // The variable is chosen by the description's Index in the packet's current
                // variable list, so variable colors are written only through an
                // ITraceMgrVariableAssignmentDescription.
                variable = packet.Variables[traceMgrVariableAssignmentDescription.Index];
                variable2 = variable as ITraceMgrVariable2;
            }

            // set axis settings
            IAxisSettings axisSettings = null;
            IAxisSettings3 axisSettings3 = null;
            IAxisSettingsAssignmentDescription axisSettingsAssignment = _assignmentDescription as IAxisSettingsAssignmentDescription;
            if (axisSettingsAssignment != null
                && packet != null)
            {
                if (axisSettingsAssignment != null)
                {
                    if (axisSettingsAssignment.TimeAxis)
                        axisSettings = packet.Appearance.TimeAxis;
                    else
                        axisSettings = packet.Appearance.YAxisCommon;
                    axisSettings3 = axisSettings as IAxisSettings3;
                }
            }

            // set diagram settings
            IDiagramSettings diagramSettings = packet != null ? packet.Appearance.Diagram : null;
            IDiagramSettings3 diagramSettings3 = diagramSettings as IDiagramSettings3;
            
            // modify trace variable
            if (variable != null
                && variable2 != null)
            {
                switch (_eConfigurationEntry)
                {
                    case ConfigurationEntry.GraphColor:
                    case ConfigurationEntry.GraphStyleColor:
                        // The plain and style entries share one branch: the runtime type of value
                        // decides the property, and a value of any other type writes nothing.
                        if (value is Color)
                        {
                            // Trace variables store colors as a packed ARGB int; for example
                            // Color.FromArgb(255, 0, 128, 255) is stored as -16744193.
                            variable.GraphColor = ((Color)value).ToArgb();
                        }
                        else if (value is INamedStyleColor)
                        {
                            variable2.GraphStyleColor = (INamedStyleColor)value;
                        }
                        break;
                    case ConfigurationEntry.MinColor:
                    case ConfigurationEntry.MinStyleColor:
                        if (value is Color)
                        {
                            variable.MinColor = ((Color)value).ToArgb();
                        }
                        else if (value is INamedStyleColor)
                        {
                            variable2.MinStyleColor = (INamedStyleColor)value;
                        }
                        break;
                    case ConfigurationEntry.MaxColor:
                    case ConfigurationEntry.MaxStyleColor:
                        if (value is Color)
                        {
                            variable.MaxColor = ((Color)value).ToArgb();
                        }
                        else if (value is INamedStyleColor)
                        {
                            variable2.MaxStyleColor = (INamedStyleColor)value;
                        }
                        break;
                    case ConfigurationEntry.MinWarningArea:
                        break;
                    case ConfigurationEntry.ActivateMinWarning:
                        break;
                }
            }
            // modify axis settings
            if (axisSettings != null
                && axisSettings3 != null)
            {
                switch (_eConfigurationEntry)
                {
                    // This entry takes only a plain Color; the direct cast throws
                    // InvalidCastException for any other value.
                    case ConfigurationEntry.Color:
                        axisSettings.Color = (Color)value;
                        break;
                    case ConfigurationEntry.GridColor:
                    case ConfigurationEntry.GridStyleColor:
                        if (value is Color)
                        {
                            axisSettings.GridColor = (Color)value;
                        }
                        else if (value is INamedStyleColor)
                        {
                            axisSettings3.GridStyleColor = (INamedStyleColor)value;
                        }
                        break;
                }
            }
            // modify diagram settings
            if (diagramSettings != null)
            {
                switch (_eConfigurationEntry)
                {
                    // The background is reachable without an assignment description, because the
                    // diagram settings come straight from the packet.
                    case ConfigurationEntry.BgColor:
                    case ConfigurationEntry.BgStyleColor:
                        if (value is Color)
                        {
                            diagramSettings.BgColor = (Color)value;
                        }
                        else if (value is INamedStyleColor)
                        {
                            diagramSettings3.BgStyleColor = (INamedStyleColor)value;
                        }
                        break;

                }
            }
        }
    }
}
