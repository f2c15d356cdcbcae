/*
 * A combo box that undoes selection changes while ReadOnly, and draws items optionally
 * right-aligned and grey when disabled. The drawing applies only when DrawMode is set to owner
 * drawing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Owner-drawn combo box that can be read-only (the selection does not change) and can
	/// draw its texts right-aligned.
	/// </summary>
	public class MyComboBox : ComboBox
	{
		private int _lastIndex = -1;

		public bool ReadOnly { get; set; }

		public bool RightAlignment { get; set; }

		protected override void OnSelectedIndexChanged(System.EventArgs e)
		{
			// Setting SelectedIndex re-enters this method with the stored index. For example, with
			// 1 stored and the user picking 2, it resets to 1; the inner call then passes and
			// raises the event for 1.
			if (ReadOnly && SelectedIndex != _lastIndex)
			{
				SelectedIndex = _lastIndex;
				return;
			}
			_lastIndex = SelectedIndex;
			base.OnSelectedIndexChanged(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0)
			{
				StringFormat format = new StringFormat();
				format.Alignment = RightAlignment ? StringAlignment.Far : StringAlignment.Near;
				Color color = Enabled ? e.ForeColor : SystemColors.GrayText;
				using (Brush brush = new SolidBrush(color))
					e.Graphics.DrawString(GetItemText(Items[e.Index]), e.Font, brush, e.Bounds, format);
			}
			e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}
	}
}
