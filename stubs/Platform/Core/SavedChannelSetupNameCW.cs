// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class SavedChannelSetupNameCW
    {
        public SavedChannelSetupNameCW(string arg0)
        {
        }
        public object ChannelSetupName { get; set; }

        public object ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
