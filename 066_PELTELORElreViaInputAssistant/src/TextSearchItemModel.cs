using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The text search's model: finds the items of all categories (or of the one the filter names)
	/// whose name contains the text, and shows each hit with its category and origin.
	/// </summary>
	public class TextSearchItemModel : AbstractTreeTableModel
	{
		/// <summary>The search stops after so many hits.</summary>
		internal const int MAX_RESULTS = 1000;

		private readonly List<IInputAssistantCategory> _categories;
		private readonly InputAssistantScope _assistantScope;
		private readonly TreeTableView _textSearchView;

		public TextSearchItemModel(IEnumerable<IInputAssistantCategory> categories, InputAssistantScope assistantScope, TreeTableView textSearchView)
		{
			_categories = new List<IInputAssistantCategory>(categories);
			_assistantScope = assistantScope;
			_textSearchView = textSearchView;
		}

		public void Initialize()
		{
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Name"), HorizontalAlignment.Left, null, null, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Category"), HorizontalAlignment.Left, null, null, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin"), HorizontalAlignment.Left, null, null, false);
		}

		public void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}

		/// <summary>Shows the hits of the text and returns their count; stopped tells that there are more.</summary>
		public int Find(string stText, InputAssistantDialog.TextSearchFilterItem filterItem, out bool bStopped)
		{
			bStopped = false;
			Clear();
			if (string.IsNullOrEmpty(stText))
				return 0;
			int nCount = 0;
			foreach (IInputAssistantCategory category in _categories)
			{
				if (filterItem != null && filterItem.Category != null && filterItem.Category != category)
					continue;
				IInputAssistantItem[] items = category.GetItems(false, _assistantScope.ProjectHandle, _assistantScope.ObjectGuid);
				if (items == null)
					continue;
				foreach (IInputAssistantItem item in items)
				{
					if (item == null || item.Name == null || item.Name.IndexOf(stText, StringComparison.OrdinalIgnoreCase) < 0)
						continue;
					if (nCount == MAX_RESULTS)
					{
						bStopped = true;
						return nCount;
					}
					UnderlyingModel.AddRootNode(new TextSearchItemNode(null, category, item));
					nCount++;
				}
			}
			return nCount;
		}
	}
}
