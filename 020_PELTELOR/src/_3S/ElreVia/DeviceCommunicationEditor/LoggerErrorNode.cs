/*
 * Builds read-only, childless leaf rows that show a logger problem message in a tree table in
 * place of a log entry. Each constructor fixes the text once. GetValue then serves that text in
 * the description column, an icon in the severity column and empty strings in the other columns.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Rows never have children or a parent, so the navigation members return 0, -1 or null, or
    /// throw.
    /// </summary>
    class LoggerErrorNode : AbstractLoggerNode, ITreeTableNode
    {
        private string _stError;
        private LoggerError _eType;

        public LoggerError ErrorType
        {
            get { return _eType; }
        }

        public string Description
        {
            get { return _stError; }
        }

        /// <summary>
        /// The message is a localized resource framed by "--- " and " ---", except
        /// DEVICE_DISCONNECTED, which is used bare. An error value with no case here leaves
        /// Description null.
        /// </summary>
        internal LoggerErrorNode(LoggerError eError, params string[] parameter)
        {
            _eType = eError;

            switch (eError)
            {
                case LoggerError.OVERFLOW:
                    // Only the overflow text is upper-cased, and with the invariant culture, so
                    // the result does not depend on the user's locale.
                    _stError = "--- " + Strings.LoggerErr_Overflow + " ---";
                    _stError = _stError.ToUpperInvariant();
                    break;
                case LoggerError.LOGGING_NOT_SUPPORTED:
                    _stError = "--- " + Strings.LoggerErr_NotSupported + " ---";
                    break;
                case LoggerError.CONNECTION_FAILED:
                    _stError = "--- " + Strings.LoggerErr_ConnectFailed + " ---";
                    // The framed resource may contain placeholders such as {0}, which are filled
                    // from parameter. For example, a text ending in "to {0}" with parameter "PLC1"
                    // gives "--- ... to PLC1 ---". Fewer arguments than placeholders makes
                    // string.Format throw FormatException.
                    _stError = string.Format(_stError, parameter);
                    break;
                case LoggerError.GETTING_LOGGERNAMES_FAILED:
                    _stError = "--- " + Strings.LoggerErr_GetLoggerNames + " ---";
                    _stError = string.Format(_stError, parameter);
                    break;
                case LoggerError.DEVICE_DISCONNECTED:
                    _stError = Strings.LoggerErr_DeviceDisconnected;
                    break;
            }
        }

        /// <summary>
        /// Free text from the caller is framed the same way and tagged CUSTOM.
        /// </summary>
        internal LoggerErrorNode(string stError)
        {
            _eType = LoggerError.CUSTOM;
            _stError = "--- " + stError + " ---";
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException("This node doesn't have any childnodes");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMNINDEX_SEVERITY:
                    // TRANSLATION_FAILED rows get the info icon, and every other type gets the
                    // empty image.
                    if (_eType == LoggerError.TRANSLATION_FAILED)
                        return new IconLabelTreeTableViewCellData(AbstractLoggerNode.IMAGE_INFO, "");
                    return new IconLabelTreeTableViewCellData(AbstractLoggerNode.IMAGE_EMPTY, "");
                case COLUMNINDEX_TIMESTAMP:
                    return "";
                case COLUMNINDEX_DESCRIPTION:
                    return _stError;
                case COLUMNINDEX_CMPID:
                    return "";
                default:
                    // Only the four column constants are valid, and any other index throws.
                    throw new IndexOutOfRangeException("nColumnIndex");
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
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is not editable");
        }

        /// <summary>
        /// Nothing to reorder, since the node has no children.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion
    }
}
