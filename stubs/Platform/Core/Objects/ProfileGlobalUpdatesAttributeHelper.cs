// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ProfileGlobalUpdatesAttributeHelper
    {
        public ProfileGlobalUpdatesAttributeHelper()
        {
        }
        public IEnumerable<ProfileSwitchGlobalChangeDescription> ResultingUpdates { get; set; }

        public void AddUpdatesFromAttribute(string stName, string stLocation, Version theStdVersion, object necessaryVisuUpdates, object necessaryLibUpdates)
        {
            throw new NotImplementedException();
        }
    }
}
