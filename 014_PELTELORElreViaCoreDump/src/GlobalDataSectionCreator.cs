/*
 * Dumps the memory of one data area into a core-dump section, with every range holding compiled
 * code replaced by zeros. The constructor gets the application's compile context and, when one
 * exists, creates an area loader for the target pointer size. CreateSection collects the code
 * ranges lying in this area and writes a header of area index, size and start address. It then
 * streams the remaining bytes through RLE compression, reading them piecewise from the loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
  class GlobalDataSectionCreator : CoreDumpSectionCreator
  {
    AreaDataLoader _dataLoader;
    IArea2 _area;
    ICompileContext12 _comcon;
    /// <summary>
    /// Holds one run of compiled code inside the area as an offset and a byte count; these runs cut
    /// the area into data parts and zero parts.
    /// </summary>
    private class CodeLocation
    {
      public UInt16 usiAreaCodeLocation;
      public Int32 udiOffsetCodeLocation;
      public Int32 udiCodeSize;
      public UInt16 AreaCodeLocation
      {
        get { return usiAreaCodeLocation; }
        set { usiAreaCodeLocation = value; }
      }
      public Int32 OffsetCodeLocation
      {
        get { return udiOffsetCodeLocation; }
        set { udiOffsetCodeLocation = value; }
      }
      public Int32 CodeSize
      {
        get { return udiCodeSize; }
        set { udiCodeSize = value; }
      }
    }
    bool _bCodeLocationsKnown = false;
    LList<CodeLocation> _codeLocations = new LList<CodeLocation>();
    Guid _appGuid = Guid.Empty;
    ICompression _compression;

    public GlobalDataSectionCreator(TOC_TAGS tag, IArea2 area, Guid appGuid)
      : base(tag)
    {
      _appGuid = appGuid;
      _area = area;

      // This may be null when no reference context is available. Then _dataLoader is never
      // created, and CreateSection returns false before using it.
      _comcon = (SystemInstances.LanguageModelMgr as ILanguageModelManager2).GetReferenceContextIfAvailable(_appGuid) as Core.LanguageModel.ICompileContext12;

      if (_comcon != null)
      {
        _dataLoader = new AreaDataLoader(_appGuid, _area, _comcon.PointerSize);
      }
      _compression = new RLECompression();
    }

    protected override bool CreateSection(System.IO.BinaryWriter binWriter)
    {
      bool bRetVal = false;
      if (_comcon == null)
      {
        return false;
      }

      //check sourcefilter and setup if configured
      SetupCodeFiltering();

      //section creation should be aborted in case source filtering is enabled and init code locations have not been read
      if (((_area.Flags & (UInt16)LanguageModelAreaFlags.InitArea) != 0) && !_bCodeLocationsKnown)
      {
        return false;
      }

      binWriter.Seek((int)Offset, System.IO.SeekOrigin.Begin);

      binWriter.Write(_area.Index);
      binWriter.Write((uint)_area.Size);
      object address = 0;
      // A start address of zero or less is replaced by the address the loader reads for this area
      // index.
      if (_area.StartAddress > 0)
      {
        address = _area.StartAddress;
      }
      else
      {
        address = _dataLoader.ReadAreaAddress(_area.Index);
      }
      // The address is written as 4 bytes for 32-bit pointers and as 8 bytes otherwise.
      if (_comcon.PointerSize == 4)
      {
        binWriter.Write(Convert.ToUInt32(address));
      }
      else
      {
        binWriter.Write(Convert.ToUInt64(address));
      }

      int offset = 0;
      int size = 0;
      bool bReadAndStoreAreaPartRC = false;

      // Walks the sorted code ranges, copying the gap before each one and writing the range itself
      // as zeros. For an area of size 100 with code at 10..30 and 40..50, the output is data
      // 0..10, 20 zeros, data 30..40, 10 zeros, then data 50..100.
      foreach (CodeLocation codeLocation in _codeLocations)
      {
        size = codeLocation.OffsetCodeLocation - offset;
        bReadAndStoreAreaPartRC = ReadAndStoreAreaPart(binWriter, offset, size);
        if (!bReadAndStoreAreaPartRC)
        {
          return false;
        }

        _compression.WriteZero(binWriter, codeLocation.CodeSize);

        offset = codeLocation.OffsetCodeLocation + codeLocation.CodeSize;
      }
      size = _area.Size - offset;

      bReadAndStoreAreaPartRC = ReadAndStoreAreaPart(binWriter, offset, size);
      if (!bReadAndStoreAreaPartRC)
      {
        return false;
      }

      bRetVal = true;

      return bRetVal;
    }

    /// <summary>
    /// Reads [offset, offset+size) in chunks, because the loader may return fewer bytes than
    /// requested, and compresses each chunk as it arrives. A read of zero bytes fails the section.
    /// Setting AbortCreation ends the loop early with true. A size of zero or less writes nothing.
    /// </summary>
    internal bool ReadAndStoreAreaPart(System.IO.BinaryWriter binWriter, int offset, int size)
    {
      int iBytesRead;
      while (size > 0 && !AbortCreation)
      {
        byte[] bufArea = _dataLoader.ReadArea(offset, size, out iBytesRead);
        if (iBytesRead == 0)
        {
          return false;
        }
        _compression.Encode(binWriter, bufArea, iBytesRead);
        offset += iBytesRead;
        size -= iBytesRead;
      }
      return true;
    }

    private void SetupCodeFiltering()
    {
      if (_comcon == null)
      {
        return;
      }
      IDataManager dataMgr = _comcon.GetDataManager();

      IList<ICompiledPOU4> pous = _comcon.GetAllCompiledPOUsEx();
      foreach (ICompiledPOU i in pous)
      {
        // Only POUs that are neither Included nor declaration-only and that have placed code are
        // counted, and only when that code lies in this area.
        if (!i.GetFlag (CompiledPOUFlags.Included) && 
            !i.GetFlag (CompiledPOUFlags.IsDeclOnly) &&
            i.CompiledCode != null && i.CompiledCode.Location != null)
        {
          ICompiledCode compCode = i.CompiledCode;
          if (compCode.Location.Area == _area.Index)
          {
            CodeLocation s = new CodeLocation ();
            s.AreaCodeLocation = compCode.Location.Area;
            s.OffsetCodeLocation = compCode.Location.Offset;
            s.CodeSize = compCode.CodeSize;
            _codeLocations.Add (s);
          }
        }
      }
      // now sort list
      _codeLocations.Sort (delegate (CodeLocation x, CodeLocation y)
      {
        return x.OffsetCodeLocation.CompareTo (y.OffsetCodeLocation);
      });

      // now combine locations
      for (int i = 0;i < _codeLocations.Count-1;i++)
      {
        CodeLocation act  = _codeLocations[i];
        CodeLocation next = _codeLocations[i + 1];

        if (next.OffsetCodeLocation - (act.OffsetCodeLocation + act.CodeSize)==0)
        {
          _codeLocations.Remove (next);
          act.CodeSize += next.CodeSize;
          i--;
        }
      }
      
      _bCodeLocationsKnown = true;
    }
  }
}
