// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An action that the undo manager can undo and redo.</summary>
    public interface IUndoableAction
    {
        string Description { get; }

        object Undo();

        object Redo();

        /// <summary>Takes the following action into this one, when it can.</summary>
        bool Merge(IUndoableAction action);
    }
}
