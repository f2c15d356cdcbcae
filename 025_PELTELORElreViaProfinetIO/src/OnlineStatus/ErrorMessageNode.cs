/*
 * Shows a fixed error message with the error icon in the first column and empty cells in the other
 * columns.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    class ErrorMessageNode : DiagNodeBase
    {
        static Icon s_eventLogError = DiagRes.eventlogError;

        string message;

        /// <summary>
        /// The message is stored as given and handed to the cell data unchanged on each GetValue
        /// call.
        /// </summary>
        internal ErrorMessageNode(string message)
        {
            this.message = message;
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
                return new IconLabelTreeTableViewCellData(s_eventLogError.ToBitmap(), message);
            else
                return string.Empty;
        }
    }
}
