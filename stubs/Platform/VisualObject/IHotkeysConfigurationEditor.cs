// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHotkeysConfigurationEditor
    {
        System.Windows.Forms.Control Control { get; }

        event System.EventHandler ModificationDone;

        void Reload();

        void Initialize(PELTELOR.ElreVia.Core.Objects.IEditor editor, PELTELOR.ElreVia.Core.Components.IHotkeysConfigurationProvider hotkeysProvider, PELTELOR.ElreVia.VisualObject.IAvailableHotkeysProvider availableHotkeys);

        void Select(long nPosition, int nLength);

        void GetSelection(out long nPosition, out int nLength);

        int ComparePositions(long nPosition1, long nPosition2);

        void ExecuteStandardCommand(System.Guid gd);

        bool CanExecuteStandardCommand(System.Guid gd);
    }
}
