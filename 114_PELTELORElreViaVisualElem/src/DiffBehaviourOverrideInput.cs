/*
 * Models the command list of an execute-command input action as diff nodes and decides how
 * accepting differences changes that list. InputExecuteCommandDiffNodeList stands for the whole
 * list, and each InputExecuteCommandDiffNode stands for one command item at a fixed index. Item
 * nodes and parameter nodes both return the one shared InputExecuteCommandBehaviourOverride. That
 * override checks and records accepts as child replacements on the list node in the provider's
 * ModificationsTable. AssignChildReplacements later writes those recorded replacements into the
 * CommandList of the modifiable action, so a block accept must be recorded before it can take
 * effect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
    internal class InputExecuteCommandDiffNodeList : InputActionModifiableDiffNodeBase, IDiffGenericNodeWithReplacableChildren
    {
        internal InputExecuteCommandDiffNodeList(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx)
            : base(provider, ctx)
        {
        }

        /// <summary>
        /// Any two list nodes compare equal here, since each action holds only one command list.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return other is InputExecuteCommandDiffNodeList;
        }

        public override string GetString()
        {
            return Strings.CommandList;
        }

        /// <summary>
        /// Grows the list so every replacement index exists, then writes each replacement into its
        /// slot, and finally removes every slot left null.
        /// </summary>
        public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
        {
            Debug.Assert(modifiableObject != null, "modifiableObject != null");
            Debug.Assert(replacements != null, "replacements != null");

            ExecuteCommandInputAction action = GetInputAction(modifiableObject) as ExecuteCommandInputAction;
            Debug.Assert(action != null, "action != null");

            // Folds the replacements to the highest ChildIndex, starting from 0, so with no
            // replacements the result is 0. The value is an index, not a count.
            var maxChildCount = Fun.Foldl<IDiffGenericChildReplacement, int>(replacements, (left_, right) => Math.Max(left_, right.ChildIndex), 0);
            if (maxChildCount >= action.CommandList.Count)
            {
                // Example: with Count 3 and a highest index of 4, 4 - 3 + 1 = 2 nulls are added,
                // which makes indices 0..4 valid. With an empty list and no replacements, one null
                // is added and is then removed by the final loop.
                var nullsToInsert = (maxChildCount - action.CommandList.Count) + 1;
                for (int i = 0; i < nullsToInsert; i++)
                {
                    action.CommandList.Add(null);
                }
            }

            foreach (var replacement in replacements)
            {
                // A null replacement empties the slot, and the loop below then deletes it. This is
                // how an item that exists only on one side gets removed.
                if (replacement.Replacement == null)
                {
                    action.CommandList[replacement.ChildIndex] = null;
                }
                else
                {
                    InputExecuteCommandDiffNode itemNode = replacement.Replacement as InputExecuteCommandDiffNode;
                    Debug.Assert(itemNode != null, "itemNode != null");
                    // The slot receives the replacement node's own ExecuteCommandItem object.
                    action.CommandList[replacement.ChildIndex] = itemNode.CommandItem;
                }
            }

            // Null slots are removed only after all replacements are written, so the indices stay
            // valid while writing. Going backwards keeps each removal from shifting positions not
            // yet visited. Any nulls already in the list, or left from the padding, are also
            // removed.
            for (int i = action.CommandList.Count - 1; i >= 0; i--)
            {
                if (action.CommandList[i] == null)
                {
                    action.CommandList.RemoveItem(i);
                }
            }
        }
    }

    internal class InputExecuteCommandDiffNode : InputActionSimpleValueAssignmentNodeBase, IInputActionDiffBehaviourOverrideNode
    {
        internal InputExecuteCommandDiffNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, ExecuteCommandItem item, int index)
            : base(provider, ctx)
        {
            Debug.Assert(item != null, "item != null");
            _index = index;
            _item = item;
        }

        internal ExecuteCommandItem CommandItem
        {
            get
            {
                return _item;
            }
        }

        internal int Index
        {
            get
            {
                return _index;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            InputExecuteCommandDiffNode other = other_ as InputExecuteCommandDiffNode;
            // Two nodes match only when both the index and the command text are equal; string ==
            // compares by value.
            return other != null && other._index == _index && other._item.Command == _item.Command;
        }

        public override string GetString()
        {
            // A null command is shown as an empty string.
            if (_item.Command != null)
                return _item.Command;
            return string.Empty;
        }

        /// <summary>
        /// Writes into the item already at _index in the modifiable action's list rather than
        /// replacing the item. The list must already hold more than _index entries.
        /// </summary>
        public override void AssignValue(IObject modifiableObject, Object value)
        {
            ExecuteCommandInputAction action = GetInputAction(modifiableObject) as ExecuteCommandInputAction;
            Debug.Assert(action != null, "action != null");
            Debug.Assert(action.CommandList.Count > _index, "action.CommandList.Count > _index");
            // The value must be a string or null; any other type makes the cast throw.
            action.CommandList[_index].Command = (string)value;
        }

        public override Object Value
        {
            get
            {
                return _item.Command;
            }
        }

        public IInputActionDiffBehaviourOverride BehaviourOverride
        {
            get
            {
                return InputExecuteCommandBehaviourOverride.Singleton;
            }
        }

        private readonly int _index;
        private readonly ExecuteCommandItem _item;
    }

    internal class InputExecuteCommandDiffParamNode : InputActionSimpleValueAssignmentNode, IInputActionDiffBehaviourOverrideNode
    {
        internal InputExecuteCommandDiffParamNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, object value, InputActionValueAssignment assignment)
            : base(provider, ctx, value, assignment)
        {
        }

        public IInputActionDiffBehaviourOverride BehaviourOverride
        {
            get
            {
                return InputExecuteCommandBehaviourOverride.Singleton;
            }
        }
    }

    internal class InputExecuteCommandBehaviourOverride : IInputActionDiffBehaviourOverride
    {
        /// <summary>
        /// One stateless instance is shared by all item and parameter nodes; the private
        /// constructor prevents others.
        /// </summary>
        internal static readonly InputExecuteCommandBehaviourOverride Singleton = new InputExecuteCommandBehaviourOverride();

        private InputExecuteCommandBehaviourOverride()
        {
        }

        /// <summary>
        /// The provider's own check must pass first. Then the selection is traced up to its list
        /// node, and the accept is refused if a replacement for this item's index is already
        /// recorded, so one slot cannot be accepted twice.
        /// </summary>
        public bool CanAcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
        {
            Debug.Assert(provider != null, "provider != null");
            if (!provider.CanAcceptSingle(selection))
            {
                return false;
            }

            //Check if allready accepted
            InputExecuteCommandDiffNodeList root;
            InputExecuteCommandDiffNode currentItemNode;
            // Both asserts expect the selection to lie below a list node and to be or contain a
            // command item node.
            GetCurrentCommandRoot(provider, selection, out root, out currentItemNode);
            Debug.Assert(root != null, "root != null");
            Debug.Assert(currentItemNode != null, "currentItemNode != null");

            IEnumerable<IDiffGenericChildReplacement> replacements;
            if (provider.ModificationsTable.TryGetChildReplacements(root, out replacements))
            {
                foreach (var replacement in replacements)
                {
                    if (replacement.ChildIndex == currentItemNode.Index)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool AcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
        {
            Debug.Assert(provider != null, "provider != null");
            return provider.AcceptSingle(selection);
        }

        public bool CanAcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
        {
            Debug.Assert(provider != null, "provider != null");
            // If the provider refuses, a block accept is still allowed when either side of the
            // pair is a command item node.
            if (provider.CanAcceptBlock(selection))
            {
                return true;
            }

            InputExecuteCommandDiffNode left = selection.Left as InputExecuteCommandDiffNode;
            InputExecuteCommandDiffNode right = selection.Right as InputExecuteCommandDiffNode;
            if (left != null || right != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The selection's direct parent must be the list node. The replacement is recorded at the
        /// left item's index, or at the right item's index when there is no left item. The right
        /// node is the new content, and if it is null AssignChildReplacements deletes the slot.
        /// </summary>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
        {
            Debug.Assert(provider != null, "provider != null");
            InputExecuteCommandDiffNode left = selection.Left as InputExecuteCommandDiffNode;
            InputExecuteCommandDiffNode right = selection.Right as InputExecuteCommandDiffNode;
            Debug.Assert(left != null || right != null, "left != null || right != null");

            IDiffGenericViewer viewer = InputsDiffUtils.GetParentViewer(provider);
            Debug.Assert(viewer != null, "viewer != null");

            IDiffGenericNodePair nodePair = viewer.GetParentNode(selection);
            Debug.Assert(nodePair != null, "nodePair != null");

            InputExecuteCommandDiffNodeList listNode = nodePair.Left as InputExecuteCommandDiffNodeList;
            Debug.Assert(listNode != null, "listNode != null");

            provider.ModificationsTable.AcceptChildReplacements(listNode, left != null ? left.Index : right.Index, selection.Right);

            // Because this is an iterator, nothing above runs, and no replacement is recorded,
            // until the caller enumerates the result. It then yields only the selection, flagged
            // true.
            yield return new KeyValuePair<IDiffGenericNodePair, bool>(selection, true);
        }

        /// <summary>
        /// Climbs parent pairs from the selection until a pair whose Left is the list node.
        /// diffNode ends as the item node found closest to the list, and the right side wins at the
        /// same level. If the chain ends first, root stays null. If the selection itself is the
        /// list pair, diffNode stays null.
        /// </summary>
        private void GetCurrentCommandRoot(
            InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection, out InputExecuteCommandDiffNodeList root, out InputExecuteCommandDiffNode diffNode)
        {
            IDiffGenericViewer viewer = InputsDiffUtils.GetParentViewer(provider);
            Debug.Assert(viewer != null, "viewer != null");

            root = null;
            diffNode = null;

            IDiffGenericNodePair cur = selection;
            while (!(cur.Left is InputExecuteCommandDiffNodeList))
            {
                InputExecuteCommandDiffNode item = cur.Left as InputExecuteCommandDiffNode;
                if (item != null)
                    diffNode = item;

                item = cur.Right as InputExecuteCommandDiffNode;
                if (item != null)
                    diffNode = item;

                cur = viewer.GetParentNode(cur);
                if (cur == null)
                {
                    return;
                }
            }
            root = cur.Left as InputExecuteCommandDiffNodeList;
        }
    }
}
