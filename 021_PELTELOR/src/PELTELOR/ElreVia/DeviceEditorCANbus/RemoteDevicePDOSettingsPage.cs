/*
 * Declares the PDO and SDO kinds used by the CANbus device editor, plus a tree-table cell editor
 * that flips a several-state check value. The editor works in two steps. BeginEdit returns an
 * invisible TextBox that carries the cell's current value in its Tag and reports the edit as
 * already complete. AcceptEdit then reads that Tag back and returns the toggled state. One click
 * is enough to start an edit.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;

    /// <Description>
    /// Type of a pdo
    /// </Description>
    public enum PDOType
    {
        /// <summary>
        /// Transmit is 0 and receive is 1, and every alias below resolves to one of these two
        /// numbers.
        /// </summary>
        TPDO = 0, 
        RPDO = 1,
        // Other spellings of the same two values in the part's files.
        SENDER = TPDO,
        /// <summary>
        /// Because several names share one value, ToString on a PDOType value may give any of its
        /// names, so compare by value, never by name text.
        /// </summary>
        output = TPDO,
        pdoRPDO = RPDO,
        input = RPDO
    }

    /// <Description>
    /// check states helper calss
    /// </Description>
    public class MySeveralCheckStatesEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// The class keeps no state, so this single shared instance can serve every cell.
        /// </summary>
        public static readonly MySeveralCheckStatesEditor Checkbox = new MySeveralCheckStatesEditor();

        #region ITreeTableViewEditor Members
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control.Tag != null && control.Tag is SeveralCheckedStates)
            {
                SeveralCheckedStates checkedstate = (SeveralCheckedStates)control.Tag;
                // The check toggles only between the two checked states: CheckedButNotAll becomes
                // Checked and Checked becomes CheckedButNotAll. Any other state, including
                // unchecked, returns null.
                if (checkedstate == SeveralCheckedStates.CheckedButNotAll)
                    return SeveralCheckedStates.Checked;
                else if (checkedstate == SeveralCheckedStates.Checked)
                    return SeveralCheckedStates.CheckedButNotAll;
                return null;
            }
            else
                return null;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // The control only carries data; with Rectangle.Empty bounds it takes no visible
            // space.
            TextBox dummy = new TextBox();
            dummy.Bounds = System.Drawing.Rectangle.Empty;
            // The cell value stored in Tag is what AcceptEdit reads to compute the toggled state.
            dummy.Tag = ((TreeTableViewNode)node).CellValues[nColumnIndex];
            bEditComplete = true;
            return dummy;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
        #endregion
    }

    /// <Description>
    /// Type of an sdo
    /// </Description>
    public enum SDOType
    {
        /// <summary>
        /// Values 0 to 3 are the first four kinds; values 4 to 7 follow them, and the aliases below
        /// reuse these eight numbers.
        /// </summary>
        ImplicitSDO = 0,
        SendBeforeConfigSDO = 1,
        CreateAllSDO = 2,
        UserSDO = 3,
        // The object dictionary's own kinds of SDO, after the released values.
        Default = 4,
        SDO_DOWNLOAD = 5,
        SIGNAL = 6,
        Null = 7,
        // Other spellings of the same values in the part's files.
        Implicit = ImplicitSDO,
        IMPLICIT = ImplicitSDO,
        SendBeforeConfig = SendBeforeConfigSDO,
        Explicit = CreateAllSDO,
        AlwaysWrite = CreateAllSDO,
        UserDefined = UserSDO,
        USER = UserSDO,
        setLByLS_setHByLS = UserSDO,
        Normal = Default,
        MANDATORY = Default
    }
}
