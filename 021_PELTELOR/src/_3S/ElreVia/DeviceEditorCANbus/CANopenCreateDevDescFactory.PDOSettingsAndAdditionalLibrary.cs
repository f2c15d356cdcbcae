/*
 * Turns the PDO part of a DTM's user-defined CANopen XML into PDO objects, and reads optional
 * library settings from an INI section. ReadPDOSettings first builds one PDO per PDOParameter
 * element and splits them into sorted Rx and Tx lists by object index. It then walks
 * PDOMappingList and attaches mapping entries to those PDOs, filling their IO channel data from
 * the DTM process channels whose index, subindex and parameter id match. GetCobId,
 * GetDataObjectValue and FindXmlNodeRecursive are the XML helpers it relies on, and
 * DtmCobIDResolver reuses FindXmlNodeRecursive.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// "User defined" factory for creating of CANopen DeviceDescriptions from FDT devices
    /// </summary>
    public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3
   {
      #region private data
      private readonly Guid CAN_PROTOCOL_ID = new Guid("5ACF9421-8950-4d76-845D-0DBA019A4944");
      private readonly string DTM_TYPE_GATEWAY = "gateway";
      public static readonly string LANG_EN = "en-en";
      public static readonly int DTM_PARENT_CONNECTOR_ID = 4055;
      #endregion

      #region private static methods

      /// <summary>
      /// Element names are compared by qualified name, so stNamespace must be the prefix used in
      /// the XML including its colon, or empty. Both output lists are always created, so missing
      /// XML yields two empty lists. The parameter pass must finish before the mapping pass,
      /// because mappings are attached to PDOs already in the lists.
      /// </summary>
      private void ReadPDOSettings(XmlNode xmluserdefined, List<DTMProcessChannel> channels, string stNamespace, out List<PDO> lRxPDOs, out List<PDO> lTxPDOs)
      {
         lRxPDOs = new List<PDO>();
         lTxPDOs = new List<PDO>();
         XmlNode pdoParamList = CANopenCreateDevDescFactory.FindXmlNodeRecursive(xmluserdefined, stNamespace + "PDOParameterList");
         if (pdoParamList != null)
         {
            foreach (XmlNode pdoparam in pdoParamList)
            {
               if (pdoparam.Name == stNamespace + "PDOParameter")
               {
                  PDO pdo = new PDO();
                  pdo.pdodata = new PDOData();
                  pdo.pdomapping = new List<PDOMapping>();
                  string stCobID = string.Empty;
                  uint uiNodeIdOffset = 0;
                  bool bUsesNodeID = false;
                  bool bWriteAccess = false;
                  string stTransmissionType = string.Empty;
                  string stInhibitTime = string.Empty;
                  string stEventTimer = string.Empty;
                  string stSyncStartValue = string.Empty;

                  // The index is parsed as decimal text before the children are read, so bIsRxPDO
                  // is known when InhibitTime and EventTime are handled; an unparsable index
                  // becomes 0 and lands in the Tx list.
                  XmlAttribute xmlatt = pdoparam.Attributes["index"];
                  bool bIsRxPDO = false;
                  if (xmlatt != null)
                  {
                     uint.TryParse(xmlatt.Value, out pdo.uiPDOIndex);
                  }
                  // In CANopen 0x1400–0x15FF are receive PDO communication parameters; every other
                  // index is handled as transmit.
                  if (pdo.uiPDOIndex >= 0x1400 && pdo.uiPDOIndex <= 0x15FF)
                  {
                     bIsRxPDO = true;
                  }
                  xmlatt = pdoparam.Attributes["name"];
                  if (xmlatt != null)
                  {
                     string stName = xmlatt.Value;
                  }
                  foreach (XmlNode children in pdoparam)
                  {
                     // Strips the prefix by length, e.g. 'p:COBId' with stNamespace 'p:' gives
                     // 'COBId'; local names matching no case are ignored.
                     string stLocalName = children.Name.Substring(stNamespace.Length);
                     switch (stLocalName)
                     {
                        case "COBId":
                           // GetCobId also reports whether the COB-ID is node-id relative and its
                           // offset, which decide the generic string built after this loop.
                           GetCobId(children, stNamespace, out pdo.pdodata.uiCobID, out bUsesNodeID, out uiNodeIdOffset, out bWriteAccess);
                           break;
                        case "TransmissionType":
                           GetDataObjectValue(children, out stTransmissionType, stNamespace);
                           // An unparsable transmission type becomes 0 through TryParse.
                           ushort.TryParse(stTransmissionType, out pdo.pdodata.usTransmissionType);
                           break;
                        case "InhibitTime":
                           GetDataObjectValue(children, out stInhibitTime, stNamespace);
                           // Inhibit time is recorded only for Tx PDOs with a non-blank value;
                           // otherwise the Available flag keeps whatever PDOData started with.
                           if (string.IsNullOrWhiteSpace(stInhibitTime) || bIsRxPDO) break;
                           uint.TryParse(stInhibitTime, out pdo.pdodata.uiInhibitTime);
                           pdo.pdodata.bPDOInhibitTimeAvailable = true;
                           break;
                        case "EventTime":
                           GetDataObjectValue(children, out stEventTimer, stNamespace);
                           // Same rule as the inhibit time: skipped for Rx PDOs and blank values.
                           if (string.IsNullOrWhiteSpace(stEventTimer) || bIsRxPDO) break;
                           uint.TryParse(stEventTimer, out pdo.pdodata.uiEventTimer);
                           pdo.pdodata.bPDOEventTimerAvailable = true;
                           break;
                        case "SyncStartValue":
                           GetDataObjectValue(children, out stSyncStartValue, stNamespace);
                           break;
                     }
                  }
                  // Builds the COB-ID as a quoted IEC literal in upper-case, unpadded hex:
                  // relative with offset 0x180 gives '$NODEID+16#180', absolute 0x201 gives
                  // '16#201'.
                  if (bUsesNodeID)
                     pdo.stGenericCobID = "'$NODEID+16#" + Convert.ToString(uiNodeIdOffset, 16).ToUpperInvariant() + "'";
                  else
                     // convert the cob id to HEX format string
                     pdo.stGenericCobID = "'16#" + Convert.ToString(pdo.pdodata.uiCobID, 16).ToUpperInvariant() + "'";
                  if (bIsRxPDO)
                  {
                     // add the pdo to the rx list
                     lRxPDOs.Add(pdo);
                  }
                  else
                  {
                     // add the pdo to the tx list
                     lTxPDOs.Add(pdo);
                  }
               }
            }
         }
         // Sorting before the mapping pass leaves both lists in ascending PDO index order for the
         // lookups below and for the caller.
         lTxPDOs.Sort(PDO.CompareByPDOIndex);
         lRxPDOs.Sort(PDO.CompareByPDOIndex);
         // The dictionary holds the channel ids referenced by the current mapping entry. It is
         // cleared at the start of each entry, so ids left unmatched do not carry over.
         Dictionary<string, object> updatedChannelDict = new Dictionary<string, object>();
         XmlNode pdoMappingList = CANopenCreateDevDescFactory.FindXmlNodeRecursive(xmluserdefined, stNamespace + "PDOMappingList");
         if (pdoMappingList != null)
         {
            foreach (XmlNode pdomapping in pdoMappingList)
            {
               if (pdomapping.Name == stNamespace + "PDOMapping")
               {
                  PDO currentPDO = null;
                  int iIndex = 0;
                  // The mapping index is parsed as decimal; mapping objects sit 0x200 above their
                  // communication parameters, so 6656 (0x1A00) looks up Tx PDO 0x1800 and 5632
                  // (0x1600) looks up Rx PDO 0x1400.
                  XmlAttribute xmlatt = pdomapping.Attributes["index"];
                  if (xmlatt != null)
                  {
                     int.TryParse(xmlatt.Value, out iIndex);
                     // Any exception in the lookup is swallowed and leaves currentPDO null, so
                     // this mapping is skipped like one with no matching PDO or no index
                     // attribute.
                     try
                     {
                        if (iIndex >= 0x1A00)
                        {
                           foreach (PDO pdo in lTxPDOs)
                           {
                              if (pdo.uiPDOIndex == iIndex - 0x200)
                              {
                                 currentPDO = pdo;
                                 break;
                              }
                           }
                        }
                        else
                        {
                           foreach (PDO pdo in lRxPDOs)
                           {
                              if (pdo.uiPDOIndex == iIndex - 0x200)
                              {
                                 currentPDO = pdo;
                                 break;
                              }
                           }
                        }
                     }
                     catch
                     {
                     }
                     if (currentPDO != null)
                     {
                        foreach (XmlNode mappingEntry in pdomapping)
                        {
                           if (mappingEntry.Name == stNamespace + "MappingEntry")
                           {
                              updatedChannelDict.Clear();
                              // read attributes from MappingEntry
                              UInt32 uiApplicationObject = 0;
                              string stName = string.Empty;
                              xmlatt = mappingEntry.Attributes["applicationObject"];
                              if (xmlatt != null)
                              {
                                 // applicationObject is decimal text packing index, subindex and
                                 // bit length as 0xIIIISSLL.
                                 UInt32.TryParse(xmlatt.Value, out uiApplicationObject);
                              }
                              xmlatt = mappingEntry.Attributes["name"];
                              if (xmlatt != null)
                              {
                                 stName = xmlatt.Value;
                              }
                              foreach (XmlNode mappingEntryChild in mappingEntry)
                              {
                                 // store all ids of channels that are referenced by this a mapping entry
                                 if (mappingEntryChild.Name == "fdt:ChannelReferences")
                                 {
                                    foreach (XmlNode node in mappingEntryChild)
                                    {
                                       if (node.Name == "fdt:ChannelReference")
                                       {
                                          xmlatt = node.Attributes["idref"];
                                          if (xmlatt != null)
                                          {
                                             // Dictionary.Add throws ArgumentException if one
                                             // entry lists the same idref twice, and nothing in
                                             // this method catches it.
                                             updatedChannelDict.Add(xmlatt.Value, null);
                                          }
                                       }
                                    }
                                 }
                              }
                              // More than one reference marks a packed object whose single bits
                              // become sub-channels; a single reference describes the whole
                              // object.
                              bool updateWithSubChannels = updatedChannelDict.Count > 1;
                              // Example: 0x60000108 gives index 0x6000, subindex 0x01 and, below,
                              // a length of 8 bits.
                              uint uiIndex = uiApplicationObject >> 16;
                              byte bySubIndex = (byte)((uiApplicationObject >> 8) & 255);
                              bool bIsChannelUpdated = false; // determines if any variables inside 'mappingEntry' has been mapped
                              PDOMapping pdoMap = new PDOMapping();
                              pdoMap.IoChannel = new IOChannelDescription();
                              pdoMap.IoChannel.bContainsChannelVariables = true;
                              pdoMap.IoChannel.stUserComment = string.Empty;
                              pdoMap.stName = stName;
                              pdoMap.uiIndex = uiIndex;
                              pdoMap.usSubIndex = bySubIndex;
                              pdoMap.uiLength = uiApplicationObject & 255;
                              List<DTMProcessChannel> updateSubChannels = new List<DTMProcessChannel>();
                              foreach (DTMProcessChannel channel in channels)
                              {
                                 // A channel matches only if index, subindex and parameter id all
                                 // agree; each match removes its id, and the loop ends once every
                                 // referenced id is found.
                                 if (channel.uiIndex == uiIndex && channel.bySubIndex == bySubIndex && updatedChannelDict.ContainsKey(channel.stParamId))
                                 {
                                    bIsChannelUpdated = true;
                                    // A single-reference entry copies the channel's descriptive
                                    // data; the IEC type gets a 'std:' prefix and the parameter id
                                    // goes into the user comment.
                                    if (!updateWithSubChannels)
                                    {
                                       pdoMap.IoChannel.stName = channel.stParamName;
                                       pdoMap.IoChannel.stDescription = channel.stDescription;
                                       pdoMap.IoChannel.stUnit = channel.stUnit;
                                    // A variable named from the frame application tag is created
                                    // only for a non-blank tag when this IO channel has no mapping
                                    // yet.
                                    if (!string.IsNullOrWhiteSpace(channel.stFrameApplicationTag) && pdoMap.IoChannel.lMappings.Count == 0)
                                    {
                                       IVariableMapping2 variableMap = new VariableMapping();
                                       variableMap.CreateVariable = true;
                                       variableMap.Variable = "$(DeviceName)_" + CANHelper.BuildIecIdentifier(channel.stFrameApplicationTag);
                                       pdoMap.IoChannel.lMappings.Add(variableMap);
                                    }
                                       pdoMap.IoChannel.stDataType = "std:" + channel.stIecDataType;
                                       pdoMap.IoChannel.stUserComment = channel.stParamId;
                                    }
                                    else
                                    {
                                       // With several references only 1-bit channels are
                                       // collected; wider ones still count as matched but produce
                                       // no sub-channel.
                                       if (channel.iBitLength == 1)
                                       {
                                          updateSubChannels.Add(channel);
                                       }
                                    }
                                    updatedChannelDict.Remove(channel.stParamId);

                                    if (updatedChannelDict.Count == 0)
                                    {
                                       break;
                                    }
                                 }
                              }
                              // Entries with no matching channel are not added to the PDO.
                              if (bIsChannelUpdated)
                              {
                                 if (updateWithSubChannels && updateSubChannels.Count > 0)
                                 {
                                    // Sums the lengths of mappings already attached to this PDO,
                                    // giving the bit position where this entry starts, since
                                    // entries are appended in document order.
                                    uint uiBitLengthOfPdoMapping = 0;
                                    pdoMap.IoChannel.lSubChannels = new List<IOChannelDescription>();
                                    foreach (PDOMapping mapping in currentPDO.pdomapping)
                                    {
                                       uiBitLengthOfPdoMapping += mapping.uiLength;
                                    }
                                    foreach (DTMProcessChannel channel in updateSubChannels)
                                    {
                                       IOChannelDescription subChannel = new IOChannelDescription();
                                       // Sub-element index is the channel's bit offset in the PDO
                                       // minus that start, e.g. earlier mappings of 8 and 8 bits
                                       // give 16, so a bit at offset 19 becomes sub-element 3.
                                       uint uiSubChidx = channel.uiBitOffset - uiBitLengthOfPdoMapping;
                                       if (!string.IsNullOrWhiteSpace(channel.stFrameApplicationTag))
                                       {
                                          IVariableMapping2 variableMap = new VariableMapping();
                                          variableMap.CreateVariable = true;
                                          variableMap.Variable = "$(DeviceName)_" + CANHelper.BuildIecIdentifier(channel.stFrameApplicationTag);
                                          subChannel.lMappings.Add(variableMap);
                                       }
                                       subChannel.stName = channel.stParamName;
                                       subChannel.stDescription = channel.stDescription;
                                       pdoMap.IoChannel.SetSubElement((int)uiSubChidx, subChannel);
                                       // Parameter ids of all sub-channels are appended to the
                                       // user comment with no separator.
                                       pdoMap.IoChannel.stUserComment += channel.stParamId;
                                    }
                                 }
                                 // Without a channel name, the MappingEntry's name attribute is
                                 // used.
                                 if (string.IsNullOrWhiteSpace(pdoMap.IoChannel.stName))
                                 {
                                    pdoMap.IoChannel.stName = pdoMap.stName;
                                 }
                                 // add the mappping entry
                                 currentPDO.pdomapping.Add(pdoMap);
                              }

                           }
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// The COB-ID comes from the DataObject child as decimal text. Returns false with uiCobId 0
      /// when that value is missing or empty; an unparsable value also gives 0 but returns true.
      /// </summary>
      internal static bool GetCobId(XmlNode pdonode, string stNamespace, out uint uiCobId, out bool bCobIDdependsonNodeID, out uint uiCobIdOffset, out bool bWriteAccess)
      {
         // read the cob id and the node id offsets
         // the cob id dependes on the node id and is resolved by the compiler
         bWriteAccess = false;
         bCobIDdependsonNodeID = false;
         uiCobIdOffset = 0x80; //default value
         // When dependsOnNodeId is '1' but no offset attribute exists, the offset stays 0x80; an
         // unparsable offset becomes 0, and any other dependsOnNodeId value gives offset 0.
         XmlAttribute dependsOnNodeId = pdonode.Attributes["dependsOnNodeId"];
         if (dependsOnNodeId != null && dependsOnNodeId.Value == "1")
         {
            bCobIDdependsonNodeID = true;
            dependsOnNodeId = pdonode.Attributes["offset"];
            if (dependsOnNodeId != null)
               uint.TryParse(dependsOnNodeId.Value, out uiCobIdOffset);
         }
         else
         {
            uiCobIdOffset = 0;
         }
         //get the cob id from the node data object child
         string stCobID;
         // bWriteAccess comes from the DataObject's fdt:writeAccess attribute, replacing the false
         // set above.
         GetDataObjectValue(pdonode, stNamespace, out stCobID, out bWriteAccess);
         if (!string.IsNullOrEmpty(stCobID))
         {
            uint.TryParse(stCobID, out uiCobId);
            return true;
         }
         uiCobId = 0;
         return false;
      }

      private static readonly string PREFIX_LOCAL = "local";
      private static readonly string PREFIX_LOCAL_TYPES = "localTypes";

      /// <summary>
      /// Overload with the value before the namespace that discards the write-access flag.
      /// </summary>
      internal static bool GetDataObjectValue(XmlNode node, out string stValue, string stNamespace)
      {
         bool bDummy;
         return GetDataObjectValue(node, stNamespace, out stValue, out bDummy);
      }

      /// <summary>
      /// Scans only direct children and returns the first DataObject child's value attribute.
      /// bWriteAccess is updated for every DataObject visited, so it reflects the last one
      /// examined. With none found, stValue is empty and the result false.
      /// </summary>
      internal static bool GetDataObjectValue(XmlNode node, string stNamespace, out string stValue, out bool bWriteAccess)
      {
         bWriteAccess = false;
         foreach (XmlNode child in node)
         {
            if (child.Name == stNamespace + "DataObject")
            {
               XmlAttribute value = child.Attributes["fdt:writeAccess"];
               if (value != null)
               {
                  bWriteAccess = value.Value == "1"? true: false;
               }
               value = child.Attributes["value"];
               if (value != null)
               {
                  stValue = value.Value;
                  return true;
               }
            }
         }
         stValue = string.Empty;
         return false;
      }

      /// <summary>
      /// Overwrites the first existing DataObject value attribute and returns the node passed in;
      /// returns null when there is none, since no attribute is created.
      /// </summary>
      internal static XmlNode SetDataObjectValue(XmlNode node, string stNamespace, string stValue)
      {
         foreach (XmlNode child in node)
         {
            if (child.Name == stNamespace + "DataObject")
            {
               XmlAttribute value = child.Attributes["value"];
               if (value != null)
               {
                  value.Value = stValue;
                  return node;
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Depth-first search by qualified name that checks descendants before the node itself. The
      /// first match in document order below xmlnode wins, xmlnode is returned only if no
      /// descendant matches, and null when nothing matches.
      /// </summary>
      internal static XmlNode FindXmlNodeRecursive(XmlNode xmlnode, string stElementName)
      {
         foreach (XmlNode child in xmlnode.ChildNodes)
         {
            XmlNode xmlnodefind;
            if ((xmlnodefind = FindXmlNodeRecursive(child, stElementName)) != null)
               return xmlnodefind;
         }
         if (xmlnode.Name == stElementName)
            return xmlnode;
         return null;
      }
      #endregion

   }

   /// <summary>
   /// Library and function block settings taken from an INI section; IsValid tells whether every
   /// required entry was read.
   /// </summary>
   public class AdditionalLibrary
   {
      private bool _bValid = false;
      private string _stLibIdentifier;
      private string _stLibName;
      private string _stLibVendor;
      private string _stLibVersion;
      private string _stLibPlaceholder = string.Empty;
      private string _stFbTypeName;
      private string _stFbInitMethod = string.Empty;
      private string _stFbInstanceName = string.Empty;

      /// <summary>
      /// The later null checks show GetSectionEntry can return null, so a missing required entry
      /// throws on GetValue. The catch swallows that, and _bValid stays false because it is set
      /// only after the fifth read; values read earlier are kept. Optional entries default to empty
      /// strings, and a null section leaves the object invalid.
      /// </summary>
      public AdditionalLibrary(IniSection toolssection)
      {
         if(toolssection != null)
         {
            try
            {
               _stLibIdentifier = toolssection.GetSectionEntry("AutoLibIdentifier").GetValue();
               _stLibName = toolssection.GetSectionEntry("AutoLibName").GetValue();
               _stLibVendor = toolssection.GetSectionEntry("AutoLibVendor").GetValue();
               _stLibVersion = toolssection.GetSectionEntry("AutoLibVersion").GetValue();
               _stFbTypeName = toolssection.GetSectionEntry("AutoMapTypeName").GetValue();
               _bValid = true;
               IniSectionEntry entry = toolssection.GetSectionEntry("AutoMapTypeInitMethod");
               if(entry != null)
               {
                  _stFbInitMethod = entry.GetValue();
               }
               entry = toolssection.GetSectionEntry("AutoMapTypeInstanceName");
               if(entry != null)
               {
                  _stFbInstanceName = entry.GetValue();
               }
               entry =  toolssection.GetSectionEntry("AutoLibPlaceholder");
               if (entry != null)
               {
                  _stLibPlaceholder = entry.GetValue();
               }
            }
            catch
            {
            }
         }
      }

      internal string LibIdentifier { get { return _stLibIdentifier; } }
      internal string LibName { get { return _stLibName; } }
      internal string LibVendor { get { return _stLibVendor; } }
      internal string LibVersion { get { return _stLibVersion; } }
      internal string LibPlaceholder { get { return _stLibPlaceholder; } }
      internal string FbName { get { return _stFbTypeName; } }
      internal string FbInitMethod { get { return _stFbInitMethod; } }
      internal string FbInstanceName { get { return _stFbInstanceName; } }
      /// <summary>
      /// When false, the required string properties may be null.
      /// </summary>
      internal bool IsValid { get { return _bValid; } }
   }
}
