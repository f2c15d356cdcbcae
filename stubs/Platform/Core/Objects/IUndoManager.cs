// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IUndoManager
    {
        bool CanRedo { get; }

        bool CanUndo { get; }

        bool InCompoundAction { get; }

        bool InRedo { get; }

        bool InUndo { get; }

        void AddAction(object action);

        void Redo();

        void Undo();

        void EndCompoundAction();

        void BeginCompoundAction(string convertToTextListEnumeration_Name);

        void Clear();
    }
}
