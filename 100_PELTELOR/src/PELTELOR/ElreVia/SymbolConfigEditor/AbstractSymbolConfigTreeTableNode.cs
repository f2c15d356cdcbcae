using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// A row of the symbol configuration tree: its name, check box, color and icon, and the visible
	/// children the tree shows. The visibility of a row is kept from the last UpdateVisibility.
	/// </summary>
	internal abstract class AbstractSymbolConfigTreeTableNode : ITreeTableNode2
	{
		protected AbstractSymbolConfigTreeTableNode(SymbolConfigEditorBaseModel model, AbstractSymbolConfigTreeTableNode parent, string stName)
		{
			Model = model;
			InternalParent = parent;
			Name = stName;
			Color = SymbolConfigObject.NodeColor.Normal;
		}

		internal SymbolConfigEditorBaseModel Model { get; private set; }

		internal AbstractSymbolConfigTreeTableNode InternalParent { get; private set; }

		internal string Name { get; private set; }

		internal CheckState CheckState { get; set; }

		internal Color Color { get; set; }

		/// <summary>The row has children that exist but are not shown (known, not exported).</summary>
		internal bool HasHiddenExistingChildren { get; set; }

		internal abstract bool CheckBoxPresent { get; }

		internal abstract bool CheckBoxEnabled { get; }

		internal abstract Icon Icon { get; }

		/// <summary>A checked row without configured children stands for all its children.</summary>
		internal virtual bool CheckStateAsWildCard
		{
			get { return false; }
		}

		protected abstract bool IsVisible { get; }

		/// <summary>The visibility computed by the last UpdateVisibility.</summary>
		internal bool Shown { get; private set; }

		internal virtual void UpdateVisibility()
		{
			Shown = IsVisible;
		}

		/// <summary>A click on the check box checks an unchecked or mixed row and unchecks a checked one.</summary>
		internal CheckState HandleCheckBoxClick()
		{
			return CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
		}

		/// <summary>
		/// Sets the check state of this row and of its children; every changed variable leaves a
		/// backup for undo, and the parents to update afterwards are collected. True when
		/// something changed.
		/// </summary>
		internal abstract bool SetCheckStateRecursively(CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup);

		internal void RaiseNodeChanged()
		{
			ITreeTableNode parent = Parent;
			Model.RaiseChanged(new TreeTableModelEventArgs(parent, parent != null ? parent.GetIndex(this) : -1, this));
		}

		/// <summary>The depth below the root, which has depth 0.</summary>
		internal int Depth
		{
			get { return InternalParent == null ? 0 : InternalParent.Depth + 1; }
		}

		public override string ToString()
		{
			return InternalParent == null || InternalParent.InternalParent == null ? Name : InternalParent.ToString() + "." + Name;
		}

		#region ITreeTableNode Members

		public virtual int ChildCount
		{
			get { return 0; }
		}

		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		public ITreeTableNode Parent
		{
			get { return InternalParent; }
		}

		public virtual ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public virtual int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public virtual object GetValue(int nColumnIndex)
		{
			return nColumnIndex == 0 ? new SymbolConfigSymbolData(this) : "";
		}

		public virtual void SetValue(int nColumnIndex, object value)
		{
		}

		public virtual bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public virtual string GetToolTipText(int nColumnIndex)
		{
			return "";
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
