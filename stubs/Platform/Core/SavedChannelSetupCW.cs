// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class SavedChannelSetupCW
    {
        public SavedChannelSetupCW()
        {
        }
        public SavedChannelSetupVM DataContext { get; set; }

        public object ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
