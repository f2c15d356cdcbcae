/*
 * Builds the submodule state row of the diagnosis tree from a decoded SubmoduleState and a flag
 * that tells whether diagnosis data exists. GetText picks one text for the state. With no text,
 * the row shows either a diagnosis warning or OK, depending on the flag. With a text, the row
 * shows that text with the error icon. Only the first column carries content.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    class SubmoduleStatusNode : DiagNodeBase
    {
        static Icon s_eventLogError = DiagRes.eventlogError;
        static Icon s_eventLogInfo = DiagRes.eventlogInfo;
        static Icon s_eventLogWarn = DiagRes.eventlogWarn; 

        private SubmoduleState state;
        private bool hasDiag;

        internal SubmoduleStatusNode(SubmoduleState submoduleState, bool hasDiag)
        {
            this.state = submoduleState;
            this.hasDiag = hasDiag;
        }

        #region ITreeTableNode Members

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    string sText = GetText();
                    // A state text outranks the diagnosis flag: a substitute submodule that also
                    // has diagnosis shows "Submodule-State: Substitute" with the error icon, not
                    // the diagnosis warning.
                    if (string.IsNullOrEmpty(sText))
                    {
                        if (hasDiag)
                        {
                            return new IconLabelTreeTableViewCellData(s_eventLogWarn.ToBitmap(), "Submodule-State: Diagnosis available!");
                        }
                        else
                        {
                            return new IconLabelTreeTableViewCellData(s_eventLogInfo.ToBitmap(), "Submodule-State: OK");
                        }
                    }
                    else
                    {
                        return new IconLabelTreeTableViewCellData(s_eventLogError.ToBitmap(), "Submodule-State: " + sText);
                    }
            }
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Returns null when the state needs no text. When FormatIndicator is set, three checks run
        /// in order (AR info, then ident info, then takeover), and only the first that applies is
        /// reported.
        /// </summary>
        private string GetText()
        {
            if (state.FormatIndicator)
            {
                // For example, ARInfo LockedByIOController together with IdentInfo Wrong yields
                // only "Locked By IO Controller", and the ident problem is not shown.
                if (state.ARInfo != SubmoduleState.ARInfos.Own)
                {
                    switch (state.ARInfo)
                    {
                        case SubmoduleState.ARInfos.Own:
                            return "Own";
                        case SubmoduleState.ARInfos.ApplicationReadyPending:
                            return "Application Ready Pending";
                        case SubmoduleState.ARInfos.SuperordinatedLocked:
                            return "Superordinated Locked";
                        case SubmoduleState.ARInfos.LockedByIOController:
                            return "Locked By IO Controller";
                        case SubmoduleState.ARInfos.LockedByIOSupervisor:
                            return "Locked By IO Supervisor";
                        // An AR info value without a case returns null, so the row falls back to
                        // OK or to the diagnosis warning.
                        default:
                            return null;
                    }
                }
                else if (state.IdentInfo != SubmoduleState.IdentInfos.OK)
                {
                    switch (state.IdentInfo)
                    {
                        case SubmoduleState.IdentInfos.OK:
                            return "OK";
                        case SubmoduleState.IdentInfos.Substitute:
                            return "Substitute";
                        case SubmoduleState.IdentInfos.Wrong:
                            return "Wrong submodule";
                        case SubmoduleState.IdentInfos.NoSubmodule:
                            return "No submodule";
                        default:
                            return null;
                    }
                }
                else if (state.TakeoverNotAllowed)
                {
                    return "Takeover is not allowed";
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // Without FormatIndicator the Detail field alone decides, and any Detail other
                // than the five listed gives null.
                switch (state.Detail)
                {
                    case SubmoduleState.Details.No_submodule:
                        return "No submodule";
                    case SubmoduleState.Details.Wrong_submodule:
                        return "Wrong submodule";
                    case SubmoduleState.Details.LockedByIOController:
                        return "Locked by IO controller";
                    case SubmoduleState.Details.ApplicationReadyPending:
                        return "Application ready pending";
                    case SubmoduleState.Details.Substitute:
                        return "Substitute";
                    default:
                        return null;
                }
            }
        }
    }
}
