/*
 * Renders permission-state cells of a tree table as centred icons. GetImage maps a State value to
 * one of three images that are loaded once when the type is initialised. DrawCell fetches the cell
 * value and paints the matching image in the middle of the content bounds. The other members give
 * a fixed width, the editable area and a text form of the cell.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Draws the state of a permission of a group (granted, denied, cleared; taken over from a
	/// parent object; mixed; not available) as its picture in the middle of the cell.
	/// </summary>
	internal class RightsTreeTableViewRenderer : ITreeTableViewRenderer
	{
		/// <summary>
		/// One shared instance serves every cell, since the renderer keeps no per-cell state.
		/// </summary>
		internal static readonly RightsTreeTableViewRenderer Singleton = new RightsTreeTableViewRenderer();

		/// <summary>
		/// Each image is made once from an icon handle and shared by all cells.
		/// </summary>
		private static readonly Image IMAGE_GRANTED = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(RightsTreeTableViewRenderer), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.GrantPermissionSmall.ico").Handle);
		private static readonly Image IMAGE_DENIED = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(RightsTreeTableViewRenderer), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.DenyPermissionSmall.ico").Handle);
		private static readonly Image IMAGE_CLEARED = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(RightsTreeTableViewRenderer), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ClearPermissionSmall.ico").Handle);

		internal static Image GetImage(object value)
		{
			// Any value that is not a State, null included, gets no image, so nothing is drawn.
			if (!(value is State))
				return null;
			switch ((State)value)
			{
				// Implicit and explicit states use the same image.
				case State.Granted:
				case State.GrantedImplicitly:
					return IMAGE_GRANTED;
				case State.Denied:
				case State.DeniedImplicitly:
					return IMAGE_DENIED;
				case State.Cleared:
					return IMAGE_CLEARED;
				// States not listed above get no picture, and their cell stays empty.
				default:
					return null;
			}
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			Image image = GetImage(node.CellValues[nColumnIndex]);
			if (image == null)
				return;
			Rectangle cell = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			// Example: a 20-wide cell at Left 100 with a 16-wide image draws at 100 + (20 - 16) /
			// 2 = 102. Integer division drops any half pixel.
			g.DrawImage(image, cell.Left + (cell.Width - image.Width) / 2, cell.Top + (cell.Height - image.Height) / 2);
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// The preferred width is fixed at 20, whatever the cell holds.
			return 20;
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// The whole content area counts as editable, not just the image.
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			object value = node.CellValues[nColumnIndex];
			// A null cell value gives an empty string instead of throwing.
			return value == null ? string.Empty : value.ToString();
		}
	}
}
