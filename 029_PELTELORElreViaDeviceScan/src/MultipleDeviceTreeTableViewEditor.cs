namespace PELTELOR.ElreVia.DeviceScan
{
	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;
    using System.Drawing;

	/// <summary>
	/// An editor that displays a selection form of device descriptions when begining edit to use for further editing
	/// </summary>
	internal class MultipleDeviceTreeTableViewEditor : ITreeTableViewEditor
	{

		#region Fields

		/// <summary>
		/// Maps each description to its display text "Name (Version)". The constructor replaces
		/// this list with the one cached in DeviceScanNode.
		/// </summary>
		private LDictionary<IDeviceDescription,string> _dictDevices = new LDictionary<IDeviceDescription,string>();
		#endregion

		#region Constructors

		public MultipleDeviceTreeTableViewEditor(LDictionary<IDeviceDescription,string> dictDevices)
		{
			_dictDevices = dictDevices;
		}
		#endregion

		#region ITreeTableViewEditor Members

		/// <summary>
		/// Begins an edit operation for a specified cell.
		/// </summary>
		/// <param name="node">The node whose cell to edit.</param>
		/// <param name="nColumnIndex">The column whose cell to edit.</param>
		/// <param name="cImmediate">The character that the user typed to start the edit operation or zero, if the user didn't type anything to start the edit operation.</param>
		/// <param name="bEditComplete">Receives true if the edit view has completed the edit, false otherwise.</param>
		/// <returns>The control that is used to edit the node's cell value.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="node"/> is null.</exception>
		/// <exception cref="ArgumentException">The node is not associated with a view.</exception>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{


			if (node == null)
			{
				throw new ArgumentNullException("node");
			}


			if (node.View == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			Rectangle cellBounds = node.GetBounds(nColumnIndex, PELTELOR.ElreVia.Controls.Controls.CellBoundsPortion.LabelAndBorders);

            // With TopLevel false the form can be hosted inside the view like an inline editor
            // control.
            DeviceDescriptionSelectForm control = new DeviceDescriptionSelectForm(_dictDevices);
            control.TopLevel = false;

            // do manual positioning & sizing
            int nWidth = (int)(0.95 * node.View.DisplayRectangle.Width);
            // The form is 95% of the view width and centred. It is no taller than its designed
            // height or the visible area above the horizontal scroll bar. For example, display X=0
            // and width 400 give width 380 and start X 200-190=10.
            int nHeight = Math.Min(control.Height, node.View.DisplayRectangle.Height  - SystemInformation.HorizontalScrollBarHeight);
            int nStartX = (node.View.DisplayRectangle.X + node.View.DisplayRectangle.Width) / 2 - nWidth / 2;
            // The form opens just below the cell. If it would run under the scroll bar, it is
            // moved up so its bottom meets the top of the scroll bar.
            int nStartY = cellBounds.Y + cellBounds.Height;
            if (nStartY + nHeight > node.View.DisplayRectangle.Bottom - SystemInformation.HorizontalScrollBarHeight)
                // below cell not enough space to show control completely
                nStartY = node.View.DisplayRectangle.Bottom - SystemInformation.HorizontalScrollBarHeight - nHeight;

            control.Bounds = new Rectangle(nStartX, nStartY, nWidth, nHeight);

			return control;
		}

		/// <summary>
		/// Terminates an edit operation after receiving the edited value from a specified control.
		/// </summary>
		/// <param name="node">The node whose cell's editing has been completed.</param>
		/// <param name="control">The control that returns the value to which the user has edited the node.</param>
		/// <returns>The value to which the user has edited the node.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{

			
			// The chosen index is returned only when the form closed with OK. Otherwise the result
			// is -1, which DeviceScanNode.SetValue treats as out of range and ignores.
			if(control is DeviceDescriptionSelectForm && (control as DeviceDescriptionSelectForm).DialogResult == DialogResult.OK)
			{
                return (control as DeviceDescriptionSelectForm).GetSelectedIndex;
			}
			return -1;
		}

		/// <summary>
		/// Gets a value indicating whether a specified cell is edited in a one-click operation.
		/// </summary>
		/// <param name="node">The node whose cell might be edited in a one-click operation.</param>
		/// <param name="nColumnIndex">The column whose cell might be edited in a one-click operation.</param>
		/// <returns>true is the node's cell is edited in a one-click operation, false otherwise.</returns>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		#endregion
	}
}
