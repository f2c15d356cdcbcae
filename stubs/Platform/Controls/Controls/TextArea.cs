// Stand-in for the platform's text area of the syntax editor control: the control that shows the
// lines and lets its extensions paint each of them, in the order of their priority.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextArea : Control
    {
        private readonly List<KeyValuePair<int, TextAreaExtension>> _extensions = new List<KeyValuePair<int, TextAreaExtension>>();

        public int LineHeight
        {
            get { return Font.Height; }
        }

        public IEnumerable<TextAreaExtension> Extensions
        {
            get { return _extensions.OrderBy(p => p.Key).Select(p => p.Value); }
        }

        public void AddExtension(int nPriority, TextAreaExtension extension)
        {
            _extensions.Add(new KeyValuePair<int, TextAreaExtension>(nPriority, extension));
            Invalidate();
        }

        public void RemoveExtension(TextAreaExtension extension)
        {
            _extensions.RemoveAll(p => p.Value == extension);
            Invalidate();
        }
    }
}
