/*
 * Lists a project's info properties as two-column key and value rows, sorted by key. The category
 * entries are merged into one readable value: each stored category id becomes that category's name
 * path, built by walking up its parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectInfoObject;


namespace PELTELOR.ElreVia.LibManEditor
{
	internal class PropertiesModel : AbstractTreeTableModel
	{
		public PropertiesModel(IProjectInfoObject projectInfo)
		{
			if (projectInfo == null) throw new ArgumentNullException("projectInfo");

			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnKey"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnValue"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			// Sort project property names in alphabetic order
			var keys = projectInfo.Keys;
			// Keys are sorted with the default string comparer before the nodes are added, so rows
			// appear in that order.
			Array.Sort(keys);

			// Add properties as root nodes
			foreach (string key in keys)
			{
				Object val = null;
				// Category ids are not shown as their own row; they are only used to resolve the
				// LibraryCategories value.
				if (key == "LibraryCategoryIds") continue;
				if (key == "LibraryCategories")
				{
					val = GetLibraryCategories(projectInfo.GetValue("LibraryCategories") as IEnumerable<ILibraryCategory>, projectInfo.GetValue("LibraryCategoryIds") as IEnumerable<Guid>);
				}
				else
				{
					val = projectInfo.GetValue(key);
				}
				// Null values add no row, including LibraryCategories when either the categories
				// or the ids are missing.
				if (val != null) this.UnderlyingModel.AddRootNode(new PropertyNode(key, val));
			}
		}

		private static string GetLibraryCategories(IEnumerable<ILibraryCategory> categories, IEnumerable<Guid> categoryIds)
		{
			if (categories == null || categoryIds == null) return null;
			// One path per id, joined by ";". An id with no matching category yields an empty
			// segment, e.g. "A|B;;C".
			return String.Join(";", categoryIds.Select(id => FindLibraryCategory(categories, id)).Select(category => GetLibraryCategoryString(categories, category)));
		}

		private static string GetLibraryCategoryString(IEnumerable<ILibraryCategory> categories, ILibraryCategory category)
		{
			if (category == null || categories == null) return string.Empty;

			string sPrefix = "";
			// Builds the path recursively from the root down. Example: C has parent B, and B has
			// parent A, which gives "A|B|C". A parent id that is not found ends the prefix at that
			// point.
			if(category.ParentCategoryId != Guid.Empty)
			{
				ILibraryCategory parent = FindLibraryCategory(categories, category.ParentCategoryId);
				if (parent != null)
					sPrefix = GetLibraryCategoryString(categories, parent) + "|";
			}

			return sPrefix + category.DefaultName;
		}

		private static ILibraryCategory FindLibraryCategory(IEnumerable<ILibraryCategory> categories, Guid categoryId)
		{
			if (categories == null) return null;
			return categories.FirstOrDefault(category => category.Id == categoryId);
		}
	}
}
