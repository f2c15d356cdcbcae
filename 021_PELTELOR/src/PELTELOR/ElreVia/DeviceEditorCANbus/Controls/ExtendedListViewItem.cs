using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	//ExtendedListViewItemBase has some minor Functions that differ from base Class
	public class ExtendedListViewItemBase : ListViewItem
	{
		/// <summary>
		/// make simple automatic property from old code
		/// </summary>
		public virtual bool ReadOnly { get; set; }

		/// <summary>
		/// Returning null lets the list view use its default text brush.
		/// </summary>
		public virtual Brush GetCustomTextBrush(int iColumn) { return null; }

		/// <summary>
		/// Returning false means no custom style; the list view then uses bold for groups and the
		/// list font otherwise.
		/// </summary>
		public virtual bool GetCustomFontStyle(int iColumn, out FontStyle fontstyle)
		{
			fontstyle = FontStyle.Regular;
			return false;
		}
	}

	public class ExtendedListViewItem : ExtendedListViewItemBase
	{
	}

	public class ExtendedListViewChildItem : ExtendedListViewItemBase
	{
	}
}
