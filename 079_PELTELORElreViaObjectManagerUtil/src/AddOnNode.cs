using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	/// <summary>
	/// A package of the add-on model: whether it is used, its name, and the chosen version.
	/// </summary>
	public class AddOnNode : ITreeTableNode
	{
		private readonly AddOnModel _model;
		private readonly object[] _values = new object[3];

		public AddOnNode(AddOnModel model, Guid packageGuid, string stPackageName, FixedChoiceCellTreeTableViewCellData versions)
		{
			_model = model;
			PackageGuid = packageGuid;
			_values[AddOnModel.COLUMN_USE] = true;
			_values[AddOnModel.COLUMN_PACKAGE] = stPackageName;
			_values[AddOnModel.COLUMN_VERSION] = versions;
		}

		public Guid PackageGuid { get; private set; }

		public int ChildCount
		{
			get { return 0; }
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			return _values[nColumnIndex];
		}

		/// <summary>Sets the use flag or the chosen version; the model tells of the change.</summary>
		public void SetValue(int nColumnIndex, object value)
		{
			_values[nColumnIndex] = value;
			int nIndex = _model.Sentinel.GetIndex(this);
			_model.RaiseChanged(new TreeTableModelEventArgs(null, nIndex, this));
		}

		public bool IsEditable(int nColumnIndex)
		{
			return AddOnModel.COLUMN_PACKAGE != nColumnIndex;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException("A package has no children.");
		}
	}
}
