/*
 * A Windows Forms panel that holds a single IconLabelTreeTableViewCellData object, set and read
 * through CellData; the panel adds no drawing, layout or event handling of its own.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

using ElreViaControls = PELTELOR.ElreVia.Controls;

using PELTELOR.ElreVia.DeviceObject;

using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.DeviceEditorSercos3 {
	internal class MappingVariableEditorPanel : Panel {

		#region fields

		private ElreViaControls.Controls.IconLabelTreeTableViewCellData _cellData = null;

		#endregion

		#region properties

		public ElreViaControls.Controls.IconLabelTreeTableViewCellData CellData {
			set { _cellData = value; }
			get { return _cellData; }
		}
		#endregion

	}

}
