/*
 * Turns a module state number into a status row: an icon and "Module-State: " text in the first
 * column, plus a tooltip taken from the resources. The state is fixed at construction, so
 * UpdateValues runs once.
 */
using System.Drawing;

using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    class ModuleStatusNode : DiagNodeBase, ITreeTableNode2
    {
        static Icon s_eventLogError = DiagRes.eventlogError;
        static Icon s_eventLogInfo = DiagRes.eventlogInfo;
        static Icon s_eventLogWarn = DiagRes.eventlogWarn;

        private ushort ModuleState;

        private string state = string.Empty;
        private string tooltip = string.Empty;
        private Icon icon = s_eventLogInfo;

        internal ModuleStatusNode(ushort moduleState)
        {
            ModuleState = moduleState;
            UpdateValues();
        }

        /// <summary>
        /// Defaults are set first, so a value without a case shows as OK with the info icon and no
        /// tooltip; for example, state 7 gives "Module-State: OK".
        /// </summary>
        private void UpdateValues()
        {
            this.state = "OK";
            this.tooltip = string.Empty;
            icon = s_eventLogInfo;

            switch (ModuleState)
            {
                // States 0 and 1 get the error icon; states 2 and 3 get the warning icon.
                case 0:
                    this.state = "No module";
                    this.tooltip = DiagRes.ModuleState_NoModule;
                    icon = s_eventLogError;
                    break;
                case 1:
                    this.state = "Wrong module";
                    this.tooltip = DiagRes.ModuleState_WrongModule;
                    icon = s_eventLogError;
                    break;
                case 2:
                    this.state = "Proper module";
                    this.tooltip = DiagRes.ModuleState_ProperModule; 
                    icon = s_eventLogWarn;
                    break;
                case 3:
                    this.state = "Substitute";
                    this.tooltip = DiagRes.ModuleState_Substitute;
                    icon = s_eventLogWarn;
                    break;
                default:
                    break;
            }
        }
        #region ITreeTableNode Members

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return new IconLabelTreeTableViewCellData(icon.ToBitmap(), "Module-State: " + state);
            }
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// The same tooltip is returned for every column, not only the first.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            return tooltip;
        }
    }
}
