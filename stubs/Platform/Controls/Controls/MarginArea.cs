// Stand-in for the platform's margin of the syntax editor control: the strip left of the text
// where bookmarks, breakpoints and the current statement are painted by their extensions.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class MarginArea : Control, IMarginArea
    {
        private readonly List<TextAreaExtension> _extensions = new List<TextAreaExtension>();

        public IEnumerable<TextAreaExtension> Extensions
        {
            get { return _extensions; }
        }

        public void AddExtension(TextAreaExtension extension)
        {
            _extensions.Add(extension);
            Invalidate();
        }

        public void Repaint()
        {
            Invalidate();
        }
    }
}
