/*
 * Writes the raw stack memory of one application into a core-dump section. The stack frames come
 * from a loader that reads them for the current call stack. The section holds the frame count,
 * then each frame's cumulative end offset and its pointer, sized to the target, and finally all
 * frame bytes back to back.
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
  class RawStackSectionCreator:CoreDumpSectionCreator
  {
    StackDataLoader _dataLoader;
    Guid _appGuid = Guid.Empty;
		ICompileContext10 _comcon;
    public RawStackSectionCreator(TOC_TAGS tag, Guid appGuid)
      :base(tag)
    {
      _appGuid = appGuid;

      _comcon = (SystemInstances.LanguageModelMgr as ILanguageModelManager2).GetReferenceContextIfAvailable(_appGuid) as Core.LanguageModel.ICompileContext10;

      if (_comcon != null)
      {
        _dataLoader = new StackDataLoader(_appGuid, _comcon.PointerSize);
      }
    }
    protected override bool CreateSection(System.IO.BinaryWriter binWriter)
    {
		  IOnlineApplication onlApp = SystemInstances.OnlineMgr.GetApplication(_appGuid);
      if (onlApp == null || _comcon == null)
      {
        return false;
      }
		  RawStackFrame[] allCallstackValues;
			bool bIncompleteValues;
      // A false result from the loader aborts the section. Partial data still counts as success
      // and sets the Incomplete flag once writing is done.
      bool bRetVal = _dataLoader.ReadStackValues(onlApp.CallStack, out allCallstackValues, out bIncompleteValues);
      if (!bRetVal)
      {
        return false;
      }
      binWriter.Write(allCallstackValues.Length);

      UInt32 ui = 0;
      foreach (RawStackFrame data in allCallstackValues)
      {
        // A running total, so each entry marks where its frame ends in the data block; frame sizes
        // 16 and 32 write 16 and 48.
        ui += data.Size;
        binWriter.Write(ui);
        if (_comcon.PointerSize == 4)
        {
          binWriter.Write(Convert.ToUInt32(data.Pointer));
        }
        else
        {
          binWriter.Write(Convert.ToUInt64(data.Pointer));
        }
  		}

      foreach (RawStackFrame data in allCallstackValues)
      {
        binWriter.Write(data.Data);
      }
      if (bIncompleteValues)
      {
        SetSectionFlag(TocEntryFlags.Incomplete);
      }
      return true;
    }
  }
}
