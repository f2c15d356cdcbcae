/*
 * Imports Sercos III device description XML and turns Sercos parameter profiles and I/O
 * function-group data into the editor's parameter and channel records. Import clears the Sercos
 * III messages, reads a list of devices from the stream, and keeps them in the builder list only
 * when the message storage holds no Sercos III errors; GetDeviceDescription then writes the entry
 * at a given index to a stream through CreateLogicalDevice or CreateSlaveDevice.
 * ReadSercosSPDMLFile deserializes a profile file and passes each parameter through ReadParameters
 * and ReadParameter. ReadParameter packs phase writability, data kind and length into a Sercos
 * attribute word, which GetSercosAttributes decodes into writability flags, a PLC data type name
 * and a bit size. ReadIoFg fills a function-group item and its data from one I/O data object, and
 * messages go to the converter's message list when it exists, otherwise to the shared message
 * storage or a message dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditor;
using System.Xml;
using System.Xml.Serialization;

using PELTELOR.ElreVia.DeviceEditorSercos3.SPDML;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Represents a locally installed device description converter.
    /// It is used to import Sercos III device description files.
    /// </summary>
    /// <remarks>
    /// The IDeviceDescriptionConverter interface is defined in the DeviceObject assembly.
    /// </remarks>
    [TypeGuid("{4847EC7B-9354-4187-A77C-C5E839BC8F38}")]
    public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
    {
        #region private member
        private IBuilderStringRef _bsrSectionPhase2;
        private IBuilderStringRef _bsrSectionPhase3;
        private IBuilderStringRef _bsrSectionPhase4;
        private IBuilderStringRef _bsrSectionAvailParams;
        private IBuilderStringRef _bsrAvailParamsNumber;
        private IBuilderStringRef _bsrPhase2Number;
        private IBuilderStringRef _bsrPhase3Number;
        private IBuilderStringRef _bsrPhase4Number;
		

        private string _stTempPath;
        /// <summary>
        /// When true, ShowError suppresses its error dialog and Import skips its second clearing of
        /// the Sercos III message category; it has no effect while the message list is set.
        /// </summary>
        public bool _bReImportInProgress;
        #endregion private member

        /// <summary>
        /// the collection of conversion messages
        /// </summary>
        public List<ConverterMessage> Messages
        {
            // May be null; a null list switches ShowMessage, ShowError and Import to the shared
            // message storage and dialog path instead of collecting ConverterMessage entries.
            get { return _messages; }
        }

        /// <summary>
        /// Show the message in the main window
        /// </summary>
        /// <param name="stMessage">the message text</param>
        /// <param name="severity">the message type</param>
        internal void ShowMessage(string stMessage, DeviceDescriptionMessageSeverity severity)
        {
            // Without a collecting list the message is posted to the shared storage under the
            // Sercos III category, so it shows in the message view instead of being returned to
            // the caller.
            if (_messages == null)
            {
                Severity sev = Severity.Warning;
                // Maps Error and Information one to one; any other severity value keeps the
                // Warning default.
                switch (severity)
                {
                    case DeviceDescriptionMessageSeverity.Error:
                        sev = Severity.Error;
                        break;
                    case DeviceDescriptionMessageSeverity.Information:
                        sev = Severity.Information;
                        break;
                }

                Sercos3Message message = new Sercos3Message(stMessage, sev, System.Guid.Empty, 0);
                SystemInstances.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, message);
                return;
            }
            // With a list present, the severity is stored unchanged and the third ConverterMessage
            // argument is left empty.
            _messages.Add(new ConverterMessage(severity, stMessage, string.Empty));
        }

        /// <summary>
        /// Show the error message 
        /// </summary>
        /// <param name="stError">the error text</param>
        internal void ShowError(string stError)
        {
            // Without a list the error is shown in a dialog and is not added to the message
            // storage, so Import's error check does not see errors reported here.
            if (_messages == null)
            {
                // During a re-import the dialog is skipped, so the error is silently dropped on
                // this path.
                if (_bReImportInProgress == false)
                {
                    SystemInstances.MessageService.Error(stError, stError);
                }
            }
            else
            {
                // With a list present the error is only collected; no dialog appears.
                _messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, stError, string.Empty));
            }
        }

        /// <summary>
        /// Imports the specified fileName and writes converter messages in the
        /// message view.
        /// </summary>
        /// <param name="stream">Opened stream to import from</param>
        /// <param name="stStreamName">Name of the stream to be imported</param>
        /// <returns>true if successful, false otherwise</returns>
        /// <remarks>
        /// The Converter has to create a builder for each PLC on the device. The
        /// first builder will be accessible via the PrimaryDeviceDescription
        /// Property and the other via the other accessor methods.
        /// </remarks>
        public bool Import(Stream stream, string stStreamName)
        {
            // Old Sercos III messages must be cleared before reading, because the error check
            // after ReadSercos3XMLFile treats any Error in this category as a failed import.
            SystemInstances.MessageStorage.ClearMessages(Sercos3MessageCategory.Instance);

            // The "importing" information line is posted only on the storage path; a caller that
            // supplies a message list gets no such entry.
            if (_messages == null)
            {
                if (_bReImportInProgress == false)
                {
                    SystemInstances.MessageStorage.ClearMessages(Sercos3MessageCategory.Instance);
                }

                string stMessage = String.Format(strings.InformationImporting, stStreamName);
                ShowMessage(stMessage, DeviceDescriptionMessageSeverity.Information);
            }

            // clear any old builders
            _devdescbuilders.Clear();

			// Devices are read before the error check; the builder list was already cleared, so a
			// failed import leaves zero descriptions rather than the previous ones.
			List<Sercos3Device> devices= ReadSercos3XMLFile(stream,stStreamName);
            
            // check for errors
            IMessage[] errorMessages = SystemInstances.MessageStorage.GetMessages(Sercos3MessageCategory.Instance, Severity.Error);
            // Only Error messages in the shared storage under the Sercos III category count here;
            // errors appended to the message list via ShowError are not part of this check.
            if (errorMessages != null && errorMessages.Length > 0)
            {
                ShowError(strings.ErrorImportingFiles);
                return false;
            }

            // A null or empty device list still returns true, leaving DeviceDescriptionCount at
            // zero.
            if (devices != null && devices.Count > 0)
                _devdescbuilders.AddRange(devices);
            return true;
        }

        #region public methods (not part of the interface)
        /// <summary>
        /// Return the subdevice count
        /// </summary>
        public int DeviceDescriptionCount
        {
            get
            {
                // Counts the entries kept by the last Import, which is zero after a failed Import.
                return _devdescbuilders.Count;
            }
        }

        /// <summary>
        /// Return the Device description at the specified index.
        /// </summary>
        /// <param name="nIndex">
        /// integer value which is greater that -1 and less tham the 
        /// number of sub devices
        /// </param>
        /// <returns>an empty string</returns>
        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            // Valid indices run from 0 to DeviceDescriptionCount - 1; any other value throws
            // before a device is touched.
            if (nIndex < 0 || nIndex >= _devdescbuilders.Count)
            {
                throw new System.ArgumentOutOfRangeException("nIndex", nIndex, "Index out of range");
            }

            // The logical-device test comes first; every other entry is cast to Sercos3Device, and
            // that cast throws InvalidCastException if the entry is of another type.
            if (_devdescbuilders[nIndex] is Sercos3LogicalDevice)
            {
                CreateLogicalDevice(stream, (Sercos3LogicalDevice) _devdescbuilders[nIndex]);
				return string.Empty;
            }
            else
            {
                // The description is produced through the stream argument; both branches return an
                // empty string.
                CreateSlaveDevice(stream, (Sercos3Device ) _devdescbuilders[nIndex]);

                return "";
            }
        }
        #endregion public methods

        #region global helper functions
        public static string BuildArrayType(string stBaseType, int nLength)
        {
            // nLength 0 passes this check and yields an upper bound of -1, as in "std:ARRAY[0..-1]
            // OF BYTE".
            if (nLength < 0)
            {
                throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
            }
            // Bounds are zero-based, so nLength 4 with "BYTE" gives "std:ARRAY[0..3] OF BYTE".
            return String.Format("std:ARRAY[0..{0}] OF {1}", nLength - 1, stBaseType);
        }
        #endregion

        #region private helper functions

        #region specific helper

        private IBuilder2 CreateBuilder()
        {
            // The "as" cast returns null when the created instance does not implement IBuilder2,
            // so callers receive null rather than an exception in that case.
            return ComponentManager.Singleton.CreateInstance(GUID_DEVICEDESCRIPTIONBUILDER) as IBuilder2;
        }

        /// <summary>
        /// Gets the Sercos III Attributes according to the data type
        /// </summary>
        /// <param name="item"></param>
        private void GetSercosAttributes(IDNITEM item)
        {
            // Bits 30, 29 and 28 mark a parameter as not writable in phase 4, 3 and 2
            // respectively; a cleared bit makes that phase writable and also sets bIsWritable,
            // which this method never resets to false.
            uint value = item.ulSercosAttribute;

            if ((value & 0x40000000) != 0)
                item.bPhase4Writeable = false;
            else
            {
                item.bPhase4Writeable = true;
                item.bIsWritable = true;
            }

            if ((value & 0x20000000) != 0)
                item.bPhase3Writeable = false;
            else
            {
                item.bPhase3Writeable = true;
                item.bIsWritable = true;
            }

            if ((value & 0x10000000) != 0)
                item.bPhase2Writeable = false;
            else
            {
                item.bPhase2Writeable = true;
                item.bIsWritable = true;
            }
            // Format comes from bits 16-18 and basic type from bits 20-22; for example 0x70220000
            // gives format 2 and basic type 2, so the item becomes DINT with size 32 and is
            // writable in no phase.
            byte format = (byte)((value >> 16) & 7);
            byte basictype = (byte)((value >> 20) & 7);

            // Format 0 matches no case, so neither size nor type is changed; ReadParameter
            // produces format 0 for a length of 1 without "variable".
            switch (format)
            {
                // Format 1 sets a 16-bit size; basic type 0 leaves stDataType as it was, 1 or 3
                // give UINT and 2 gives INT.
                case 1://Binary Format 
                    item.ulSize = 16;
                    switch (basictype)
                    {
                        case 0://standard
                            {
                                break;
                            }
                        case 1:
                        case 3:
                            {
                                item.stDataType = "UINT";
                                break;
                            }
                        case 2:
                            {
                                item.stDataType = "INT";
                                break;
                            }
                    }
                    break;
                // Format 2 is 32-bit: basic types 0, 1 and 3 give UDINT, 2 gives DINT, 6 gives
                // REAL, and 4 or 5 keep the existing type while the size is still set to 32.
                case 2://UNSIGNED_DECIMAL
                    item.ulSize = 32;
                    switch (basictype)
                    {
                        case 0://standard
                        case 1://RealTimebitCapable:
                        case 3://RealTimeBitCapable with Bitoperations
                            {
                                item.stDataType = "UDINT";
                                break;
                            }
                        case 2://Signed Decimals= SIGNED_DECIMAL
                            {
                                item.stDataType = "DINT";
                                break;
                            }

                        case 4://Floaing Point IEEE 754:
                        case 5://RealTimebitCapable:
                            {
                                break;
                            }
                        case 6://FLOATING_POINT_IEEE:
                            {
                                item.stDataType = "REAL";
                                break;
                            }

                    }
                    break;
                // Format 3 mirrors format 2 at 64 bits, with ULINT, LINT or LREAL.
                case 3://UNSIGNED_DECIMAL
                    item.ulSize = 64;
                    switch (basictype)
                    {
                        case 0://standard
                        case 1://RealTimebitCapable:
                        case 3://RealTimeBitCapable with Bitoperations
                            {
                                item.stDataType = "ULINT";
                                break;
                            }
                        case 2://Signed Decimals= SIGNED_DECIMAL
                            {
                                item.stDataType = "LINT";
                                break;
                            }

                        case 4://Floaing Point IEEE 754:
                        case 5://RealTimebitCapable:
                            {
                                break;
                            }
                        case 6://FLOATING_POINT_IEEE:
                            {
                                item.stDataType = "LREAL";
                                break;
                            }

                    }
                    break;
                // Formats 4 to 7 have bit 18 set; ReadParameter sets that bit for a "variable"
                // length, so "1,variable" lands here and "2,variable", "4,variable" and
                // "8,variable" land in formats 5, 6 and 7.
                case 4://Text based parameters
                    switch (basictype)
                    {
                        case 0://standard
                        case 1://RealTimebitCapable:
                        case 3://RealTimeBitCapable with Bitoperations
                            {
                                item.stDataType = "ARRAY [0..9] OF BYTE";
                                item.ulSize = 80;
                                break;
                            }
                        case 2://Signed Decimals= SIGNED_DECIMAL
                            {
                                item.stDataType = "ARRAY [0..9] OF SINT";
                                item.ulSize = 80;
                                break;
                            }

                        // String types leave ulSize unchanged, unlike the fixed array cases, which
                        // set ten elements times the element width, here 80 bits.
                        case 4://Floaing Point IEEE 754:
                            {
                                item.stDataType = "STRING";
                                break;
                            }

                    }
                    break;
                case 5:
                    switch (basictype)
                    {
                        case 0://standard
                        case 1://RealTimebitCapable:
                        case 3://RealTimeBitCapable with Bitoperations
                            {
                                item.stDataType = "ARRAY [0..9] OF WORD";
                                // Ten 16-bit elements give 160 bits.
                                item.ulSize = 160;
                                break;
                            }
                        case 2://Signed Decimals= SIGNED_DECIMAL
                            {
                                item.stDataType = "ARRAY [0..9] OF INT";
                                item.ulSize = 160;
                                break;
                            }

                        case 4://Floaing Point IEEE 754:
                            {
                                item.stDataType = "WSTRING";
                                break;
                            }

                    }
                    break;
                case 6://UNSIGNED_DECIMAL
                    switch (basictype)
                    {
                        case 0://standard
                        case 1://RealTimebitCapable:
                        case 3://RealTimeBitCapable with Bitoperations
                            {
                                item.stDataType = "ARRAY [0..9] OF DWORD";
                                // Ten 32-bit elements give 320 bits; the LREAL array case below
                                // leaves ulSize unchanged.
                                item.ulSize = 320;
                                break;
                            }
                        case 2://Signed Decimals= SIGNED_DECIMAL
                            {
                                item.stDataType = "ARRAY [0..9] OF DINT";
                                item.ulSize = 320;
                                break;
                            }

                        case 4://Floaing Point IEEE 754:
                        case 5://RealTimebitCapable:
                            {
                                break;
                            }
                        case 6://FLOATING_POINT_IEEE:
                            {
                                item.stDataType = "ARRAY [0..9] OF LREAL";
                                break;
                            }

                    }
                    break;
                // Format 7 has only the LWORD and LINT arrays of 640 bits; other basic types leave
                // the item untouched.
                case 7://UNSIGNED_DECIMAL
                    {

                        switch (basictype)
                        {
                            case 0://standard
                            case 1://RealTimebitCapable:
                            case 3://RealTimeBitCapable with Bitoperations
                                {
                                    item.stDataType = "ARRAY [0..9] OF LWORD";
                                    item.ulSize = 640;
                                    break;
                                }
                            case 2://Signed Decimals= SIGNED_DECIMAL
                                {
                                    item.stDataType = "ARRAY [0..9] OF LINT";
                                    item.ulSize = 640;
                                    break;
                                }
                        }

                        break;
                    }
            }
        }

        private void ReadParameter(ParameterType param, Sercos3Module device)
        {
            // A parameter without a Data element is skipped entirely and nothing is added to the
            // device.
            if (param.Data != null)
            {
                IDNITEM parameter = new IDNITEM();
                parameter.bIsReadable = true;
                // Bits 28-30 start set, so every phase counts as not writable until a listed
                // writeable phase clears its bit below.
                parameter.ulSercosAttribute |= 0x70000000;
                if (param.Properties != null)
                {
                    if (param.Properties.cylic != null)
                    {
                        parameter.bIsMappable = (bool)param.Properties.cylic.realtimebit;
                    }

                    // Each listed phase clears the matching not-writable bit and sets the flags
                    // directly, so writability is known even when no DataType leads to
                    // GetSercosAttributes.
                    if (param.Properties.writeable != null && param.Properties.writeable.Phase != null)
                    foreach (PhaseType phase in param.Properties.writeable.Phase)
                    {
                        try
                        {
                            uint PhaseIdentifier;

                            // A non-numeric identifier leaves PhaseIdentifier at 0, which matches
                            // no case, so that phase is ignored; only 2, 3 and 4 are recognised.
                            uint.TryParse(phase.PhaseIdentifier, out PhaseIdentifier);
                            switch (PhaseIdentifier)
                            {
                                case 2:
                                    parameter.bPhase2Writeable = true;
                                    parameter.bIsWritable = true;
                                    parameter.ulSercosAttribute = parameter.ulSercosAttribute & ~((uint)0x1 << 28);
                                    break;
                                case 3:
                                    parameter.bPhase3Writeable = true;
                                    parameter.bIsWritable = true;
                                    parameter.ulSercosAttribute = parameter.ulSercosAttribute & ~((uint)0x1 << 29);
                                    break;
                                case 4:
                                    parameter.bPhase4Writeable = true;
                                    parameter.bIsWritable = true;
                                    parameter.ulSercosAttribute = parameter.ulSercosAttribute & ~((uint)0x1 << 30);
                                    break;
                            }
                        }
                        catch { }

                    }
                }

                // The EIDN is parsed from the IDN text, which also serves as the display name when
                // the profile gives no Name.
                parameter.EIDN.Parse(param.Data.IDN);
                if (param.Data.Name == null)
                {
                    parameter.stName = param.Data.IDN;
                }
                else
                {
                    parameter.stName = param.Data.Name;
                }

                if (param.Data.DataType != null)
                {
                    string DataTypeString = "";

                    // The serializer delivers untyped element content as an XmlNode array; only
                    // the text of the first node is used, and any other shape leaves the type
                    // string empty.
                    if ((param.Data.DataType is XmlNode[]))
                    {
                        XmlNode[] node = (XmlNode[])param.Data.DataType;
                        if (node.Length > 0)
                        {
                            DataTypeString = node[0].InnerText;
                        }
                    }

                    // BINARY adds no bits, so the basic type stays 0; this assignment leaves the
                    // word unchanged.
                    if (DataTypeString == "BINARY")
                    {
                        parameter.ulSercosAttribute = parameter.ulSercosAttribute;//Kein extra Bit für Binary Format! (1 << 24);
                    }
                    // The data kind is encoded in bits 20-22: unsigned decimal 1, signed decimal
                    // 2, hexadecimal 3 and text 4, which GetSercosAttributes reads back as the
                    // basic type.
                    if (DataTypeString == "UNSIGNED DECIMAL")
                    {
                        parameter.ulSercosAttribute |= (uint)1 << 20;
                    }
                    if (DataTypeString == "SIGNED DECIMAL")
                    {
                        parameter.ulSercosAttribute |= ((uint)1 << 21);
                    }
                    if (DataTypeString == "HEXADECIMAL" || DataTypeString == "HEX")
                    {
                        parameter.ulSercosAttribute |= ((uint)1 << 20) | ((uint)1 << 21);
                    }
                    if (DataTypeString == "TEXT")
                    {
                        parameter.ulSercosAttribute |= ((uint)1 << 22);
                    }
                    // Length is only evaluated when a DataType is present, because the whole
                    // length block sits inside that branch.
                    if (param.Data.Length != null)
                    {
                        string[] lengthArray = new string[0];
                        try
                        {
                            // Length is read as "size[,variable]", such as "4" or "2,variable"; a
                            // string without a comma gives a single element.
                            lengthArray = param.Data.Length.Split(',');
                        }
                        catch { }

                        if (lengthArray.Length > 0)
                        {
                            uint ilength;

                            try
                            {
                                // An unparseable size leaves ilength at 0, which matches no case
                                // and adds no format bits.
                                uint.TryParse(lengthArray[0], out ilength);
                                if (lengthArray.Length == 2)
                                {
                                    // A second part containing "VARIABLE" in any casing sets bit
                                    // 18, moving the format into the list/array range 4-7.
                                    if (lengthArray[1].ToUpperInvariant().Contains("VARIABLE"))
                                    {
                                        parameter.ulSercosAttribute |= (uint)1 << 18;
                                    }
                                }
                                // Byte length becomes format bits 16-17: 1 byte adds nothing, 2
                                // bytes give 1, 4 bytes give 2 and 8 bytes give 3; other lengths
                                // add nothing.
                                switch (ilength)
                                {
                                    case 1:
                                        // Kein extra Bit für 8 Bit! (1 << 24);
                                        parameter.ulSercosAttribute = parameter.ulSercosAttribute;
                                        break;
                                    case 2:
                                        parameter.ulSercosAttribute |= (uint)1 << 16;
                                        break;
                                    case 4:
                                        parameter.ulSercosAttribute |= (uint)1 << 17;
                                        break;
                                    case 8:
                                        // For example "8" with "SIGNED DECIMAL" sets bits 16, 17
                                        // and 21, which GetSercosAttributes decodes as format 3,
                                        // basic type 2, LINT of 64 bits.
                                        parameter.ulSercosAttribute |= ((uint)1 << 16) + (uint)((uint)1 << 17);
                                        break;
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    // Decoding runs only when a DataType was present, so parameters without one
                    // keep only the phase flags set above and no size or type.
                    GetSercosAttributes(parameter);
                }
                // Scaling text is stored as the dimension unchanged.
                if (param.Data.Scaling != null)
                {
                    parameter.stDimension = param.Data.Scaling;
                }
                if (param.Data.Default != null)
                {
                    // Default, Maximum and Minimum use the same first-node text extraction as
                    // DataType; values not delivered as XmlNode arrays are ignored.
                    if ((param.Data.Default is XmlNode[]))
                    {
                        XmlNode[] node = (XmlNode[])param.Data.Default;
                        if (node.Length > 0)
                        {
                            parameter.stDefault = node[0].InnerText;
                        }
                    }
                }
                if (param.Data.Maximum != null)
                {
                    if ((param.Data.Maximum is XmlNode[]))
                    {
                        XmlNode[] node = (XmlNode[])param.Data.Maximum;
                        if (node.Length > 0)
                        {
                            parameter.stMaximum = node[0].InnerText;
                        }
                    }
                }
                if (param.Data.Minimum != null)
                {
                    if ((param.Data.Minimum is XmlNode[]))
                    {
                        XmlNode[] node = (XmlNode[])param.Data.Minimum;
                        if (node.Length > 0)
                        {
                            parameter.stMinimum = node[0].InnerText;
                        }
                    }
                }
                // The parameter is appended even when DataType, Length or the phase list could not
                // be read.
                device._AvailableParams.Add(parameter);
            }
        }

        private void ReadParameters(ProfileElement profileelement, Sercos3Module device)
        {
            if (profileelement.Items != null)
            {
                // Only ParameterType items are read; other item kinds in the profile element are
                // skipped.
                for (int i = 0; i < profileelement.Items.Length; i++)
                {
                    if (profileelement.Items[i] is ParameterType)
                    {
                        ParameterType param = (ParameterType)profileelement.Items[i];
                        ReadParameter(param, device);
                    }
                }
            }
        }

        private string ByteArrayToString(byte[] byData)
        {
            string tmpString = String.Empty;
            // Each byte becomes two lowercase hex digits, so { 0x0A, 0xFF } gives "0aff"; an empty
            // array gives an empty string.
            for (int j = 0; j < byData.Length; j++)
            {
                tmpString += byData[j].ToString("x").PadLeft(2, '0');
            }
            return tmpString;
        }

        private void ReadSercosSPDMLFile(string fsName, Sercos3Module device)
        {
            System.IO.Stream fstr = null;
            try
            {
                // ".xml" is appended when the lowercased name does not contain it anywhere, so
                // "profile" becomes "profile.xml" while "Profile.XML" stays as it is.
                if (!fsName.ToLowerInvariant().Contains(".xml"))
                {
                    fsName += ".xml";
                }
                // A missing file leaves the stream null, so the method returns without reading and
                // without a message.
                if (File.Exists(fsName))
                {
                    fstr = File.OpenRead(fsName);
                }

                if (fstr != null)
                {
                    XmlTextReader reader = new XmlTextReader(fstr);
                    // With no resolver the reader does not fetch external resources such as DTDs
                    // referenced by the file.
                    reader.XmlResolver = null;
                    XmlSerializer serial = new XmlSerializer(typeof(SERCOSIIIProfileType));
                    SERCOSIIIProfileType profile = null;

                    // A root element that does not match SERCOSIIIProfileType skips
                    // deserialization without any message; only a failure during deserialization
                    // reports NotSercos3XML.
                    if (serial.CanDeserialize(reader))
                    {
                        try
                        {
                            profile = (SERCOSIIIProfileType)serial.Deserialize(reader);
                        }
                        catch
                        {
                            ShowError(fsName + ":" + strings.NotSercos3XML);
                        }
                    }
                    if (profile != null)
                    {
                        foreach (ProfileElement profileelement in profile.ProfileElement)
                        {
                            // Each profile element is read in its own try, so a failure in one
                            // element drops only the parameters not yet added from that element
                            // and the next element is still read.
                            try
                            {
                                ReadParameters(profileelement, device);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch
            {
            }
            // The outer catch swallows every exception, so execution always reaches this close
            // when a stream was opened.
            if (fstr != null)
            {
                fstr.Close();
            }
        }

        private void ReadIoFg(DataObject iofgdata, FunctionGroupItem fgroupItem, FunctionGroupData fdata)
        {
            // Tracks whether the function-group item already has an EIDN, so the IDN takes
            // priority, then the quantity IDN, then the width IDN.
            bool fg_idn_set = false;

            if (iofgdata != null)
            {
                if (!String.IsNullOrEmpty(iofgdata.IDN))
                {
                    fgroupItem.EIDN = new EIDN();
                    fgroupItem.EIDN.Parse(iofgdata.IDN);
                    // The item's EIDN has its uiSE cleared, while fdata.EIDN keeps the parsed
                    // value in full.
                    fgroupItem.EIDN.uiSE = 0;
                    fdata.EIDN.Parse(iofgdata.IDN);
                    fg_idn_set = true;
                }

                if (iofgdata.QuantityCompatibility != null)
                {
                    // Only the first quantity entry sets the channel count; a non-null but empty
                    // array throws IndexOutOfRangeException here.
                    DataObjectQuantity q = iofgdata.QuantityCompatibility[0];
                    fdata.uiChannelNbr = (UInt16)q.Value;
                    if (!String.IsNullOrEmpty(q.IDN))
                    {
                        fdata.QuantityEIDN = new EIDN();
                        // The quantity and width EIDNs have uiSI cleared, unlike the item EIDN,
                        // which has uiSE cleared.
                        fdata.QuantityEIDN.Parse(q.IDN);
                        fdata.QuantityEIDN.uiSI = 0;
                    }

                    if (!fg_idn_set && !String.IsNullOrEmpty(q.IDN))
                    {
                        fgroupItem.EIDN = new EIDN();
                        fgroupItem.EIDN.Parse(q.IDN);
                        fgroupItem.EIDN.uiSE = 0;
                        fg_idn_set = true;
                    }
                }

                if (iofgdata.WidthCompatibility != null)
                {
                    // Only the first width entry sets the channel width, with the same non-empty
                    // requirement as the quantity array.
                    DataObjectWidth w = iofgdata.WidthCompatibility[0];
                    fdata.uiChannelWidth = (UInt16)w.Value;
                    if (!String.IsNullOrEmpty(w.IDN))
                    {
                        fdata.WidthEIDN = new EIDN();
                        fdata.WidthEIDN.Parse(w.IDN);
                        fdata.WidthEIDN.uiSI = 0;
                    }

                    if (!fg_idn_set && !String.IsNullOrEmpty(w.IDN))
                    {
                        fgroupItem.EIDN = new EIDN();
                        fgroupItem.EIDN.Parse(w.IDN);
                        fgroupItem.EIDN.uiSE = 0;
                        fg_idn_set = true;
                    }
                }

                if (iofgdata.ChannelName != null)
                {
                    // Names are capped at the channel count: 8 names with 4 channels keep the
                    // first 4, while 3 names with 4 channels keep all 3; the count is whatever
                    // fdata held when no quantity was given.
                    if (iofgdata.ChannelName.Length > fdata.uiChannelNbr)
                    {
                        for (int id = 0; id < fdata.uiChannelNbr; id++)
                        {
                            fdata.liChannelNames.Add(iofgdata.ChannelName[id]);
                        }
                    }
                    else
                    {
                        fdata.liChannelNames.AddRange(iofgdata.ChannelName);
                    }
                }

                // The Specified flag marks that the optional value was present in the XML; both
                // configuration flags receive the same value.
                if (iofgdata.ConfigurableOutsideContainerSpecified)
                {
                    fdata.bConfigurableAsCC = iofgdata.ConfigurableOutsideContainer;
                    fdata.bConfigurableOutsideContainer = iofgdata.ConfigurableOutsideContainer;
                }

                if (iofgdata.WidthCompatibility != null && iofgdata.QuantityCompatibility != null)
                {
                    // The loop runs up to the longer array, but the check below creates an entry
                    // only for indices present in both, so 3 widths and 2 quantities yield 2
                    // entries.
                    int nMulticount = iofgdata.WidthCompatibility.Length > iofgdata.QuantityCompatibility.Length ? iofgdata.WidthCompatibility.Length : iofgdata.QuantityCompatibility.Length;

                    for (int ic = 0; ic < nMulticount; ic++)
                    {
                        // The name index restarts at 0 for each entry, so with quantities { 2, 4 }
                        // and names a..e the first entry gets a, b and the second a, b, c, d.
                        int iChannel = 0;
                        if (iofgdata.WidthCompatibility.Length > ic && iofgdata.QuantityCompatibility.Length > ic)
                        {
                            MultipleChannel mc = new MultipleChannel();
                            mc.uiChannelNbr = (UInt16)iofgdata.QuantityCompatibility[ic].Value;
                            mc.uiChannelWidth = (UInt16)iofgdata.WidthCompatibility[ic].Value;

                            if (iofgdata.ChannelName != null)
                            {
                                for (int ichannelname = 0; ichannelname < mc.uiChannelNbr; ichannelname++)
                                {
                                    // When there are fewer names than channels, the entry simply
                                    // gets fewer names.
                                    if (iofgdata.ChannelName.Length > iChannel)
                                    {
                                        mc.liChannelNames.Add(iofgdata.ChannelName[iChannel]);
                                        iChannel++;
                                    }
                                }
                            }

                            // Every compatibility entry receives the same unique name and global
                            // conditions.
                            if (iofgdata.UniqueName != null && !String.IsNullOrEmpty(iofgdata.UniqueName.Value))
                            {
                                mc.stUniqueName = iofgdata.UniqueName.Value;
                                if (!String.IsNullOrEmpty(iofgdata.UniqueName.GlobalCondition))
                                {
                                    // Conditions are comma separated and trimmed, so "A, B" gives
                                    // "A" and "B"; an empty part such as in "A,,B" is kept as an
                                    // empty string.
                                    string[] globalConditions = iofgdata.UniqueName.GlobalCondition.Split(',');
                                    foreach (string globToAdd in globalConditions)
                                    {
                                        mc.liGlobalConditions.Add(globToAdd.Trim());
                                    }
                                }
                            }

                            fdata.liMultipleChannels.Add(mc);
                        }
                    }
                }
            

                // Multiplicity entries are appended after the compatibility-derived ones; an entry
                // lacking either Quantity or Width is skipped.
                if (iofgdata.Multiplicity != null)
                {
                    foreach (DataObjectMultiplicity m in iofgdata.Multiplicity)
                    {
                        if ((m.Quantity != null) && (m.Width != null))
                        {
                            MultipleChannel mc = new MultipleChannel();
                            mc.uiChannelNbr = (UInt16)m.Quantity.Value;
                            mc.uiChannelWidth = (UInt16)m.Width.Value;

                            if (m.ChannelName != null)
                            {
                                // Unlike the compatibility path, all channel names of the entry
                                // are taken without capping at the channel count.
                                mc.liChannelNames.AddRange(m.ChannelName);
                            }
                            if (m.UniqueName != null && !String.IsNullOrEmpty(m.UniqueName.Value))
                            {
                                mc.stUniqueName = m.UniqueName.Value;

                                if (!String.IsNullOrEmpty(m.UniqueName.GlobalCondition))
                                {
                                    string[] globalConditions = m.UniqueName.GlobalCondition.Split(',');
                                    foreach (string globToAdd in globalConditions)
                                    {
                                        mc.liGlobalConditions.Add(globToAdd.Trim());
                                    }
                                }
                            }

                            fdata.liMultipleChannels.Add(mc);
                        }
                    }
                }

                
            }
        }

        #endregion specific helper

        #endregion private helper functions
    }
}
