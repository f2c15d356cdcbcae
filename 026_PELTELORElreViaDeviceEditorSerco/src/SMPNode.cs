/*
 * Adapts one SMPConnection to a flat tree table row. The row is always a root leaf, so child
 * queries return zero, false, null or -1, and child access throws. GetValue formats the layer
 * number, the current length and the container limits as strings, using SMPConfigModel's column
 * indices. SetValue writes back into the held connection only a length that parses and lies within
 * those limits.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A row of the SMP connection table: the connection's number, its length (editable within
    /// the container limits) and the limits.
    /// </summary>
    public class SMPNode : ITreeTableNode
    {
        private uint _uiLayer;
        private SMPConnection _connection;

        public SMPNode(uint uiLayer, SMPConnection connection)
        {
            _uiLayer = uiLayer;
            _connection = connection;
        }

        public SMPConnection Connection
        {
            get { return _connection; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException("No children are defined for this kind of node");
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 for every node, since this node never has children.
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case SMPConfigModel.COLIDX_CONNECTION:
                    return _uiLayer.ToString();
                case SMPConfigModel.COLIDX_LENGTH:
                    return _connection.uiLengthOfConnection.ToString();
                case SMPConfigModel.COLIDX_RANGE:
                    // Example: limits 4 and 16 show as "4..16".
                    return string.Format("{0}..{1}", _connection.uiMinLengthOfContainer, _connection.uiMaxLengthOfContainer);
            }
            // Any other column index yields an empty string rather than throwing.
            return string.Empty;
        }

        /// <summary>
        /// A length outside the container limits is not taken.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            uint uiLength;
            // Convert.ToString accepts a string or a number and turns null into an empty string. A
            // non-numeric, negative or out-of-range entry (for example 20 with limits 4..16) fails
            // here, and the old length stays with no error reported.
            if (nColumnIndex == SMPConfigModel.COLIDX_LENGTH && uint.TryParse(Convert.ToString(value), out uiLength)
                && uiLength >= _connection.uiMinLengthOfContainer && uiLength <= _connection.uiMaxLengthOfContainer)
            {
                _connection.uiLengthOfConnection = uiLength;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Only the length column is editable, which matches the single true flag given in
            // SMPConfigModel.
            return nColumnIndex == SMPConfigModel.COLIDX_LENGTH;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("No children are defined for this kind of node");
        }
    }
}
