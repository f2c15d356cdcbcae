/*
 * Edits a cam's compile type and point count on a properties page. Initialize must be called first
 * with the owning editor, because ProjectHandle, ObjectGuid and both object getters pass through
 * it. Reload copies the cam's properties into the combo box and the number box, and Save writes
 * them back into the modifiable cam. Choosing XYVA disables the number box.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>
    /// The properties page of a cam: how it is compiled (its points, or a table of sampled values)
    /// and the number of samples of a table.
    /// </summary>
    internal class CAMPropertiesControl : UserControl, IPropertiesEditorView, IEditor
    {
        readonly ComboBox _compileType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        /// <summary>
        /// Allowed range is 2 to 100000; Reload clamps stored values into it.
        /// </summary>
        readonly NumericUpDown _points = new NumericUpDown { Minimum = 2, Maximum = 100000, Dock = DockStyle.Top };
        IEditor _editor;

        public CAMPropertiesControl()
        {
            _compileType.Items.AddRange(new object[] { CAMCompileType.XYVA, CAMCompileType.V5, CAMCompileType.V4 });
            // The point count can be edited only for compile types other than XYVA.
            _compileType.SelectedIndexChanged += (sender, e) => _points.Enabled = !CAMCompileType.XYVA.Equals(_compileType.SelectedItem);
            // With DockStyle.Top, the control added last is docked topmost, so adding the number
            // box first puts the combo box above it.
            Controls.Add(_points);
            Controls.Add(_compileType);
        }

        public Control Control
        {
            get { return this; }
        }

        public void Initialize(IEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");
            _editor = editor;
        }

        public int ProjectHandle
        {
            get { return _editor.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _editor.ObjectGuid; }
        }

        /// <summary>
        /// The object always comes from the editor given to Initialize, so there is nothing to set
        /// here.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        public void Reload()
        {
            IMetaObject mo = GetObjectToRead();
            CAMObject cam = mo != null ? mo.Object as CAMObject : null;
            if (cam == null)
                return;
            _compileType.SelectedItem = cam.Properties.CompileType;
            // Clamping avoids the exception NumericUpDown throws for out-of-range values, e.g. a
            // stored 1 shows as 2 and 200000 shows as 100000.
            _points.Value = Math.Min(Math.Max(cam.Properties.Points, _points.Minimum), _points.Maximum);
        }

        /// <summary>
        /// Writes the choices into the cam's properties.
        /// </summary>
        public void Save(bool bCommit)
        {
            IMetaObject mo = GetObjectToModify();
            CAMObject cam = mo != null ? mo.Object as CAMObject : null;
            CAMProperty properties = cam != null ? cam.Properties as CAMProperty : null;
            // Nothing is written when there is no cam, its properties are not a CAMProperty, or no
            // compile type is selected.
            if (properties == null || _compileType.SelectedItem == null)
                return;
            properties.CompileType = (CAMCompileType)_compileType.SelectedItem;
            // The control holds a decimal, so it is converted back to the int the property stores.
            properties.Points = (int)_points.Value;
        }

        public IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }
    }
}
