// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IView
    {
        Control Control { get; }

        void ExecuteStandardCommand(Guid gd);

        bool CanExecuteStandardCommand(Guid gd);
    }
}
