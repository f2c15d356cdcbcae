/*
 * Represents one row of the alarm table wizard: tick state, action kind, action label and variable
 * name. Cells are read and written by column index, and each write notifies the owning model
 * twice: first for the view, then for the controller's OK check. Rows are flat, with no children
 * and no parent.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
	using PELTELOR.ElreVia.Controls.Controls;


	internal sealed class AlarmTableWizardTreeTableNode : ITreeTableNode
	{
		/// <summary>
		/// Internal, not private, because the model's renderer reads this column to grey out
		/// unticked rows.
		/// </summary>
		internal const int COLIDX_SELECTED = 0;
		private const int COLIDX_ACTION = 1;
		private const int COLIDX_VARIABLE = 2;
		private AlarmTableWizardTreeTableModel _owningModel;
		private bool _bSelected;
		AlarmTableAction _alarmTableAction;
		private string _stAction;
		private string _stVariable;

		internal AlarmTableWizardTreeTableNode(AlarmTableWizardTreeTableModel owningModel, bool bSelected,
			AlarmTableAction alarmTableAction, string stAction, string stVariable)
		{
			_owningModel = owningModel;
			_bSelected = bSelected;
			_alarmTableAction = alarmTableAction;
			_stAction = stAction;
			_stVariable = stVariable;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return this._owningModel.Sentinel.GetIndex(node);
		}

		/// <summary>
		/// Any other column index yields an empty string.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			object value = string.Empty;
			switch (nColumnIndex)
			{
				case COLIDX_SELECTED:
					value = _bSelected;
					break;
				case COLIDX_ACTION:
					value = _stAction;
					break;
				case COLIDX_VARIABLE:
					value = _stVariable;
					break;
			}
			return value;
		}

		/// <summary>
		/// The variable cell is editable only while the row is ticked; unticking keeps the text but
		/// makes it read-only. The action label is never editable.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			bool bRet = false;
			switch (nColumnIndex)
			{
				case COLIDX_SELECTED:
					{
						bRet = true;
						break;
					}
				case COLIDX_ACTION:
					{
						bRet = false;
						break;
					}
				case COLIDX_VARIABLE:
					{
						bRet = _bSelected;
						break;
					}
			}
			return bRet;
		}

		/// <summary>
		/// The value is cast to the column's type, so a wrong type throws InvalidCastException. An
		/// unknown column changes nothing but still raises both notifications.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case COLIDX_SELECTED:
					this._bSelected = (bool) value;
					break;
				case COLIDX_ACTION:
					this._stAction = (string) value;
					break;
				case COLIDX_VARIABLE:
					this._stVariable = (string) value;
					break;
			}
			_owningModel.RaiseChanged(this);
      _owningModel.RaiseAlarmTableWizardChanged();
		}

		/// <summary>
		/// Rows never have children, so GetChild returns null and SwapChildren does nothing.
		/// </summary>
		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		internal bool Selected
		{
			get
			{
				return this._bSelected;
			}
		}

		internal AlarmTableAction Action
		{
			get
			{
				return this._alarmTableAction;
			}
		}

		internal string Variable
		{
			get
			{
				return this._stVariable;
			}
		}
	}
}
