/*
 * Reports each missing element name at most once per NotInstalledElementsReporting instance. The
 * Hashtable keeps names already reported, so a repeated name adds no message, even for another
 * project or object. Keys compare case-sensitively, and a null name throws.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor
{
  class NotInstalledElementsReporting
  {
    public void ReportMissing(string stName, int nProjectHandle, Guid gdObject, Severity severity)
    {
      if (!_ht.Contains(stName))
      {
        // The name is recorded before the message is added, so only the first report for a name
        // produces a message.
        _ht.Add(stName, null);
        string msg = string.Format(Strings.ElementNotInstalled_Pattern, stName);
        SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(severity,
                                                                                          msg,
                                                                                          gdObject,
                                                                                          nProjectHandle));
      }
    }

    Hashtable _ht = new Hashtable();
  }
}
