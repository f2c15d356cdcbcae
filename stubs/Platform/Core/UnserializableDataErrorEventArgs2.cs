// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UnserializableDataErrorEventArgs2 : PELTELOR.ElreVia.Core.UnserializableDataErrorEventArgs
    {
        public UnserializableDataErrorEventArgs2(int nProjectHandle, System.Guid objectGuid, object arg2)
        {
        }
        public bool UndoOperation { get; set; }

        public bool UpgradeProfile { get; set; }
    }
}
