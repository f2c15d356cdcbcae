// Part 115's own class, missing from the first commit (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository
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
