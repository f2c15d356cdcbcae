/*
 * Wraps one entry read from a device logger as a read-only leaf row of a tree table, formatting a
 * severity icon, time stamp, message and component name per column. The message starts as the
 * entry's raw Info text. It is replaced by the model's translated string once the entry's
 * component has a valid name. If the name is not known yet, the node waits for the component's
 * NameChanged event, translates then, and asks the model to raise a change for its own row.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    class LoggerOnlineDataNode : AbstractLoggerNode, ITreeTableNode, ILoggerPageDataNode
    {
        private ComponentInfo _component;
        private ILoggerEntries _loggerEntry;
        private string _stDescription;
        private OnlineLoggerModel _model;

        #region ITreeTableNode Members

        /// <summary>
        /// Translation is deferred because it is tied to the component name. A node whose component
        /// name is already valid translates at once and never subscribes.
        /// </summary>
        public LoggerOnlineDataNode(OnlineLoggerModel model, ILoggerEntries loggerEntry, ComponentInfo componentInfo)
        {
            _loggerEntry = loggerEntry;
            _component = componentInfo;
            _model = model;

            _stDescription = _loggerEntry.Info;

            if (!_component.IsNameValid)
            {
                _component.NameChanged += new EventHandler(OnComponentNameChanged);
            }
            else
            {
                TranslateText();
            }
        }

        public ILoggerEntries LoggerEntry
        {
            get { return _loggerEntry; }
        }

        public uint InfoID
        {
            get { return _loggerEntry.InfoID; }
        }

        /// <summary>
        /// Returns a lower-case severity word for the entry. Any severity without a case here, such
        /// as Overflow, gives an empty string.
        /// </summary>
        public string Severity
        {
            get
            {
                string stSeverity = string.Empty;
                switch (_loggerEntry.GetSeverity())
                {
                    case LogSeverity.Information: stSeverity = "information"; break;
                    case LogSeverity.Warning: stSeverity = "warning"; break;
                    case LogSeverity.Error: stSeverity = "error"; break;
                    case LogSeverity.Exception: stSeverity = "exception"; break;
                    case LogSeverity.Debug: stSeverity = "debug"; break;
                }
                return stSeverity;
            }
        }

        public DateTime TimeStamp
        {
            get { return _loggerEntry.TimeStamp; }
        }

        public string Description
        {
            get { return _stDescription; }
        }

        public ComponentInfo component
        {
            get { return _component; }
        }

        #endregion

        #region AuxiliaryFunctions

        /// <summary>
        /// Unsubscribing first makes this handler run once per node, and removing a freshly created
        /// delegate works because delegates compare equal by target and method. The row index is
        /// looked up from the model's Sentinel when the event fires, so it reflects where the node
        /// sits at that moment.
        /// </summary>
        private void OnComponentNameChanged(object sender, EventArgs e)
        {
            _component.NameChanged -= new EventHandler(OnComponentNameChanged);
            TranslateText();
            _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));

        }

        #endregion

        #region ITreeTableNode Members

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
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMNINDEX_SEVERITY:
                    {
                        // Severities without a case, including overflow markers, fall back to the
                        // empty image.
                        Image image = null;
                        switch (_loggerEntry.GetSeverity())
                        {
                            case LogSeverity.Information: image = AbstractLoggerNode.IMAGE_INFO; break;
                            case LogSeverity.Warning: image = AbstractLoggerNode.IMAGE_WARNING; break;
                            case LogSeverity.Error: image = AbstractLoggerNode.IMAGE_ERROR; break;
                            case LogSeverity.Exception: image = AbstractLoggerNode.IMAGE_EXCEPTION; break;
                            case LogSeverity.Debug: image = AbstractLoggerNode.IMAGE_DEBUG; break;
                            default: image = AbstractLoggerNode.IMAGE_EMPTY; break;
                        }

                        return new IconLabelTreeTableViewCellData(image, string.Empty);
                    }
                case COLUMNINDEX_TIMESTAMP:
                    {
                        string stTimestamp = "";
                        // Absolute time formats become a date string. Tick formats show the raw
                        // TimestampTick with a unit: TimeUs with tick 1500 gives "1500 us". Any
                        // other format gives an empty string.
                        switch (_loggerEntry.TimeFormat)
                        {
                            case TimeFormat.SystemTime:
                            case TimeFormat.SystemTimeMs:
                                DateTime time;
                                // With UTCTimeFormat set on the model, the stored time stamp is
                                // shown as is; otherwise it is converted with the machine's
                                // current time zone.
                                if (_model.UTCTimeFormat)
                                    time = _loggerEntry.TimeStamp;
                                else
                                    time = TimeZone.CurrentTimeZone.ToLocalTime(_loggerEntry.TimeStamp);

                                // "yyy" prints the year with at least three digits, so a
                                // four-digit year appears in full. Milliseconds are appended only
                                // for SystemTimeMs.
                                if (_loggerEntry.TimeFormat == TimeFormat.SystemTimeMs)
                                    stTimestamp = time.ToString("dd.MM.yyy HH:mm:ss.fff");
                                else
                                    stTimestamp = time.ToString("dd.MM.yyy HH:mm:ss");
                                break;
                            case TimeFormat.TimeUs:
                                stTimestamp = string.Format("{0}{1}", _loggerEntry.TimestampTick, " us");
                                break;
                            case TimeFormat.TimeMs:
                                stTimestamp = string.Format("{0}{1}", _loggerEntry.TimestampTick, " ms");
                                break;
                            case TimeFormat.TimeNs:
                                stTimestamp = string.Format("{0}{1}", _loggerEntry.TimestampTick, " ns");
                                break;
                        }

                        return stTimestamp;
                    }
                case COLUMNINDEX_DESCRIPTION:
                    {
                        string stMessage = "";
                        // A null description shows as an empty cell rather than null.
                        if (_stDescription != null)
                            stMessage = _stDescription;

                        return stMessage;
                    }
                case COLUMNINDEX_CMPID:
                    // The name is read on every call, so a name that arrives later appears once
                    // the row is drawn again.
                    return _component.Name;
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
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// Called only once the component name is valid, either from the constructor or from the
        /// NameChanged handler.
        /// </summary>
        private void TranslateText()
        {
            _stDescription = _model.GetTranslatedString(this);
        }

        #endregion
    }
}
