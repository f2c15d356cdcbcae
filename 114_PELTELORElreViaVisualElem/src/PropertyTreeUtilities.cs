using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Categories of property view subtrees. A category text lists its categories separated by '|'.
	/// </summary>
	internal static class PropertyTreeUtilities
	{
		/// <summary>
		/// The categories of all nodes below <paramref name="node"/>, each once, in the order found,
		/// joined by '|'. Empty when no child has one.
		/// </summary>
		public static string GetCategoryCombinationOfAllChildren(IPropertyViewNode2 node)
		{
			List<string> categories = new List<string>();
			CollectCategories(node, categories);
			return string.Join("|", categories.ToArray());
		}

		/// <summary>
		/// Sets <paramref name="stCategory"/> on the node and on every node below it.
		/// </summary>
		public static void AssignCategoryRecursively(IPropertyViewNode2 node, string stCategory)
		{
			if (node.Item != null)
				node.Item.Category = stCategory;
			for (int i = 0; i < node.ChildCount; i++)
			{
				IPropertyViewNode2 child = node.GetChild(i) as IPropertyViewNode2;
				if (child != null)
					AssignCategoryRecursively(child, stCategory);
			}
		}

		private static void CollectCategories(IPropertyViewNode2 node, List<string> categories)
		{
			for (int i = 0; i < node.ChildCount; i++)
			{
				IPropertyViewNode child = node.GetChild(i);
				if (child == null)
					continue;
				if (child.Item != null && !string.IsNullOrEmpty(child.Item.Category))
				{
					foreach (string stCategory in child.Item.Category.Split('|'))
						if (stCategory.Length > 0 && !categories.Contains(stCategory))
							categories.Add(stCategory);
				}
				IPropertyViewNode2 child2 = child as IPropertyViewNode2;
				if (child2 != null)
					CollectCategories(child2, categories);
			}
		}
	}
}
