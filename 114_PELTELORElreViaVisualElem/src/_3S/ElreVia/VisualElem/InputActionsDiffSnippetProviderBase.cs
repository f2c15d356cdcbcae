using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Base class providing common behaviour for the snippet providers known to providing inputactions.
	/// </summary>
	/// <remarks>
	/// It is important that the Guid of the implementing snippets match those of the remaining part of
	/// the Diff chain for successful insertion (because the IDiffGenericContentProviderBase.Parent
	/// is determined by the array index).
	///
	/// The actual work is performed by IInputActionDiffBehaviourOverride - implementing child nodes
	/// which are accessible through IInputActionDiffBehaviourOverrideNode - implementing IDiffGenericNodes
	/// </remarks>
	/// <seealso cref="ProjectCompare"/>
	public abstract class InputActionsDiffSnippetProviderBase :
		Object,
		IDiffGenericContentProviderBase, IDiffGenericContentProviderBlockAccept
	{
		/// <summary>
		/// Set through the Parent property, whose setter rejects null. Until it is set, selections
		/// handled by the parent and any lookup of the viewer cannot work.
		/// </summary>
		protected IDiffGenericContentProviderBase _parent = null;
		protected readonly IDiffGenericModificationsTable _modifications = null;
		/// <summary>
		/// Guards against re-entry. It is true only while a call is forwarded to an
		/// IInputActionDiffBehaviourOverride, and the finally blocks below always reset it.
		/// </summary>
		bool _duringOverride = false;

		/// <summary>
		/// Intended to be implemented by the inheriting class
		/// </summary>
		/// <param name="obj">the object, initial input for the CompareCollection()-callback of the SnippetProvider</param>
		/// <param name="ctx">the ISnippetContext-derived object, initial input for the CompareCollection()-callback of the SnippetProvider</param>
		/// <returns>The IInputAction (inputaction, configuration shown in InputAssistant) related to the snippet context</returns>
		internal abstract IInputAction GetInputAction(IObject obj, IDiffGenericSnippetContext ctx);

		/// <summary>
		/// Initializes the instance, which effectively is an empty diff-table.
		/// </summary>
		protected InputActionsDiffSnippetProviderBase()
		{
			_modifications = APEnvironment.CreateDiffModificationsTable();
		}

		#region Internal methods
		/// <summary>
		/// Whether or not changes have been made
		/// </summary>
		/// <returns>Whether or not changes have been made</returns>
		/// <seealso cref="ElreVia.ProjectCompare.IDiffGenericContentProviderBase.IsDirty"/>
		public bool IsDirty()
		{
			// Dirty state lives only in the modifications table, so a provider with no accepted
			// values reports clean.
			return _modifications.IsDirty();
		}

		/// <summary>
		/// Called to end difference mode.
		/// </summary>
		/// <param name="obj">the object, initial input for the CompareCollection()-callback of the SnippetProvider</param>
		/// <param name="commit">whether or not to commit the changes</param>
		public void Finish(IObject obj, bool commit)
		{
			// On cancel nothing is written back, and the recorded modifications are left in the
			// table.
			if (!commit)
				return;
			// Changes reach the object only here. Accepting a value earlier only records it in the
			// table.
			_modifications.AssignModifications(obj);
		}

		/// <summary>
		/// Gets the parent content provider, <seealso cref="ElreVia.ProjectCompare.IDiffGenericContentProviderBase.Parent"/>
		/// </summary>
		/// <remarks>
		/// To internally access the viewer, it is recommended to use <see cref="InputsDiffUtils.GetParentViewer"/>
		/// </remarks>
		public IDiffGenericContentProviderBase Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("Parent");
				_parent = value;
			}
		}

		internal IDiffGenericModificationsTable ModificationsTable
		{
			get
			{
				return _modifications;
			}
		}

		/// <summary>
		/// Whether or not the supplied IDiffGenericNode is a direct child of an InputActionDiffNode (accepted by the parent provider) instance
		/// </summary>
		/// <param name="nodePair">the diff node to query</param>
		/// <returns>whether or not the supplied IDiffGenericNode is a direct child of an InputActionDiffNode (accepted by the parent provider) instance</returns>
		/// <seealso cref="_3S.ElreVia.VisualElem.InputActionDiffNode"/>
		protected bool IsSelectionHandledByParent(IDiffGenericNodePair nodePair)
		{
			Debug.Assert(nodePair != null, "nodePair != null");
			// One side being an InputActionDiffNode is enough, because an action that exists on
			// just one side still belongs to the parent provider.
			InputActionDiffNode nodeLeft = nodePair.Left as InputActionDiffNode;
			if (nodeLeft != null)
				return true;
			InputActionDiffNode nodeRight = nodePair.Right as InputActionDiffNode;
			if (nodeRight != null)
				return true;
			return false;
		}

		/// <summary>
		/// Whether or not the supplied IDiffGenericNodePair instance is a value assignment node, 
		/// which means that both sides are value assignment nodes below input actions of equal type
		/// </summary>
		/// <param name="nodePair">the diff nodes to query</param>
		/// <returns>whether or not the supplied IDiffGenericNodePair instance is a value assignment node, 
		/// which means that both sides are value assignment nodes below input actions of equal type</returns>
		/// <seealso cref="_3S.ElreVia.VisualElem.InputActionSimpleValueAssignmentNode"/>
		protected bool IsSimpleValueAssignment(IDiffGenericNodePair nodePair)
		{
			Debug.Assert(nodePair != null, "nodePair != null");
			InputActionSimpleValueAssignmentNodeBase nodeLeft = nodePair.Left as InputActionSimpleValueAssignmentNodeBase;
			InputActionSimpleValueAssignmentNodeBase nodeRight = nodePair.Right as InputActionSimpleValueAssignmentNodeBase;
			if (nodeLeft != null &&
				nodeRight != null)
			{
				// Both sides are expected to sit below one InputActionDiffNode pair, so the parent
				// action types are found through the left node only.
				KeyValuePair<InputActionDiffNode, InputActionDiffNode> parentNodes = GetInputActionNode(nodePair.Left);
				Debug.Assert(parentNodes.Key != null, "parentNodes.Key != null");
				Debug.Assert(parentNodes.Value != null, "parentNodes.Value != null");
				Debug.Assert(parentNodes.Key.InputAction != null, "parentNodes.Key.InputAction != null");
				Debug.Assert(parentNodes.Value.InputAction != null, "parentNodes.Value.InputAction != null");

				// A value may only be taken over between actions of the same type. Its assignment
				// delegate would otherwise run against an action of a different type.
				if (parentNodes.Key.InputAction.GetType() == parentNodes.Value.InputAction.GetType())
				{
					// this node is a child of a node of equal type
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Private methods
		private IDiffGenericViewer ParentViewer
		{
			get
			{
				return InputsDiffUtils.GetParentViewer(this);
			}
		}

		private KeyValuePair<InputActionDiffNode, InputActionDiffNode> GetInputActionNode(IDiffGenericNode node)
		{
			Debug.Assert(node != null, "node != null");
			// Climbs through the viewer's parent pairs until it reaches a pair whose left side is
			// an InputActionDiffNode. If the left side is missing, the right side is used to
			// continue the climb.
			IDiffGenericNodePair parent = GetParentNodePair(node);
			while (parent != null &&
					!(parent.Left is InputActionDiffNode)
					) //stop at root
			{
				IDiffGenericNode nodeTemp = parent.Left != null ?parent.Left: parent.Right;
				Debug.Assert(nodeTemp != null, "nodeTemp != null");
				parent = GetParentNodePair(nodeTemp);
			}

			// Reaching null means the node was not below any input action, which breaks the
			// precondition of the callers.
			Debug.Assert(parent != null, "parent != null");
			Debug.Assert(parent.Left is InputActionDiffNode, "parent.Left is InputActionDiffNode");
			Debug.Assert(parent.Right is InputActionDiffNode, "parent.Right is InputActionDiffNode");

			return new KeyValuePair<InputActionDiffNode, InputActionDiffNode>((InputActionDiffNode)parent.Left, (InputActionDiffNode)parent.Right);
		}
		private IInputActionDiffBehaviourOverride GetBehaviourOverrideIf(IDiffGenericNodePair nodePair)
		{
			Debug.Assert(nodePair != null, "nodePair != null");
			// Any call that comes back into this provider while an override runs gets no override,
			// so it falls through to the parent or simple-value handling.
			if (_duringOverride)
			{
				/* Because the parent (ractually ParentDiffBehaviour) provider might call one of this.CanAcceptSingle(sel), 
				 * this.AcceptSingle or this.CanAcceptSingle, this leads to infinite recursion.
				 * This would happen for example if the parent provider does not know how to deal with  a child invocation of 
				 * this.AcceptSingle() with the current selection->delegation back to this again.
				 * 
				 * NOTE: This requires that an overriden InputActionDiff??Node instance ist handled as a sentinal node from where recusion
				 * is broken, otherwise one level of recursion would be omitted. 
				 */
				return null;
			}
			// The left side takes priority. The right side is used only when the left side carries
			// no override.
			IInputActionDiffBehaviourOverrideNode nodeLeft = nodePair.Left as IInputActionDiffBehaviourOverrideNode;
			if (nodeLeft != null)
				return nodeLeft.BehaviourOverride;
			IInputActionDiffBehaviourOverrideNode nodeRight = nodePair.Right as IInputActionDiffBehaviourOverrideNode;
			if (nodeRight != null)
				return nodeRight.BehaviourOverride;
			return null;
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Gets the parent selection of the selection, <seealso cref="ElreVia.ProjectCompare.IDiffGenericViewer.GetParentNode"/>
		/// </summary>
		/// <param name="node">the child of the parent to be retrieved </param>
		/// <returns>the parent node of <paramref name="node"/></returns>
		protected IDiffGenericNodePair GetParentNodePair(IDiffGenericNode node)
		{
			Debug.Assert(node != null, "node != null");
			// The viewer belongs to the nearest full content provider in the Parent chain, so
			// Parent must be set before this is called.
			IDiffGenericViewer viewer = ParentViewer;
			Debug.Assert(viewer != null, "viewer != null");
			return viewer.GetParentNode(node);
		}
		#endregion

		#region IDiffGenericContentProviderBase
		/// <summary>
		/// Whether or not changes can be accepted in the supplied node pair. For reference, see
		///  <seealso cref="IDiffGenericContentProviderBase.CanAcceptSingle(IDiffGenericNodePair)"/>
		/// </summary>
		/// <remarks>
		/// It prefers the <see cref="IInputActionDiffBehaviourOverride"/> and the creator of the IInputAction instance
		/// </remarks>
		/// <param name="selection">the diff node pair to query</param>
		/// <returns>whether or not changes can be accepted in the supplied node pair. For reference, see <see cref="IDiffGenericContentProviderBase.CanAcceptSingle(IDiffGenericNodePair)"/></returns>
		public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection == null)
				throw new ArgumentNullException("selection");
			// A pair that is empty on both sides has nothing to accept.
			if (selection.Left == null && selection.Right == null)
				return false;

			// The order of checks matters. A behaviour override comes first, then action nodes
			// owned by the parent provider, then plain value nodes.
			IInputActionDiffBehaviourOverride specialBehaviour = GetBehaviourOverrideIf(selection);
			if (specialBehaviour != null)
				return ForwardCanAcceptSingle(specialBehaviour, selection);

			if (IsSelectionHandledByParent(selection))
				return _parent.CanAcceptSingle(selection);
			if (IsSimpleValueAssignment(selection))
				return true;
			return false;
		}

		/// <summary>
		///  Method is called after the user initiated a diff-operation. The provider has to decide whether or not
		///  he finally wants to accept the operation, and if so, it has to perform an appropriate modification in the
		///  supplied node-pair and return true, otherwise it shall return false.
		/// </summary>
		/// <remarks>
		/// Can be assued that selection is not null and <seealso cref="CanAcceptSingle"/> returns true.
		/// </remarks>
		/// <param name="selection">the diff node pair to query</param>
		/// <returns>whether or not to accept 
		/// </returns>
		public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection == null)
				throw new ArgumentNullException("selection");
			IInputActionDiffBehaviourOverride specialBehaviour = GetBehaviourOverrideIf(selection);
			if (specialBehaviour != null)
				return ForwardAcceptSingle(specialBehaviour, selection);
			if (IsSelectionHandledByParent(selection))
				return _parent.AcceptSingle(selection);
			// The value is only recorded here and is written to the object in Finish with commit.
			// The method still returns false even after recording.
			if (IsSimpleValueAssignment(selection))
				_modifications.AcceptValueModification(selection);
			return false;
		}
		#endregion
		#region IDiffGenericContentProviderBlockAccept

		/// <summary>
		/// Whether or not changes can be accepted in the supplied node pair. For reference, see
		///  <seealso cref="IDiffGenericContentProviderBlockAccept.CanAcceptBlock(IDiffGenericNodePair)"/>
		/// </summary>
		/// <remarks>
		/// It prefers the <see cref="IInputActionDiffBehaviourOverride"/> and the creator of the IInputAction instance
		/// </remarks>
		/// <param name="selection">the diff node pair to query</param>
		/// <returns>whether or not changes can be accepted in the supplied node pair. For reference, see <see cref="IDiffGenericContentProviderBlockAccept.CanAcceptBlock(IDiffGenericNodePair)"/></returns>
		public bool CanAcceptBlock(IDiffGenericNodePair selection)
		{
			if (selection == null)
				throw new ArgumentNullException("selection");
			// Only behaviour overrides support block accept. Without one, a block is always
			// refused and AcceptBlock returns an empty sequence.
			if (selection.Left == null && selection.Right == null)
				return false;
			IInputActionDiffBehaviourOverride specialBehaviour = GetBehaviourOverrideIf(selection);
			if (specialBehaviour != null)
				return ForwardCanAcceptBlock(specialBehaviour, selection);
			return false;
		}

		/// <summary>
		/// Accepts all diff nodepairs contained in the block described by selection. For reference we refer to
		/// <seealso cref="IDiffGenericContentProviderBlockAccept.AcceptBlock"/>
		/// </summary>
		/// <param name="selection">the diff node pair to query</param>
		/// <returns>For reference see  <seealso cref="IDiffGenericContentProviderBlockAccept.AcceptBlock"/></returns>
		public System.Collections.Generic.IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
		{
			if (selection == null)
				throw new ArgumentNullException("selection");
			IInputActionDiffBehaviourOverride specialBehaviour = GetBehaviourOverrideIf(selection);
			if (specialBehaviour != null)
				return ForwardAcceptBlock(specialBehaviour, selection);
			return new KeyValuePair<IDiffGenericNodePair, bool>[0];
		}

		#endregion
		#region Invoking the specialBehaviour when _duringOverride == false

		private bool ForwardCanAcceptSingle(IInputActionDiffBehaviourOverride specialBehaviour, IDiffGenericNodePair selection)
		{
			Debug.Assert(specialBehaviour != null, "specialBehaviour != null");
			try
			{
				// The flag stays set during the whole forwarded call, so recursion back into this
				// provider skips the override. The finally block resets it even when the call
				// throws.
				_duringOverride = true;
				return specialBehaviour.CanAcceptSingle(this, selection);
			}
			finally
			{
				_duringOverride = false;
			}
		}
		private bool ForwardAcceptSingle(IInputActionDiffBehaviourOverride specialBehaviour, IDiffGenericNodePair selection)
		{
			Debug.Assert(specialBehaviour != null, "specialBehaviour != null");
			try
			{
				_duringOverride = true;
				return specialBehaviour.AcceptSingle(this, selection);
			}
			finally
			{
				_duringOverride = false;
			}
		}

		private bool ForwardCanAcceptBlock(IInputActionDiffBehaviourOverride specialBehaviour, IDiffGenericNodePair selection)
		{
			Debug.Assert(specialBehaviour != null, "specialBehaviour != null");
			try
			{
				_duringOverride = true;
				return specialBehaviour.CanAcceptBlock(this, selection);
			}
			finally
			{
				_duringOverride = false;
			}
		}
		private System.Collections.Generic.IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> ForwardAcceptBlock(IInputActionDiffBehaviourOverride specialBehaviour, IDiffGenericNodePair selection)
		{
			Debug.Assert(specialBehaviour != null, "specialBehaviour != null");
			try
			{
				_duringOverride = true;
				// If the override returns a lazily evaluated sequence, it runs after the finally
				// block has already cleared the flag.
				return specialBehaviour.AcceptBlock(this, selection);
			}
			finally
			{
				_duringOverride = false;
			}
		}

		#endregion
	}
}
