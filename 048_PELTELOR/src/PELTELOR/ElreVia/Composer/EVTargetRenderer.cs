/*
 * Displays an embedded visu's target in a tree table label cell, showing the next-ancestor text in
 * place of an empty target.
 */
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.Composer
{
	internal class EVTargetRenderer : LabelTreeTableViewRenderer
	{
		#region Constants and Consts

		public static EVTargetRenderer Singleton = new EVTargetRenderer();

		#endregion

		#region Membership

		public EVTargetRenderer()
			: base(false)
		{
		}

		#endregion

		#region LabelTreeTableViewRenderer's members

		protected override string ConvertToString(object value)
		{
			string stValue = (string)value;
			return (stValue == "") 
				? Strings.SubEd_Visu_NextAnc
				: stValue;
		}

		#endregion
	}
}
