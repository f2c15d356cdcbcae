/*
 * Writes changed PDO COB-IDs back into a connected DTM's device data. UpdateDtmCobIDs takes the
 * node id from the device's remote-device host connector and fetches the DTM XML with
 * GetDeviceData. It runs UpdateCobIdXml for each PDO with that node id and sends the XML back with
 * SetDeviceData only if some COB-ID changed. Any exception ends the update and is reported as a
 * warning.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Core.Messages;
using System.Xml;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
   /// <summary>
   /// Pairs an invoke id with a fieldbus frame string, both fixed at construction.
   /// </summary>
   internal class TempTransactionRequest
   {
      private string _stInvokeID = string.Empty;
      private string _stFieldbusFrame = string.Empty;

      internal TempTransactionRequest(string stInvokeID, string stFieldbusFrame)
      {
         _stInvokeID = stInvokeID;
         _stFieldbusFrame = stFieldbusFrame;
      }

      public string InvokeID { get { return _stInvokeID; } }
      public string FieldbusFrame { get { return _stFieldbusFrame; } }
   }

   internal class DtmCobIDResolver
   {
      private List<PDO> _wrongPdoList = new List<PDO>();
      private List<PDO> _solvedPdoList = new List<PDO>();

      internal void UpdateDtmCobIDs(IDeviceObject device, List<PDO> pdoList)
      {
         IFdtIntegration4 fdtIntegration = APEnvironment.FdtIntegrationOrNull;
         if (fdtIntegration != null && device != null)
         {
            XmlDocument xml = new XmlDocument();
            IParameter nodeIdPara = null;
            ushort usNodeID = 0;
            try
            {
               foreach (IConnector iConn in device.Connectors)
               {
                  if (iConn.ConnectorRole == ConnectorRole.Host)
                  {
                     if (iConn.ModuleType == CANConstants.REMOTE_DEVICE)
                     {
                        nodeIdPara = iConn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID);
                        break;
                     }
                  }
               }
               //get the node id of the device
               ushort.TryParse(nodeIdPara.Value, out usNodeID);
               // get the deviceXml from the connected Dtm
               xml.LoadXml(fdtIntegration.ExecuteStandardDtmCommand(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid, StandardDtmCommands.GetDeviceData, null));
               bool bChanged = false;
               bool bSetDeviceData = false;
               // update the cob ids
               foreach (PDO pdo in pdoList)
               {
                  // Only PDOs belonging to this device's node id are written.
                  if (pdo.usNodeId == usNodeID)
                  {
                     // bChanged is per PDO, while bSetDeviceData records whether any PDO changed
                     // the document.
                     xml = UpdateCobIdXml(xml, pdo, out bChanged);
                     if (bChanged)
                        bSetDeviceData = true;
                  }
               }
               if (bSetDeviceData)
               {
                  fdtIntegration.ExecuteStandardDtmCommand(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid, StandardDtmCommands.SetDeviceData, xml.OuterXml);
               }
            }
            catch (Exception ex)
            {
               CANbusMessage mes = new CANbusMessage("[" + device.MetaObject.Name + "] " + Strings.Error_UpdatingCobIdInDtm, Severity.Warning);
               APEnvironment.MessageStorage.AddMessage(CANbusMessageCategory.Instance, mes);
               Debug.WriteLine(ex.Message);
            }
         }
      }

      /// <summary>
      /// Looks in UserDefinedBus elements mentioning canNodeID for a DeviceList child, takes its
      /// namespace prefix, and searches its PDOParameterList for the parameter with the PDO's
      /// index, compared as decimal. Only the first match is updated, and bChanged stays false when
      /// none is found.
      /// </summary>
      private XmlDocument UpdateCobIdXml(XmlDocument xml, PDO pdo, out bool bChanged)
      {
         bChanged = false;
         XmlNodeList devicelist = xml.GetElementsByTagName("UserDefinedBus");
         string stNamespace = string.Empty;
         uint uiPDOIndex = pdo.uiPDOIndex;
         // Takes the eight characters after the four-character prefix as hex, e.g. '16#00000281'
         // gives 0x281.
         uint uiCobID = Convert.ToUInt32("0x" + pdo.stGenericCobID.Substring(4, 8), 16);//get the new cob id

         // find the cob id in the datatfield and update it.
         // extract the xml namespace from the xml 
         if (devicelist != null && devicelist.Count >= 1)
         {
            foreach (XmlNode busnode in devicelist)
            {
               if (busnode.InnerXml.Contains(@"canNodeID"))
               {
                  foreach (XmlNode children in busnode.ChildNodes)
                  {
                     if (children.Name.Contains(@"DeviceList"))
                     {
                        stNamespace = children.GetPrefixOfNamespace(children.NamespaceURI);
                        if (stNamespace != string.Empty) stNamespace += @":";
                        XmlNode pdoXmlParam = CANopenCreateDevDescFactory.FindXmlNodeRecursive(children, stNamespace + @"PDOParameterList");
                        foreach (XmlNode pdoparam in pdoXmlParam.ChildNodes)
                        {
                           uint uiDtmPDOIndex = 0;
                           uint.TryParse(pdoparam.Attributes["index"].Value, out uiDtmPDOIndex);
                           if (uiDtmPDOIndex == uiPDOIndex)
                           {
                              XmlNodeList xmlcobID = pdoparam.ChildNodes;
                              foreach (XmlNode xmlchild in pdoparam.ChildNodes)
                              {
                                 if (xmlchild.Name == stNamespace + @"COBId")
                                 {
                                    //delete the attribute list => no attributes for node Id dependency
                                    xmlchild.Attributes.RemoveAll();
                                    // update the dataobject value
                                    xmlchild.FirstChild.Attributes["value"].Value = Convert.ToString(uiCobID);
                                    bChanged = true;
                                    return xml;
                                 }
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
         return xml;
      }
   }
}
