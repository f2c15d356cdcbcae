/*
 * A leaf row for a tree table that shows one key and one value, read-only. Column 0 returns the
 * key and column 1 returns the value's ToString(). Both are rejected when null at construction, so
 * GetValue never meets a null. The node has no children and no parent, any edit attempt throws,
 * and any other column index throws ArgumentOutOfRangeException.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class PropertyNode : ITreeTableNode
	{
		#region -- Construction ----------------------------------------------

		public PropertyNode(string stKey, object value)
		{
			if (stKey == null)
				throw new ArgumentNullException("stKey");
			if (value == null)
				throw new ArgumentNullException("value");

			_stKey = stKey;
			_value = value;
		}

		#endregion
		
		#region -- ITreeTableNode implementation -----------------------------

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// For example, a node built from "Author" and 42 returns "Author" for column 0 and "42"
		/// for column 1. Column 2 or -1 throws.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_KEY:
					return _stKey;
				case COLIDX_VALUE:
					return _value.ToString();
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// Throws for every column, which matches IsEditable always returning false.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is not modifiable.");
		}

		/// <summary>
		/// Always -1, since the node has no children to find.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{ }

		/// <summary>
		/// Every index is out of range because ChildCount is 0.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region -- Private and protected fields --
		
		private string _stKey;
		private object _value;

		private const int COLIDX_KEY = 0;
		private const int COLIDX_VALUE = 1;

		#endregion
	}
}
