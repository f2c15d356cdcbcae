/*
 * Builds the one-column category tree from the categories the target offers, one root node per
 * non-null category, and keeps those categories in a list in the same order as the roots;
 * ClearRootNodes empties both together.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>The category view's model: the categories that the target offers, one root node each.</summary>
	public class InputAssistantCategoryModel : AbstractTreeTableModel
	{
		private readonly List<IInputAssistantCategory> _categories = new List<IInputAssistantCategory>();

		public InputAssistantCategoryModel(IInputAssistantTarget target, InputAssistantScope assistantScope)
		{
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Categories"), HorizontalAlignment.Left, null, null, false);
			// A null target or a null array leaves the model with its column and no nodes.
			IInputAssistantCategory[] categories = target != null ? target.GetInputAssistantCategories() : null;
			if (categories == null)
				return;
			foreach (IInputAssistantCategory category in categories)
			{
				// Null entries are skipped for both the list and the roots, so the two stay
				// aligned.
				if (category == null)
					continue;
				_categories.Add(category);
				UnderlyingModel.AddRootNode(new InputAssistantCategoryNode(null, category));
			}
		}

		public IEnumerable<IInputAssistantCategory> Categories
		{
			get { return _categories; }
		}

		public void ClearRootNodes()
		{
			UnderlyingModel.ClearRootNodes();
			_categories.Clear();
		}
	}
}
