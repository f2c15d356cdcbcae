// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IVisualElemListEditor
    {
        Control Control { get; }

        void Initialize(IVisualEditor arg0, IVisualElemListProvider arg1);

        void ExecuteStandardCommand(Guid gd);

        bool CanExecuteStandardCommand(Guid gd);
    }
}
