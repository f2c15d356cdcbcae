// Stand-in for the CIP editor controls' error provider: warnings through a second provider, and an
// associated control (the OK button) enabled only while no control holds an error.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class ExtendedErrorProvider : ErrorProvider
    {
        private readonly ErrorProvider _warnings = new ErrorProvider();
        private readonly HashSet<Control> _errorControls = new HashSet<Control>();
        private Control _associated;

        public void SetAssociatedControl(Control control)
        {
            _associated = control;
        }

        public new void SetError(Control control, string value)
        {
            if (string.IsNullOrEmpty(value))
                _errorControls.Remove(control);
            else
                _errorControls.Add(control);
            base.SetError(control, value);
            if (_associated != null)
                _associated.Enabled = _errorControls.Count == 0;
        }

        public void SetWarning(Control control, string value)
        {
            _warnings.SetError(control, value);
        }

        public new void Clear()
        {
            _errorControls.Clear();
            _warnings.Clear();
            base.Clear();
            if (_associated != null)
                _associated.Enabled = true;
        }
    }
}
