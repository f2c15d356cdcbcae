/*
 * Represents one configured submodule in the diagnosis tree, showing its name and subslot, and
 * holds its current state word. ChangeState replaces that state. CheckNeedStatus then reports
 * whether the decoded state matches one of the conditions it lists.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    class SubmoduleNode : DiagNodeBase
    {
        #region - PnDevice
        private PNIODevice pnDevice;
        internal PNIODevice PnDevice
        {
            get { return pnDevice; }
        }
        #endregion

        #region - Submodule
        private Submodule submodule;
        internal Submodule Submodule
        {
            get { return submodule; }
        }
        #endregion

        #region - Slot
        private ushort _slot;
        internal ushort Slot
        {
            set { _slot = value; }
            get { return _slot; }
        }
        #endregion

        /// <summary>
        /// Starts from 0x7FFF, the same starting word as AlarmModel, and keeps it until ChangeState
        /// is called.
        /// </summary>
        internal SubmoduleState submoduleState = new SubmoduleState(0x7FFF);

        internal SubmoduleNode(PNIODevice pnDevice, Submodule submodule)
        {
            this.pnDevice = pnDevice;
            this.submodule = submodule;

            // The slot comes from the configuration's module; for any other PNIODevice type, Slot
            // stays 0 until it is set.
            if (pnDevice is SlaveConfig)
            {
                SlaveConfig slaveConfig = pnDevice as SlaveConfig;
                this._slot = slaveConfig.module.slotNumber;
            }

            else if (pnDevice is ModuleConfig)
            {
                ModuleConfig moduleConfig = pnDevice as ModuleConfig;
                this._slot = moduleConfig.module.slotNumber;
            }

        }

        private static Icon s_icon = Strings.SubmoduleIcon;

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // The subslot is printed as four hex digits, so subslot 1 shows as "(Subslot
                    // 0x0001)".
                    return new IconLabelTreeTableViewCellData(s_icon.ToBitmap(), string.Format("{0}     (Subslot 0x{1:X4})", 
                        submodule.submoduleName, submodule.subslotNumber));

                default:
                    return String.Format("{0:X4}", submoduleState);
            }
        }

        internal void ChangeState(ushort submoduleState)
        {
            // A new SubmoduleState is decoded from the raw word each time, so no fields from the
            // earlier state carry over.
            this.submoduleState = new SubmoduleState(submoduleState);
        }

        internal bool CheckNeedStatus()
        {
            // With FormatIndicator set, any one of these is enough for true: takeover not allowed,
            // an AR info other than Own, or an ident info other than OK.
            if (submoduleState.FormatIndicator)
            {
                return submoduleState.TakeoverNotAllowed ||
                            submoduleState.ARInfo != SubmoduleState.ARInfos.Own ||
                            submoduleState.IdentInfo != SubmoduleState.IdentInfos.OK;
            }
            else
            {
                // Otherwise only the five listed Detail values give true, and every other Detail
                // gives false.
                switch (submoduleState.Detail)
                {
                    case SubmoduleState.Details.No_submodule:
                    case SubmoduleState.Details.Wrong_submodule:
                    case SubmoduleState.Details.LockedByIOController:
                    case SubmoduleState.Details.ApplicationReadyPending:
                    case SubmoduleState.Details.Substitute:
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}
