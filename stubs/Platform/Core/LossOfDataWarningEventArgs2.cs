// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LossOfDataWarningEventArgs2 : PELTELOR.ElreVia.Core.LossOfDataWarningEventArgs
    {
        public LossOfDataWarningEventArgs2(int nProjectHandle, System.Guid objectGuid, object arg2)
        {
        }
        public bool UndoOperation { get; set; }

        public bool UpgradeProfile { get; set; }
    }
}
