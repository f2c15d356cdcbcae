using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// The find panel: the search text, where to look and how, and a button that finds the next
	/// match. The replace panel adds the replacement and its buttons.
	/// </summary>
	public class FindView : UserControl, IView
	{
		readonly TextBox _findWhat = new TextBox();
		readonly ComboBox _lookIn = new ComboBox();
		readonly CheckBox _matchCase = new CheckBox();
		readonly CheckBox _matchWholeWord = new CheckBox();
		readonly CheckBox _useRegularExpressions = new CheckBox();
		readonly CheckBox _searchUp = new CheckBox();
		protected readonly TableLayoutPanel _layout = new TableLayoutPanel();

		public FindView()
		{
			_layout.Dock = DockStyle.Fill;
			_layout.ColumnCount = 2;
			_layout.AutoScroll = true;
			_lookIn.DropDownStyle = ComboBoxStyle.DropDownList;
			_lookIn.Items.AddRange(new object[] { Common.Filter_ActiveEditor, Common.Filter_Project });
			_lookIn.SelectedIndex = 0;
			AddRow("FindView_FindWhat", _findWhat);
			AddRow("FindView_LookIn", _lookIn);
			foreach (CheckBox option in new[] { _matchCase, _matchWholeWord, _useRegularExpressions, _searchUp })
				AddRow(null, option);
			_matchCase.Text = ResourceText("FindView_MatchCase");
			_matchWholeWord.Text = ResourceText("FindView_MatchWholeWord");
			_useRegularExpressions.Text = ResourceText("FindView_UseRegularExpressions");
			_searchUp.Text = ResourceText("FindView_SearchUp");
			AddButton("FindView_FindNext", delegate { Apply(); FindReplace.Singleton.FindNext(); });
			Controls.Add(_layout);
		}

		protected static string ResourceText(string stName)
		{
			return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stName);
		}

		protected void AddRow(string stLabel, Control control)
		{
			control.Dock = DockStyle.Fill;
			_layout.Controls.Add(new Label { Text = stLabel == null ? string.Empty : ResourceText(stLabel), AutoSize = true, Anchor = AnchorStyles.Left });
			_layout.Controls.Add(control);
		}

		protected void AddButton(string stText, EventHandler click)
		{
			var button = new Button { Text = ResourceText(stText), AutoSize = true };
			button.Click += click;
			AddRow(null, button);
			button.Dock = DockStyle.None; // its own size: the last row takes the room left
		}

		/// <summary>Hands the panel's settings on to the shared search.</summary>
		protected virtual void Apply()
		{
			FindReplace search = FindReplace.Singleton;
			search.FindWhat = FindWhat;
			search.Filter = Filter;
			search.MatchCase = _matchCase.Checked;
			search.MatchWholeWord = _matchWholeWord.Checked;
			search.UseRegularExpressions = _useRegularExpressions.Checked;
			search.SearchUp = _searchUp.Checked;
		}

		public string FindWhat
		{
			get { return _findWhat.Text; }
			set { _findWhat.Text = value ?? string.Empty; }
		}

		public ISearchFilter Filter
		{
			get { return (ISearchFilter)_lookIn.SelectedItem; }
			set
			{
				if (value != null && !_lookIn.Items.Contains(value))
					_lookIn.Items.Add(value);
				_lookIn.SelectedItem = value ?? Common.Filter_ActiveEditor;
			}
		}

		/// <summary>
		/// Takes over the search text (kept when null) and the filter. The frame of this host does
		/// not float views, so the floating place of the panel that this one replaces is not used.
		/// </summary>
		public void UpdateSettings(string stFindWhat, ISearchFilter filter, Rectangle floatingRectangle)
		{
			if (stFindWhat != null)
				FindWhat = stFindWhat;
			Filter = filter;
		}

		#region IView Members

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return null; }
		}

		public virtual string Caption
		{
			get { return ResourceText("FindView_Caption"); }
		}

		public virtual string Description
		{
			get { return ResourceText("FindView_Description"); }
		}

		public virtual Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.FindSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Float; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Float | DockingPosition.Left | DockingPosition.Right | DockingPosition.Top | DockingPosition.Bottom; }
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		#endregion
	}
}
