/*
 * Keeps the namespaces and POUs under one node of the symbol configuration tree. It derives this
 * node's visibility and check state from them. A child is made once per name, then kept in a
 * case-insensitive dictionary for lookup and in a list for order. Updates pass down to every
 * child. UpdateVisibility must run after children change, because the tree table reads only the
 * shown list from its last run. WriteTo covers all children, while recursive checking reaches only
 * the shown ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// A row that holds namespaces and POUs (the root and the namespaces), by name as IEC names
	/// compare (case does not matter). The tree shows the children that were visible at the last
	/// UpdateVisibility, namespaces first, each group in the order of their first appearance.
	/// </summary>
	internal abstract class AbstractSymbolConfigPouContainerTreeTableNode : AbstractSymbolConfigTreeTableNode
	{
		/// <summary>
		/// Keys ignore case, so "Motor" and "MOTOR" map to one node.
		/// </summary>
		internal readonly Dictionary<string, SymbolConfigNamespaceTreeTableNode> NameSpaceChildren = new Dictionary<string, SymbolConfigNamespaceTreeTableNode>(StringComparer.OrdinalIgnoreCase);
		internal readonly Dictionary<string, SymbolConfigPouTreeTableNode> POUChildren = new Dictionary<string, SymbolConfigPouTreeTableNode>(StringComparer.OrdinalIgnoreCase);
		private readonly List<SymbolConfigNamespaceTreeTableNode> _namespaces = new List<SymbolConfigNamespaceTreeTableNode>();
		private readonly List<SymbolConfigPouTreeTableNode> _pous = new List<SymbolConfigPouTreeTableNode>();
		/// <summary>
		/// Replaced at each UpdateVisibility, so adding children leaves it unchanged until the next
		/// call.
		/// </summary>
		private List<AbstractSymbolConfigTreeTableNode> _shownChildren = new List<AbstractSymbolConfigTreeTableNode>();

		protected AbstractSymbolConfigPouContainerTreeTableNode(SymbolConfigEditorBaseModel model, AbstractSymbolConfigPouContainerTreeTableNode parent, string stName)
			: base(model, parent, stName)
		{
		}

		internal IEnumerable<AbstractSymbolConfigTreeTableNode> Children
		{
			// Namespaces come before POUs, each in creation order, hidden ones included.
			get { return _namespaces.Cast<AbstractSymbolConfigTreeTableNode>().Concat(_pous); }
		}

		internal SymbolConfigNamespaceTreeTableNode GetOrCreateNamespace(string stName)
		{
			SymbolConfigNamespaceTreeTableNode node;
			// After "Foo" was created, a call with "foo" returns the node named "Foo".
			if (!NameSpaceChildren.TryGetValue(stName, out node))
			{
				node = new SymbolConfigNamespaceTreeTableNode(Model, this, stName);
				NameSpaceChildren.Add(stName, node);
				_namespaces.Add(node);
			}
			return node;
		}

		internal SymbolConfigPouTreeTableNode GetOrCreatePou(string stName)
		{
			SymbolConfigPouTreeTableNode node;
			if (!POUChildren.TryGetValue(stName, out node))
			{
				node = new SymbolConfigPouTreeTableNode(Model, this, stName);
				POUChildren.Add(stName, node);
				_pous.Add(node);
			}
			return node;
		}

		internal virtual void PrepareForUpdate(SignatureType sigType)
		{
			foreach (var ns in _namespaces)
				ns.PrepareForUpdate(sigType);
			foreach (var pou in _pous)
				pou.PrepareForUpdate(sigType);
		}

		internal virtual void AfterUpdateSignature()
		{
			foreach (var ns in _namespaces)
				ns.AfterUpdateSignature();
			foreach (var pou in _pous)
				pou.AfterUpdateSignature();
			// Runs after every child has finished, because this node's state is read from theirs.
			UpdateCheckStateFromChildren();
		}

		internal override void UpdateVisibility()
		{
			// Children update first, because the shown list below reads their Shown.
			foreach (var child in Children)
				child.UpdateVisibility();
			_shownChildren = Children.Where(c => c.Shown).ToList();
			// The check state counts the shown children, known only now.
			UpdateCheckStateFromChildren();
			// The base runs after the shown list is set.
			base.UpdateVisibility();
		}

		protected override bool IsVisible
		{
			// A container with no shown child is hidden, so an empty namespace disappears from the
			// tree.
			get { return _shownChildren.Count > 0; }
		}

		/// <summary>
		/// Checked when every shown or checked child is checked, unchecked when none is checked or
		/// mixed, else indeterminate. True when the state changed.
		/// </summary>
		internal virtual bool UpdateCheckStateFromChildren()
		{
			int nChecked = 0, nUnchecked = 0;
			foreach (var child in Children)
			{
				// Skips children without a check box and hidden unchecked ones, but a hidden
				// checked child still counts. With shown A checked, shown B unchecked and hidden C
				// checked, the counts are 2 and 1, giving Indeterminate.
				if (!child.CheckBoxPresent || (!child.Shown && child.CheckState == CheckState.Unchecked))
					continue;
				if (child.CheckState == CheckState.Checked)
					nChecked++;
				else if (child.CheckState == CheckState.Unchecked)
					nUnchecked++;
				else
					return SetCheckState(CheckState.Indeterminate);
			}
			// When no counted child is checked, including when none is counted at all, the result
			// is Unchecked.
			if (nChecked == 0)
				return SetCheckState(CheckState.Unchecked);
			return SetCheckState(nUnchecked == 0 ? CheckState.Checked : CheckState.Indeterminate);
		}

		protected bool SetCheckState(CheckState state)
		{
			if (CheckState == state)
				return false;
			CheckState = state;
			// A node without a parent raises no change event.
			if (InternalParent != null)
				RaiseNodeChanged();
			return true;
		}

		/// <summary>Sets the shown children; the parents are updated by the caller's set.</summary>
		internal override bool SetCheckStateRecursively(CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup)
		{
			bool bChanged = false;
			// ToList takes a copy, so the loop does not depend on the shown list while it runs.
			// Hidden children keep their state.
			foreach (var child in _shownChildren.ToList())
				bChanged |= child.SetCheckStateRecursively(newState, notifiedParents, oldStateBackup);
			return bChanged;
		}

		internal virtual void WriteTo(IList<ISymbolConfigSignature> destList, ISymbolConfigObject factory)
		{
			// Covers every child, hidden ones included, namespaces first.
			foreach (var ns in _namespaces)
				ns.WriteTo(destList, factory);
			foreach (var pou in _pous)
				pou.WriteTo(destList, factory);
		}

		internal void Clear()
		{
			NameSpaceChildren.Clear();
			POUChildren.Clear();
			_namespaces.Clear();
			_pous.Clear();
			_shownChildren.Clear();
			// Sets the state directly, not through SetCheckState.
			CheckState = CheckState.Unchecked;
		}

		internal override bool CheckBoxPresent
		{
			get { return true; }
		}

		internal override bool CheckBoxEnabled
		{
			get { return true; }
		}

		#region ITreeTableNode Members

		public override int ChildCount
		{
			get { return _shownChildren.Count; }
		}

		public override ITreeTableNode GetChild(int nIndex)
		{
			// The index is into the shown list, and an index out of its range throws
			// ArgumentOutOfRangeException.
			return _shownChildren[nIndex];
		}

		public override int GetIndex(ITreeTableNode node)
		{
			// Gives -1 for a node that is hidden, not a child here, or not a symbol configuration
			// node.
			return _shownChildren.IndexOf(node as AbstractSymbolConfigTreeTableNode);
		}

		#endregion
	}
}
