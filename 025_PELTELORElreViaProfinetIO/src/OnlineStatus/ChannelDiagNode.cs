/*
 * Shows one line of channel diagnosis in the first column: an error text with the warning icon, or
 * a help text with no icon.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    class ChannelDiagNode : DiagNodeBase
    {
        static Icon s_eventLogInfo = DiagRes.eventlogInfo;
        static Icon s_eventLogWarn = DiagRes.eventlogWarn;

        internal enum Type
        {
            ErrorText,
            ErrorHelp
        }
       
        internal Type MessageType { get; set; }
        internal string MessageText{ get; set; }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                if (MessageType == Type.ErrorText)
                {
                    // ToBitmap creates a new bitmap on each call, so each redraw of the cell gets
                    // its own image from the shared static icon.
                    return new IconLabelTreeTableViewCellData(s_eventLogWarn.ToBitmap(), MessageText);
                }
                else  //  help
                {
                    return new IconLabelTreeTableViewCellData(null, MessageText);
                }
            }
            return String.Empty;
        }
    }
}
