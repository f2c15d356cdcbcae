/*
 * Tree table node contract whose one extra member tells whether a node is a record.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Trace.Obsolete.TableModel
{
    public interface ITraceNode : ITreeTableNode
    {
        bool IsRecord();
    }
}
