/*
 * Writes the device log of one application into a core-dump section. A loader built from the
 * application GUID first supplies the log entries and then the names of the components those
 * entries reference. The section is a count followed by one variable-length record per entry. Each
 * record carries the severity in runtime notation, the component ID, the length-prefixed component
 * name, a format-tagged timestamp and the length-prefixed ASCII message text.
 */
using System;
using System.Collections;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Logging;
using System.Linq;
namespace PELTELOR.ElreVia.CoreDump
{
  class DeviceLogSectionCreator:CoreDumpSectionCreator
  {
    DeviceLogDataLoader _dataLoader;
    Guid _appGuid = Guid.Empty;


    public DeviceLogSectionCreator(TOC_TAGS tag, Guid appGuid)
      :base(tag)
    {
      _appGuid = appGuid;

      _dataLoader = new DeviceLogDataLoader(_appGuid);
    }

    protected override bool CreateSection(System.IO.BinaryWriter binWriter)
    {
      bool bRetVal = true;

      ILoggerEntries[] logEntries = _dataLoader.LoadLogEntries();

      // Collects distinct component IDs, skipping AppInformation entries, so each component's name
      // is requested only once.
      ArrayList lstCmpIDs = new ArrayList();
      foreach (ILoggerEntries entry in logEntries)
      {
        if (entry.GetSeverity() != LogSeverity.AppInformation && !lstCmpIDs.Contains(entry.CmpID))
        {
          lstCmpIDs.Add(entry.CmpID);
        }
      }

      Hashtable idComponentNames = _dataLoader.LoadComponentNames(lstCmpIDs);

      // An empty log writes nothing at all and reports the section as not created.
      if (logEntries.Length > 0) 
      {
        binWriter.Write(logEntries.Length);

        foreach (ILoggerEntries entry in logEntries)
        {
          UInt32 severityInPLCNotation = TranslateSeverityToPLCValue(entry.GetSeverity());
          binWriter.Write(severityInPLCNotation);
          binWriter.Write(entry.CmpID);

          // Stays zero-length when no name was loaded for this ID. That is always the case for a
          // component referenced only by AppInformation entries, and it writes a length prefix of
          // 0.
          byte[] cmpName = new byte[0];
          if (idComponentNames != null && idComponentNames.ContainsKey(entry.CmpID))
          {
            string nameString = ((string)idComponentNames[entry.CmpID]);
            cmpName = Encoding.ASCII.GetBytes(nameString);
          }
          binWriter.Write(cmpName.Length);
          binWriter.Write(cmpName);       
          // A format byte is written and then the timestamp. For UtcMilliSeconds the value is
          // recomputed from the DateTime; the other listed formats reuse the raw tick value. A
          // format not listed here writes neither the byte nor a timestamp.
          switch (entry.TimeFormat)
          {
            case TimeFormat._UTC:
              binWriter.Write((byte)TimeStampFormat.TIMEFORMAT_UTC);
              binWriter.Write(entry.TimestampTick);
              break;
            case TimeFormat.UtcMilliSeconds:
              binWriter.Write((byte)TimeStampFormat.TIMEFORMAT_UTC_MS);
              binWriter.Write(MilliTimeStamp(entry.TimeStamp));
              break;
            case TimeFormat._100ns:
              binWriter.Write((byte)TimeStampFormat.TIMEFORMAT_100NS);
              binWriter.Write(entry.TimestampTick);
              break;
            case TimeFormat.SystemTime:
              binWriter.Write((byte)TimeStampFormat.TIMEFORMAT_RTOS);
              binWriter.Write(entry.TimestampTick);
              break;
            case TimeFormat.NotDefined:
              binWriter.Write((byte)TimeStampFormat.TIMEFORMAT_NONE);
              binWriter.Write(entry.TimestampTick);
              break;
          }

          // ASCII encoding turns any non-ASCII character into '?', and the resulting byte count
          // becomes the length prefix.
          byte[] infoString = Encoding.ASCII.GetBytes(entry.Info);
          binWriter.Write(infoString.Length);
          binWriter.Write(infoString);
        }
      }
      else
      {
        bRetVal = false;
      }
      
      return bRetVal;
    }

    private UInt32 TranslateSeverityToPLCValue(LogSeverity logSeverity)
    {
      // Starting at no-severity makes NoSeverity, and any value not listed below, map to it.
      RuntimeLogSeverity rtSeverity = RuntimeLogSeverity.SEVERITY_NO_SEVERITY;
      switch (logSeverity)
      {
        case LogSeverity.AppInformation:
          rtSeverity = RuntimeLogSeverity.SEVERITY_LOGGING_ERROR;
          break;
        case LogSeverity.Warning:
          rtSeverity = RuntimeLogSeverity.SEVERITY_WARNING;
          break;
        case LogSeverity.Information:
          rtSeverity = RuntimeLogSeverity.SEVERITY_INFO;
          break;
        case LogSeverity.Error:
          rtSeverity = RuntimeLogSeverity.SEVERITY_ERROR;
          break;
        case LogSeverity.Exception:
          rtSeverity = RuntimeLogSeverity.SEVERITY_EXCEPTION;
          break;
        case LogSeverity.NoSeverity:
          break;
        case LogSeverity.Debug:
          rtSeverity = RuntimeLogSeverity.SEVERITY_DEBUG;
          break;
      }
      return (UInt32)rtSeverity;
    }

    /// <summary>
    /// Returns the milliseconds elapsed since the Unix epoch, taken from the tick difference; a
    /// time 1.5 s after the epoch gives 1500. Convert.ToUInt64 rounds fractional milliseconds and
    /// throws for a time before the epoch.
    /// </summary>
    private UInt64 MilliTimeStamp(System.DateTime dt)
    {
      DateTime ts = new DateTime(1970,01,01);
      TimeSpan ToT = new TimeSpan(dt.Ticks - ts.Ticks);
      return Convert.ToUInt64(ToT.TotalMilliseconds);
    }
  }
}
