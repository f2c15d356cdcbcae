/*
 * Supplies the two-column table behind the localized-text editor. Each root row pairs a culture
 * with its text, and rows are kept sorted by culture display name. Initialize fills the rows from
 * a dictionary, AddCulture adds at most one row per culture, and RemoveNodes drops chosen rows.
 * Rows are flat leaf nodes whose only writable cell is the text, and an edit reports back through
 * the owning model's change event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class LocalizedTextsTreeTableModel : AbstractTreeTableModel
	{
		internal LocalizedTextsTreeTableModel()
		{
			// Column 0 shows the culture and column 1 the text. The node's GetValue and IsEditable
			// use the same indices, so the column order here must match them.
			UnderlyingModel.AddColumn(Properties.Resources.Language, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Properties.Resources.Text, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
		}

		internal void Initialize(IDictionary<CultureInfo, string> localizedTexts)
		{
			// Existing rows are cleared first, so calling this again replaces rather than appends.
			// A null dictionary leaves the table empty.
			UnderlyingModel.ClearRootNodes();
			if (localizedTexts != null)
			{
				foreach (KeyValuePair<CultureInfo, string> pair in localizedTexts)
				{
					LocalizedTextTreeTableNode node = new LocalizedTextTreeTableNode(this, pair.Key, pair.Value);
					UnderlyingModel.AddRootNode(node);
				}
			}
			// Dictionary order is arbitrary, so the rows are sorted afterwards by culture display
			// name, ignoring case.
			UnderlyingModel.Sort(null, true, LocalizedTextTreeTableNodeComparer.Singleton);
		}

		/// <summary>
		/// If the culture is already listed, its existing row is returned, so a culture never
		/// appears twice. Otherwise a row with empty text is added and the rows are re-sorted.
		/// Example: adding German twice yields one row, and the second call returns that same row
		/// with its text unchanged.
		/// </summary>
		internal ITreeTableNode AddCulture(CultureInfo cultureInfo)
		{
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i ++)
			{
				LocalizedTextTreeTableNode treeTableNode = UnderlyingModel.Sentinel.GetChild(i) as LocalizedTextTreeTableNode;
				if (treeTableNode != null)
				{
					if (cultureInfo.Equals(treeTableNode.CultureInfo))
					{
						return treeTableNode;
					}
				}
			}
			LocalizedTextTreeTableNode localizedTextNode = new LocalizedTextTreeTableNode(this, cultureInfo, string.Empty);
			UnderlyingModel.AddRootNode(localizedTextNode);
			UnderlyingModel.Sort(null, true, LocalizedTextTreeTableNodeComparer.Singleton);
			return localizedTextNode;
		}

		/// <summary>
		/// Each node is removed from the root level. The dialog collects the selected rows into its
		/// own list before calling this.
		/// </summary>
		internal void RemoveNodes(IEnumerable<LocalizedTextTreeTableNode> nodes)
		{
			foreach (LocalizedTextTreeTableNode node in nodes)
			{
				UnderlyingModel.RemoveRootNode(node);
			}
		}
	}

	/// <summary>
	/// Orders rows by culture display name using a case-insensitive comparison under the current
	/// culture. It reads CultureInfo from both arguments, so it expects LocalizedTextTreeTableNode
	/// values.
	/// </summary>
	internal class LocalizedTextTreeTableNodeComparer : IComparer
	{
		/// <summary>
		/// The constructor is private so that the shared Singleton is the only instance.
		/// </summary>
		private LocalizedTextTreeTableNodeComparer()
		{
		}

		public int Compare(object x, object y)
		{
			LocalizedTextTreeTableNode xNode = x as LocalizedTextTreeTableNode;
			LocalizedTextTreeTableNode yNode = y as LocalizedTextTreeTableNode;
			CultureInfo xCulture = xNode.CultureInfo;
			CultureInfo yCulture = yNode.CultureInfo;
			string xDisplayName = xCulture.DisplayName;
			string yDisplayName = yCulture.DisplayName;
			return string.Compare(xDisplayName, yDisplayName, true);
		}

		internal static readonly IComparer Singleton = new LocalizedTextTreeTableNodeComparer();
	}

	/// <summary>
	/// A leaf row of the table with no children and no parent. Column 0 is the culture's display
	/// name and column 1 is the editable text.
	/// </summary>
	internal class LocalizedTextTreeTableNode : ITreeTableNode
	{
		internal LocalizedTextTreeTableNode(LocalizedTextsTreeTableModel model, CultureInfo cultureInfo, string text)
		{
			// All three arguments are required. The text may be empty, as AddCulture passes it,
			// but it may not be null.
			if (null == model)
			{
				throw new ArgumentNullException("model");
			}
			if (null == cultureInfo)
			{
				throw new ArgumentNullException("cultureInfo");
			}
			if (null == text)
			{
				throw new ArgumentNullException("text");
			}
			_model = model;
			_cultureInfo = cultureInfo;
			_text = text;
		}

		internal CultureInfo CultureInfo { get { return _cultureInfo; } }
		internal string Text { get { return _text; } }

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// A leaf has no children, so every index is out of range.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return _cultureInfo.DisplayName;
				case 1:
					return _text;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return (1 == nColumnIndex);
		}
	
		public ITreeTableNode Parent
		{
			get { return null; }
		}

		/// <summary>
		/// Only column 1 is writable. A null or non-string value is stored as empty, and the model
		/// is told that this row changed so that views can refresh.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			if (1 != nColumnIndex)
			{
				throw new InvalidOperationException("This cell is read-only.");
			}
			_text = value as string ?? string.Empty;
			_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		#region fields
		private LocalizedTextsTreeTableModel _model;
		private CultureInfo _cultureInfo;
		string _text;
		#endregion
	}
}
