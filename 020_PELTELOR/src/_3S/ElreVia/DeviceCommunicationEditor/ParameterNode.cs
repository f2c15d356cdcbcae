/*
 * Represents one gateway parameter as a leaf row that holds no value itself. The name comes from
 * the parameter description, while reads and writes of the value column go through the owning
 * model's GetGatewayParameter and SetGatewayParameter.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// A row of the default gateway configuration editor: a driver parameter's name (column 0)
	/// and its value in the gateway's parameters (column 1, editable).
	/// </summary>
	internal class ParameterNode : ITreeTableNode
	{
		private readonly DefaultEditorModel _model;
		private readonly IGatewayParamDescription _paramDesc;

		public ParameterNode(AbstractTreeTableModel model, IGatewayParamDescription paramDesc)
		{
			// The cast requires a DefaultEditorModel, so any other model type throws
			// InvalidCastException here.
			_model = (DefaultEditorModel)model;
			_paramDesc = paramDesc;
		}

		public long ParameterId
		{
			get { return _paramDesc.Id; }
		}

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

		/// <summary>
		/// The node never has children, so every index is out of range.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new System.ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
				return _paramDesc.Name;
			// Any column other than 0 shows the gateway value, and a null value shows as an empty
			// string.
			object value = _model.GetGatewayParameter(this);
			return value == null ? string.Empty : value.ToString();
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Writes to any other column are ignored.
			if (nColumnIndex == 1)
				_model.SetGatewayParameter(this, value);
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Only the value column is editable, which matches SetValue.
			return nColumnIndex == 1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new System.ArgumentOutOfRangeException("nIndex1");
		}
	}
}
