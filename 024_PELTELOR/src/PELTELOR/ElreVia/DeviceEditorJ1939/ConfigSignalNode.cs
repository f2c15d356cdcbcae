/*
 * Wraps one ConfigSignal as a leaf row under its ConfigPGNode and shows the signal's SPN, name and
 * bit size in the same column layout as the PG row. The row has no children and no editable cells,
 * and it ignores SetValue and SwapChildren, so it is display-only. The enable column returns a
 * plain false, and PGOnlyCheckboxTreeTableViewRenderer draws nothing for any node that is not a
 * ConfigPGNode.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    //Signal node in TreeTable
    class ConfigSignalNode : ITreeTableNode
    {
        /// <summary>
        /// Returned by Parent so the view can walk from a signal back to its PG.
        /// </summary>
        private ConfigPGNode _pg;
        private ConfigSignal _sig;

        public ConfigSignalNode(ConfigPGNode pg, ConfigSignal signal)
        {
            _pg = pg;
            _sig = signal;
        }
        public ConfigSignal ItemData
        {
            get
            {
                return _sig;
            }
        }
        #region Interface ITreeTableNode

        /// <summary>
        /// These are the same column indexes as in ConfigPGNode, so both kinds of row fill the same
        /// columns.
        /// </summary>
        public const int ENABLE_ID = 0;
        public const int COLUMN_ID = 1;
        public const int COLUMN_NAME = 2;
        public const int COLUMN_LENGTH = 3;
        public const int COLUMN_TYPE = 4;

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Always 0, because a leaf holds no child nodes to look up.
            return 0;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ENABLE_ID:
                    return false;
                case COLUMN_ID:
                    return _sig.uiSPN.ToString();
                case COLUMN_NAME:
                    return _sig.sName;
                case COLUMN_LENGTH:
                    // For example, a usBitSize of 12 is shown as "12 Bits".
                    return _sig.usBitSize.ToString() + " Bits";
                case COLUMN_TYPE:
                    // Signals have no type of their own, so this cell stays empty.
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _pg; }
        }

        public void SetValue(int nColumnIndex, object value)
        {

        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }

        #endregion
    }
}
