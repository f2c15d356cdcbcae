using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Constants structure.
	/// </summary>
	public abstract class Constants
	{
		/// <summary>
		/// Constructs the constants object.
		/// </summary>
		protected Constants()
			{
			}

		#region public constants
		
		/// <summary>
		/// Name of function block file 
		/// </summary>
		public static string VISU_FB_EXTENSION = "__vis";
		
		/// <summary>
		/// Name of generated struct file
		/// </summary>
		public static string DIALOG_STRUCT_EXTENSION = "_VISU_STRUCT";
		
		#endregion
	}
}
