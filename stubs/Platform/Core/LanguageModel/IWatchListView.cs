// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IWatchListView
    {
        System.Windows.Forms.Control Control { get; }

        object InstancePath { get; set; }

        bool ReadOnly { get; set; }

        System.Guid PersistenceGuid { get; set; }

        void Refill();

        void Dispose();

        void ExecuteStandardCommand(System.Guid commandGuid);

        bool CanExecuteStandardCommand(System.Guid commandGuid);
    }
}
