/*
 * Represents one row of the command table: a command plus two parameter strings shown in three
 * fixed columns, with no children. The row's parent is the model's sentinel root, and its index is
 * looked up there each time it is needed. When SetValue really changes a string, the node builds
 * event args with its current index and passes them to ExecuteCommandModel.RaiseValueChanged. The
 * model holds back CommandValueChanged while a BeginUpdate has not yet been matched by EndUpdate.
 */
namespace PELTELOR.ElreVia.VisualElem
{
	using System;
	using PELTELOR.ElreVia.Controls.Controls;

	internal class ExecuteCommandNode : ITreeTableNode
	{
		#region -- Members --

		private ExecuteCommandModel _model;
		private string _stCommand;
		private string _stParam1;
		private string _stParam2;

		#endregion


		#region Constuctor

		/// <summary>
		/// The command and the first parameter must not be null, but the second parameter may be;
		/// the shorter constructors pass an empty string for it.
		/// </summary>
		public ExecuteCommandNode(ExecuteCommandModel model, string stCommand, string stParam1, string stParam2)
		{
			if (model == null) throw new System.ArgumentNullException("model");
			if (stCommand == null) throw new System.ArgumentNullException("stCommand");
			if (stParam1 == null) throw new System.ArgumentNullException("stParam1");

			_model = model;
			_stCommand = stCommand;
			_stParam1 = stParam1;
			_stParam2 = stParam2;
		}

		/// <summary>
		/// Erzeugt einen ExecuteCommand Knoten.
		/// </summary>
		/// <param name="model">Das Model, zu welchem der Knoten gehoert.</param>
		/// <param name="stCommand">Kommando.</param>
		/// <param name="stParam1">erster Parameter, muss ungleich null sein.</param>
		public ExecuteCommandNode(ExecuteCommandModel model, string stCommand, string stParam1)
			: this(model, stCommand, stParam1, string.Empty)
		{
		}

		/// <summary>
		/// Erzeugt einen ExecuteCommand Knoten.
		/// </summary>
		/// <param name="model">Das Model, zu welchem der Knoten gehoert.</param>
		/// <param name="stCommand">Kommando.</param>
		public ExecuteCommandNode(ExecuteCommandModel model, string stCommand)
			: this(model, stCommand, string.Empty)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Liefert das Kommando.
		/// </summary>
		public string Command { get { return _stCommand; } }

		/// <summary>
		/// Liefert den ersten Parameter.
		/// </summary>
		public string Param1 { get { return _stParam1; } }

		/// <summary>
		/// Liefert den zweiten Parameter.
		/// </summary>
		public string Param2 { get { return _stParam2; } }

		private ExecuteCommandModel Model { get { return _model; } }
		/// <summary>
		/// The first parameter is never null, because the constructor and SetValue both reject
		/// null. A value of "  " trims to length 0 and counts as empty, and the command and second
		/// parameter are not checked.
		/// </summary>
		public bool IsEmpty { get { return _stParam1.Trim().Length == 0; } }

		#endregion

		#region ITreeTableNode Member

		public bool HasChildren { get { return false; } }
		public int ChildCount { get { return 0; } }

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMNINDEX_COMMAND: return _stCommand;
				case COLUMNINDEX_PARAM1: return _stParam1;
				case COLUMNINDEX_PARAM2: return _stParam2;
				default: throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// Always assigns, and reports whether the text differed by string value equality, so
		/// writing the same text again raises no change event.
		/// </summary>
		private bool SafeSetStringValue(string stNewValue, ref string stDataValue)
		{
			bool bIsChanged = (stNewValue != stDataValue);
			stDataValue = stNewValue;
			return bIsChanged;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Null is rejected for every column, and a value that is not a string makes the cast
			// below throw before anything is stored.
			if (value == null) throw new System.ArgumentNullException("value");

			bool bChanged;
			switch (nColumnIndex)
			{
				case COLUMNINDEX_COMMAND: bChanged = SafeSetStringValue((string)value, ref _stCommand); break;
				case COLUMNINDEX_PARAM1: bChanged = SafeSetStringValue((string)value, ref _stParam1); break;
				case COLUMNINDEX_PARAM2: bChanged = SafeSetStringValue((string)value, ref _stParam2); break;
				default: throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}

			if (bChanged) RaiseValueChanged();
		}

		/// <summary>
		/// Rows have no children, so no node is ever found.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				// In the table the command column is read-only; only the two parameters can be
				// edited.
				case COLUMNINDEX_COMMAND:
					return false;
				case COLUMNINDEX_PARAM1:
					return true;
				case COLUMNINDEX_PARAM2:
					return true;
				default: throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		#endregion

		#region ITreeTableRow Member

		public ITreeTableNode Parent
		{
			get { return Model.Sentinel; }
		}

		/// <summary>
		/// Computed again on every call, so it stays correct after rows before this one are
		/// inserted or removed.
		/// </summary>
		private int Index
		{
			get { return Model.Sentinel.GetIndex(this); }
		}

		#endregion

		private TreeTableModelEventArgs CreateEventArgs()
		{
			return new TreeTableModelEventArgs(null, Index, this);
		}

		private void RaiseValueChanged()
		{
			Model.RaiseValueChanged(CreateEventArgs());
		}

		/// <summary>
		/// The column order matches the three columns the model adds: command, first parameter,
		/// second parameter.
		/// </summary>
		private const int COLUMNINDEX_COMMAND = 0;
		private const int COLUMNINDEX_PARAM1 = 1;
		private const int COLUMNINDEX_PARAM2 = 2;
	}
}
