/*
 * Handles diff acceptance for the open-dialog input action: a dialog-name node, a parameter-list
 * node, parameter nodes and a result-values node, plus a behaviour override that the dialog-name
 * and parameter nodes return. The override walks two levels up from a selected pair to a root
 * whose child 0 holds the dialog-name pair and whose child 1 holds the parameter list. It uses
 * that layout to decide whether one parameter value may be accepted alone or whether the dialog
 * name and whole parameter list must be accepted together. For parameter pairs present on both
 * sides, the single and block checks are complementary. The node classes write accepted values
 * back into an InputOpenDialogAction.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Determines how InputOpenDialogDiffNodeDialogName and 
    /// InputOpenDialogDiffNodeParameter are accepted and rejected for 
    /// individual node pairs (may be compared via 
    /// IDiffGenericContentProvider.CanAcceptSingle() and 
    /// .AcceptSingle() respectively) and for node pair hierarchies (may be 
    /// compared via .CanAcceptBlock() and .AcceptBlock() respectively).
    /// </summary>
    internal class InputOpenDialogDiffBehaviourOverride : IInputActionDiffBehaviourOverride
    {
        #region IInputActionDiffBehaviourOverride Members

        /// <summary>
        /// Returns true only when the provider's own check passes, both sides are parameter nodes,
        /// both dialog names are equal, and every parameter pair has both sides with matching
        /// argument names, so only values differ. Example: left {mode := a}, right {mode := b}
        /// under the same dialog gives true; right {kind := b} gives false.
        /// </summary>
        public bool CanAcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
        {
            Debug.Assert(provider != null, "provider != null");
            // The provider's generic check runs first, so this override can only narrow what the
            // provider allows, never widen it.
            if (!provider.CanAcceptSingle(selection)) 
                return false;
            
            InputOpenDialogDiffNodeParameter left 
                    = selection.Left as InputOpenDialogDiffNodeParameter;
            
            InputOpenDialogDiffNodeParameter right
                    = selection.Right as InputOpenDialogDiffNodeParameter;
            
            if ((left == null) || (right == null))
                return false;
            
            // OK, left and right are of appropriate type, now make sure that 
            // both are in the same input()
            NodeHierarchyNavigator hn = new NodeHierarchyNavigator(
                provider, selection, 2);

            // The dialog-name pair is the single child of root child 0, which is reached from the
            // parameter via its list and the root.
            IDiffGenericNodePair dialogName = hn.GetDialogNameNodes();
            Debug.Assert(
                dialogName != null, 
                "dialogName != null");
            
            InputOpenDialogDiffNodeDialogName nameLeft 
                = dialogName.Left as InputOpenDialogDiffNodeDialogName;
            InputOpenDialogDiffNodeDialogName nameRight
                = dialogName.Right as InputOpenDialogDiffNodeDialogName;
            Debug.Assert(
                (nameLeft != null) && (nameRight != null), 
                "nameLeft != null && nameRight != null");
            // String == compares ordinally. A changed dialog name means the parameters belong to
            // different dialogs, so the change must go through CanAcceptBlock instead.
            if (nameLeft.DialogName != nameRight.DialogName)
                return false;
            
            // OK, nameLeft and nameRight point to the same dialog, now 
            // compare the parameters
            foreach (IDiffGenericNodePair pair in hn.GetParameterNodes())
            {
                InputOpenDialogDiffNodeParameter paramLeft 
                    = pair.Left as InputOpenDialogDiffNodeParameter;
                InputOpenDialogDiffNodeParameter paramRight
                    = pair.Right as InputOpenDialogDiffNodeParameter;

                // A parameter present on one side only is an insertion or deletion, which only
                // block acceptance handles.
                if ((paramLeft == null) || (paramRight == null))
                    return false;

                // Only argument names are compared here; differing values are exactly what a
                // single acceptance transfers.
                if (!paramLeft.AreArgumentsIdentical(paramRight))
                    return false; // different parameter => e.g. .exit 
                // instead of .entry
            }
            return true;
        }

        public bool AcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
        {
            Debug.Assert(provider != null, "provider != null");
            // Adds no checks of its own; it relies on CanAcceptSingle having already restricted
            // which pairs reach this point.
            return provider.AcceptSingle(selection);
        }

        /// <summary>
        /// Returns true for a dialog-name pair with both sides, for a parameter pair with one side
        /// missing, and for a two-sided parameter pair that CanAcceptSingle refuses. Any other
        /// selection, including a one-sided dialog-name pair, gives false.
        /// </summary>
        public bool CanAcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
        {
            Debug.Assert(provider != null, "provider != null");

            {
                InputOpenDialogDiffNodeDialogName left
                    = selection.Left as InputOpenDialogDiffNodeDialogName;

                InputOpenDialogDiffNodeDialogName right
                    = selection.Right as InputOpenDialogDiffNodeDialogName;

                if ((left != null) && (right != null))
                    return true;
            }

            {
                InputOpenDialogDiffNodeParameter left
                    = selection.Left as InputOpenDialogDiffNodeParameter;

                InputOpenDialogDiffNodeParameter right
                    = selection.Right as InputOpenDialogDiffNodeParameter;

                if ((left != null) || (right != null))
                {
                    if ((left != null) && (right != null))
                    {
                        // Negating CanAcceptSingle means a two-sided parameter pair is offered
                        // exactly one of the two acceptance modes.
                        return !CanAcceptSingle(provider, selection);
                    }
                    else
                        return true; // added/ deleted
                }
            }
            return false;
        }

        /// <summary>
        /// Dialog-name and parameter pairs both sit two levels below the root (name → category →
        /// root, parameter → list → root), so both use depth 2. Any other selection yields an empty
        /// sequence.
        /// </summary>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
        {
            Debug.Assert(provider != null, "provider != null");

            NodeHierarchyNavigator hn = null;
            {
                InputOpenDialogDiffNodeDialogName left
                    = selection.Left as InputOpenDialogDiffNodeDialogName;

                InputOpenDialogDiffNodeDialogName right
                    = selection.Right as InputOpenDialogDiffNodeDialogName;

                if ((left != null) && (right != null))
                    hn = new NodeHierarchyNavigator(provider, selection, 2);
            }

            {
                InputOpenDialogDiffNodeParameter left
                    = selection.Left as InputOpenDialogDiffNodeParameter;

                InputOpenDialogDiffNodeParameter right
                    = selection.Right as InputOpenDialogDiffNodeParameter;

                if ((left != null) || (right != null))
                    hn = new NodeHierarchyNavigator(provider, selection, 
                        2);
            }

            // AcceptParamsAndDialogName is an iterator, so nothing is recorded at this return; the
            // caller must enumerate the result for the modifications to take effect.
            if (hn != null)
                return AcceptParamsAndDialogName(provider, hn);
            else
                return new KeyValuePair<IDiffGenericNodePair, bool>[]{};
        }

        #endregion

        #region auxs

        /// <summary>
        /// Records acceptance of the dialog name, then records the right member of each parameter
        /// pair as an insertion and the left member as a deletion on the left-side list. Every
        /// touched pair is yielded paired with false. Each record is made just before its yield, so
        /// enumerating only part of the sequence records only part of the changes.
        /// </summary>
        private IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> 
            AcceptParamsAndDialogName(
            InputActionsDiffSnippetProviderBase provider, 
            NodeHierarchyNavigator navi)
        {
            Debug.Assert(provider != null, "provider != null");
            Debug.Assert(navi != null, "navi != null");
            IDiffGenericNodePair dialogNameNodes = navi.GetDialogNameNodes();
            Debug.Assert(
                dialogNameNodes != null, 
                "dialogNameNodes != null");
            // The dialog name is accepted even when both sides already match, so a block always
            // carries the right-hand name along.
            provider.ModificationsTable.AcceptValueModification(
                dialogNameNodes);
            yield return new KeyValuePair<IDiffGenericNodePair, bool>(
                dialogNameNodes, false);

            IDiffGenericNodePair parameterListPair 
                = navi.GetParameterListNode();
            Debug.Assert(
                parameterListPair != null, 
                "parameterListPair != null");

            // Insertions and deletions target the left-side list node, which must be an
            // IDiffGenericListNode.
            IDiffGenericListNode list = parameterListPair.Left
                as IDiffGenericListNode;
            Debug.Assert(
                list != null, 
                "list != null");

            foreach (IDiffGenericNodePair parameterPair 
                in navi.GetParameterNodes())
            {
                // A pair with both sides gets its insertion here and its deletion below, but it is
                // yielded once, from the deletion branch; a right-only pair is yielded here.
                if (parameterPair.Right != null)
                {
                    IDiffGenericListMemberNode listMember 
                        = parameterPair.Right as IDiffGenericListMemberNode;
                    Debug.Assert(
                        listMember != null, 
                        "listMember != null");

                    provider.ModificationsTable.AcceptInsertionToList(
                        list, listMember);

                    if (parameterPair.Left == null)
                        yield return new KeyValuePair<IDiffGenericNodePair, bool>(
                            parameterPair, false);
                }
                // Left-only pairs and two-sided pairs are yielded here, after any insertion for
                // the same pair has been recorded.
                if (parameterPair.Left != null)
                {
                    IDiffGenericListMemberNode listMember 
                        = parameterPair.Left as IDiffGenericListMemberNode;
                    Debug.Assert(
                        listMember != null, 
                        "listMember != null");
                    
                    provider.ModificationsTable.AcceptDeletionFromList(
                        list, listMember);

                    yield return new KeyValuePair<IDiffGenericNodePair, bool>(
                        parameterPair, false);
                }
            }
        }

        /// <summary>
        /// Finds a root by walking up the viewer's parent links and reads the fixed layout beneath
        /// it: child 0 is a dialog category with exactly one child (the dialog-name pair); child 1
        /// is the parameter list, whose children are the parameter pairs.
        /// </summary>
        private class NodeHierarchyNavigator
        {
            internal NodeHierarchyNavigator(
                IDiffGenericContentProviderBase provider, 
                IDiffGenericNodePair currentNode, uint numLayersUpForRoot)
            { 
                Debug.Assert(provider != null, "provider != null");
                Debug.Assert(currentNode != null, "currentNode != null");

                // All parent and child lookups go through this viewer, which is obtained from the
                // provider.
                _viewer = InputsDiffUtils.GetParentViewer(provider);
                Debug.Assert(
                    _viewer != null, 
                    "_viewer != null");
                // Each step replaces currentNode with its parent, so a depth of 2 from a
                // dialog-name or parameter pair lands on the shared root.
                for (uint i = 0; i < numLayersUpForRoot; ++i)
                {
                    currentNode = _viewer.GetParentNode(currentNode);
                    Debug.Assert(
                        currentNode != null, 
                        "currentNode != null");
                }
                _root = currentNode;
            }

            internal IDiffGenericNodePair GetDialogNameNodes()
            {
                IDiffGenericNodePair dialog = GetRootChild(0); // dialog 
                // category
                Debug.Assert(
                    dialog != null, 
                    "dialogCategory != null");
                // The category is expected to hold exactly one child, the dialog-name pair; the
                // assertion checks this only in debug builds.
                IEnumerable<IDiffGenericNodePair> children 
                    = _viewer.GetChildren(dialog);
                Debug.Assert(
                    Fun.Count(children) == 1, 
                    "Fun.Count(dialogName) == 1");
                return Fun.First(children);
            }

            /// <summary>
            /// Unlike GetParameterNodes, this does not assert non-null; AcceptParamsAndDialogName
            /// asserts the result itself.
            /// </summary>
            internal IDiffGenericNodePair GetParameterListNode()
            {
                IDiffGenericNodePair parameterList = GetRootChild(1);
                return parameterList;
            }

            internal IEnumerable<IDiffGenericNodePair> GetParameterNodes()
            {
                // The parameter pairs are the children of root child 1, taken fresh from the
                // viewer on each call.
                IDiffGenericNodePair parameterList = GetRootChild(1);
                Debug.Assert(
                    parameterList != null, 
                    "parameterList != null");
                return _viewer.GetChildren(parameterList);
            }

            /// <summary>
            /// Re-reads the root's children on every call; only the root and the viewer are kept
            /// between calls.
            /// </summary>
            private IDiffGenericNodePair GetRootChild(int index)
            {
                IEnumerable<IDiffGenericNodePair> children 
                    = _viewer.GetChildren(_root);
                Debug.Assert(
                    (Fun.Count(children) > index), 
                    "Fun.Count(children) > index");
                return Fun.Nth(index, children);
            }

            private readonly IDiffGenericViewer _viewer;
            private readonly IDiffGenericNodePair _root;
        }
        #endregion
    }

    #region nodes

    /// <summary>
    /// Diff node for the dialog name. Its value is the name string, and accepting it writes the
    /// name into the action's Dialog property.
    /// </summary>
    internal class InputOpenDialogDiffNodeDialogName : 
        InputActionModifiableDiffNodeBase, 
        IInputActionDiffBehaviourOverrideNode,
        IDiffGenericNodeWithSimpleValue
    {
        internal InputOpenDialogDiffNodeDialogName(
            InputActionsDiffSnippetProviderBase provider, 
            IDiffGenericSnippetContext ctx, 
            IInputActionDiffBehaviourOverride behaviourOverride, 
            string dlgName)
            : base(provider, ctx)
        {
            _behaviourOverride = behaviourOverride;
            _dialogName = dlgName;
        }

        internal string DialogName
        {
            get
            {
                return _dialogName;
            }
        }

        /// <summary>
        /// Two nodes are flat-equal when both are dialog-name nodes with ordinally equal names; two
        /// null names also compare equal.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            InputOpenDialogDiffNodeDialogName other
                = other_ as InputOpenDialogDiffNodeDialogName;
            return (other != null) && (other._dialogName == _dialogName);
        }
        public override string GetString()
        {
            return GetString(_dialogName);
        }
        /// <summary>
        /// A null name displays as an empty string.
        /// </summary>
        private string GetString(object value)
        {
            if (value == null)
                return String.Empty;
            return (string)value;
        }

        #region IInputActionDiffBehaviourOverrideNode Members

        public IInputActionDiffBehaviourOverride BehaviourOverride
        {
            get
            {
                return _behaviourOverride;
            }
        }
        #endregion

        #region modification

        /// <summary>
        /// The value is cast to string, as produced by the Value of another dialog-name node, and
        /// stored on the action resolved from modifiableObject.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            InputOpenDialogAction act = GetInputAction(
                modifiableObject) 
                as InputOpenDialogAction;
            Debug.Assert(
                act != null, 
                "action != null");
            act.Dialog = (string)value;
        }

        #endregion

        #region fields and Ps

        public object Value
        {
            get
            {
                return _dialogName;
            }
        }

        #endregion

        #region fields

        private readonly string _dialogName;

        private readonly IInputActionDiffBehaviourOverride 
            _behaviourOverride;
        #endregion
    }

    /// <summary>
    /// Diff node for the parameter list; its children are parameter nodes, and list changes are
    /// applied through InsertAndDeleteFromList.
    /// </summary>
    internal class InputOpenDialogDiffNodeParameterList : 
        InputActionModifiableDiffNodeBase,
        IDiffGenericListNode
    {
        internal InputOpenDialogDiffNodeParameterList(
            InputActionsDiffSnippetProviderBase provider, 
            IDiffGenericSnippetContext ctx)
            : base(provider, ctx)
        {
        }

        #region IDiffGenericListNode Members

        /// <summary>
        /// Replaces the action's whole Parameters with the insertions mapped to name/value pairs,
        /// in enumeration order. Existing parameters and the deletions take no part in the result.
        /// Each insertion must be an InputOpenDialogDiffNodeParameter, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void InsertAndDeleteFromList(IObject modifiableObject, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            InputOpenDialogAction act = GetInputAction(
                modifiableObject) 
                as InputOpenDialogAction;
            Debug.Assert(
                act != null, 
                "action != null");
            act.Parameters = Fun.Map<IDiffGenericListMemberNode, 
                KeyValuePair<string, string>>(
                listMember => ((InputOpenDialogDiffNodeParameter)listMember)
                        .ValueAsArg2ValuePair, insertions);
        }

        #endregion

        /// <summary>
        /// Any two parameter-list nodes are flat-equal, so list differences show up only in their
        /// children.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return (other is InputOpenDialogDiffNodeParameterList);
        }
        
        public override string GetString()
        {
            return Strings.DialogParameterName_Label; 
        }
    }

    /// <summary>
    /// Diff node for one name/value parameter. It serves as a list member for insertion and
    /// deletion, and as a simple value for single acceptance.
    /// </summary>
    internal class InputOpenDialogDiffNodeParameter : 
        InputActionSimpleValueAssignmentNodeBase,
        IDiffGenericListMemberNode,
        IInputActionDiffBehaviourOverrideNode
    {
        internal InputOpenDialogDiffNodeParameter(
            InputActionsDiffSnippetProviderBase provider, 
            IDiffGenericSnippetContext ctx,
            InputOpenDialogDiffBehaviourOverride behaviourOverride, 
            string argName, string argValue)
            : base(provider, ctx)
        {
            _behvaviourOverride = behaviourOverride;
            _content = new Content(argName, argValue);
        }

        /// <summary>
        /// Compares names only, so {mode := a} and {mode := b} count as identical arguments.
        /// </summary>
        internal bool AreArgumentsIdentical(
            InputOpenDialogDiffNodeParameter other)
        {
            Debug.Assert(other != null, "other != null");
            return (_content.ArgName == other._content.ArgName);
        }

        /// <summary>
        /// Supplies the pair that InsertAndDeleteFromList writes into the action's parameters.
        /// </summary>
        internal KeyValuePair<string, string> ValueAsArg2ValuePair
        {
            get
            {
                return new KeyValuePair<string, string>(
                    _content.ArgName, _content.Value);
            }
        }

        #region overrides

        /// <summary>
        /// Returns the private Content object; AssignValue expects exactly this form, so values
        /// pass only between parameter nodes.
        /// </summary>
        public override object Value
        {
            get
            {
                return _content;
            }
        }
        /// <summary>
        /// Rebuilds the parameters keyed by name and replaces the value for this node's name.
        /// Example: [(mode,a),(size,2)] with content (mode,b) becomes (mode,b) and (size,2).
        /// Duplicate names in act.Parameters make Dictionary.Add throw ArgumentException.
        /// </summary>
        public override void AssignValue(
            IObject modifiableObject, object value)
        {
            InputOpenDialogAction act = GetInputAction(
                modifiableObject) 
                as InputOpenDialogAction;
            Debug.Assert(
                act != null, 
                "action != null");

            Content content = value as Content;
            Debug.Assert(
                content != null, 
                "content != null");
            Debug.Assert(
                content.ArgName == _content.ArgName, 
                "content.ArgName == _content.ArgName");

            // There is no representation of the assignment
            // => two steps
            // - copy list of parameters to a dictionary
            // - find element in dictionary, change value and save dictionary 
            //   to InputOpenDialogAction object
            var argName2argNameAndValue 
                = new Dictionary<string, KeyValuePair<string, string>>();
            foreach (KeyValuePair<string, string> nameAndValue 
                in act.Parameters)
                argName2argNameAndValue.Add(nameAndValue.Key, nameAndValue);
            
            Debug.Assert(
                argName2argNameAndValue.ContainsKey(_content.ArgName), 
                "argName2argNameAndValue.ContainsKey(_content.ArgName)");
            
            // The indexer setter overwrites an existing entry, or adds one if the name is absent,
            // because the assertion above applies only in debug builds.
            argName2argNameAndValue[_content.ArgName] 
                = new KeyValuePair<string, string>(
                _content.ArgName, content.Value);
            // The dictionary's Values collection becomes the action's parameter sequence.
            act.Parameters = argName2argNameAndValue.Values;
        }

        /// <summary>
        /// Flat equality needs both name and value to match, so a value change appears as a
        /// difference while AreArgumentsIdentical still pairs the nodes.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            InputOpenDialogDiffNodeParameter other 
                = other_ as InputOpenDialogDiffNodeParameter;
            return (other != null) && 
                (other._content.ArgName == _content.ArgName) && 
                (other._content.Value == _content.Value);
        }

        public override string GetString()
        {
            return _content.GetString();
        }

        #endregion

        #region IDiffGenericListMemberNode Members

        /// <summary>
        /// Kept for the list-member interface; this node only stores and returns it.
        /// </summary>
        public int VirtualIndex
        {
            get
            {
                return _virtualIndex;
            }
            set
            {
                _virtualIndex = value;
            }
        }
        #endregion

        #region IInputActionDiffBehaviourOverrideNode Members

        public IInputActionDiffBehaviourOverride BehaviourOverride
        {
            get
            {
                return _behvaviourOverride;
            }
        }

        #endregion

        /// <summary>
        /// Immutable name/value pair; both parts are asserted non-empty in debug builds.
        /// </summary>
        private class Content
        {
            internal Content(string argName, string argValue)
            {
                Debug.Assert(!string.IsNullOrEmpty(argName), "!string.IsNullOrEmpty(argName)");
                Debug.Assert(!string.IsNullOrEmpty(argValue), "!string.IsNullOrEmpty(argValue)");

                _argName = argName;
                _argValue = argValue;
            }

            internal string ArgName
            {
                get
                {
                    return _argName;
                }
            }

            internal string Value
            {
                get
                {
                    return _argValue;
                }
            }

            /// <summary>
            /// Example: name mode and value a give "mode := a".
            /// </summary>
            internal string GetString()
            {
                return string.Format(
                    @"{0} := {1}", _argName, _argValue);
            }

            private readonly string _argName;
            private readonly string _argValue;
        }

        /// <summary>
        /// Defaults to 0 until a caller sets VirtualIndex.
        /// </summary>
        private int _virtualIndex;
        private readonly Content _content;

        private readonly InputOpenDialogDiffBehaviourOverride 
            _behvaviourOverride;
    };

    /// <summary>
    /// Diff node for the action's result values. The value assignment and display formatting are
    /// supplied to the base class as delegates.
    /// </summary>
    internal class InputOpenDialogDiffNodeResultValues : 
        InputActionSimpleValueAssignmentNodeFormattable
    {
        internal InputOpenDialogDiffNodeResultValues(
            InputActionsDiffSnippetProviderBase provider, 
            IDiffGenericSnippetContext ctx, 
            IEnumerable<int> values)
            : base(provider, ctx, values,
            new InputActionValueAssignment(DoAssign), 
            new InputActionValueFormat(FormatResultValues))
        {
        }
        /// <summary>
        /// Compares the two integer sequences element by element, in order. {1,2} and {2,1} are
        /// unequal here, even though FormatResultValues shows them the same.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            InputOpenDialogDiffNodeResultValues other
                = other_ as InputOpenDialogDiffNodeResultValues;
            if (other == null)
                return false;

            int[] ls = Fun.ToArr((IEnumerable<int>)Value);
            int[] rs = Fun.ToArr((IEnumerable<int>)other.Value);
            if (ls.Length != rs.Length)
                return false;

            for (int i = 0; i < ls.Length; ++i)
                if (ls[i] != rs[i])
                    return false;
            return true;
        }

        /// <summary>
        /// The value must be an IEnumerable&lt;int&gt; and the action an InputOpenDialogAction, or
        /// the casts throw InvalidCastException.
        /// </summary>
        private static void DoAssign(IInputAction actToModify, object value)
        {
            ((InputOpenDialogAction)actToModify).ResultValues 
                = (IEnumerable<int>)value;
        }
        /// <summary>
        /// Splits the localized result labels on ';' and uses each integer as an index into that
        /// array.
        /// </summary>
        private static string FormatResultValues(object value)
        {
            string[] stringValues = Strings.InputDialog_Result.
                Split(
                new char[] { ';' });

            IEnumerable<int> results = value as IEnumerable<int>;
            Debug.Assert(results != null, "results != null");

            // The SortedSet orders the values and drops duplicates, so {2,0,2} is shown as labels
            // 0 and 2, joined by ", ".
            SortedSet<int> resultSet = new SortedSet<int>(results);
            // A value that is negative, or not below the number of labels, throws
            // IndexOutOfRangeException.
            return string.Join(", ", Fun.Map<int, string>(
                numericValue => stringValues[numericValue], resultSet));
        }
    }
    #endregion
}
