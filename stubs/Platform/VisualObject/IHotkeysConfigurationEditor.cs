// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHotkeysConfigurationEditor
    {
        Control Control { get; }

        event EventHandler ModificationDone;

        void Reload();

        void Initialize(IEditor editor, IHotkeysConfigurationProvider hotkeysProvider, IAvailableHotkeysProvider availableHotkeys);

        void Select(long nPosition, int nLength);

        void GetSelection(out long nPosition, out int nLength);

        int ComparePositions(long nPosition1, long nPosition2);

        void ExecuteStandardCommand(Guid gd);

        bool CanExecuteStandardCommand(Guid gd);
    }
}
