// The updates that element types of a
// library name in their "NecessaryVisuUpdates" attribute.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class VisualElementUpdatesHelper
    {
        /// <summary>
        /// The list grows across calls and is never cleared. Passing the same signature twice adds
        /// its updates twice.
        /// </summary>
        private readonly List<ProfileSwitchElementChangeDescription> _updates = new List<ProfileSwitchElementChangeDescription>();

        /// <summary>
        /// The getter returns the live list, not a copy. Enumerating it while
        /// AddUpdatesFromSignature adds to it throws InvalidOperationException.
        /// </summary>
        public IEnumerable<ProfileSwitchElementChangeDescription> ResultingElementUpdates
        {
            get { return _updates; }
        }

        public void AddUpdatesFromSignature(string stTitle, string stCompany, Version libraryVersion, ISignature sign)
        {
            // A null signature, a signature without the attribute, or a null GetAttributeValue all
            // add nothing and throw nothing.
            if (sign == null || !sign.HasAttribute("NecessaryVisuUpdates") || sign.GetAttributeValue == null)
                return;
            // One description is added per name that SplitNames returns. Each carries the
            // signature's name plus the library's title, company and version.
            foreach (string stUpdate in ProfileGlobalUpdatesAttributeHelper.SplitNames(sign.GetAttributeValue("NecessaryVisuUpdates")))
                _updates.Add(new ProfileSwitchElementChangeDescription(sign.Name, stUpdate, stTitle, stCompany, libraryVersion));
        }
    }
}
