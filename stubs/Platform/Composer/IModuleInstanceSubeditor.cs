// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleInstanceSubeditor
    {
        System.Windows.Forms.Control Control { get; }

        void Reload(PELTELOR.ElreVia.Utilities.GetModuleInstanceObj getObj, PELTELOR.ElreVia.Core.GetToplevelInstances getToplevel);

        void ExecuteStandardCommand(System.Guid gdCommand);

        bool CanExecuteStandardCommand(System.Guid gdCommand);

        void GetSelection(out uint uiPositionRaw, out int nLength);

        void Select(uint editorSpecific, int nLength);
    }
}
