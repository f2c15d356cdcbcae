// Part 115's own class, missing from the first commit (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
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
