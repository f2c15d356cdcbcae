/*
 * Packages a line number and a watch-box resize flag as immutable event data, and adds a helper
 * that scales a Size by a float factor.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
    //Inline Monitoring
    public class InlineMonitoringEventArgs : EventArgs
    {
        private int _nInvalidLine;
        private bool _bNeedWatchBoxSizeChange;

        /// <summary>
        /// Both values are fixed here, and the properties expose no setters.
        /// </summary>
        public InlineMonitoringEventArgs(int nInvalidLine, bool bNeedWatchBoxSizeChange)
        {
            _nInvalidLine = nInvalidLine;
            _bNeedWatchBoxSizeChange = bNeedWatchBoxSizeChange;
        }

        public int InvalidLine
        {
            get { return _nInvalidLine; }
        }

        public bool NeedWatchBoxSizeChange
        {
            get { return _bNeedWatchBoxSizeChange; }
        }
    }

    public static class Extensions
    {
        public static Size Multiply(this Size size, float factor)
        {
            // Each dimension is multiplied, then truncated toward zero by the int cast, so Width
            // 15 times 1.5 gives 22, not 23.
            return new Size((int)(size.Width * factor), (int)(size.Height * factor));
        }
    }
}
