/*
 * Shows one parameter variable as a leaf row in a flat tree table, with name and icon, type,
 * initial value and comment in four columns. Only the initial-value column is editable: SetValue
 * parses the typed text as an initialisation expression and stores it in the VariableInfo. It then
 * calls RaiseChanged on the owning model, which copies the new value into the library manager
 * item's saved parameter values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;


namespace PELTELOR.ElreVia.LibManEditor
{
	internal class ParameterTreeTableNode : ITreeTableNode
	{
		private VariableInfo _variableInfo;
		private ParameterTreeTableModel _model;
		
		private const int COLIDX_NAME = 0;
		private const int COLIDX_TYPE = 1;
		private const int COLIDX_INITIAL = 2;
		private const int COLIDX_COMMENT = 3;

		/// <summary>
		/// Loaded once for the type and shared by every node.
		/// </summary>
		private static readonly Image s_imageVarParameter = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.VarParameter.ico").Handle);
		
		/// <summary>
		/// model is not null-checked here, but SetValue calls RaiseChanged on it.
		/// </summary>
		public ParameterTreeTableNode(VariableInfo variableInfo, ParameterTreeTableModel model)
		{
			if (variableInfo == null) throw new ArgumentNullException("variableInfo");

			_variableInfo = variableInfo;
			_model = model;
		}

		public VariableInfo VariableInfo
		{
			get
			{
				return _variableInfo;
			}
		}

		#region ITreeTableNode Members

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
			case COLIDX_NAME:
				return new IconLabelTreeTableViewCellData(s_imageVarParameter, _variableInfo.Variable.OrgName);

			case COLIDX_TYPE:
				if (_variableInfo.Variable.Type == null) return String.Empty;
				return _variableInfo.Variable.Type.ToString();

			case COLIDX_INITIAL:
				if (_variableInfo.ExpInitialValue == null) return String.Empty;
				return (_variableInfo.ExpInitialValue).ToString();

			case COLIDX_COMMENT:
				if (_variableInfo.Variable.Comment == null) return String.Empty;
				return _variableInfo.Variable.Comment;

			default:
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Every column other than the initial value rejects writes with an exception.
			if (nColumnIndex != COLIDX_INITIAL) throw new InvalidOperationException("This node is read-only.");
			string sValue = value as String;
			if (sValue != null)
			{
				// evaluate new Value
				// parse string object
				// initialisation statement may be something like foo: = 1, 2, 3
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(sValue, false, false, false, false);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);

				// If the parser does not implement IParser5, nothing is stored and no change is
				// raised.
				if (parser is IParser5)
				{
					IExpression exp = (parser as IParser5).ParseInitialisation();
					// On a parse error the initial value is cleared to null and the method returns
					// before RaiseChanged, so the model's saved values and the view are not
					// updated for this edit.
					if (exp is IErrorExpression)
					{
						_variableInfo.ExpInitialValue = null;
						return;
					}
					_variableInfo.ExpInitialValue = exp;

					// update view
					_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
				}
			}
			else
			{
				// update view
				_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
			}
		}
		
		/// <summary>
		/// The node never has children, so the child-related members return empty results or throw.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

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

		public bool IsEditable(int nColumnIndex)
		{
			if (nColumnIndex == COLIDX_INITIAL) return true;
			return false;
		}
		
		#endregion

	}
}
