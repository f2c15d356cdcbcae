using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// The property grid of the signal page, which can be set read-only as a whole.
    /// </summary>
    public class RPropertyGrid : PropertyGrid
    {
        private bool _bReadOnly;

        public bool ReadOnly
        {
            get { return _bReadOnly; }
            set
            {
                _bReadOnly = value;
                Enabled = !value;
            }
        }
    }
}
