// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class DriveHardwareSummaryViewModel
    {
        public DriveHardwareSummaryViewModel(object wizardManager)
        {
        }
        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
