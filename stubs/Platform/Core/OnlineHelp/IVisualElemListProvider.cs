// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface IVisualElemListProvider
    {
        IVisualElemListNode[] VisualElemListNodes { get; }

        event EventHandler VisualElemListUpdate;

        void ChangeSelection(IVisualElemListNode[] selNodes);
    }
}
