/*
 * Builds a two-level log tree from pairs of a group text and a message text. The first item of
 * each pair picks a root row, created the first time that group is seen, and the second item
 * becomes a child under it. All nodes live in one dictionary keyed by hash codes. A node stores
 * only its children's keys and turns them back into nodes through GetLogNode when the view asks
 * for a child. Root rows show their child count after their text.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class LogModel: AbstractTreeTableModel
	{
		private LDictionary<int, LogNode> _logNodes;
		public LogModel(LList<System.Tuple<string, string>> userLog)
		{
			_logNodes = new LDictionary<int, LogNode>();
			UnderlyingModel.AddColumn(string.Empty, 
				                          System.Windows.Forms.HorizontalAlignment.Left, 
				                          new LogNodeRenderer(), 
				                          TextBoxTreeTableViewEditor.TextBox,
				                          false);
			
			foreach (System.Tuple<string, string> item in userLog) 
			{
				LogNode rootNode = null;
				// Roots are keyed by the hash of the group text, so pairs with the same group
				// share one root, in first-seen order.
				_logNodes.TryGetValue(item.Item1.GetHashCode(), out rootNode);
				if (rootNode == null) 
				{
					rootNode = new LogNode(this, item.Item1, item.GetHashCode(), null);
					UnderlyingModel.AddRootNode(rootNode);
					_logNodes[item.Item1.GetHashCode()] = rootNode;
				}
				
				// The child's key is the group hash XOR the message hash. The root records that
				// key at its next position, so children keep the input order.
				LogNode newNode = new LogNode(this, item.Item2, item.Item2.GetHashCode(), rootNode);				
				rootNode.AddChild(item.Item1.GetHashCode() ^ item.Item2.GetHashCode());
				// The indexer overwrites, so a repeated pair replaces the stored node while the
				// root gains another position pointing at the same key.
				_logNodes[item.Item1.GetHashCode() ^ item.Item2.GetHashCode()] = newNode;				
			}
		}
		
		/// <summary>
		/// Returns null for an unknown key instead of throwing.
		/// </summary>
		internal ITreeTableNode GetLogNode(int nIndex) 
		{
			LogNode node = null;
			_logNodes.TryGetValue(nIndex, out node);
			return node;
		}
	}
	
	internal class LogNode : ITreeTableNode					             
	{
		public LogNode(LogModel model, string stText, int nIndex, ITreeTableNode parent) 
		{
			if (model == null)
				throw new System.ArgumentNullException("model");
			
			if (System.String.IsNullOrEmpty(stText))
				throw new System.ArgumentNullException("parameter");
			
			_model = model;
			_stText = stText;
			_nIndex = nIndex;
			_childsIndexToHash = new LDictionary<int, int>();
			_parent = parent;
		}
                	
		public int ChildCount { get { return _childsIndexToHash.Count; } }
		/// <summary>
		/// Maps a child position to its key, then the key to the node. A position with no entry
		/// gives null.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex) 
		{
			int hash = -1;
			if (_childsIndexToHash.TryGetValue(nIndex, out hash)) 
				return _model.GetLogNode(hash);
				
			return null;
		}
				
		public int GetIndex(ITreeTableNode node) 
		{
			return -1;
		}
		public object GetValue(int nColumnIndex) 
        {
            if (nColumnIndex == COLUMNINDEX_TEXT) 
            {
            	// Root rows read as text followed by the count in brackets. For example, a group
            	// with three messages shows "(3)" after its text.
            	if (Parent == null)
            		return string.Format("{0} ({1})", _stText, _childsIndexToHash.Count.ToString());

				return _stText;
        	}
			else
			{
			    throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
        }
                           
		public bool HasChildren { get { return _childsIndexToHash.Count > 0;}}
		public bool IsEditable(int nColumnIndex) {return false;}
		public ITreeTableNode Parent { get {return _parent;} }
		public void SetValue(int nColumnIndex, object value)
		{
			if (value == null)
				throw new System.ArgumentNullException("value");
			
            if (nColumnIndex == COLUMNINDEX_TEXT) 
            {
            	_stText = value.ToString();
            	_model.RaiseChanged(new TreeTableModelEventArgs(null, _nIndex, this));
            }
            else 
            	throw new System.InvalidOperationException("This cell is read-only.");
		}
		public void SwapChildren(int nIndex1, int nIndex2) {}
		
		/// <summary>
		/// Positions are assigned 0, 1, 2 and so on in call order, so the value returned is the new
		/// child's position.
		/// </summary>
		public int AddChild(int nHash)
		{
			if (_childsIndexToHash == null) 
				_childsIndexToHash = new LDictionary<int, int>();
			_childsIndexToHash.Add(_childsIndexToHash.Count, nHash);
			return _childsIndexToHash.Count - 1;
		}
		
		private LogModel _model;
		private string _stText;
		private int _nIndex;
		private LDictionary<int, int> _childsIndexToHash;
		private ITreeTableNode _parent;
		private const int COLUMNINDEX_TEXT = 0;
	}
}
