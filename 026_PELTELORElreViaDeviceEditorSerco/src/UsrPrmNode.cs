/*
 * A leaf row of the proprietary parameter tree table, bound to one field of the parameter set with
 * index iUsrParamIndex. GetValue reads the field from the model's configured or default image and
 * shows it either as a choice among the possible values or as a plain number. SetValue turns an
 * edit back into a number, checks its range, writes it into the configured image and then calls
 * RaiseChanged on the model. A node built with a parent section adds itself to that section, so
 * building the nodes in order builds the tree.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// One row per bit field of a proprietary parameter set. Its value lies in the data image of
	/// the set at uiOffset bits, read and written with the field's DataType.
	/// </summary>
	class UsrPrmNode : ITreeTableNode
	{
		private ConfigParameterUsrPrmTreeModel _model;
		private SercosPropritaryParameter _param;
		private int _iUsrParamIndex;
		private UsrPrmSection _parent;

		public UsrPrmNode(ConfigParameterUsrPrmTreeModel model, SercosPropritaryParameter param, int iUsrParamIndex)
			: this(model, param, iUsrParamIndex, null)
		{
		}

		public UsrPrmNode(ConfigParameterUsrPrmTreeModel model, SercosPropritaryParameter param, int iUsrParamIndex, UsrPrmSection parent)
		{
			_model = model;
			_param = param;
			_iUsrParamIndex = iUsrParamIndex;
			_parent = parent;
			// The two-argument constructor passes null here, which makes a node with no parent and
			// no registration.
			if (parent != null)
				parent.AddChild(this);
		}

		public SercosPropritaryParameter SercosParam
		{
			get { return _param; }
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
			get { return _parent; }
		}

		/// <summary>
		/// Leaf rows have no children, so the child-access members either throw or report not
		/// found.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new InvalidOperationException("No children are defined for this kind of node");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		private long ReadValue(byte[] image)
		{
			// uiOffset counts bits and is turned into a byte index by integer division, e.g.
			// uiOffset 20 gives byte 2; DataType and bIsBigEndian go with it unchanged.
			return PrmDataUtil.GetValue(image, _param.uiOffset / 8, _param.DataType, _param.bIsBigEndian);
		}

		/// <summary>
		/// Index of the possible value that has the given value, or -1.
		/// </summary>
		private int FindPossibleValue(long lValue)
		{
			// An editable entry matches any number, so the first entry that is either editable or
			// equal to lValue wins; with entries {editable, 3} and lValue 3 the result is 0, not
			// 1.
			for (int i = 0; i < _param.possibleValueList.Count; i++)
			{
				if (_param.possibleValueList[i].bValueEditable || _param.possibleValueList[i].lEnumValue == lValue)
					return i;
			}
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case ConfigParameterUsrPrmTreeModel.COLIDX_PARAMETER:
					return _param.stParameterName;

				case ConfigParameterUsrPrmTreeModel.COLIDX_VALUE:
				{
					// The value column reads the configured image; the choice cell gets the
					// matched index, which may be -1, the whole list and the raw number.
					long lValue = ReadValue(_model.UsrPrm.DataImage[_iUsrParamIndex]);
					if (_param.possibleValueList.Count > 0)
						return new FixedChoiceAndValueCellTreeTableViewCellData(FindPossibleValue(lValue), _param.possibleValueList, lValue);
					return new LabelCellTreeTableViewCellData(lValue.ToString(), 80);
				}

				case ConfigParameterUsrPrmTreeModel.COLIDX_DATATYPE:
					return _param.stDatatype;

				case ConfigParameterUsrPrmTreeModel.COLIDX_DEFAULTVALUE:
				{
					// The default column reads the default image and shows the enum text only when
					// the model is symbolic and a non-editable entry matched; otherwise it shows
					// the number, e.g. 3.
					long lValue = ReadValue(_model.UsrPrm.DefDataImage[_iUsrParamIndex]);
					int iIndex = FindPossibleValue(lValue);
					if (iIndex >= 0 && !_param.possibleValueList[iIndex].bValueEditable && _model.Symbolic)
						return _param.possibleValueList[iIndex].stEnumString;
					return lValue.ToString();
				}
			}
			// Columns other than the four handled ones give an empty string.
			return string.Empty;
		}

		/// <summary>
		/// Writes the edited value into the data image: the number of a chosen possible value, the
		/// number typed for an editable one, or the typed text read as a number.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			// Only the value column of a field that is not read-only accepts edits, the same rule
			// IsEditable reports; other calls return with no change.
			if (nColumnIndex != ConfigParameterUsrPrmTreeModel.COLIDX_VALUE || _param.bReadOnly)
				return;
			long lValue;
			FixedChoiceAndValueCellTreeTableViewCellData choice = value as FixedChoiceAndValueCellTreeTableViewCellData;
			if (choice != null)
			{
				// With no entry selected there is nothing to write.
				if (choice.Selection < 0)
					return;
				PossibleValue possible = (PossibleValue)choice.Items[choice.Selection];
				// An editable entry takes the number typed in the cell, while a fixed entry writes
				// its own enum value.
				lValue = possible.bValueEditable ? choice.Value : possible.lEnumValue;
			}
			else
			{
				// Any other value is taken as text and parsed by ParameterUtil.GetNumeric, signed
				// or unsigned as the data type says.
				lValue = ParameterUtil.GetNumeric(Convert.ToString(value), _param.DataType.IsSigned);
			}
			// The range check applies only to fields without possible values. A value below
			// lMinimum is dropped, and a value above lMaximimum is dropped only when the maximum
			// is greater than the minimum: with min 0 and max 100 the value 150 is dropped, but
			// with min 0 and max 0 it is written.
			if (_param.possibleValueList.Count == 0 && (lValue < _param.lMinimum || (_param.lMaximimum > _param.lMinimum && lValue > _param.lMaximimum)))
				return;
			// Writes in place into the byte array held by the dictionary, then tells the model
			// which node changed.
			PrmDataUtil.SetValue(_model.UsrPrm.DataImage[_iUsrParamIndex], _param.uiOffset / 8, _param.DataType, lValue, _param.bIsBigEndian);
			_model.RaiseChanged(this);
		}

		public bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex == ConfigParameterUsrPrmTreeModel.COLIDX_VALUE && !_param.bReadOnly;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException("No children are defined for this kind of node");
		}
	}
}
