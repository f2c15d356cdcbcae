// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IWatchListView
    {
        Control Control { get; }

        object InstancePath { get; set; }

        bool ReadOnly { get; set; }

        Guid PersistenceGuid { get; set; }

        void Refill();

        void Dispose();

        void ExecuteStandardCommand(Guid commandGuid);

        bool CanExecuteStandardCommand(Guid commandGuid);
    }
}
