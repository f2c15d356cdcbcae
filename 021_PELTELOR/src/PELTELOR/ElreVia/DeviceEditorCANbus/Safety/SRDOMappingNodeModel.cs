/*
 * Tree-table model for the SRDO mapping dialog, with four columns (name, object, datatype, bit
 * length) whose positions match the COLUMN_ constants. Each column uses the shared SRDO mapping
 * editor. Roots are label nodes added through AddSRDOMapping, and the nodes reach the editor's
 * object dictionary and the owning view through this model.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    class SRDOMappingNodeModel : AbstractTreeTableModel
    {
        public const int COLUMN_NAME = 0;
        public const int COLUMN_OBJECT = 1;
        public const int COLUMN_DATATYPE = 2;
        public const int COLUMN_BITLENGTH = 3;
        private CANopenSafetyEditor _editor;
        private TreeTableView _view;

        public SRDOMappingNodeModel(TreeTableView view, CANopenSafetyEditor editor)
        {
            _editor = editor;
            _view = view;

            // Columns are added in the order of the constants 0 to 3, and the nodes look values up
            // by those indices, so the order here must match.
            this.UnderlyingModel.AddColumn(Strings.SRDO_ColumnName, HorizontalAlignment.Left, SRDOTreeTableViewRenderer.BoldLabel, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
            this.UnderlyingModel.AddColumn(Strings.SRDO_ColumnObject, HorizontalAlignment.Left, SRDOTreeTableViewRenderer.Label, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnType, HorizontalAlignment.Left, SRDOTreeTableViewRenderer.Label, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
            this.UnderlyingModel.AddColumn(Strings.SRDO_ColumnBitLength, HorizontalAlignment.Left, SRDOTreeTableViewRenderer.Label, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
        }

        public CANopenSafetyEditor Editor
        {
            get { return _editor; }
        }

        public TreeTableView View
        {
            get { return _view; }
        }

        /// <summary>
        /// Appends a root label for one side of the mapping and returns it. The form calls it for
        /// the plain side first, then the inverse side.
        /// </summary>
        public SRDOMappingLabelNode AddSRDOMapping(bool bPlainObject, SRDOMapping item)
        {
            SRDOMappingLabelNode node = new SRDOMappingLabelNode(this, bPlainObject, item);
            this.UnderlyingModel.AddRootNode(node);
            return node;
        }

    }
}
