/*
 * Read-only tree-table node that exposes one NetworkAdapter as a single row. It has no parent and
 * no children, so the table stays flat. Cell values come straight from the adapter's fields by
 * column index, and edits are neither allowed nor stored.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Controls;


	class NetworkAdapterNode : ITreeTableNode
	{

		#region ITreeTableNode Members
		private NetworkAdapter _adapter;

		public NetworkAdapterNode(NetworkAdapter adapter)
		{
			_adapter = adapter;
		}


		public NetworkAdapter Adapter
		{
			get 
			{
				return _adapter;	
			}
		}

		public int ChildCount
		{
			// Always a leaf, consistent with HasChildren and GetChild.
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return 0;
		}

		public object GetValue(int nColumnIndex)
		{
			// Index 0 gives the MAC address, 1 the name and 2 the description. Any other index
			// falls through to null.
			switch(nColumnIndex)
			{
				case 0:
					return _adapter.stMacAddress;
				case 1:
					return _adapter.stName;
				case 2:
					return _adapter.stDescription;
			}
			return null;
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		/// <summary>
		/// Writes are discarded. IsEditable already refuses every column.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion

	}
}
