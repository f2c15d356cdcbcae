// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class SaveArchiveReporter
    {
        public SaveArchiveReporter(LDictionary<Guid, object> lossOfDataAlreadyReported)
        {
        }
        public bool Warning { get; set; }

        public bool CancellationRequested { get; set; }

        public void ResetCancellationRequested()
        {
            throw new NotImplementedException();
        }

        public void ResetWarning(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void SetCurrentObject(int nProjectHandle, Guid objectGuid)
        {
            throw new NotImplementedException();
        }

        public void Warn(string arg0)
        {
            throw new NotImplementedException();
        }
    }
}
