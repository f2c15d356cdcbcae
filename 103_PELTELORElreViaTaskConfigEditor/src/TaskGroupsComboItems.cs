using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	#region --- Core Item ---

	/// <summary>
	/// Represents a core item.
	/// Is used to fill in the combo box.
	/// </summary>
	public class CoreItem
	{
		#region --- fields ---

		/// <summary>
		/// Both fields are set only in the constructor, so an item is immutable.
		/// </summary>
		private int _nCore = -1;
		private string _stDisplay = string.Empty;

		#endregion

		#region --- constructors ---

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="nCore"></param>
		/// <param name="stDisplay"></param>
		public CoreItem(int nCore, string stDisplay)
		{
			_nCore = nCore;
			_stDisplay = stDisplay;
		}

		#endregion

		#region --- public methods ---

		/// <summary>
		/// Cores
		/// </summary>
		public int Core
		{
			get { return _nCore; }
		}

		/// <summary>
		/// To string representation, used to fill the combo box.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The display text is what the combo box shows and what the editor matches on.
			return _stDisplay;
		}

		#endregion
	}
	#endregion

	#region --- EditableComboBoxValue ---

	/// <summary>
	/// Value for an editable combo box
	/// </summary>
	public class EditableComboBoxValue
	{
		#region --- fields ---

		/// <summary>
		/// The selected value must not be null, because Text dereferences it.
		/// </summary>
		private CoreItem _value;
		private List<CoreItem> _items;

		/// <summary>
		/// Is this the default value.
		/// </summary>
		public bool IsDefaultValue
		{
			get;
			private set;
		}

		#endregion

		#region --- constructors ---

		/// <summary>
		/// Contructor.
		/// </summary>
		/// <param name="items"></param>
		/// <param name="value"></param>
		/// <param name="isDefaultValue"></param>
		public EditableComboBoxValue(List<CoreItem> items, CoreItem value, bool isDefaultValue)
		{
			_items = items;
			_value = value;
			this.IsDefaultValue = isDefaultValue;
		}

		#endregion

		#region --- public methods ---

		/// <summary>
		/// Gets the items
		/// </summary>
		public List<CoreItem> Items
		{
			get { return _items; }
		}

		/// <summary>
		/// Gets the selected text
		/// </summary>
		public string Text
		{
			// This text is the key the combo editor uses to select the current entry.
			get { return _value.ToString(); }
		}

		/// <summary>
		/// To String
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Text;
		}

		#endregion
	}
	#endregion
}
