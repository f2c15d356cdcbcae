// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SaveArchiveReporter
    {
        public SaveArchiveReporter(PELTELOR.ElreVia.Utilities.LDictionary<System.Guid, object> lossOfDataAlreadyReported)
        {
        }
        public bool Warning { get; set; }

        public bool CancellationRequested { get; set; }

        public void ResetCancellationRequested()
        {
            throw new System.NotImplementedException();
        }

        public void ResetWarning(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetCurrentObject(int nProjectHandle, System.Guid objectGuid)
        {
            throw new System.NotImplementedException();
        }

        public void Warn(string arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
