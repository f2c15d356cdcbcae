using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
	/// <summary>
	/// Renders the TreeTableView connection data
	/// </summary>
	public class DeviceNetConnectionRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// holds the renderer for all string cells
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new DeviceNetConnectionRenderer(false);

		/// <summary>
		/// Initializes a new instance of the DeviceNetConnectionRenderer class.
		/// </summary>
		/// <param name="bPathEllipses">Indicates whether to use path-style ellipses for labels that do not fit in the table.</param>
		public DeviceNetConnectionRenderer(bool bPathEllipses) : base(bPathEllipses)
		{
			
		}

		/// <summary>
		/// Returns a font style set for a given column
		/// </summary>
		/// <param name="node">A node for which to get a font style</param>
		/// <param name="nColumnIndex">The column index for which to get a font style</param>
		/// <returns>The font style</returns>
		protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			// Nodes without a parent are the connection headers; adding Bold keeps any style the
			// base renderer applies.
			if (node != null && node.Parent == null)
			{
				return base.GetFontStyle(node, nColumnIndex) | System.Drawing.FontStyle.Bold;
			}
			return base.GetFontStyle(node, nColumnIndex);
		}

        /// <summary>
        /// Returns a string renderer responsible for all string cells
        /// </summary>
        public static ITreeTableViewRenderer NormalString
		{
			// One shared instance is given to all three columns of the connection model.
			get
			{
				return s_normalString;
			}
		}
	}
}
