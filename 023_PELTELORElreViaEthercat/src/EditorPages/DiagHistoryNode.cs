/*
 * A read-only leaf row for a tree table that shows one diagnosis history entry, built from raw CoE
 * bytes, a timestamp string and an acknowledged flag. GetValue maps four fixed column indexes to
 * display values. Column 0 gives a type icon and label decoded from the low four bits of the
 * 16-bit value at byte offset 4. Column 1 gives the acknowledged text, column 2 the stored
 * timestamp, and column 3 a message built by the editor's XmlHelper with Converter.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
    internal class DiagHistoryNode : ITreeTableNode
    {
        /// <summary>
        /// Raw entry bytes; must hold at least six bytes, because column 0 reads a UInt16 starting
        /// at offset 4.
        /// </summary>
        private readonly byte[] _byCoeData;
        internal bool Acknowledged { get; set; }
        private const int ColumnType = 0;
        private const int ColumnFlags = 1;
        private const int ColumnTimestamp = 2;
        private const int ColumnMessage = 3;

        private readonly EthercatSlaveConnectorEditor _editor;
        private readonly string _stTimeStamp;

        /// <summary>
        /// Handed unchanged to CreateDiagMessage for column 3; it is null until someone sets it,
        /// since the constructor leaves it alone.
        /// </summary>
        internal Core.LanguageModel.IConverterToIEC Converter { get; set; }

        public DiagHistoryNode(EthercatSlaveConnectorEditor editor, bool bAcknowledged, string stTimeStamp, byte[] byCoeData)
        {
            _editor = editor;
            Acknowledged = bAcknowledged;
            _stTimeStamp = stTimeStamp;
            _byCoeData = byCoeData;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ColumnType:
                    System.Drawing.Image Icon = null;
                    String text = string.Empty;
                    // Only the low nibble selects the type, e.g. 0x0012 & 0x000F = 2 gives Error.
                    // Results 3 to 15 match no case, so the cell gets a null icon and an empty
                    // label.
                    switch (BitConverter.ToUInt16(_byCoeData, 4) & 0x000F)
                    {
                        case 0:
                            text = Strings.DiagTypeInfo;
                            Icon = Strings.Info.ToBitmap();
                            break;
                        case 1:
                            text = Strings.DiagTypeWarning;
                            Icon = Strings.Warning.ToBitmap();
                            break;
                        case 2:
                            text = Strings.DiagTypeError;
                            Icon = Strings.Error1.ToBitmap();
                            break;
                    }
                    return new IconLabelTreeTableViewCellData(Icon, text);
                case ColumnFlags:
                    if (Acknowledged)
                        return Strings.FlagAcknowledged;
                    return Strings.FlagNotAcknowledged;
                case ColumnTimestamp:
                    return _stTimeStamp;
                case ColumnMessage:
                    return _editor.XmlHelper.CreateDiagMessage(_byCoeData, Converter);
                default:
                    // Only indexes 0 to 3 are valid; any other column index throws.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren { get { return ChildCount > 0; } }
        public int ChildCount { get { return 0; } }
        /// <summary>
        /// Writes are ignored and IsEditable is false for every column, so the node never changes
        /// after construction.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            return;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent { get { return null; } }
    }
}
