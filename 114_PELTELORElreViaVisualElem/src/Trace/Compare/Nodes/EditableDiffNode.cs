/*
 * Serves as the base leaf node of the trace comparison tree. It holds one setting value of a trace
 * packet, the configuration entry naming that setting, and an optional assignment description
 * locating a trace variable or axis. EqualsFlat and GetString compare and display the stored
 * value, and subclasses override them for colors, fonts and graph types. AssignValue finds the
 * packet through the provider chain in GetPacketToModify, resolves the variable or axis the entry
 * needs, then switches on the entry to set the property. Settings on extended interfaces are
 * written only when the target implements them.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Variable;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Appearance;
    using PELTELOR.ElreVia.Core.Objects;

    #endregion

    internal class EditableDiffNode : AttributedDiffNode, IDiffGenericNode, IDiffGenericNodeWithSimpleValue, IDiffGenericNodeWithProvider
    {
        /// <summary>
        /// Provider that created this node; GetPacketToModify walks from it to the packet provider,
        /// so a node whose provider is not a snippet provider never writes anything.
        /// </summary>
        private IDiffGenericContentProviderBase _provider;

        /// <summary>
        /// Stored setting value, possibly null; subclasses may replace it after the base
        /// constructor has run.
        /// </summary>
        protected object _value;
        /// <summary>
        /// Selects which setting AssignValue writes; subclass constructors may change it.
        /// </summary>
        protected ConfigurationEntry _eConfigurationEntry;
        /// <summary>
        /// Tells AssignValue which trace variable (by Index) or which axis (time or common Y) the
        /// setting belongs to. Constructors that do not take it leave it null, and packet-level
        /// settings can still be written.
        /// </summary>
        protected readonly IAssignmentDescription _assignmentDescription;
        /// <summary>
        /// Display icon; null unless passed in or set by a subclass, which may fill it lazily.
        /// </summary>
        protected Icon _icon;

        /// <summary>
        /// The four constructors differ only in whether an assignment description and an icon are
        /// given; fields they skip keep their default null.
        /// </summary>
        internal EditableDiffNode(IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
        {
            _provider = provider;
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
            _assignmentDescription = assignmentDescription;
        }

        internal EditableDiffNode(IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription, Icon icon)
        {
            _provider = provider;
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
            _assignmentDescription = assignmentDescription;
            _icon = icon;
        }

        internal EditableDiffNode(IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry)
        {
            _provider = provider;
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
        }

        internal EditableDiffNode(IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry, Icon icon)
        {
            _provider = provider;
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
            _icon = icon;
        }

        #region IDiffGenericNodeWithProvider Member

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        #endregion

        #region IDiffGenericNode Member

        /// <summary>
        /// Setting nodes are leaves, so every call returns a new empty array.
        /// </summary>
        public IList<IDiffGenericNode> ChildNodes
        {
            get { return new IDiffGenericNode[0]; }
        }

        /// <summary>
        /// This base comparison looks only at the stored values, not at provider, entry or icon,
        /// and any other node type gives false. object.Equals on boxed values also needs the same
        /// type, so a boxed 3u and a boxed int 3 differ.
        /// </summary>
        public virtual bool EqualsFlat(IDiffGenericNode other)
        {
            EditableDiffNode node = other as EditableDiffNode;

            if (node == null)
            {
                return false;
            }
            else if (_value == null)
            {
                return node._value == null;
            }
            else
                return _value.Equals(node._value);
        }

        /// <summary>
        /// Virtual so the line type and point type nodes can build their icon on first access.
        /// </summary>
        public virtual Icon Icon
        {
            get { return _icon; }
        }
        #endregion

        #region IDiffGenericNodeWithSimpleValue Member

        /// <summary>
        /// Null shows as an empty string; other values use their own ToString, which subclasses
        /// replace with readable text.
        /// </summary>
        public virtual string GetString()
        {
            if (_value == null)
            {
                return string.Empty;
            }
            return _value.ToString();
        }

        /// <summary>
        /// Exposes the raw stored value, the same object that EqualsFlat compares.
        /// </summary>
        public object Value
        {
            get { return _value; }
        }
        #endregion

        #region Member
        /// <summary>
        /// Makes three passes over _eConfigurationEntry. The first resolves the trace variable for
        /// variable entries, the second the axis settings for axis entries, and the last writes
        /// value. Each write casts value to the entry's type, for example a boxed uint for
        /// PostTriggerSamples; any other boxed type throws InvalidCastException.
        /// </summary>
        public virtual void AssignValue(IObject modifiableObject, object value)
        {
            ITraceMgrPacket packet = GetPacketToModify(modifiableObject);

            // set trace variables
            ITraceMgrVariable variable = null;
            ITraceMgrVariable3 variable3 = null;
            ITraceMgrVariable5 variable5 = null;
            
            ITraceMgrVariableAssignmentDescription traceMgrVariableAssignmentDescription = _assignmentDescription as ITraceMgrVariableAssignmentDescription;
            // Only variable entries resolve a variable, and each group resolves just the extended
            // interface it needs: ITraceMgrVariable3 for the visibility name, ITraceMgrVariable5
            // for line style and width.
            switch (_eConfigurationEntry)
            {
                case ConfigurationEntry.PointType:
                case ConfigurationEntry.LineType:
                case ConfigurationEntry.MaxWarningArea:
                case ConfigurationEntry.ActivateMaxWarning:
                case ConfigurationEntry.MinWarningArea:
                case ConfigurationEntry.ActivateMinWarning:
                case ConfigurationEntry.VisibilityVariableName:
                    if (traceMgrVariableAssignmentDescription != null
                        && packet != null)
                    {
                        // The description's Index addresses the packet's current variable list.
                        variable = packet.Variables[traceMgrVariableAssignmentDescription.Index];
                        variable3 = variable as ITraceMgrVariable3;
                    }
                    break;
                case ConfigurationEntry.LineStyle:
                case ConfigurationEntry.LineWidth:
                    if (traceMgrVariableAssignmentDescription != null
                        && packet != null)
                    {
                        variable = packet.Variables[traceMgrVariableAssignmentDescription.Index];
                        variable5 = variable as ITraceMgrVariable5;
                    }
                    break;
            }
            
            // set axis settings
            IAxisSettings axisSettings = null;
            IAxisSettings2 axisSettings2 = null;
            IAxisSettings3 axisSettings3 = null;
            // Axis lookup is done only when a packet is available for these entries.
            switch (_eConfigurationEntry)
            {
                case ConfigurationEntry.Mode:
                case ConfigurationEntry.MinVal:
                case ConfigurationEntry.MaxVal:
                case ConfigurationEntry.Range:
                case ConfigurationEntry.DrawDescription:
                case ConfigurationEntry.Description:
                case ConfigurationEntry.Color:
                case ConfigurationEntry.Font:
                case ConfigurationEntry.DrawGrid:
                case ConfigurationEntry.GridColor:
                case ConfigurationEntry.TickMarkFixedSpacing:
                case ConfigurationEntry.TickMarkFixedDistance:
                case ConfigurationEntry.TickMarkFixedSubdivisions:
                case ConfigurationEntry.GridStyleColor:
                case ConfigurationEntry.StyleFont:
                    IAxisSettingsAssignmentDescription axisSettingsAssignment = _assignmentDescription as IAxisSettingsAssignmentDescription;
                    if (axisSettingsAssignment != null
                        && packet != null)
                    {
                        // The time axis is chosen when the description says TimeAxis, otherwise
                        // the common Y axis; both come from the packet's Appearance.
                        if (axisSettingsAssignment.TimeAxis)
                            axisSettings = packet.Appearance.TimeAxis;
                        else
                            axisSettings = packet.Appearance.YAxisCommon;
                        axisSettings2 = axisSettings as IAxisSettings2;
                        axisSettings3 = axisSettings as IAxisSettings3;
                    }
                    break;
            }

            // Packet-level entries are written whenever a packet is found, even without an
            // assignment description.
            if (packet != null)
            {
                switch (_eConfigurationEntry)
                {
                    case ConfigurationEntry.Comment:
                        packet.Comment = (string)value;
                        break;
                    case ConfigurationEntry.TaskName:
                        packet.TaskName = (string)value;
                        break;
                    case ConfigurationEntry.TriggerEnabled:
                        break;
                    case ConfigurationEntry.TriggerVariable:
                        packet.TriggerVariable = (string)value;
                        break;
                    case ConfigurationEntry.TriggerLevel:
                        packet.TriggerLevel = (string)value;
                        break;
                    case ConfigurationEntry.TriggerEdge:
                        packet.TriggerEdge = (TriggerEdge)value;
                        break;
                    case ConfigurationEntry.PostTriggerSamples:
                        packet.PostTriggerSamples = (uint)value;
                        break;
                    case ConfigurationEntry.Condition:
                        packet.Condition = (string)value;
                        break;
                    case ConfigurationEntry.EveryNCycles:
                        packet.EveryNCycles = (uint)value;
                        break;
                    case ConfigurationEntry.Autostart:
                        // Boolean packet options are bits of PacketFlags, and ModifyPacketFlag
                        // changes one bit at a time.
                        ModifyPacketFlag(packet, PacketFlags.Autostart, (bool)value);
                        break;
                    case ConfigurationEntry.Microseconds:
                        ModifyPacketFlag(packet, PacketFlags.MicroSeconds, (bool)value);
                        break;
                    case ConfigurationEntry.AdditionalRuntimeBufferForNMilliseconds:
                        // This setting exists only on ITraceMgrPacket2; a packet without that
                        // interface keeps its value.
                        ITraceMgrPacket2 packet2 = packet as ITraceMgrPacket2;
                        if (packet2 != null)
                        {
                            packet2.AdditionalRuntimeBufferForNMilliseconds = (uint)value;
                        }
                        break;
                    case ConfigurationEntry.UseBgColor:
                        // Diagram settings are reached directly through the packet; settings that
                        // lack the extended interface are left unchanged.
                        IDiagramSettings2 diagramSettings2 = packet.Appearance.Diagram as IDiagramSettings2;
                        if (diagramSettings2 != null)
                        {
                            diagramSettings2.UseBgColor = (bool)value;
                        }
                        break;
                    case ConfigurationEntry.DrawBackground:
                        IDiagramSettings4 diagramSettings4 = packet.Appearance.Diagram as IDiagramSettings4;
                        if (diagramSettings4 != null)
                        {
                            diagramSettings4.DrawBackground = (EDiagramBackground)value;
                        }
                        break;
                }
                // Variable entries are written only when the first pass resolved a variable;
                // VisibilityVariableName, LineStyle and LineWidth also need their extended
                // interface.
                if (variable != null)
                {
                    switch (_eConfigurationEntry)
                    {
                        case ConfigurationEntry.PointType:
                        case ConfigurationEntry.LineType:
                            // Point type and line type share the GraphType property, so both
                            // subclasses write the same EGraphType field.
                            variable.GraphType = (EGraphType)value;
                            break;
                        case ConfigurationEntry.ActivateMaxWarning:
                            variable.ActivateMaxWarning = (bool)value;
                            break;
                        case ConfigurationEntry.ActivateMinWarning:
                            variable.ActivateMinWarning = (bool)value;
                            break;
                        case ConfigurationEntry.MaxWarningArea:
                            variable.MaxWarningArea = (float)value;
                            break;
                        case ConfigurationEntry.MinWarningArea:
                            variable.MinWarningArea = (float)value;
                            break;
                        case ConfigurationEntry.VisibilityVariableName:
                            if (variable3 != null)
                            {
                                variable3.VisibilityVariableName = (string)value;
                            }
                            break;
                        case ConfigurationEntry.LineStyle:
                            if (variable5 != null)
                            {
                                variable5.LineStyle = (EPenStyle)value;
                            }
                            break;
                        case ConfigurationEntry.LineWidth:
                            if (variable5 != null)
                            {
                                // LineWidth must arrive as a boxed byte; a boxed int fails this
                                // unboxing.
                                variable5.LineWidth = (byte)value;
                            }
                            break;
                    }
                }
                // Axis entries with no case here, such as Font, StyleFont, GridColor and
                // GridStyleColor, are written by the font and color subclasses in their own
                // overrides.
                if (axisSettings != null)
                {
                    switch (_eConfigurationEntry)
                    {
                        case ConfigurationEntry.Mode:
                            axisSettings.Mode = (EAxisScaleMode)value;
                            break;
                        case ConfigurationEntry.MinVal:
                            axisSettings.MinVal = (double)value;
                            break;
                        case ConfigurationEntry.MaxVal:
                            axisSettings.MaxVal = (double)value;
                            break;
                        case ConfigurationEntry.Range:
                            axisSettings.Range = (double)value;
                            break;
                        case ConfigurationEntry.DrawDescription:
                            axisSettings.DrawDescription = (bool)value;
                            break;
                        case ConfigurationEntry.Description:
                            axisSettings.Description = (string)value;
                            break;
                        case ConfigurationEntry.Color:
                            axisSettings.Color = (Color)value;
                            break;
                        case ConfigurationEntry.DrawGrid:
                            axisSettings.DrawGrid = (bool)value;
                            break;
                        case ConfigurationEntry.TickMarkFixedSpacing:
                            if (axisSettings2 != null)
                            {
                                axisSettings2.TickMarkFixedSpacing = (bool)value;
                            }
                            break;
                        case ConfigurationEntry.TickMarkFixedDistance:
                            if (axisSettings2 != null)
                            {
                                axisSettings2.TickMarkFixedDistance = (double)value;
                            }
                            break;
                        case ConfigurationEntry.TickMarkFixedSubdivisions:
                            if (axisSettings2 != null)
                            {
                                axisSettings2.TickMarkFixedSubdivisions = (int)value;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the whole flag set, sets or clears just the one bit, then writes the set back, so
        /// other flags survive. With flags 0101, setting bit 0010 gives 0111 and clearing bit 0100
        /// gives 0001.
        /// </summary>
        private void ModifyPacketFlag(ITraceMgrPacket packet, PacketFlags ePacketFlag, bool bFlagSet)
        {
            PacketFlags ePF = packet.PacketFlags;
            if (bFlagSet)
            {
                ePF |= ePacketFlag;
            }
            else
            {
                ePF &= ~ePacketFlag;
            }
            packet.PacketFlags = ePF;
        }

        /// <summary>
        /// Returns null unless the provider is a snippet provider whose Parent is an
        /// ITraceMgrPacketDiffGenericContentProvider; that parent maps the object being modified to
        /// its packet. Callers treat null as nothing to write.
        /// </summary>
        protected ITraceMgrPacket GetPacketToModify(IObject modifiableObject)
        {
            ITraceMgrPacket packetToModify = null;
            IDiffGenericSnippetProvider snippetProvider = _provider as IDiffGenericSnippetProvider;
            if (snippetProvider != null)
            {
                ITraceMgrPacketDiffGenericContentProvider tmPacketProvider = snippetProvider.Parent as ITraceMgrPacketDiffGenericContentProvider;
                if (tmPacketProvider != null)
                {
                    packetToModify = tmPacketProvider.GetPacket(modifiableObject);
                }
            }
            return packetToModify;
        }
        #endregion

        #region Member
        /// <summary>
        /// Marker strings for node attributes; each TraceMgrVariableDiffNode adds
        /// ATTRIBUTE_VARIABLE_ROOT_NODE to itself.
        /// </summary>
        internal static readonly string ATTRIBUTE_TRIGGER_ENABLED = "TriggerEnabledNode";
        internal static readonly string ATTRIBUTE_VARIABLE_ROOT_NODE = "VariableRootNode";
        internal static readonly string ATTRIBUTE_GRAPH_TYPE = "GraphTypeNode";
        #endregion
    }
}
