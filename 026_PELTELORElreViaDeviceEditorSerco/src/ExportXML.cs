/*
 * Exports the Sercos III configuration of the current master device to an XML file as a UI
 * command, and answers a parameter-data query through a generic XML function interface.
 * CreateBatchArguments asks the user for a file name and packs it, a "false" flag, the master's
 * project handle and its object GUID into strings. ExecuteBatch parses those same strings back and
 * hands them to ConfigExportSCIXML.Export. Event attach, detach and raise calls go to a provider
 * created in the constructor, while CallFunction builds its reply from
 * ConfigExportSCIXML.GetParameterData.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;


#pragma warning disable 1591 // disable warnings for missing documentation

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [TypeGuid("{29C6DA36-26AD-4802-A4DA-A5EF6BC059A2}")]
    [AssociatedOnlineHelpTopic("core.deviceobject.devices.chm::/generate_sercosiii_sci_xml.htm")]
	public class ExportXML : IStandardCommand, IGenericInterfaceExtensionProvider
	{
        /// <summary>
        /// Command category
        /// </summary>
		public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");
        /// <summary>
        /// Command words under which the batch runner finds this command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "export", "xml" };
        /// <summary>
        /// Component ID passed to ComponentManager to create the provider that event calls are
        /// forwarded to.
        /// </summary>
        private static readonly Guid GUID_GENERICINTERFACEEXTENSIONPROVIDER = new Guid("{BB638AD5-B61D-4e5e-AF2A-C68E0100BFEB}");
        // generic interface extension provider that event handling is delegated to
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider = null;

        #region Construction
        public ExportXML()
        {
            try
            {
                // If creation throws, the empty catch leaves the field null, and the three event
                // methods then throw NotImplementedException instead of forwarding.
                _baseGenericInterfaceExtensionProvider = (IGenericInterfaceExtensionProvider)ComponentManager.Singleton.CreateInstance(GUID_GENERICINTERFACEEXTENSIONPROVIDER);
            }
            catch
            {
            }
        }
        #endregion

        #region Batch

        public string[] CreateBatchArguments()
        {
            IDeviceObject master = ConfigExportSCIXML.GetMasterDevice();
            string sFileName = string.Empty;
            if (master != null)
            {
                // The master's name becomes the suggested file name, and the dialog adds the .xml
                // extension.
                sFileName = master.MetaObject.Name;
            }
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".xml";
            dlg.Filter = "xml files (*.xml)|*.xml";
            dlg.FileName = sFileName;
            string[] strArgs = null;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Argument order must match what ExecuteBatch reads: index 0 file path, 1 the C++
                // mode flag (always "false" here), 2 project handle, 3 master object GUID.
                strArgs = new string[] { dlg.FileName, "false", master.MetaObject.ProjectHandle.ToString(),
                    master.MetaObject.ObjectGuid.ToString() };
            }
            else
            {
                // Cancelling yields an empty array, which ExecuteBatch treats as nothing to do.
                strArgs = new string[0];
            }
            return strArgs;
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // With no arguments there is no target file, so no export runs.
            if (arguments.Length > 0)
            {
                ConfigExportSCIXML export = new ConfigExportSCIXML();
                bool bCppMode = false;
                if (arguments.Length > 1)
                {
                    // Missing or unparsable text leaves C++ mode off, because TryParse sets the
                    // result to false on failure.
                    bool.TryParse(arguments[1], out bCppMode);
                }
                Guid guidMaster = Guid.Empty;
                int protHandle = 0;
                
                // Handle and GUID are used only when all four arguments are present; otherwise the
                // export gets handle 0 and Guid.Empty.
                if (arguments.Length > 3)
                {
                    try
                    {
                        // If arguments[3] is not a valid GUID, the constructor throws
                        // FormatException and the catch swallows it, so the handle parsed here is
                        // kept while the GUID stays Guid.Empty. Example:
                        // {"a.xml","false","7","bad"} exports with handle 7 and Guid.Empty.
                        int.TryParse(arguments[2], out protHandle);
                        guidMaster = new Guid(arguments[3]);
                    }
                    catch 
                    { 
                    }
                }
                export.Export(arguments[0], bCppMode, protHandle, guidMaster);
            }
        }
        #endregion

        #region IStandardCommand Members
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return GUID_DEVICECMDCATEGORY;
            }
        }

        public string Name
        {
            get { return strings.ExportXMLCommandName; }
        }

        public string Description
        {
            get { return strings.ExportXMLCommandDescription; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get
            {
                // Both icon properties return null, because the large icon reuses the small one.
                return SmallIcon;
            }
        }

        public bool Enabled
        {
            get 
            {
                // The master device is looked up again on every query, so the command turns on and
                // off as the project changes.
                IDeviceObject master = ConfigExportSCIXML.GetMasterDevice();
                return !(master == null);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // The command is shown only in context menus, and only while a master device exists.
            return bContextMenu && Enabled;
        }

        #region IGenericInterfaceExtensionProvider Members

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }
            // "GetParameterData" is the only function name reported as available, and it matches
            // the one case CallFunction handles.
            switch (stFunction)
            {
                case "GetParameterData":
                    {
                        return true;
                    }
            }
			return false;
        }

        public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }
            if (functionData == null)
            {
                throw new ArgumentNullException("functionData");
            }
            // An unknown function name, or a lookup that finds no data, returns this document with
            // no root element instead of throwing.
            System.Xml.XmlDocument xmlReturns = new System.Xml.XmlDocument();
            switch (stFunction)
            {
                case "GetParameterData":
                    {
                        Guid guid = Guid.Empty;
                        uint uiParamID = 0;
                        // When the request has no subIndex element, uint.MaxValue is passed on. A
                        // subIndex that is present but not a number becomes 0, because TryParse
                        // sets the result to zero on failure.
                        uint uiSubIndex = uint.MaxValue;
                        System.Xml.XmlNodeList nodeList = functionData.GetElementsByTagName("objectGuid");
                        // When a tag occurs more than once, each loop pass overwrites the value,
                        // so the last occurrence wins.
                        foreach (System.Xml.XmlNode node in nodeList)
                        {
                            // Text that is not a GUID makes this constructor throw
                            // FormatException, and that exception reaches the caller.
                            guid = new Guid(node.InnerText);
                        }
                        nodeList = functionData.GetElementsByTagName("parameterId");
                        foreach (System.Xml.XmlNode node in nodeList)
                        {
                            // A missing or unparsable parameterId leaves the ID at 0.
                            uint.TryParse(node.InnerText, out uiParamID);
                        }
                        nodeList = functionData.GetElementsByTagName("subIndex");
                        foreach (System.Xml.XmlNode node in nodeList)
                        {
                            uint.TryParse(node.InnerText, out uiSubIndex);
                        }
                        ConfigExportSCIXML export = new ConfigExportSCIXML();
                        Sercos3ExportParameterData paramData = export.GetParameterData(guid, uiParamID, uiSubIndex);
                        if (paramData != null)
                        {
                            // The reply has the shape connectionMapping containing
                            // connectionNumber, bitSize and bitOffset, each written with
                            // XmlConvert in its culture-neutral form.
                            System.Xml.XmlNode nodeConnMapping = xmlReturns.AppendChild(xmlReturns.CreateElement("connectionMapping"));
                            //conn number
                            System.Xml.XmlElement eleConNumber = xmlReturns.CreateElement("connectionNumber");
                            eleConNumber.InnerText = System.Xml.XmlConvert.ToString(paramData.uiConnectionNumber);
                            nodeConnMapping.AppendChild(eleConNumber);
                            
                            //bit size
                            System.Xml.XmlElement eleBitSize = xmlReturns.CreateElement("bitSize");
                            eleBitSize.InnerText = System.Xml.XmlConvert.ToString(paramData.uiBitSize);
                            nodeConnMapping.AppendChild(eleBitSize);
                            
                            //bit offset
                            System.Xml.XmlElement eleBitOffset = xmlReturns.CreateElement("bitOffset");
                            eleBitOffset.InnerText = System.Xml.XmlConvert.ToString(paramData.uiBitOffset);
                            nodeConnMapping.AppendChild(eleBitOffset);
                        }
                    }
                    break;
            }
            return xmlReturns;
        }

        #endregion
        #endregion
    }
}
#pragma warning restore 1591 // restore warnings
