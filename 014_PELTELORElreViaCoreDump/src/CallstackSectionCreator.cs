/*
 * Serializes the call stack of one application into a core-dump section. The application is looked
 * up by its GUID among the online applications. Each stack entry is then written in order as its
 * POU location, its instance location and its stack pointer.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CoreDump
{
  class CallstackSectionCreator:CoreDumpSectionCreator
  {
    Guid _appGuid = Guid.Empty;

    public CallstackSectionCreator(TOC_TAGS tag, Guid appGuid)
      :base(tag)
    {
      _appGuid = appGuid;
    }

    protected override bool CreateSection(System.IO.BinaryWriter binWriter)
    {
      IOnlineApplication onlApp = SystemInstances.OnlineMgr.GetApplication(_appGuid);
      // When no online application exists for the GUID there is no call stack to write, so the
      // section is reported as not created.
      if (onlApp == null)
      {
        return false;
      }
      ICallStackEntry[] stacks = onlApp.CallStack;

      foreach (ICallStackEntry entry in stacks)
      {
        ICallStackEntry2 entry2 = entry as ICallStackEntry2;

        binWriter.Write(entry2.LocationPOU.Area);
        binWriter.Write(entry2.LocationPOU.Offset);
        binWriter.Write(entry2.LocationInstance.Area);
        binWriter.Write(entry2.LocationInstance.Offset);
        binWriter.Write(entry2.StackPointer);
      }

      return true;
    }
  }
}
