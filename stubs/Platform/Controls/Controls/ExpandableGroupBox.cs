// Stand-in for the platform's controls: a group box that can be collapsed to its header and
// expanded again to its expanded height.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ExpandableGroupBox : GroupBox
    {
        private bool _bCollapsed;
        private int _nExpandedHeight = 100;

        public object HeaderTooltip { get; set; }

        public bool Collapsible { get; set; }

        /// <summary>The header's font; the box and its controls keep their own (a plain group box draws its header with it).</summary>
        public Font HeaderFont { get; set; }

        public int ExpandedHeight
        {
            get { return _nExpandedHeight; }
            set
            {
                _nExpandedHeight = value;
                if (!_bCollapsed)
                    Height = value;
            }
        }

        /// <summary>
        /// Collapsed, only the header shows.
        /// </summary>
        public bool Collapsed
        {
            get { return _bCollapsed; }
            set
            {
                _bCollapsed = value;
                Height = value ? Font.Height + 8 : _nExpandedHeight;
            }
        }

        /// <summary>A click on the header of a collapsible box collapses or expands it.</summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (Collapsible && e.Y < Font.Height + 8)
                Collapsed = !Collapsed;
        }
    }
}
