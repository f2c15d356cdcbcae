// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleInstanceSubeditor
    {
        Control Control { get; }

        void Reload(GetModuleInstanceObj getObj, GetToplevelInstances getToplevel);

        void ExecuteStandardCommand(Guid gdCommand);

        bool CanExecuteStandardCommand(Guid gdCommand);

        void GetSelection(out uint uiPositionRaw, out int nLength);

        void Select(uint editorSpecific, int nLength);
    }
}
