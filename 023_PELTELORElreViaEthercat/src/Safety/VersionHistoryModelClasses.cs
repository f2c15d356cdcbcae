/*
 * Shows a safety version history as a flat table with four columns: user, timestamp, version
 * number and project CRC. VersionHistoryModel defines the columns and adds each history record as
 * a root node. VersionNode is a childless leaf that maps a column index to a field of its record,
 * so its GetValue cases must follow the order in which the constructor adds the columns.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.Ethercat.Safety
{
	/// <summary>
	/// ITable-Model for the VersionHistoryTable
	/// </summary>
	class VersionHistoryModel : AbstractTreeTableModel
	{
		TreeTableView _view;

		public VersionHistoryModel(TreeTableView view)
		{
			_view = view;

			UnderlyingModel.AddColumn(SafetyStrings.ColumnUser, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(SafetyStrings.ColumnTimeStamp, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(SafetyStrings.ColumnVersionNumber, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(SafetyStrings.ColumnProjectCRC, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Add an VersionHistoryData as root node
		/// </summary>
		/// <param name="item"></param>
		public void AddRootNode(VersionHistoryData item)
		{
			VersionNode rootnode = null;
			try 
			{
				// BeginUpdate and EndUpdate bracket the insertion so the view defers redrawing.
				// The finally block calls EndUpdate even if creating or adding the node throws.
				_view.BeginUpdate();
				rootnode = new VersionNode(item);
				UnderlyingModel.AddRootNode(rootnode);
			} 
			finally 
			{
				_view.EndUpdate();
			}
		}

	}// class VersionHistoryModel


	public class VersionNode : ITreeTableNode
	{
		private VersionHistoryData _versiondata = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="versiondata">data object of the node</param>
		public VersionNode(VersionHistoryData versiondata)
		{
			_versiondata = versiondata;
		}

		#region ITreeTableNode Member

		/// <summary>
		/// Every node is a leaf: it has no children and no parent, and the child operations do
		/// nothing.
		/// </summary>
		public int ChildCount
		{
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
			switch(nColumnIndex)
			{
			case 0: //user name
				return _versiondata.stUserName;
			case 1: //timestamp
				return _versiondata.Timestamp.ToString();
			case 2: //version number
				return _versiondata.uiVersion.ToString();
			case 3: //project crc
				// The CRC is formatted through the language model's IEC converter in hexadecimal
				// display mode as a WORD.
				return(APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal).GetInteger(_versiondata.uiCRC, TypeClass.Word));
			// Any column index beyond the four defined ones yields an empty string.
			default:
				return string.Empty;
			}
		}// GetValue

		public bool HasChildren
		{
			get {return false;}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return true;
		}

		public ITreeTableNode Parent
		{
			get {return null;}
		}

		public void SetValue(int nColumnIndex, object value)
		{
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion
	}
}
