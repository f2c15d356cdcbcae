// Stand-in for the CIP editor controls' combo box: a Windows Forms combo box that can be read-only.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class ExtendedComboBox : ComboBox
    {
        private bool _bReadOnly;

        public ExtendedComboBox()
        {
        }

        /// <summary>A read-only box shows its item and lets none be chosen.</summary>
        public bool ReadOnly
        {
            get { return _bReadOnly; }
            set { _bReadOnly = value; Enabled = !value; }
        }
    }
}
