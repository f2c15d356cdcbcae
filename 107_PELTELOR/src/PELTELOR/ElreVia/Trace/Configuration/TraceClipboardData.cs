using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Trace.Configuration
{
    /// <summary>
    /// Represents the data of a <see cref="TraceNode">TraceNode</see>.
    /// </summary>
    [TypeGuid("{EBB12EDF-4826-44EC-9B30-8E706FA5CA00}")]
    [StorageVersion("3.5.11.0")]
    public class TraceClipboardData : GenericObject2, IArchivable
    {
        #region Fields
        /// <summary>
        /// This keyword is used both as the serialisation key and as the clipboard format name.
        /// </summary>
        internal const string KEYWORD = "TraceNode";

        [DefaultSerialization(KEYWORD)]
        [DefaultDuplication(DuplicationMethod.DuplicateAll)]
        [StorageVersion("3.5.11.0")]
        Configuration.TableModel.ITraceNode _traceNode;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="TraceClipboardData"/> class.
        /// </summary>
        public TraceClipboardData() { }

        internal TraceClipboardData(Configuration.TableModel.ITraceNode traceNode)
        {
            _traceNode = traceNode;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the trace node.
        /// </summary>
        /// <value>The trace node.</value>
        internal Configuration.TableModel.ITraceNode TraceNode
        {
            get { return _traceNode; }
        }

        /// <summary>
        /// Gets the data format for this trace clipboard object.
        /// </summary>
        /// <value>The format.</value>
        internal string Format
        {
            get { return KEYWORD; }
        }
        #endregion
    }
}
