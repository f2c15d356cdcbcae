/*
 * Stacks two PDO editors in a horizontal split container: the receive PDO editor in the top panel
 * and the transmit PDO editor in the bottom one, each filling its panel. Both editors are created
 * with the control, and their PDO type is set once in the constructor. Callers work with them
 * through RPDOEditor and TPDOEditor.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    /// <summary>
    /// The PDO page's two editors one above the other: the receive PDOs (RPDO) and the transmit
    /// PDOs (TPDO).
    /// </summary>
    public class PDOSplitView : UserControl
    {
        private readonly SplitContainer _split = new SplitContainer();
        private readonly PDOEditorControl _RPDOEditor = new PDOEditorControl();
        private readonly PDOEditorControl _TPDOEditor = new PDOEditorControl();

        public PDOSplitView()
        {
            _split.Dock = DockStyle.Fill;
            _split.Orientation = Orientation.Horizontal;
            _RPDOEditor.PDOType = PDOType.RPDO;
            _RPDOEditor.Dock = DockStyle.Fill;
            _TPDOEditor.PDOType = PDOType.TPDO;
            _TPDOEditor.Dock = DockStyle.Fill;
            _split.Panel1.Controls.Add(_RPDOEditor);
            _split.Panel2.Controls.Add(_TPDOEditor);
            Controls.Add(_split);
        }

        public PDOEditorControl RPDOEditor
        {
            get { return _RPDOEditor; }
        }

        public PDOEditorControl TPDOEditor
        {
            get { return _TPDOEditor; }
        }
    }
}
