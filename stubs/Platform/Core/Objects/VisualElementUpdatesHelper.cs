// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class VisualElementUpdatesHelper
    {
        public VisualElementUpdatesHelper()
        {
        }
        public IEnumerable<ProfileSwitchElementChangeDescription> ResultingElementUpdates { get; set; }

        public void AddUpdatesFromSignature(string stName, string stLocation, Version theStdVersion, ISignature sign)
        {
            throw new NotImplementedException();
        }
    }
}
