/*
 * Provides the comparison nodes for a trace packet's variable list: a titled list node that
 * applies inserted and deleted variables, and a member node for each variable holding the
 * variable, its position and its name. InsertAndDeleteFromList copies the packet's variables,
 * removes and inserts members by VirtualIndex, and stores the result back as a new array. A member
 * node's AssignValue renames the variable that its assignment description points to.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    using System.Collections.Generic;
    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Variable;

    internal sealed class TraceMgrVariablesDiffNode : TitledDiffNode, IDiffGenericListNode
    {
        internal TraceMgrVariablesDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider, Strings.CompareTraceVariables_Text, null)
        {
        }

        #region IDiffGenericListNode Member

        /// <summary>
        /// Every member in both sequences must be a TraceMgrVariableDiffNode, because the foreach
        /// casts each one and throws InvalidCastException otherwise. A missing packet, or two empty
        /// sequences, leave the packet unchanged.
        /// </summary>
        public override void InsertAndDeleteFromList(IObject obj, System.Collections.Generic.IEnumerable<IDiffGenericListMemberNode> insertions, System.Collections.Generic.IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            ITraceMgrPacket packet = GetPacketToModify(obj);
            if (packet != null)
            {
                // Works on a copy of the variable list, so the packet is updated by a single
                // assignment at the end.
                List<ITraceMgrVariable> modifiedVariables = new List<ITraceMgrVariable>();
                modifiedVariables.AddRange(packet.Variables);
                List<TraceMgrVariableDiffNode> lstNodes = new List<TraceMgrVariableDiffNode>();
                List<TraceMgrVariableDiffNode> lstDeletionNodes = new List<TraceMgrVariableDiffNode>();
                bool bInsertions = false;
                bool bDeletions = false;
                foreach (TraceMgrVariableDiffNode node in insertions)
                {
                    bInsertions = true;
                    lstNodes.Add(node);
                }
                foreach (TraceMgrVariableDiffNode node in deletions)
                {
                    bDeletions = true;
                    lstDeletionNodes.Add(node);
                }
                // Insertions and deletions are kept in separate lists; removals are applied first at
                // their original indices, then insertions at their target positions.
                if (bInsertions
                    || bDeletions)
                {
                    // Inserts go lowest index first, so each lands at its target position; removals
                    // go highest index first, so earlier removals do not shift later indices.
                    lstNodes.Sort(new ListMemberNodeComparer(true));
                    lstDeletionNodes.Sort(new ListMemberNodeComparer(false));
                    foreach (TraceMgrVariableDiffNode node in lstDeletionNodes)
                    {
                        modifiedVariables.RemoveAt(node.VirtualIndex);
                    }
                    if (bInsertions)
                    {
                        foreach (TraceMgrVariableDiffNode node in lstNodes)
                        {
                            // An index at or past the end appends instead. For example, [A, B, C,
                            // D] with deletions at 3 and 1 becomes [A, C]; inserting X at 1 gives
                            // [A, X, C], and Y at 5 is appended, giving [A, X, C, Y].
                            if (node.VirtualIndex < modifiedVariables.Count)
                            {
                                modifiedVariables.Insert(node.VirtualIndex, node.Variable);
                            }
                            else
                            {
                                modifiedVariables.Add(node.Variable);
                            }
                        }
                    }
                    packet.Variables = modifiedVariables.ToArray();
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Member node for one packet variable; its title and Value are the variable name, and
    /// VirtualIndex is the position the list node uses.
    /// </summary>
    internal sealed class TraceMgrVariableDiffNode : TitledDiffNode, IDiffGenericNodeWithSimpleValue, IDiffGenericListMemberNode
    {
        private string _stVariableName;
        private readonly ITraceMgrVariable _variable;
        private int _iIndex;

        private readonly IAssignmentDescription _assignmentDescription;

        private static Icon GetIcon(string stIconName)
        {
            return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(TraceMgrVariableDiffNode),
                                                                 string.Format(
                                                                     "PELTELOR.ElreVia.VisualElem.Resources.{0}.ico",
                                                                     stIconName));
        }

        /// <summary>
        /// variable must not be null, because its name is read for the title before the body runs.
        /// </summary>
        internal TraceMgrVariableDiffNode(IDiffGenericContentProviderBase provider, ITraceMgrVariable variable, IAssignmentDescription assignmentDescription, int iIndex)
            : base(provider, variable.VariableName, GetIcon("VarSmall"))
        {
            _stVariableName = variable.VariableName;
            _variable = variable;
            _assignmentDescription = assignmentDescription;
            _iIndex = iIndex;
            AddAttribute(EditableDiffNode.ATTRIBUTE_VARIABLE_ROOT_NODE);
        }

        #region IDiffGenericNodeWithSimpleValue Member

        /// <summary>
        /// Renames the variable at the description's Index in the packet found at call time, not
        /// the stored _variable. value must be a string; without a packet or an
        /// ITraceMgrVariableAssignmentDescription nothing changes.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            ITraceMgrPacket packet = GetPacketToModify(modifiableObject);

            // set trace variables
            ITraceMgrVariable variable = null;
            ITraceMgrVariableAssignmentDescription traceMgrVariableAssignmentDescription = _assignmentDescription as ITraceMgrVariableAssignmentDescription;
            if (traceMgrVariableAssignmentDescription != null
                && packet != null)
            {
                variable = packet.Variables[traceMgrVariableAssignmentDescription.Index];
            }

            if (variable != null)
            {
                variable.VariableName = (string)value;
            }
        }

        /// <summary>
        /// Returns the name captured at construction; a later rename through AssignValue does not
        /// change it.
        /// </summary>
        public object Value
        {
            get { return _stVariableName; }
        }

        #endregion

        #region Member

        /// <summary>
        /// The variable object that InsertAndDeleteFromList places into the packet list when this
        /// node is inserted.
        /// </summary>
        internal ITraceMgrVariable Variable
        {
            get { return _variable; }
        }

        #endregion

        #region IDiffGenericListMemberNode Member

        /// <summary>
        /// Starts as the constructor's index and can be reassigned; InsertAndDeleteFromList uses it
        /// as both the removal and the insertion position.
        /// </summary>
        public override int VirtualIndex
        {
            get
            {
                return _iIndex;
            }
            set
            {
                _iIndex = value;
            }
        }

        #endregion
    }
}
