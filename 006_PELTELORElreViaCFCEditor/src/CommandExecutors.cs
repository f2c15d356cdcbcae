/*
 * Command contracts: Can and Is query a command, OfflineOnly marks it, and Do runs it, taking a
 * callback for IUndoableAction values. The generic form passes data; pages affected expose their
 * ids.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICommandExecutor
    {
        bool Can();
        bool Is();
        bool OfflineOnly { get; }
        void Do(Action<IUndoableAction> action);
    }

    internal interface ICommandExecutor<T>
    {
        bool Can(T data);
        bool Is(T data);
        bool OfflineOnly { get; }
        void Do(T data, Action<IUndoableAction> action);
    }

    internal interface IPageAffectedAction
    {
        long[] AffectedPageIds { get; }
    }
}
