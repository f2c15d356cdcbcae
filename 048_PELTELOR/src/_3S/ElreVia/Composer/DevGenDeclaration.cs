/*
 * Reads the "DeviceGenerator" section of a full meta declaration and turns its Device, IOMapping,
 * Parameters and InstRefMapping subsections into typed declaration objects, which are bundled into
 * a DevGenDecl. DevGenDeclCreator.Read walks each kind of subsection in turn and chooses the
 * declaration class by which child section is present. DevGenDecl only holds the four resulting
 * collections and reports the same "dvg" id as the creator. Numbers are read with Int32.Parse or
 * Int64.Parse, so a malformed number throws instead of being skipped.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.Composer
{
  /// <summary>
  /// Liest und sammelt Deklarationen, welche für den Device-Generator in der Metadeklaration stehen.
  /// </summary>
  public class DevGenDeclCreator : IExtensionDeclCreator
  {
    /// <summary>
    /// Returns the shared static ID, so the creator and every DevGenDecl it builds report the same
    /// key.
    /// </summary>
    public string Id
    {
      get { return ID; }
    }

    public static readonly string ID = "dvg";

    /// <summary>
    /// Returns null only when there is no DeviceGenerator section; otherwise it always returns a
    /// DevGenDecl, even if every collection in it is empty.
    /// </summary>
    public IExtensionDecl Read(IMDecl mdclFull)
    {
      // Listen von Deklarationen:
      List<IGenDevDeviceDecl> devDecls = new List<IGenDevDeviceDecl>();
      List<IGenDevIODecl> ioDecls = new List<IGenDevIODecl>();
      Dictionary<string, IList<IGenDevParameterDecl>> parameterDecls = new Dictionary<string, IList<IGenDevParameterDecl>>();
      List<IGenDevInstRefDecl> instRefDecls = new List<IGenDevInstRefDecl>();

      // A missing section yields null, which lets a caller tell "no dvg declaration" apart from
      // one with no entries.
      ISec secDevGen = MDH.GetSec(mdclFull, "DeviceGenerator");
      if (secDevGen == null)
        return null;

      // Gerätedeklarationen auslesen:
      foreach (var secDev in MDH.GetSecs(secDevGen.Entries, "Device"))
      {
        // The Device section's target string becomes the device's guid and is passed as the last
        // argument to each device declaration.
        string secDevGen_DevGuid = secDev.SecSyn.Target;
        // Only the first Identification, Wildcard or FlexibleWildcard child is used and any later
        // duplicates are ignored; the IsEmpty check keeps Fun.First from being called on an empty
        // sequence.
        ISec secDevGen_Ident = Fun.IsEmpty(MDH.GetSecs(secDev.Entries, "Identification")) ? null : Fun.First(MDH.GetSecs(secDev.Entries, "Identification"));
        ISec secDevGen_Wild = Fun.IsEmpty(MDH.GetSecs(secDev.Entries, "Wildcard")) ? null : Fun.First(MDH.GetSecs(secDev.Entries, "Wildcard"));
        ISec secDevGen_FlexiWild = Fun.IsEmpty(MDH.GetSecs(secDev.Entries, "FlexibleWildcard")) ? null : Fun.First(MDH.GetSecs(secDev.Entries, "FlexibleWildcard"));
        // Identification takes priority over Wildcard, which takes priority over FlexibleWildcard;
        // a Device with none of the three adds no declaration.
        if (secDevGen_Ident != null)
        {
          // Whether ModuleID is present decides between a module identification and a device
          // identification; in both cases Type must parse as an Int32.
          var module = MDH.GetDefOptVal<string>(secDevGen_Ident, "ModuleID", null);
          if (module != null)
          {
            devDecls.Add(new GenDevModuleIdentificationIDDecl(Int32.Parse(MDH.GetDefVal<string>(secDevGen_Ident, "Type")), MDH.GetDefVal<string>(secDevGen_Ident, "ID"),
              module, MDH.GetDefVal<string>(secDevGen_Ident, "Version"),
              MDH.GetDefOptVal<string>(secDev, "Parent", null), secDevGen_DevGuid));
          }
          else
          {
            devDecls.Add(new GenDevDeviceIdentificationIDDecl(Int32.Parse(MDH.GetDefVal<string>(secDevGen_Ident, "Type")),
              MDH.GetDefVal<string>(secDevGen_Ident, "ID"), MDH.GetDefVal<string>(secDevGen_Ident, "Version"),
              MDH.GetDefOptVal<string>(secDev, "Parent", null), secDevGen_DevGuid));
          }
        }
        else if (secDevGen_Wild != null)
        {
          devDecls.Add(new GenDevWildcardDecl(secDevGen_Wild.SecSyn.Target, MDH.LoadText(MDH.GetDef(secDevGen_Wild, "Desc")),
            secDevGen_DevGuid, MDH.GetDefOptVal<string>(secDev, "Parent", null)));
        }
        else if (secDevGen_FlexiWild != null)
        {
          // Maximum is optional and defaults to "1", so a flexible wildcard without it is limited
          // to one.
          devDecls.Add(new GenDevFlexiWildcardDecl(secDevGen_FlexiWild.SecSyn.Target,
            MDH.LoadText(MDH.GetDef(secDevGen_FlexiWild, "Desc")), secDevGen_DevGuid, MDH.GetDefOptVal<string>(secDev, "Parent", null),
            int.Parse(MDH.GetDefOptVal(secDevGen_FlexiWild, "Maximum", "1"))));
        }
      }
      // IO-Deklarationen auslesen:
      foreach (var ioMapping in MDH.GetSecs(secDevGen.Entries, "IOMapping"))
      {
        string secDevGen_IoGuid = ioMapping.SecSyn.Target;
        ISec secDevGen_Connect = MDH.GetSec(ioMapping.Entries, "Connect");
        ISec secDevGen_Demand = MDH.GetSec(ioMapping.Entries, "Demand");

        // Connect wins over Demand; an IOMapping with neither child is skipped silently.
        if (secDevGen_Connect != null)
        {
          // ConnectorID is optional: when it is absent the declaration gets null, and "3" becomes
          // 3.
          string connectorID = MDH.GetDefOptVal<string>(secDevGen_Connect, "ConnectorID", null);
          int? connectorIDAsNumber = null;
          if (connectorID != null)
          {
            connectorIDAsNumber = Int32.Parse(connectorID);
          }
          ioDecls.Add(new GenDevIOConnectionDecl(Int64.Parse(MDH.GetDefVal<string>(secDevGen_Connect, "ParameterID")),
            MDH.GetDefVal<string>(secDevGen_Connect, "ElemPath"), connectorIDAsNumber, MDH.GetDefOptVal<string>(ioMapping, "Parent", null), secDevGen_IoGuid));
        }
        else if (secDevGen_Demand != null)
        {
          ioDecls.Add(new GenDevIODemandDecl(MDH.GetDefVal<List<string>>(secDevGen_Demand, "Properties"), MDH.GetDefOptVal<string>(ioMapping, "Parent", null),
            MDH.LoadText(MDH.GetDef(secDevGen_Demand, "Desc")), secDevGen_IoGuid));
        }
      }
      // Parameter auslesen:
      foreach (var modParam in MDH.GetSecs(secDevGen.Entries, "Parameters"))
      {
        // An empty list is substituted when no SetParameter children exist, so the loops below
        // iterate over nothing.
        IEnumerable<ISec> secSetParameters = Fun.IsEmpty(MDH.GetSecs(modParam.Entries, "SetParameter")) ? new List<ISec>() : MDH.GetSecs(modParam.Entries, "SetParameter");
        IEnumerable<ISec> secAddParameters = Fun.IsEmpty(MDH.GetSecs(modParam.Entries, "AddParameter")) ? new List<ISec>() : MDH.GetSecs(modParam.Entries, "AddParameter");
        var paramDeclList = new List<IGenDevParameterDecl>();

        // AddParameter auslesen:
        foreach (var addParam in secAddParameters)
        {
          string connectorID = MDH.GetDefOptVal<string>(addParam, "ConnectorID", null);
          int? connectorIDAsNumber = null;
          if (connectorID != null)
          {
            connectorIDAsNumber = Int32.Parse(connectorID);
          }
          paramDeclList.Add(new GenDevAddParameterDecl(addParam.SecSyn.Target, Int64.Parse(MDH.GetDefVal<string>(addParam, "ParameterID")), connectorIDAsNumber,
            MDH.GetDefVal<string>(addParam, "ParameterName"), MDH.GetDefVal<string>(addParam, "ParameterType")));
        }
        // SetParameter auslesen:
        foreach (var setParam in secSetParameters)
        {
          string connectorID = MDH.GetDefOptVal<string>(setParam, "ConnectorID", null);
          int? connectorIDAsNumber = null;
          if (connectorID != null)
          {
            connectorIDAsNumber = Int32.Parse(connectorID);
          }
          paramDeclList.Add(new GenDevSetParameterDecl(setParam.SecSyn.Target, Int64.Parse(MDH.GetDefVal<string>(setParam, "ParameterID")), connectorIDAsNumber,
            MDH.GetDefVal<string>(setParam, "ElemPath"), MDH.GetDefVal<string>(setParam, "Value")));
        }

        // The list is keyed by the Parameters section's target; a second section with the same
        // target replaces the earlier list instead of merging with it.
        parameterDecls[modParam.SecSyn.Target] = paramDeclList;
      }

      // InstRefDecl(s) auslesen:
      foreach (var modInstRefMapping in MDH.GetSecs(secDevGen.Entries, "InstRefMapping"))
      {
        string secDevGen_InstRefGuid = modInstRefMapping.SecSyn.Target;
        ISec secDevGen_Demand = MDH.GetSec(modInstRefMapping.Entries, "Demand");

        // An InstRefMapping without a Demand child contributes nothing.
        if (secDevGen_Demand != null)
        {
          instRefDecls.Add(new GenDevInstRefDemandDecl(secDevGen_InstRefGuid, MDH.GetDefOptVal<string>(modInstRefMapping, "Parent", null), MDH.GetDefVal<List<string>>(secDevGen_Demand, "Properties"),
            MDH.LoadText(MDH.GetDef(secDevGen_Demand, "Desc"))));
        }
      }

      // The local lists and dictionary are handed over as they are, so the DevGenDecl shares them.
      return new DevGenDecl(devDecls, ioDecls, instRefDecls, parameterDecls);
    }
  }

  /// <summary>
  /// Klasse, welche die Deklarationen vom DevGen enthält
  /// </summary>
  public class DevGenDecl : IDevGenDecl, IExtensionDecl
  {
    /// <summary>
    /// The fields keep the constructor arguments as given; nothing is copied or checked for null.
    /// </summary>
    IEnumerable<IGenDevDeviceDecl>          m_Devs;
    IEnumerable<IGenDevIODecl>              m_Ios;
    IEnumerable<IGenDevInstRefDecl>         m_InstRefs;
    IDictionary<string, IList<IGenDevParameterDecl>> m_Parameters;


    /// <summary>
    /// Kennung der Deklaration, zB "dvg"
    /// </summary>
    public string Id
    {
      get { return DevGenDeclCreator.ID; }
    }

    public IEnumerable<IGenDevDeviceDecl> GeneratedDevices
    {
      get { return m_Devs; }
    }

    public IEnumerable<IGenDevIODecl> GeneratedIOs
    {
      get { return m_Ios; }
    }

    public IEnumerable<IGenDevInstRefDecl> GeneratedInstRefs
    {
      get { return m_InstRefs; }
    }

    public IDictionary<string, IList<IGenDevParameterDecl>> GeneratedParameters
    {
      get { return m_Parameters; }
    }

    /// <summary>
    /// Erzeuge eine Instanz.
    /// </summary>
    public DevGenDecl(IEnumerable<IGenDevDeviceDecl> devs, IEnumerable<IGenDevIODecl> ios, IEnumerable<IGenDevInstRefDecl> instRefs,
                               IDictionary<string, IList<IGenDevParameterDecl>> parameters)
    {
      m_Devs = devs;
      m_Ios = ios;
      m_InstRefs = instRefs;
      m_Parameters = parameters;
    }
  }
}
