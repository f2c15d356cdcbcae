namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using System.Xml;
	using System.Xml.Serialization;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.DeviceEditor;

	/// <summary>
	/// static class for some general directions for the communication
	/// function of the Ethernet/IP
	/// </summary>
	public abstract class CIPHelper
	{
		#region CNF Adapter

		/// <summary>
		/// Returns DeviceObject from IMetaObject. Depending on connection, SlotDeviceObject or a normal
		/// DeviceObject will be returned
		/// </summary>
		/// <param name="meta">IMetaObject to receive device object from</param>
		/// <returns><see cref="IDeviceObject"/> of given IMetaObject</returns>
		public static IDeviceObject GetDeviceObject(IMetaObject meta)
		{
			IDeviceObject device = null;

			// Returns null for a null meta object or a null Object.
			if (meta != null && meta.Object != null)
			{
				if (meta.Object is IExplicitConnector)
				{
					IExplicitConnector explicitConnector = meta.Object as IExplicitConnector;

					// scanner is get via Connector!
					if (explicitConnector != null)
						device = explicitConnector.GetDeviceObject();
				}

                // Slot and plain devices override any result from a connector. Otherwise the
                // device fetched from the connector is returned.
                if (meta.Object is ISlotDeviceObject)
				{
					device = (meta.Object as ISlotDeviceObject).GetDeviceObject();
				}
				else if (meta.Object is IDeviceObject)
				{
					device = meta.Object as IDeviceObject;
				}

			}
			return device;
		}

        /// <summary>
        /// Returns the bus task cycle time of the given device, 0 if not available
        /// </summary>
        /// <param name="device">device to get the bus task cycle time from</param>
        /// <returns>Bus task cycle time</returns>
        internal static long GetBusTaskCycleTime(IDeviceObject2 device)
        {
            IGenericInterfaceExtensionProvider provider = device as IGenericInterfaceExtensionProvider;
            // Returns 0 if the device does not provide the function. XmlConvert throws if the
            // reply is not an Int32.
            if (provider != null && provider.IsFunctionAvailable("GetBusTaskCycleTime"))
            {
                XmlDocument input = new XmlDocument();
                input.AppendChild(input.CreateElement("Input"));
                long cycleTime = XmlConvert.ToInt32(provider.CallFunction("GetBusTaskCycleTime", input).DocumentElement.InnerText);
                // -1 from the provider is mapped to 0, the same value as "not available".
                if (cycleTime == -1)
                    return 0;
                return cycleTime;
            }
            return 0;
        }

        /// <summary>
        /// Returns PLC for a given device guid
        /// </summary>
        /// <param name="guiddevice">device guid to look plc for</param>
        public static IDeviceObject GetPLCDevice(Guid guiddevice)
        {
            IDeviceObject device = null;

            IMetaObjectStub metastubplc = GetPLCMetaObjStub(guiddevice);

            if (metastubplc != null)
            {
                IMetaObject metaplc = null;

                // get PLC
                metaplc = APEnvironment.ObjectMgr.GetObjectToRead(metastubplc.ProjectHandle, metastubplc.ObjectGuid);

                if (metaplc != null && metaplc.Object != null && metaplc.Object is IDeviceObject)
                {
                    device = CIPHelper.GetDeviceObject(metaplc);
                }

            }

            return device;
        }

        /// <summary>
        /// Gets the top parent of device by the guid of device
        /// </summary>
        /// <param name="guiddevice">ID the device</param>                
        public static IMetaObjectStub GetPLCMetaObjStub(Guid guiddevice)
        {

            IMetaObjectStub metastub = null;
            int handle = 0;

            // Returns null for an empty guid. Without a primary project the lookup uses handle 0.
            if (guiddevice == Guid.Empty)
                return null;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            metastub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, guiddevice);

            // Walks up the parents until the root object, which has an empty parent guid. The root
            // is treated as the PLC.
            while (metastub != null && metastub.ParentObjectGuid != Guid.Empty)
                metastub = APEnvironment.ObjectMgr.GetMetaObjectStub(metastub.ProjectHandle, metastub.ParentObjectGuid);

            return metastub;
        }

        /// <summary>
        /// Returns the IO application guid of the given device
        /// </summary>
        /// <param name="PLC">device to get the IO application guid from</param>
        /// <returns>IO application guid as Guid</returns>
        public static Guid GetIoApplicationGuid(IDeviceObject PLC)
        {
            Guid ioappguid = Guid.Empty;
            IDeviceObject2 deviceobj = PLC as IDeviceObject2;

            // Returns Guid.Empty unless the driver info is an IDriverInfo2.
            if (deviceobj != null && deviceobj.DriverInfo != null && deviceobj.DriverInfo is IDriverInfo2)
                ioappguid = (deviceobj.DriverInfo as IDriverInfo2).IoApplication;

            return ioappguid;
        }

        public static List<Guid> GetDevicesByApplication(IDeviceManagerBuffer deviceManager, Guid appGuid)
        {
            List<Guid> devGuids = new List<Guid>();
            foreach (Guid deviceGuid in deviceManager.DeviceGuids)
            {
                // Keeps the device guids whose top-level PLC uses appGuid as its IO application.
                // Devices without a PLC yield Guid.Empty and match only when appGuid is empty.
                if (GetIoApplicationGuid(GetPLCDevice(deviceGuid)).Equals(appGuid))
                    devGuids.Add(deviceGuid);
            }

            return devGuids;
        }
		#endregion

		/// <summary>
		/// Checks via project manager if the project load has been completely finished
		/// </summary>
		/// <value>True: Load Project finished</value>
		public static bool ProjectLoadFinished
		{
			get 
			{
				int timestamp;
				// True only when every open project has finished loading. It is also true when no
				// project is open.
				foreach (IProject project in APEnvironment.Engine.Projects.Projects)
				{
					if (APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out timestamp) == false)
						return false;
				}
				return true;
			}
		}


        #region Array Conversion
        /// <summary>
        /// Converts an hex string array els "[0x00,0x0a,0x02D]" to an byte array
        /// </summary>
        /// <param name="stValue">Array string</param>
        /// <param name="iNumber">Number of bytes destinated (array size)</param>
        /// <returns>Converted byte array</returns>
        public static byte[] ConvertStringToArray(string stValue, int iNumber)
        {
            byte[] byArray = null;

            // Split the entries..
            stValue = stValue.Replace("[", "").Replace("]", "");
            string[] hexstrings = stValue.Split(',');
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            TypeClass typeclass;
            object value;

            // Returns null if the element count differs from iNumber. For example, "[1,2]" with
            // iNumber 3 gives null.
            if (hexstrings.Length == iNumber)
            {
                byArray = new byte[iNumber];
                int i = 0;

                // A value that fails to convert, or is over 255, leaves the remaining bytes as 0.
                // The partly filled array is still returned.
                try
                {
                    foreach (string hexstring in hexstrings)
                    {
                        converter.GetInteger(hexstring, out value, out typeclass);
                        byArray[i] = Convert.ToByte(value);
                        i++;
                    }
                }
                catch
                {
                }
                
            }
            return byArray;
        }

        /// <summary>
        /// Converts an byte array to an array string els "[16#80000,16#631,16#0001]"
        /// </summary>
        /// <param name="byAddress">Byte byAddress</param>
        /// <returns>Converted array string</returns>
        public static string ConvertArrayToString(byte[] byAddress)
        {
            string stArray = "[";
            IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hex);
            for (int i = 0; i < byAddress.Length; i++)
            {
                // The converter is in hex display mode. For example, 10 is written in IEC hex
                // literal form such as 16#0A.
                stArray += converter.GetInteger(byAddress[i], TypeClass.Byte);
                if (i < byAddress.Length - 1)
                {
                    stArray += ",";
                }
            }

            stArray += "]";

            return stArray;
        }

        /// <summary>
        /// Converts an bool string array els "[true, false, false, true]" to an bool array
        /// </summary>
        /// <param name="stValue">Array string</param>
        /// <returns>Converted bool array</returns>
        public static bool[] ConvertStringToArray(string stValue)
        {
            bool[] boArray = null;

            try
            {
                // Split the entries..
                stValue = stValue.Replace("[", "").Replace("]", "").Replace(" ", "");
                // An empty or "[]" input gives one empty entry, so the result is a single-element
                // array set to false.
                string[] sBoolean = stValue.Split(',');
                boArray = new bool[sBoolean.Length];

                int i = 0;

                foreach (string boolstring in sBoolean)
                {
                    // Parsing stops at the first invalid entry. That entry and the ones after it
                    // stay false.
                    if (bool.TryParse(boolstring, out boArray[i]) == false)
                        break;

                    i++;

                }
            }
            catch
            {
                // Will return null
            }

            return boArray;
        }

        #endregion

		/// <summary>
		/// This method splits the given couammseparated line into
		/// string array.
		/// </summary>
		/// <param name="stLine">csv-line to split</param>
		/// <returns>Splitted string array</returns>
		public static string[] SplitLine(string stLine)
		{
            // Splits on commas that lie outside double-quoted fields. Quoted fields may contain ""
            // or \" escapes.
            string pattern = @"(?<=(?>(?:^|,)""(?:[^""]|""""|\\"")*?"")),|(?<!(?>(?:^|,)""(?:[^""]|""""|\\"")*?"")),(?!(?:[^""]|""""|\\"")*""(?:,|$))";

			RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace;
			Regex reSplit = new Regex(pattern, options);
			return reSplit.Split(stLine);
		}

        public static bool IsParameterInList(List<CIPParameter> parameterconfiglist, CIPParameter param)
        {
            foreach (CIPParameter paramout in parameterconfiglist)
            {
                // Matches by link path and by case-sensitive name. LinkPath is dereferenced, so it
                // must not be null.
                if (param.LinkPath.Equals(paramout.LinkPath) && paramout.stParameterName == param.stParameterName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces all placeholders (in square brackets '[]') with values from EDS file
        /// </summary>
        /// <param name="stCIPPath">CIP path string (contains placeholders)</param>
        /// <param name="edsFile">EDS file to get default values for placeholders</param>
        /// <returns>True: Placeholders resolved, False: Failure while deleting placeholders</returns>
        public static bool ResolvePlaceholders(ref string stCIPPath, CIPEDSFile edsFile)
        {
            // Find all placeholders
            // complete string
            // res1 + repl1 + res2 + repl2 + res3
            // new string
            // res1 + repl1Res + res2 + repl2Res + res3
            string stResult = String.Empty;
            
            string toParse = stCIPPath;

            int iStartIndex = toParse.IndexOf('[', 0);
            if (iStartIndex < 0)
            {
                // No Placeholders in String
                return true;
            }
            
            try
            {
                while (iStartIndex >= 0)
                {
                    // Copies the text before '[' and then drops up to and including the bracket.
                    stResult += toParse.Substring(0, iStartIndex);
                    toParse = toParse.Remove(0, iStartIndex + 1);
                    // A '[' without a matching ']' gives -1 here. Substring then throws, which
                    // leads to the false return.
                    iStartIndex = toParse.IndexOf(']', 0);
                    
                    String repl = toParse.Substring(0, iStartIndex);
                    CIPParameter param = edsFile.GetParam(repl);

                    // get default value from parameter if parameter has been found
                    if (param != null && !String.IsNullOrEmpty(param.stDefault))
                    {
                        // An "16#" default is copied without its prefix. A decimal default of 0 to
                        // 255 becomes two hex digits, so 10 becomes "0A".
                        if (param.stDefault.StartsWith("16#"))
                            stResult += param.stDefault.Substring(3);
                        else
                        {
                            // handle decimal bit strings
                            Byte bytemp;
                            // A placeholder that cannot be resolved, or whose default is outside
                            // the byte range, is removed and contributes nothing.
                            if (Byte.TryParse(param.stDefault, out bytemp))
                                stResult += String.Format("{0:X02}", bytemp);
                        }
                    }

                    toParse = toParse.Remove(0, iStartIndex + 1);
                    iStartIndex = toParse.IndexOf('[', 0);
                } 

                stResult += toParse;
            }
            catch 
            {
                // may happen
                return false;
            }

            // stCIPPath is assigned only on success. On failure it keeps its original value.
            stCIPPath = stResult;
            return true;
        }

		/// <summary>
		/// Converts the CIP types to the corresponding CDS types to use with the device manager
		/// </summary>
		/// <param name="cipType">string containing CIP type</param>
		/// <returns>matching pre-defined CDS type as string</returns>
		public static string MapCIPTypeToIECType(string cipType)
		{
			string stType = string.Empty;
			// STRING and BOOL map to BYTE. All other names are passed through unchanged, including
			// null.
			if (cipType == "STRING" || cipType == "BOOL")
				stType = "BYTE";
			else
				stType = cipType;
			return stType;
		}
	}
}
