// Stand-in for the platform's split container whose panels can be minimized and restored.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SplitContainerEx : SplitContainer
    {
        private double _restoredSplitterRatio = 0.5;

        public bool Panel1Minimized
        {
            get { return Panel1Collapsed; }
        }

        public bool Panel2Minimized
        {
            get { return Panel2Collapsed; }
        }

        /// <summary>The splitter distance of the restored panels as a part of the container's extent.</summary>
        public double RestoredSplitterRatio
        {
            get
            {
                int extent = Orientation == Orientation.Horizontal ? Height : Width;
                if (!Panel1Collapsed && !Panel2Collapsed && extent > 0)
                    _restoredSplitterRatio = (double)SplitterDistance / extent;
                return _restoredSplitterRatio;
            }
        }

        public void MinimizePanel1()
        {
            _restoredSplitterRatio = RestoredSplitterRatio;
            Panel2Collapsed = false;
            Panel1Collapsed = true;
        }

        public void MinimizePanel2()
        {
            _restoredSplitterRatio = RestoredSplitterRatio;
            Panel1Collapsed = false;
            Panel2Collapsed = true;
        }

        public void RestorePanels()
        {
            Panel1Collapsed = false;
            Panel2Collapsed = false;
        }
    }
}
