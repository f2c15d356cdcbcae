/*
 * Answers parameter questions through IParamHelper, mostly by forwarding to PH. It also describes
 * a parameter's memory layout for tracing: GetParamInfo parses a parameter location, finds the
 * parameter instance and fills a ParamInfo with bit and byte size, byte and bit offset, id, module
 * type, instance and type class. GetParamInfo stops at the first check that fails and records the
 * reason in State. ParamInfo itself is a plain property holder with no logic.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Trace
{
  [TypeGuid("{352C5672-4B3F-4768-A3F9-C114027F5870}")]
  public class ParamHelper : IParamHelper
  {
    public bool IsParamLoc(string stParam)
    {
      return PH.IsParamLoc(stParam);
    }

    public string VisibleName(string stParamLoc, bool bParamString)
    {
      return PH.VisibleName(stParamLoc, bParamString, false);
    }

    public bool ParameterExists(string stParamLoc)
    {
      return PH.ParameterExists(stParamLoc);
    }

    public string FindParamLocByDisplayPath(IInputAssistantCategory2 paramCat, int nProj, Guid gdApp, string stDisplayPath)
    {
      // Returns null when no location matches; otherwise it returns the location's string form.
      ParamLoc pl = PH.FindParamLocByDisplayPath(paramCat, nProj, gdApp, stDisplayPath);
      if (pl == null)
      {
        return null;
      }
      return pl.ToString();
    }

    public string FindParamLocByDisplayPath(int nProj, Guid gdApp, string stDisplayPath)
    {
      ParamLoc pl = PH.FindParamLocByDisplayPath(nProj, gdApp, stDisplayPath);
      if (pl == null)
      {
        return null;
      }
      return pl.ToString();
    }

    public IType GetParamType(string stParam)
    {
      // Returns null both when the string is not a valid parameter location and when no parameter
      // is found for it.
      ParamLoc pl = ParamLoc.Parse(stParam);
      if (pl == null)
      {
        return null;
      }
      ParamInst pi = PH.FindParameter(pl);
      if (pi != null)
      {
        string stType = null;
        // The element's base type is preferred when it has one; otherwise its own type string is
        // parsed.
        if (pi.Element.HasBaseType)
        {
          stType = pi.Element.BaseType;
        }
        else
        {
          stType = pi.Element.GetTypeString();
        }
        return Helper.ParseType(stType);
      }
      else
      {
        return null;
      }
    }

    public IParamInfo GetParamInfo(string stParam)
    {
      // State starts as OK, and each failed check overwrites it and returns at once. Callers must
      // check State before trusting the other fields, because later fields stay at their defaults
      // after an early return.
      var pi = new ParamInfo();
      pi.State = EParamState.OK;
      ParamLoc pl = ParamLoc.Parse(stParam);
      if (pl == null)
      {
        pi.State = EParamState.INVALID;
        return pi;
      }

      ParamInst inst = PH.FindParameter(pl);
      if (inst == null)
      {
        pi.State = EParamState.NOTFOUND;
        return pi;
      }

      pi.AddressFlags = AddressFlags.OnlineChange;

      // Parameters for which IsSystemRecordParam is true get the Read flag instead of
      // OnlineChange.
      if (TraceManager.IsSystemRecordParam(inst.Parameter))
        pi.AddressFlags = AddressFlags.Read;

      uint uiBitsize = (uint)inst.Element.GetBitSize();

      pi.Bitsize = uiBitsize;
      // Size rounds the bit size up to whole bytes. For example, 12 bits gives 12 / 8 = 1, and the
      // remainder of 4 adds one, for 2 bytes.
      pi.Size = uiBitsize / 8;

      if (uiBitsize % 8 != 0)
      {
        pi.Size += 1;
      }
      // Anything wider than 8 bytes is rejected before the offset, id and type are filled in.
      if (pi.Size > 8)
      {
        pi.State = EParamState.NOTSUPPORTED; // we do not support bytes alignment larger than 8 bytes
        return pi;
      }

      uint uiOffset = (uint)inst.Element.GetBitOffset();

      // Offset holds the byte part of the bit offset, and BitOffset holds the remainder, or -1
      // when the parameter is byte-aligned. For example, bit offset 19 gives Offset 2 and
      // BitOffset 3, while bit offset 16 gives Offset 2 and BitOffset -1.
      pi.Offset = uiOffset / 8;
      if (uiOffset % 8 == 0)
      {
        pi.BitOffset = -1;
      }
      else
      {
        pi.BitOffset = (int)(uiOffset % 8);
      }

      pi.ParameterId = (uint)inst.Parameter.Id;
      pi.ModuleType = inst.ModuleType;
      pi.Instance = inst.Instance;

      string stType = inst.Element.GetTypeString();
      // For enumerations the base type is parsed instead of the enum's own type string, so the
      // trace type check runs on that base type.
      if (inst.Element.IsEnumeration)
      {
        stType = inst.Element.BaseType;
      }
      var ct = Helper.ParseType(stType);

      if (Helper.IsTraceType(ct.Class))
      {
        pi.Clazz = ct.Class;
      }
      else
      {
        // The layout fields are already set at this point, but Clazz keeps its default value.
        pi.State = EParamState.TYPENOTSUPPORTED;
      }

      return pi;
    }
  }
  /// <summary>
  /// Defaults: BitOffset starts at -1 (byte-aligned), and the numeric layout and id fields start at
  /// 0.
  /// </summary>
  internal sealed class ParamInfo : IParamInfo
  {
    private EParamState _eParamState;
    public EParamState State
    {
      get { return _eParamState; }
      set { _eParamState = value; }
    }

    private AddressFlags _eAddressFlags;
    public AddressFlags AddressFlags
    {
      get { return _eAddressFlags; }
      set { _eAddressFlags = value; }
    }

    private uint _uiBitsize = 0;
    public uint Bitsize
    {
      get { return _uiBitsize; }
      set { _uiBitsize = value; }
    }

    private uint _uiBytesize = 0;
    public uint Size
    {
      get { return _uiBytesize; }
      set { _uiBytesize = value; }
    }

    private uint _uiOffset = 0;
    public uint Offset
    {
      get { return _uiOffset; }
      set { _uiOffset = value; }
    }

    private int _iBitOffset = -1;
    public int BitOffset
    {
      get { return _iBitOffset; }
      set { _iBitOffset = value; }
    }

    private uint _uiParameterId = 0;

    public uint ParameterId
    {
      get { return _uiParameterId; }
      set { _uiParameterId = value; }
    }

    private uint _uiModuleType = 0;
    public uint ModuleType
    {
      get { return _uiModuleType; }
      set { _uiModuleType = value; }
    }

    private uint _uiInstance = 0;
    public uint Instance
    {
      get { return _uiInstance; }
      set { _uiInstance = value; }
    }

    private TypeClass _clazz;

    public TypeClass Clazz
    {
      get { return _clazz; }
      set { _clazz = value; }
    }
  }
}
