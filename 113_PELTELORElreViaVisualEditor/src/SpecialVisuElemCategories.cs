using System;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualEditor.Frameselection;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Utility class with the constants for special visu elems categories.
	/// </summary>
	public static class SpecialVisuElemCategories
	{
		/// <summary>
		/// A null value that indicates that the node contains internal visualization elements. 
		/// If the property has this value you must add a node in the frame configuration. 
		/// For internal visualization elements there is no node in the tool box.
		/// </summary>
		public const string AllCategories = "";

		/// <summary>
		/// Gets the curren default category.
		/// </summary>
		public static string DefaultCategory 
		{
			get
			{
				// Falls back to fixed category names when the repository does not implement
				// IVisualElementRepository5.
				IVisualElementRepository5 repository = Repository;
				if (repository != null)
				{
					return repository.PredefinedCategories.DefaultCategory;
				}
				return "Standard";
			}
		}

		/// <summary>
		/// Gets the category that replaces the "Input" category and which represents columns (Table controls).
		/// </summary>
		public static string ColumnsCategory
		{
			get
			{
				IVisualElementRepository5 repository = Repository;
				if (repository != null)
				{
					return repository.PredefinedCategories.ColumnsCategory;
				}
				return "Columns";
			}
		}

		/// <summary>
		///<internal>
		///Obsolete. Use PredefinedCategories.ColumnsCategory instead.
		///The "Input" category that represents columns (Table controls).
		///</internal>
		/// </summary>
		[Obsolete("This constant should be used only in compatibility code")]
		public const string Input = "Input";

		
		private static IVisualElementRepository5 Repository
		{
			get
			{
				// Read on every access, so this returns null whenever the current repository lacks
				// IVisualElementRepository5; both category properties then use their fixed names.
				return Common.VisualElementRepository as IVisualElementRepository5;
			}
		}
	}
}
