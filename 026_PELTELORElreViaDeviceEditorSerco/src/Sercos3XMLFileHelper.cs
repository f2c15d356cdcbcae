/*
 * Reads a vendor-specific SDDML device description from the XML file attached to a device and
 * turns its parameter descriptions into SercosPropritaryParameterSet objects with default byte
 * buffers. ReadPropritaryParameters opens the file and deserializes it once with a shared
 * serializer. It then finds the subdevices whose labels, IO module names or IO function group
 * types match the device name, and calls GetPropritaryParameters and GetVendorRecommondation for
 * them. Those two walk the bit descriptions through ReadBitDescription and ReadSercosData, which
 * parse the text values with ReadSercosDataFormat, GetValue, HexStringToBytes and GetEIDNList, and
 * write initial values into each set's default data at bit-derived offsets. Results collect in one
 * shared parameter list, global conditions and SCP codes are gathered in the same pass, and parse
 * problems go to the message storage instead of being thrown.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using System.Collections;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
#endregion

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	#region Sercos3XMLFileHelper

	/// <summary>
	/// The helper class for reading parameter from Vendor propritary xml file
	/// </summary>	
	internal class Sercos3XMLFileHelper
	{
		/// <summary>
		/// Single XmlSerializer for the SDDML Device root, created on first use and shared by all
		/// instances. Serializers built with attribute overrides are not cached by the framework,
		/// so holding one in a Lazy avoids generating a new one for every read. The overrides make
		/// the serializer skip the listed members, so those XML items are never filled in during
		/// deserialization.
		/// </summary>
		internal static readonly Lazy<XmlSerializer> S_DeviceSerializer = new Lazy<XmlSerializer>(() =>
		{
			XmlAttributes ignore = new XmlAttributes { XmlIgnore = true };
			XmlAttributeOverrides isDevice = new XmlAttributeOverrides();
			// Each Add marks one member of an SDDML type as ignored; adding another member here
			// removes it from what the file can set.
			isDevice.Add(typeof(SDDML.IOFGType), "IO_type", ignore);
			isDevice.Add(typeof(SDDML.DataObject), "Quantity", ignore);
			isDevice.Add(typeof(SDDML.DataObject), "Width", ignore);
			isDevice.Add(typeof(SDDML.SubDeviceType), "SCP", ignore);
			return new XmlSerializer(typeof(SDDML.Device), isDevice);
		});

		/// <summary>
		/// Stream opened by OpenXMLFile and closed in the finally block of
		/// ReadPropritaryParameters; it is only used while the file is being deserialized.
		/// </summary>
		private Stream _stream;	

		/// <summary>
		/// Device whose DeviceInfo supplies both the attached XML file and the name that the file's
		/// entries are matched against.
		/// </summary>
		private IDeviceObject _device;

		/// <summary>
		/// Set once opening the file throws, so later reads neither retry the open nor repeat the
		/// error message.
		/// </summary>
		private bool _bFileMissing;
		
		/// <summary>
		/// Shared result list. Every public read method adds to this same instance and returns it,
		/// so callers see later changes; bClear and ReadPropritaryParameters decide when it is
		/// emptied.
		/// </summary>
		private List<SercosPropritaryParameterSet> _parameters = new List<SercosPropritaryParameterSet>();

		/// <summary>
		/// Conditions from the file's GlobalCondition section, rebuilt for each matching subdevice
		/// before its parameters are read, so ReadBitDescription can resolve condition names
		/// against them.
		/// </summary>
		private List<Condition> _globalConditions = new List<Condition>();

		/// <summary>
		/// Distinct SCP codes collected from every subdevice that has SCP compatibility data;
		/// duplicates are filtered with Contains.
		/// </summary>
		private List<uint> _scpTypes = new List<uint>();

		/// <summary>
		/// Deserialized file root. While it is null, each ReadPropritaryParameters call tries to
		/// read the file again; once set, later calls return the cached list without reading.
		/// </summary>
		private SDDML.Device _sercosdevice;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="device"></param>
		public Sercos3XMLFileHelper(IDeviceObject device)
		{
			// Nothing is read here; the file is opened only when ReadPropritaryParameters or one
			// of the SCP properties is first used.
			_device = device;
		}

		#region XML File Handling

		/// <summary>
		/// Open the xml file
		/// </summary>	
		private void OpenXMLFile()
		{
			// Without a device or its device info there is no file to look up, and the stream
			// stays unset.
			if (_device != null)
			{
				if (_device.DeviceInfo != null)
				{
					// Looks up the common XML file among the device's additional files by its
					// constant key; a null entry means the device has no such file and nothing is
					// opened.
					PELTELOR.ElreVia.DeviceObject.IRepositoryFileReference file = _device.DeviceInfo.AdditionalFiles[Sercos3Constants.FILEKEY_COMMON_XML];
					if (file != null)
					{
					    try
					    {
					        // After a failed open this flag skips any further attempt.
					        if (!_bFileMissing)
					        {
					            _stream = file.OpenFileStream();
					        }
					    }
					    catch 
					    {
					        // A failing open is reported once through the message service and
					        // recorded in _bFileMissing; the exception is not passed on, so
					        // callers just see no stream.
					        SystemInstances.MessageService.Error(strings.ErrorXMLFileNotFound,"ErrorXMLFileNotFound");
					        _bFileMissing = true;
					    }

					}
				}
			}
		}

        /// <summary>
		/// Close the xml file
		/// </summary>	
		private void CloseXMLFile()
		{
			// Closes the stream opened by OpenXMLFile; a null stream means no file was opened.
			if (_stream != null)
				_stream.Close();
		}

		#endregion

		#region Parameter from Inclusion List

		/// <summary>
		/// Collects the vendor recommendations of one subdevice into the shared parameter list and
		/// returns it. Two element kinds are read: full VendorRecommendationType entries, whose bit
		/// descriptions go through ReadBitDescription, and simple ones, whose values are parsed
		/// here through ReadSercosData. Only entries flagged HastobeWritten become parameter sets.
		/// With bClear false, the results are appended after what GetPropritaryParameters already
		/// put in the list.
		/// </summary>
		public List<SercosPropritaryParameterSet> GetVendorRecommondation(SDDML.SubDeviceType subdevice, bool bClear)
		{
			// A null subdevice, or one with neither Items nor VendorRecommandation, returns the
			// list untouched, without clearing it even when bClear is true.
			if (subdevice == null)
				return _parameters;
			if ((subdevice.Items == null || subdevice.Items.Length == 0) && subdevice.VendorRecommandation == null)
				return _parameters;
			if (bClear)
				_parameters.Clear();
			SDDML.VendorRecommendationType[] vendorRecommandations;
			// Items can mix both recommendation kinds with other objects; they are sorted into
			// these two lists by runtime type.
			ArrayList tmpRecommanded = new ArrayList();
			ArrayList tmpSimpleRecommanded = new ArrayList();
			if (subdevice.Items != null)
			{
				foreach (Object obj in subdevice.Items)
				{
					if (obj is SDDML.VendorRecommendationType)
						tmpRecommanded.Add(obj);
					if (obj is SDDML.VendorRecommendationTypeSimple)
						tmpSimpleRecommanded.Add(obj);
				}
			}
			// Full recommendations found in Items take precedence, and the VendorRecommandation
			// array is used only when Items holds none. Example: Items with two
			// VendorRecommendationType entries means VendorRecommandation is ignored entirely.
			if (tmpRecommanded.Count > 0)
			{
				vendorRecommandations = new SDDML.VendorRecommendationType[tmpRecommanded.Count];
				tmpRecommanded.CopyTo(vendorRecommandations);
			}
			else
				vendorRecommandations = subdevice.VendorRecommandation;
			// read the vendor recommandation element
			if (vendorRecommandations != null)
			{
				for (int i = 0; i < vendorRecommandations.Length; i++)
				{
					SDDML.VendorRecommendationType vendorRecommandation = vendorRecommandations[i];
					SDDML.VendorRecommendationTypeIDN idn = vendorRecommandation.IDN;
					if (idn != null)
					{
						// An entry becomes a parameter set only when it names an IDN and must be
						// written.
						if (idn.IDN != null && idn.HastobeWritten)
						{
							SercosPropritaryParameterSet recommanded = new SercosPropritaryParameterSet();
							uint uiLength = 0;
							bool bCreateLengthFromBit = false;
							{
								// The set has no declared length here, so its byte buffers are
								// sized from the bit descriptions as ReadBitDescription reads
								// them.
								bCreateLengthFromBit = true;

								recommanded.EIDN = new EIDN();
								recommanded.EIDN.Parse(idn.IDN);
								recommanded.bEditable = idn.Editable;
								// Visibility follows editability: a recommended IDN the user
								// cannot edit is also hidden.
								recommanded.bVisible = recommanded.bEditable;
								recommanded.bIsProcedureCommand = idn.ProcedureCommand;
								// The phase keeps its default unless the file specifies a
								// recommended minimum phase.
								if (idn.RecommendedMinimumPhaseSpecified)
									recommanded.uiPhase = (uint)idn.RecommendedMinimumPhase;
								// Procedure commands carry no data, so their bit descriptions are
								// not read and no buffers are sized for them here.
								if (!recommanded.bIsProcedureCommand)
								{
									foreach (Object obj in idn.Items)
									{
										// Each item may be a bit section or a bit description; the
										// conditions declared on the IDN are passed down so
										// possible values can resolve their condition names.
										ReadBitDescription(obj, null, ref recommanded, ref uiLength, ref bCreateLengthFromBit, idn.Condition);
									}
								}								
								_parameters.Add(recommanded);
							}
						}
					}
				}
			}
			// Simple recommendations are always hidden and read-only; each ValueDescription entry
			// of one becomes one parameter.
			foreach (SDDML.VendorRecommendationTypeSimple vendorSimpleRecommandation in tmpSimpleRecommanded)
			{
				if (vendorSimpleRecommandation.HastobeWritten)
				{
					SercosPropritaryParameterSet paramset = new SercosPropritaryParameterSet();
					uint uiLength = 0;
					// Simple entries have no declared length, so the buffers are always grown from
					// the bit positions of their values.
					bool bCreateLengthFromBit = true;
					{
						paramset.EIDN = new EIDN();
						paramset.EIDN.Parse(vendorSimpleRecommandation.IDN);
						paramset.bEditable = false;
						paramset.bVisible = false;
						paramset.bIsProcedureCommand = vendorSimpleRecommandation.ProcedureCommand;
						// The phase is taken unconditionally here, unlike for full
						// recommendations.
						paramset.uiPhase = (uint)vendorSimpleRecommandation.Phase;

						if (!paramset.bIsProcedureCommand)
						{
							uiLength = 0;
							if (vendorSimpleRecommandation.ValueDescription != null)
							{
								foreach (SDDML.BitDescriptionTypeSimple bitDescritionTypeSimpe in vendorSimpleRecommandation.ValueDescription)
								{
									SercosPropritaryParameter item = new SercosPropritaryParameter();
									// Values without a name are shown as Value.
									if (!string.IsNullOrEmpty(bitDescritionTypeSimpe.Name))
										item.stParameterName = bitDescritionTypeSimpe.Name;
									else
										item.stParameterName = "Value";
									// Bit offset from the start of the IDN data: ByteOffset 2 and
									// BitOffset 3 give 2 * 8 + 3 = 19.
									item.uiOffset = (uint)bitDescritionTypeSimpe.ByteOffset;
									item.uiOffset = item.uiOffset * 8 + (uint)bitDescritionTypeSimpe.BitOffset;
									item.bIsBigEndian = bitDescritionTypeSimpe.IsBigEndian;
									item.bVisible = false;
									bool bArrayUsed = false;
									bool bStringUsed = false;
									bool bEIDN = false;
							
									// Holds the parsed value; its endianness must be set before
									// ReadSercosData, which reverses the bytes for big-endian
									// values.
									PossibleValue pospossibleValue = new PossibleValue();
									pospossibleValue.bIsBigEndian = bitDescritionTypeSimpe.IsBigEndian;
									// No bit description is passed, so no minimum or maximum is
									// read. ReadSercosData sets item.uiBitSize from the parsed
									// byte count and reports through the flags whether the value
									// is text, bytes or an IDN list.
									ReadSercosData(bitDescritionTypeSimpe.Value, bitDescritionTypeSimpe.SERCOSDataLength, bitDescritionTypeSimpe.SERCOSDataFormat, null, pospossibleValue, item, out bArrayUsed, out bStringUsed, out bEIDN);

									// uiLength is the highest bit end seen so far. Example: a
									// value at bit 0 parsed from 1,2 as an Octet2List gives 4
									// bytes, uiBitSize 32, uiLength 32 and 4-byte buffers. A text
									// or IDN value leaves uiBitSize at 0, so only its offset
									// counts toward the length.
									if (bCreateLengthFromBit)
									{
										if (item.uiOffset + item.uiBitSize > uiLength)
											uiLength = item.uiOffset + item.uiBitSize;
										// Rounds bits up to whole bytes: 23 bits give (23 + 7) / 8
										// = 3 bytes.
										uint stIdnLength = (uiLength + 7) / 8;
										paramset.uiByteLength = stIdnLength;
										if (paramset.byConfigData == null)
										{
											paramset.byConfigData = new byte[stIdnLength];
											paramset.byDefData = new byte[stIdnLength];
										}
										else
										{
											// Growing copies the existing bytes to the start of
											// the larger buffers, so defaults written for earlier
											// values stay in place; uiLength never shrinks, so the
											// new buffers are never smaller than the old ones.
											byte[] bytes = new byte[stIdnLength];
											byte[] bytesDef = new byte[stIdnLength];
											paramset.byConfigData.CopyTo(bytes, 0);
											paramset.byDefData.CopyTo(bytesDef, 0);
											paramset.byConfigData = bytes;
											paramset.byDefData = bytesDef;
										}
									}
									// The item's DataType is read before stDatatype is set below,
									// and it is the type used for the default write.
									DataType type = item.DataType;
									// The label is Byte for exactly 8 bits and BitArea otherwise;
									// a string or IDN value replaces it below.
									if (item.uiBitSize == 8)
                                        item.stDatatype = "Byte";
									else
                                        item.stDatatype = "BitArea";
									if (bStringUsed)
									{
                                        // Text is written into the default data starting at the
                                        // byte that holds the value's first bit, e.g. bit 19
                                        // starts at byte 2.
                                        PrmDataUtil.SetValueAsString(paramset.byDefData, item.uiOffset / 8, type, pospossibleValue.stEnumString);
										item.stDatatype = "String";
									}
									else if (bArrayUsed)
									{
                                        PrmDataUtil.SetValueAsArray(paramset.byDefData, item.uiOffset / 8, type, pospossibleValue.abyValue);
									}
									else if (bEIDN)
									{
										// Besides being written into the default data, an IDN list
										// is remembered on the set by its raw text and byte
										// offset.
										item.stDatatype = "EIDN";
										paramset.stEIDNList = bitDescritionTypeSimpe.Value;
										paramset.uiEIDNOffset = item.uiOffset / 8;
										// Each IDN is written as a 4-byte DWORD, one after
										// another: a list of three starting at byte 4 fills bytes
										// 4 to 15.
										for (int i = 0; i < pospossibleValue.liEIDN.Count; i++)
										{
											type = new DataType("DWORD", 4, false);
											PrmDataUtil.SetValue(paramset.byDefData, item.uiOffset / 8 + i * 4, type, pospossibleValue.liEIDN[i].eidn.Bin);
										}
									}
									else
									{
                                        // Plain numbers are written with the value's own byte
                                        // order flag.
                                        PrmDataUtil.SetValue(paramset.byDefData, (item.uiOffset / 8), type, pospossibleValue.lEnumValue, bitDescritionTypeSimpe.IsBigEndian);
									}
									paramset.Parameters.Add(item);
								}
							}
						}
					}
					// Procedure commands are added as well, just without parameters.
					_parameters.Add(paramset);
				}
			}
			return _parameters;
		}

        /// <summary>
        /// Converts one possible value's text into the forms the callers use: raw bytes in
        /// abyValue, a number in lEnumValue, a string, or an IDN list. The SERCOS data length picks
        /// the element size of 1, 2, 4 or 8 bytes and whether the text is a comma list; the format
        /// picks the parser. When a bit description is given, its Minimum and Maximum are parsed
        /// the same way into lMinimum and lMaximum. The three out flags tell the caller which kind
        /// of value was produced.
        /// </summary>
        private static void ReadSercosData(string stValue, SDDML.SERCOSDataLength dataLength, SDDML.SERCOSDataFormat dataFormat,
            SDDML.BitDescriptionType bitDescription, PossibleValue possibleValue, SercosPropritaryParameter item, out bool bArrayUsed, out bool bStringUsed, out bool bIsEIDN)
        {
            bArrayUsed = false;
            bStringUsed = false;
            bIsEIDN = false;
            byte[] values = null;
            bool bError = false;
            // Limits are read only for numeric formats; an Octet2 Hex value gets no limits, while
            // Octet2 SignedDecimal does.
            if (bitDescription != null)
            {
                byte[] min = null;
                byte[] max = null;
                switch (dataLength)
                {
                    case SERCOSDataLength.Octet2:
                    case SERCOSDataLength.Octet2List:
                        switch (dataFormat)
                        {
                            case SERCOSDataFormat.UnsignedDecimal:
                            case SERCOSDataFormat.SignedDecimal:
                                if (bitDescription.Minimum != null)
                                    min = ReadSercosDataFormat(bitDescription.Minimum, dataLength == SERCOSDataLength.Octet2List, 2, dataFormat);
                                if (bitDescription.Maximum != null)
                                    max = ReadSercosDataFormat(bitDescription.Maximum, dataLength == SERCOSDataLength.Octet2List, 2, dataFormat);
                                break;
                        }
                        break;
                    case SERCOSDataLength.Octet4:
                    case SERCOSDataLength.Octet4List:
                        switch (dataFormat)
                        {
                            case SERCOSDataFormat.UnsignedDecimal:
                            case SERCOSDataFormat.SignedDecimal:
                            case SERCOSDataFormat.Float:
                                if (bitDescription.Minimum != null)
                                    min = ReadSercosDataFormat(bitDescription.Minimum, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                                if (bitDescription.Maximum != null)
                                    max = ReadSercosDataFormat(bitDescription.Maximum, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                                break;
                        }
                        break;
                    case SERCOSDataLength.Octet8:
                    case SERCOSDataLength.Octet8List:
                        switch (dataFormat)
                        {
                            case SERCOSDataFormat.UnsignedDecimal:
                            case SERCOSDataFormat.SignedDecimal:
                            case SERCOSDataFormat.Float:
                                if (bitDescription.Minimum != null)
                                    min = ReadSercosDataFormat(bitDescription.Minimum, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                                if (bitDescription.Maximum != null)
                                    max = ReadSercosDataFormat(bitDescription.Maximum, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                                break;
                        }
                        break;
                    case SERCOSDataLength.Octet1List:
                        switch (dataFormat)
                        {
                            case SERCOSDataFormat.UnsignedDecimal:
                                if (bitDescription.Minimum != null)
                                    min = ReadSercosDataFormat(bitDescription.Minimum, dataLength == SERCOSDataLength.Octet1List, 1, dataFormat);
                                if (bitDescription.Maximum != null)
                                    max = ReadSercosDataFormat(bitDescription.Maximum, dataLength == SERCOSDataLength.Octet1List, 1, dataFormat);
                                break;
                        }
                        break;
                }
                // Limits are read back as numbers with a DataType sized to the item's bit size
                // rounded up to bytes, e.g. 12 bits give 2 bytes.
                if(min != null)
                    possibleValue.lMinimum = PrmDataUtil.GetValue(min, 0, new DataType("", (int)(item.uiBitSize + 7) / 8, false));
                if (max != null)
                    possibleValue.lMaximum = PrmDataUtil.GetValue(max, 0, new DataType("", (int)(item.uiBitSize + 7) / 8, false));
            }       
            // The main value uses the same length and format switch with more formats allowed.
            // Octet4 with the IDN format yields an EIDN list, Octet1List with Text yields a
            // string, and every other listed combination goes through ReadSercosDataFormat. A
            // length not covered by any case sets nothing and reports nothing.
            switch (dataLength)
            {
                case SERCOSDataLength.Octet2:
                case SERCOSDataLength.Octet2List:
                    switch (dataFormat)
                    {
                        case SERCOSDataFormat.Binary:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet2List, 2, dataFormat);
                            break;
                        case SERCOSDataFormat.UnsignedDecimal:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet2List, 2, dataFormat);
                            break;
                        case SERCOSDataFormat.SignedDecimal:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet2List, 2, dataFormat);
                            break;
                        case SERCOSDataFormat.Hex:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet2List, 2, dataFormat);
                            break;
                        // A format not allowed for this length, e.g. Float with Octet2, is
                        // reported after the switch.
                        default:
                            bError = true;
                            break;
                    }
                    break;
                case SERCOSDataLength.Octet4:
                case SERCOSDataLength.Octet4List:
                    switch (dataFormat)
                    {
                        case SERCOSDataFormat.Binary:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                            break;
                        case SERCOSDataFormat.UnsignedDecimal:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                            break;
                        case SERCOSDataFormat.SignedDecimal:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                            break;
                        case SERCOSDataFormat.Hex:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                            break;
                        case SERCOSDataFormat.Float:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                            break;
                        case SERCOSDataFormat.IDN:
                            // The list is parsed with instance 0, and the first IDN's binary form
                            // serves as the numeric value.
                            possibleValue.liEIDN = GetEIDNList(stValue, 0);
                            possibleValue.bIsEIDN = true;
                            bIsEIDN = true;
                            if (possibleValue.liEIDN.Count > 0)
                                possibleValue.lEnumValue = possibleValue.liEIDN[0].eidn.Bin;
                            break;
                        default:
                            bError = true;
                            break;
                    }
                    break;
                case SERCOSDataLength.Octet8:
                case SERCOSDataLength.Octet8List:
                    switch (dataFormat)
                    {
                        case SERCOSDataFormat.Binary:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                            break;
                        case SERCOSDataFormat.UnsignedDecimal:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                            break;
                        case SERCOSDataFormat.SignedDecimal:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                            break;
                        case SERCOSDataFormat.Hex:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                            break;
                        case SERCOSDataFormat.Float:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                            break;
                        case SERCOSDataFormat.Text:
                        case SERCOSDataFormat.IDN:
                        default:
                            bError = true;
                            break;
                    }
                    break;
                case SERCOSDataLength.Octet1List:
                    switch (dataFormat)
                    {
                        case SERCOSDataFormat.UnsignedDecimal:
                        case SERCOSDataFormat.Hex:
                            values = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet1List, 1, dataFormat);
                            break;
                        case SERCOSDataFormat.Text:
                            bStringUsed = true;
                            possibleValue.bStringUsed = true;
                            possibleValue.stEnumString = stValue;
                            break;
                        default:
                            bError = true;
                            break;
                    }
                    break;
            }

            // The error names the length and format and goes to the message storage; in these
            // cases no value is set and all three flags stay false.
            if (bError)
            {
                string error = string.Format(strings.ErrorXMLNotAllowedSercosFormatLength, dataLength.ToString(), dataFormat.ToString());
                Sercos3Message msg = new Sercos3Message(error, Severity.Error, Guid.Empty, 0);
                SystemInstances.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            }
            // values can be an empty array when parsing failed, which still counts as a byte value
            // here.
            if (values != null)
            {
                // A size already given by the bit description is kept; only a value without one
                // takes its size from the parsed bytes, e.g. a two-entry Octet4List gives 8 bytes
                // and 64 bits.
                if (item.uiBitSize == 0)
                    item.uiBitSize = (uint)values.Length * 8;

		        // ReadSercosDataFormat stores each element in the machine's byte order through
		        // BitConverter; for a big-endian value the whole array is reversed, which for a
		        // list also reverses the element order.
		        if (possibleValue.bIsBigEndian)
		            Array.Reverse(values);
                possibleValue.abyValue = values;
                bArrayUsed = true; 
                // The numeric value is read back from the same bytes using the item's size and
                // endianness.
                possibleValue.lEnumValue = PrmDataUtil.GetValue(possibleValue.abyValue, 0, new DataType("", (int)(item.uiBitSize + 7) / 8, false), possibleValue.bIsBigEndian);
            }
        }

        /// <summary>
        /// Parses the text into uiByteSize bytes per element. Spaces are removed first; a list is
        /// split on commas, and a single value is taken whole. Each element is placed at i *
        /// uiByteSize in machine byte order. If any element fails to parse, the error is reported
        /// once and an empty array is returned instead of partial bytes. Example: 1, 2 as a 2-byte
        /// unsigned list gives 01 00 02 00 on a little-endian machine.
        /// </summary>
        private static byte[] ReadSercosDataFormat(string stPosValue, bool bIsList, uint uiByteSize, SDDML.SERCOSDataFormat dataFormat)
        {
            string[] stValues = null;
            if (bIsList)
                stValues = stPosValue.Replace(" ", "").Split(',');
            else
            {
                stValues = new string[1];
                stValues[0] = stPosValue.Replace(" ", "");
            }
            // Allocated at full size up front; elements that are not written stay zero.
            byte[] byteReturn = new byte[stValues.Length * uiByteSize];
            bool bReturn = true;
            for (int i = 0; i < stValues.Length; i++)
            {
                // A 3-byte size has no parser, so its elements are skipped and stay zero.
                if (uiByteSize == 3)
                    continue;
                else if (uiByteSize == 1)
                {                    
                    byte uiValue = 0;
                    // Single bytes are parsed only for UnsignedDecimal and Hex; any other format
                    // leaves the element 0 without marking a failure.
                    switch (dataFormat)
                    {
                        case SERCOSDataFormat.UnsignedDecimal:
                            bReturn &= byte.TryParse(stValues[i], out uiValue);
                            break;
                        case SERCOSDataFormat.Hex:
                            bReturn &= byte.TryParse(stValues[i], System.Globalization.NumberStyles.HexNumber, null, out uiValue);
                            break;
                    }
                    // bReturn accumulates over all elements, so after the first failure every
                    // later element is skipped too and the method ends on the error path.
                    if (!bReturn)
                        continue;
                    byteReturn[i] = uiValue;
                }
                else if (uiByteSize == 2)
                {
                    ushort value = 0;
                    switch (dataFormat)
                    {
                        case SERCOSDataFormat.Binary:
                            try
                            {
                                // Binary text is read in base 2, e.g. 1010 becomes 10; Convert
                                // throws on bad digits or overflow, and that is turned into a
                                // failure.
                                value = Convert.ToUInt16(stValues[i], 2);
                            }
                            catch
                            {
                                bReturn = false;
                            }
                            break;
                        case SERCOSDataFormat.Hex:
                            bReturn &= ushort.TryParse(stValues[i], System.Globalization.NumberStyles.HexNumber, null, out value);
                            break;
                        case SERCOSDataFormat.SignedDecimal:
                            // Signed text is parsed at its own width and then reinterpreted as
                            // unsigned: -1 becomes 0xFFFF.
                            short valueSigend = 0;
                            bReturn &= short.TryParse(stValues[i], out valueSigend);
                            value = (ushort)valueSigend;
                            break;
                        case SERCOSDataFormat.UnsignedDecimal:
                            bReturn &= ushort.TryParse(stValues[i], out value);
                            break;
                    }
                    if (!bReturn)
                        continue;
                    byte[] bytes = BitConverter.GetBytes(value);
                    bytes.CopyTo(byteReturn, i * 2);
                }
                else if (uiByteSize == 4)
                {
                    uint value = 0;
                    switch (dataFormat)
                    {
                        case SERCOSDataFormat.Binary:
                            try
                            {
                                value = Convert.ToUInt32(stValues[i], 2);
                            }
                            catch
                            {
                                bReturn = false;
                            }
                            break;
                        case SERCOSDataFormat.Hex:
                            bReturn &= uint.TryParse(stValues[i], System.Globalization.NumberStyles.HexNumber, null, out value);
                            break;
                        case SERCOSDataFormat.SignedDecimal:
                            int valueSigend = 0;
                            bReturn &= int.TryParse(stValues[i], out valueSigend);
                            value = (uint)valueSigend;
                            break;
                        case SERCOSDataFormat.UnsignedDecimal:
                            bReturn &= uint.TryParse(stValues[i], out value);
                            break;
                        case SERCOSDataFormat.Float:
                            float valueFloat = 0;
                            // The float text is parsed with the invariant culture, so the decimal
                            // separator does not depend on the machine settings.
                            bReturn &= float.TryParse(stValues[i], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out valueFloat);
                            // The float's IEEE bit pattern is carried as an unsigned integer, so
                            // the bytes written are the float's own representation.
                            byte[] floatbytes = BitConverter.GetBytes(valueFloat);
                            value = BitConverter.ToUInt32(floatbytes, 0);
                            break;
                    }
                    if (!bReturn)
                        continue;
                    byte[] bytes = BitConverter.GetBytes(value);
                    bytes.CopyTo(byteReturn, i * 4);
                }
                else if (uiByteSize == 8)
                {
                    ulong value = 0;             
                    switch (dataFormat)
                    {
                        case SERCOSDataFormat.Binary:
                            try
                            {
                                value = Convert.ToUInt64(stValues[i], 2);
                            }
                            catch
                            {
                                bReturn = false;
                            }
                            break;
                        case SERCOSDataFormat.Hex:
                            bReturn &= ulong.TryParse(stValues[i], System.Globalization.NumberStyles.HexNumber, null, out value);
                            break;
                        case SERCOSDataFormat.SignedDecimal:
                            long valueSigend = 0;
                            bReturn &= long.TryParse(stValues[i], out valueSigend);
                            value = (ulong)valueSigend;
                            break;
                        case SERCOSDataFormat.UnsignedDecimal:
                            bReturn &= ulong.TryParse(stValues[i], out value);
                            break;
                        case SERCOSDataFormat.Float:
                            double valueDouble = 0;
                            bReturn &= double.TryParse(stValues[i], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out valueDouble);
                            // As for 4-byte floats, the double's 64-bit pattern is stored
                            // unchanged.
                            byte[] bytesDouble = BitConverter.GetBytes(valueDouble);
                            value = BitConverter.ToUInt64(bytesDouble, 0);
                            break;
                    }
                    if (!bReturn)
                        continue;
                    byte[] bytes = BitConverter.GetBytes(value);
                    bytes.CopyTo(byteReturn, i * 8);
                }
            }
            // Every element parsed, so the full array is returned.
            if (bReturn)
                return byteReturn;
            string error = string.Format(strings.ErrorConvertDatatype, stPosValue, dataFormat.ToString());
            Sercos3Message msg = new Sercos3Message(error, Severity.Error, Guid.Empty, 0);
            SystemInstances.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            // Failure yields an empty array rather than null, which callers treat as a byte value
            // with no bytes.
            return new byte[0]; 
        }

        /// <summary>
        /// Turns a hex string into bytes, two characters per byte from the left. With an odd length
        /// the last single character becomes its own byte: ABC gives AB and 0C. A character that is
        /// not hex stops the conversion; the error is stored and the bytes converted so far are
        /// returned, with zeros after them.
        /// </summary>
        internal static byte[] HexStringToBytes(string hex)
        {
            // (length + 1) / 2 covers both even and odd lengths: 4 characters need 2 bytes, and 3
            // characters also need 2.
            byte[] array = new byte[(hex.Length + 1) / 2];
            try
            {
                int j = 0;
                for (int i = 0; i < hex.Length; i += 2)
                {
                    if (i < (hex.Length - 1))
                        array[j] = Convert.ToByte(hex.Substring(i, 2), 16);
                    else
                        array[j] = Convert.ToByte(hex.Substring(i), 16);
                    j++;
                }
            }
            catch 
            {
                string error = string.Format(strings.ErrorHexbinary, hex);
                Sercos3Message msg = new Sercos3Message(error, Severity.Error, Guid.Empty, 0);
                SystemInstances.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            }
            return array;
        }

		#endregion

		#region Read ElreVia Propritary Parameter

		/// <summary>
		/// Read very recursive the bit description xml element
		/// </summary>
		private void ReadBitDescription(Object bitItem, SercosPropritarySection section, ref SercosPropritaryParameterSet paramset, ref uint uiLength, ref bool bCreateLengthFromBit, ConditionType[] bitConditions)
		{
			// Three kinds of item are handled and anything else is ignored. A
			// BitSectionTypeBitSection is a nested section added to the enclosing section, a
			// ParameterDataTypeBitSection is a top-level section added to the set, and both
			// recurse into their items. A BitDescriptionType becomes one parameter: its position
			// and size extend uiLength, its possible values are parsed, and the first or default
			// one is written into the set's default data. uiLength and bCreateLengthFromBit are
			// passed by reference so every level of the recursion grows the same running length.
			if (bitItem is SDDML.BitSectionTypeBitSection)
			{
				SDDML.BitSectionTypeBitSection bitSection = bitItem as SDDML.BitSectionTypeBitSection;
				// Sections without a name are skipped together with everything inside them.
				if (bitSection.Name != null)
				{
					SercosPropritarySection bitsection = new SercosPropritarySection();
					bitsection.stSectionName = bitSection.Name;
					section.Parameters.Add(bitsection);
					foreach (Object obj in bitSection.Items)
					{
						ReadBitDescription(obj, bitsection, ref paramset, ref uiLength, ref bCreateLengthFromBit, bitConditions);
					}
				}
			}
			else if (bitItem is SDDML.ParameterDataTypeBitSection)
			{
				SDDML.ParameterDataTypeBitSection bitSection = bitItem as SDDML.ParameterDataTypeBitSection;
				if (bitSection.Name != null)
				{
					SercosPropritarySection bitsection = new SercosPropritarySection();
					bitsection.stSectionName = bitSection.Name;
					// Top-level sections hang directly on the set; their children then use the new
					// section as their parent.
					paramset.Parameters.Add(bitsection);
					foreach (Object obj in bitSection.Items)
					{
						ReadBitDescription(obj, bitsection, ref paramset, ref uiLength, ref bCreateLengthFromBit, bitConditions);
					}
				}
			}
			else if (bitItem is SDDML.BitDescriptionType)
			{
				SDDML.BitDescriptionType bitDescription = bitItem as SDDML.BitDescriptionType;
				SercosPropritaryParameter item = new SercosPropritaryParameter();
				item.bitDescription = bitItem as SDDML.BitDescriptionType;
				// Items that are not editable are marked read-only; visibility comes straight from
				// the file.
				item.bReadOnly = !bitDescription.Editable;
				item.bVisible = bitDescription.Visible;
				if (bitDescription.Name != null)
					item.stParameterName = bitDescription.Name;
				else
					item.stParameterName = "Value";
				// A description with no positive length, or with a negative byte or bit offset, is
				// dropped entirely: it is not added and does not affect the buffer length.
				if (bitDescription.Length > 0)
					item.uiBitSize = (uint)bitDescription.Length;
				else
					return;
				uint uiByteOffset = 0;
				if (bitDescription.ByteOffset >= 0)
					uiByteOffset = (uint)bitDescription.ByteOffset;
				else
					return;
				uint uiBitOffset = 0;
				if (bitDescription.BitOffset >= 0)
					uiBitOffset = (uint)bitDescription.BitOffset;
				else
					return;
				// Position in bits from the start of the data, e.g. byte 1 bit 4 gives 12;
				// uiLength keeps the largest end, so a 4-bit item at bit 12 raises it to 16.
				item.uiOffset = uiByteOffset * 8 + uiBitOffset;
				if (item.uiOffset + item.uiBitSize > uiLength)
					uiLength = item.uiOffset + item.uiBitSize;

				// This type name applies when neither type attribute is set. When both are set,
				// Datatype wins because it is applied second. Names are lowercased, so the
				// comparisons below use lowercase spellings.
				string type = "xs:int";
				if (bitDescription.DataTypeSpecified && !string.IsNullOrEmpty(bitDescription.DataType.ToString()))
					type = bitDescription.DataType.ToString().ToLowerInvariant();
				if (bitDescription.DatatypeSpecified && !string.IsNullOrEmpty(bitDescription.Datatype.ToString()))
					type = bitDescription.Datatype.ToString().ToLowerInvariant();
				// Limits are parsed as numbers of that type through GetValue; an empty attribute
				// leaves the limit unset.
				if (bitDescription.Maximum != null && bitDescription.Maximum != string.Empty)
					item.lMaximimum = GetValue(bitDescription.Maximum, type);
				if (bitDescription.Minimum != null && bitDescription.Minimum != string.Empty)
					item.lMinimum = GetValue(bitDescription.Minimum, type);
					
				// The initial value comes from the first possible value, and a later value marked
				// Default replaces it. Example: possible values 0, 1 and 2 with Default on 1 write
				// 1 into the default data.
				bool bInitValueFound = false;
				long lInitValue = 0;
				string stInitValue = string.Empty;
				bool bString = false;
				bool bArray = false;
				byte[] abyInitValue = new byte[0];
				bool bEIDN = false;
				List<PossibleValueAsEIDN> eidnList = new List<PossibleValueAsEIDN>();
				if (bitDescription != null && bitDescription.PossibleValue != null)
				{
					foreach (SDDML.BitDescriptionTypePossibleValue posValue in bitDescription.PossibleValue)
					{
						PossibleValue possibleValue = new PossibleValue();
						// Endianness is copied only when the file states it; otherwise the
						// PossibleValue keeps its own default.
						if (bitDescription.IsBigEndianSpecified)
							possibleValue.bIsBigEndian = bitDescription.IsBigEndian;
						if (posValue.Description != null)
							possibleValue.stEnumString = posValue.Description;
						else
							possibleValue.stEnumString = string.Empty;

						// A SERCOS data length takes precedence over the XML type: the value is
						// then parsed by ReadSercosData, which also reads the limits. Without it,
						// the type name decides: string keeps the text, hexbinary becomes bytes,
						// idnlisttype becomes an IDN list, and everything else becomes a number.
						if (bitDescription.SERCOSDataLengthSpecified)
						{
							ReadSercosData(posValue.Value, bitDescription.SERCOSDataLength, posValue.SERCOSDataFormat, bitDescription, possibleValue, item, out bArray, out bString, out bEIDN);
						}
						else if (type == "xs:string" || type == "string" || type == "xsstring")
						{
							bString = true;
							possibleValue.bStringUsed = true;
							possibleValue.stEnumString = posValue.Value;
						}
						else if (type == "xs:hexbinary" || type == "hexbinary" || type == "xshexbinary")
						{
							possibleValue.abyValue = HexStringToBytes(posValue.Value);
							bArray = true;
							// The number is read from the hex bytes using the item's size rounded
							// up to whole bytes.
							possibleValue.lEnumValue = PrmDataUtil.GetValue(possibleValue.abyValue, 0, new DataType("", (int)(item.uiBitSize + 7) / 8, false));
						}
						else if (type == "idnlisttype")
						{
							possibleValue.liEIDN = GetEIDNList(posValue.Value, 0);
							possibleValue.bIsEIDN = true;
							bEIDN = true;
							if (possibleValue.liEIDN.Count > 0)
								possibleValue.lEnumValue = possibleValue.liEIDN[0].eidn.Bin;
						}
						else
						{
							possibleValue.lEnumValue = GetValue(posValue.Value, type);
						}
						// Condition names are comma separated. Each name is matched by Name
						// against the conditions passed for this IDN and by stConditionName
						// against the global conditions; a name found in both adds both, and a
						// name found in neither is kept only in liConditions.
						if (posValue.Condition != null && posValue.Condition != string.Empty)
						{
							string[] condtions = posValue.Condition.Split(',');
							foreach (string cond in condtions)
							{
								possibleValue.liConditions.Add(cond);
								if (bitConditions != null)
								{
									foreach (SDDML.ConditionType conditionType in bitConditions)
									{
										if (conditionType.Name == cond)
										{
											Condition condition = new Condition();
											if (conditionType.BitDescription != null && conditionType.BitDescription != string.Empty)
												condition.stBitDescription = conditionType.BitDescription;
											if (conditionType.Attribute != null && conditionType.Attribute != string.Empty)
												condition.stAttribute = conditionType.Attribute;
											if (conditionType.AttributeValue != null && conditionType.AttributeValue != string.Empty)
												condition.stAttributeValue = conditionType.AttributeValue;
											possibleValue.conditionList.Add(condition);
										}
									}
								}
								// When reading goes through ReadPropritaryParameters, the global
								// list was filled for this subdevice before any parsing began.
								if (_globalConditions.Count > 0)
								{
									foreach (Condition condition in _globalConditions)
									{
										if (condition.stConditionName == cond)
										{
											possibleValue.conditionList.Add(condition);
										}
									}
								}
							}
						}
						possibleValue.bValueEditable = posValue.ValueEditable;
						if (!bInitValueFound)
						{
							bInitValueFound = true;
							if (bString)
								stInitValue = possibleValue.stEnumString;
							else if(bArray)
								abyInitValue = possibleValue.abyValue;
							else if (bEIDN)
							{
								eidnList = possibleValue.liEIDN;
								// For IDN lists the raw text and byte offset are also stored on
								// the set, as in GetVendorRecommondation.
								paramset.stEIDNList = posValue.Value;
								paramset.uiEIDNOffset = item.uiOffset / 8;
							}
							else
								lInitValue = possibleValue.lEnumValue;
						}
						if (posValue.DefaultSpecified)
						{
							if (posValue.Default)
							{
								if (bString)
									stInitValue = possibleValue.stEnumString;
								else if (bArray)
									abyInitValue = possibleValue.abyValue;
								else if (bEIDN)
								{
									eidnList = possibleValue.liEIDN;
									paramset.stEIDNList = posValue.Value;
									paramset.uiEIDNOffset = item.uiOffset / 8;
								}
								else
									lInitValue = possibleValue.lEnumValue;
							}
						}
						item.possibleValueList.Add(possibleValue);
					}
				}
				
				// Buffers are resized only when the set has no declared length; otherwise they
				// keep the size taken from the IDN length.
				if (bCreateLengthFromBit)
				{
					uint stIdnLength = (uiLength + 7) / 8;
					paramset.uiByteLength = stIdnLength;
					if (paramset.byConfigData == null)
					{
						paramset.byConfigData = new byte[stIdnLength];
						paramset.byDefData = new byte[stIdnLength];
					}
					else
					{
						// Existing bytes are copied to the start of the new buffers, so earlier
						// items' defaults survive the resize.
						byte[] bytes = new byte[stIdnLength];
						byte[] bytesDef = new byte[stIdnLength];
						paramset.byConfigData.CopyTo(bytes, 0);
						paramset.byDefData.CopyTo(bytesDef, 0);
						paramset.byConfigData = bytes;
						paramset.byDefData = bytesDef;
					}
				}
				// Taken before stDatatype is set and used for the default write below; IDN entries
				// switch to a 4-byte DWORD type instead.
				DataType dataType = item.DataType;
				// Display label by size: 1 bit is Bit, 8 bits is Byte, anything else is BitArea; a
				// string or IDN value then overrides it, while byte arrays keep the size label.
				if (item.uiBitSize == 1)
					item.stDatatype = "Bit";
				else if (item.uiBitSize == 8)
					item.stDatatype = "Byte";
				else
					item.stDatatype = "BitArea";
				if (bString)
					item.stDatatype = "String";
				if (bEIDN)
					item.stDatatype = "EIDN";
                // The chosen initial value is written into the default data from the item's byte
                // offset, e.g. an item at bit 12 is written from byte 1.
                if (bString)
                    PrmDataUtil.SetValueAsString(paramset.byDefData, item.uiOffset / 8, dataType, stInitValue);
				else if (bArray)
				{
                    PrmDataUtil.SetValueAsArray(paramset.byDefData, item.uiOffset / 8, dataType, abyInitValue);
				}
				else if (bEIDN)
				{
					for (int i = 0; i < eidnList.Count; i++)
					{
						dataType = new DataType("DWORD", 4, false);
                        PrmDataUtil.SetValue(paramset.byDefData, item.uiOffset / 8 + i * 4, dataType, eidnList[i].eidn.Bin);
					}
				}
				else
				{
                    PrmDataUtil.SetValue(paramset.byDefData, item.uiOffset / 8, dataType, lInitValue, bitDescription.IsBigEndian);
				}
				// Items without a parent section go directly on the set.
				if (section == null)
					paramset.Parameters.Add(item);
				else
					section.Parameters.Add(item);
			}
		}

        /// <summary>
        /// Hex string to number, most significant byte first: ABC becomes the bytes AB 0C and then
        /// 0xAB0C. More than eight bytes shift the earliest ones out of the long.
        /// </summary>
        internal static long HexStringToLong(string hex)
        {
            long lreturn = 0;
            byte[] bytes = HexStringToBytes(hex);
            for (int i = 0; i < bytes.Length; i++)
            {
                lreturn = lreturn << 8;
                lreturn = lreturn | bytes[i];
            }
            return lreturn;
        }

		/// <summary>
		/// Read eidn list out of the string from the xml file
		/// </summary>
		/// <param name="stXmlString">String of the xml file</param>
		/// <param name="byInstance"></param>
		/// <returns>List of eidns</returns>
		internal static List<PossibleValueAsEIDN> GetEIDNList(string stXmlString, byte byInstance)
		{
			// Splits the text on commas and parses each entry into an EIDN. Entries containing an
			// x in either case get byInstance as their instance number and are marked as needing
			// an instance. If parsing throws, the error is stored and the entries parsed before it
			// are returned.
			List<PossibleValueAsEIDN> eidnList = new List<PossibleValueAsEIDN>();
            
            string[] stParam = stXmlString.Split(',');
            try
            {
                if (stParam != null)
                {
                    foreach (string stNewParam in stParam)
                    {
                        PossibleValueAsEIDN newEIDN = new PossibleValueAsEIDN();
                        newEIDN.eidn.Parse(stNewParam);
                        if (stNewParam.ToLowerInvariant().Contains("x"))
                        {
                            newEIDN.eidn.uiSI = byInstance;
                            newEIDN.bInstanceNeeded = true;
                        }
                        eidnList.Add(newEIDN);
                    }
                }
            }
            catch 
            {
                string error = string.Format(strings.ErrorIdnListType, stXmlString);
                Sercos3Message msg = new Sercos3Message(error, Severity.Error, Guid.Empty, 0);
                SystemInstances.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            }
			return eidnList;
		}

		/// <summary>
		/// Read the param value out of the string from the xml file
		/// </summary>
		/// <param name="stXmlString">String of the xml file</param>
        /// <param name="stDataType">StData type</param>
		/// <returns>The parsed value</returns>
        internal static long GetValue(string stXmlString, string stDataType)
		{
            // An empty type means xs:integer, which falls to the decimal branch. hexbinary parses
            // hex digits without a prefix (1A gives 26), boolean maps true to 1 and false to 0,
            // and any other type is parsed as a decimal long. A failed parse stores an error and
            // returns 0.
            if (stDataType == null || stDataType == string.Empty) 
                stDataType = "xs:integer";
            stDataType = stDataType.ToLowerInvariant();
            long lreturn = 0;
            bool bReturn = false;
            if (stDataType == "xs:hexbinary" || stDataType == "hexbinary" || stDataType == "xshexbinary")
                bReturn = long.TryParse(stXmlString, System.Globalization.NumberStyles.HexNumber, null, out lreturn);
            else if (stDataType == "xs:boolean" || stDataType == "boolean" || stDataType == "xsboolean")
            {
                bool bValue;
                bReturn = bool.TryParse(stXmlString, out bValue);
                if (bReturn)
                {
                    if (bValue)
                        lreturn = 1;
                }
            }
            else
                bReturn = long.TryParse(stXmlString, out lreturn);
            if (!bReturn)
            {
                string stError = string.Format(strings.ErrorConvertDatatype, stXmlString, stDataType);
                Sercos3Message msg = new Sercos3Message(stError, Severity.Error, Guid.Empty, 0);
                SystemInstances.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            }
            return lreturn;
		}

		/// <summary>
		/// Read the propritary parameter out of the xml file
		/// </summary>
		/// <param name="iofg"></param>
		/// <returns>list of parsed parameters</returns>
		public List<SercosPropritaryParameterSet> GetPropritaryParameters(SDDML.FSPTypeIOModulIOFG iofg, bool bClear)
		{
			// Builds one parameter set per PropritaryParameterSet entry of the IO function group
			// and adds it to the shared list; with bClear false, earlier sets stay.
			// ReadPropritaryParameters checks that iofg.PropritaryParameterSet is not null before
			// calling.
			if (bClear)
				_parameters.Clear();

			foreach (SDDML.FSPTypeIOModulIOFGPropritaryParameterSet ppSet in iofg.PropritaryParameterSet)
			{
				SercosPropritaryParameterSet paramset = new SercosPropritaryParameterSet();
				uint uiLength = 0;
				bool bCreateLengthFromBit = false;
				// A declared IDN length in bits fixes the buffer size, so 20 bits give (20 + 7) /
				// 8 = 3 bytes and the bit descriptions do not resize it. Without one, the buffers
				// are grown from the bit descriptions.
				if (ppSet.Data != null && ppSet.Data.IDN != null && ppSet.Data.IDN.lengthSpecified)
				{
					uiLength = (uint)ppSet.Data.IDN.length;
					uiLength = (uiLength + 7) / 8;
					paramset.uiByteLength = uiLength;
					paramset.byConfigData = new byte[uiLength];
					paramset.byDefData = new byte[uiLength];
				}
				else
				{
					bCreateLengthFromBit = true;
				}
				paramset.EIDN = new EIDN();
				paramset.EIDN.Parse(ppSet.Data.IDN.Value);
				paramset.bEditable = ppSet.editable;
				paramset.bVisible = ppSet.visible;
				paramset.bIsProcedureCommand = ppSet.Data.IDN.ProcedureCommand;
				if (ppSet.Data != null && ppSet.Data.IDN != null)
					paramset.uiPhase = (uint)ppSet.Data.IDN.phase;

				// Procedure commands and sets without data items get no parameters but are still
				// added.
				if (!paramset.bIsProcedureCommand && ppSet.Data != null && ppSet.Data.Items != null)
				{
					foreach (Object obj in ppSet.Data.Items)
					{
						// Conditions declared in the set's Data are passed down for resolving
						// possible-value conditions.
						ReadBitDescription(obj, null, ref paramset, ref uiLength, ref bCreateLengthFromBit, ppSet.Data.Condition);
					}
				}
				_parameters.Add(paramset);
			}
			return _parameters;
		}

		/// <summary>
		/// Read all parameters
		/// </summary>
		/// <returns></returns>
		public List<SercosPropritaryParameterSet> ReadPropritaryParameters()
		{
			// The file is read only while nothing has been deserialized yet; afterwards the cached
			// list is returned as is. Order matters: for a matching subdevice, global conditions
			// are filled and the list is cleared before GetPropritaryParameters and
			// GetVendorRecommondation run.
			if (_sercosdevice == null)
			{
				try
				{
					OpenXMLFile();
					if (_stream != null)
					{
						XmlTextReader reader = new XmlTextReader(_stream);
						// External resources such as DTDs are not resolved while reading.
						reader.XmlResolver = null;
						XmlSerializer ser = S_DeviceSerializer.Value;
						// CanDeserialize checks that the root element is one the serializer
						// expects; otherwise _sercosdevice stays null and the next call tries
						// again.
						if (ser.CanDeserialize(reader))
							_sercosdevice = (SDDML.Device)ser.Deserialize(reader);

						if (_sercosdevice != null)
						{
							bool bDevicefound;
							foreach (DeviceStructureType device in _sercosdevice.DeviceStructure)
							{
								// Interface match: the interface's electronic label or any of the
								// file's user names equals the device name. bInterfaceFound keeps
								// that result, and each subdevice starts from it, so one
								// subdevice's own match does not carry over to the next.
								bDevicefound = false;
								if (device.SERCOSIII_Interface != null)
								{
									if (device.SERCOSIII_Interface.ElectronicLabel != null)
										if (device.SERCOSIII_Interface.ElectronicLabel.DeviceName == _device.DeviceInfo.Name)
											bDevicefound = true;
									if (_sercosdevice.DeviceInfo != null && _sercosdevice.DeviceInfo.UserName != null)
										foreach (SDDML.DeviceInfoTypeUserName name in _sercosdevice.DeviceInfo.UserName)
											if (name.Value == _device.DeviceInfo.Name)
												bDevicefound = true;
									bool bInterfaceFound = bDevicefound;
									foreach (SubDeviceType subdevice in device.SERCOSIII_Interface.SubDevice)
									{
										bDevicefound = bInterfaceFound;
										// SCP data is collected from every subdevice, whether or
										// not it matches the device.
										if (subdevice.SCPCompatibilty != null)
										{
											ReadScpTypes(subdevice);
										}
										// A subdevice also matches through a trimmed GDP label
										// name, an IO module name, or an IO function group type
										// string equal to the device name.
										if (subdevice.GDP != null && subdevice.GDP.ElectronicLabel != null)
										{
											foreach (ElectronicLabelType label in subdevice.GDP.ElectronicLabel)
											{
												if (label.DeviceName.Trim() == _device.DeviceInfo.Name)
												{
													bDevicefound = true;
													break;
												}
											}
										}
										if (subdevice.FSP != null)
										{
											foreach (SubDeviceTypeFSP fsp in subdevice.FSP)
											{
												if (fsp != null && fsp.Items != null)
												{
													foreach (Object obj in fsp.Items)
													{
														if (obj is FSPTypeIOModul)
														{
															FSPTypeIOModul ioModul = obj as FSPTypeIOModul;
															if (ioModul.Name == _device.DeviceInfo.Name)
															{
																bDevicefound = true;
																// This break leaves only the current item loop; the
																// remaining FSP entries are still scanned but cannot
																// undo the match.
																break;														
															}
															foreach (FSPTypeIOModulIOFG iofg in ioModul.IOFG)
															{
																if (iofg.IO_type_String == _device.DeviceInfo.Name)
																{
																	bDevicefound = true;
																	break;
																}
															}
														}
													}
												}
											}
										}
										// Each matching subdevice clears the list and refills it,
										// so with several matches only the last one's parameters
										// remain.
										if (bDevicefound)
										{
											// global conditons
											_globalConditions.Clear();
											if (_sercosdevice.GlobalCondition != null)
											{
												foreach (ConditionType globalCondition in _sercosdevice.GlobalCondition)
												{
													Condition condition = new Condition();
													if (!string.IsNullOrEmpty(globalCondition.BitDescription))
														condition.stBitDescription = globalCondition.BitDescription;
													if (!string.IsNullOrEmpty(globalCondition.Attribute))
														condition.stAttribute = globalCondition.Attribute;
													if (!string.IsNullOrEmpty(globalCondition.AttributeValue))
														condition.stAttributeValue = globalCondition.AttributeValue;
													if (!string.IsNullOrEmpty(globalCondition.Name))
														condition.stConditionName = globalCondition.Name;
													_globalConditions.Add(condition);																								
												}
											}
											
											// delete sub element from propritary IDN
											_parameters.Clear();
											// need to getting the new events and propritaries
											if (subdevice.FSP != null)
											foreach (SubDeviceTypeFSP fsp in subdevice.FSP)
											{
												if (fsp.Items != null)
												{
													// With exactly one IO module in an FSP, all of its
													// IO function groups are read regardless of names;
													// with more, only groups whose type or module name
													// equals the device name.
													int iIOModulCount = 0;
													foreach (Object obj in fsp.Items)
													{
														if (obj is FSPTypeIOModul)
														{
															iIOModulCount++;
														}
													}
													foreach (Object obj in fsp.Items)
													{
														if (obj is FSPTypeIOModul)
														{
															FSPTypeIOModul ioModul = obj as FSPTypeIOModul;
															foreach (FSPTypeIOModulIOFG iofg in ioModul.IOFG)
															{
																if (iIOModulCount == 1 || iofg.IO_type.ToString() == _device.DeviceInfo.Name || ioModul.Name == _device.DeviceInfo.Name)
																{
																	if (iofg.PropritaryParameterSet != null)
																		GetPropritaryParameters(iofg, false);
																}
															}
														}
													}
												}
											}
											// Vendor recommendations are appended after the
											// proprietary sets, without clearing.
											GetVendorRecommondation(subdevice, false);
										}
									}
								}
							}
						}
					}
				}
				catch 
				{
				}
				finally
				{
					// The stream is closed whether reading succeeded or threw; an exception ends
					// the scan, and the list keeps what was added before it.
					CloseXMLFile();
				}
			}
			return _parameters;
		}
		#endregion

		#region Propritaries

		/// <summary>
		/// Get the global conditions
		/// </summary>
		public List<Condition> GlobalConditions 
		{
			// Returns the live list, which is empty until a matching subdevice has been read.
			get { return _globalConditions; }
		}

		/// <summary>
		/// Gets the scptypes as priperty
		/// <para>
		/// The propritary device defines the SCP Types provided by the device.
		/// </para>
		/// </summary>
		public List<uint> ScpTypes
		{
			get
			{
				// Reading on access fills the SCP codes on first use; later accesses reuse the
				// cached file.
				ReadPropritaryParameters();
				return _scpTypes;
			}
		}
        /// <summary>
        /// SCPCompatibilty array of the last subdevice seen during the scan, returned as it is by
        /// SCPType.
        /// </summary>
        private SDDML.SCPType[] _scpType;

        /// <summary>
        /// Gets the scptypes as priperty
        /// <para>
        /// The propritary device defines the SCP Types provided by the device.
        /// </para>
        /// </summary>
        public SDDML.SCPType[] SCPType
        {
            get
            {
                ReadPropritaryParameters();
                return _scpType;
            }
        }

		/// <summary>
		/// Turns one subdevice's SCP compatibility entries into numeric codes. A synchronization or
		/// connection watchdog class adds the SYNC or WD code directly. A profile name is mapped
		/// case-insensitively to its constant and combined by bitwise OR with the profile revision
		/// number; an unknown name leaves 0, so the revision number alone is added. Each code is
		/// added only once.
		/// </summary>
		private void ReadScpTypes(SDDML.SubDeviceType subdevice)
		{
            
			SubDeviceTypeSCP[] scpTypes = subdevice.SCPCompatibilty;
			if (scpTypes != null)
			{
                // Overwritten for each subdevice with SCP data, so after a scan it holds the last
                // one's array.
                _scpType = scpTypes;
				foreach (SubDeviceTypeSCP type in scpTypes)
				{
					if (type.Classes != null)
					{
						if (type.Classes.Synchronization != null)
						{
							if (!_scpTypes.Contains(Sercos3Constants.SCP_SYNC))
								_scpTypes.Add(Sercos3Constants.SCP_SYNC);
						}
						if (type.Classes.WatchdogOfConnection != null)
						{
							if (!_scpTypes.Contains(Sercos3Constants.SCP_WD))
								_scpTypes.Add(Sercos3Constants.SCP_WD);
						}
					}
					if (type.ProfileName != null)
					{
						uint uiSCPType = 0;
						string stSCPType = type.ProfileName.ToUpperInvariant();
						switch(stSCPType)
						{
							case "SCP_FIXCFG":
								uiSCPType = Sercos3Constants.SCP_FIXCFG;
								break;
							case "SCP_VARCFG":
								uiSCPType = Sercos3Constants.SCP_VARCFG;
								break;
							case "SCP_SYNC":
								uiSCPType = Sercos3Constants.SCP_SYNC;
								break;
							case "SCP_WD":
								uiSCPType = Sercos3Constants.SCP_WD;
								break;
							case "SCP_DIAG":
								uiSCPType = Sercos3Constants.SCP_DIAG;
								break;
							case "SCP_RTB":
								uiSCPType = Sercos3Constants.SCP_RTB;
								break;
							case "SCP_HP":
								uiSCPType = Sercos3Constants.SCP_HP;
								break;
							case "SCP_SMP":
								uiSCPType = Sercos3Constants.SCP_SMP;
								break;
							case "SCP_MUX":
								uiSCPType = Sercos3Constants.SCP_MUX;
								break;
							case "SCP_NRT":
								uiSCPType = Sercos3Constants.SCP_NRT;
								break;
							case "SCP_SIG":
								uiSCPType = Sercos3Constants.SCP_SIG;
								break;					
						}
						// The revision number is OR'ed into the profile constant, so the same
						// profile at two revisions gives two separate codes.
						uiSCPType = uiSCPType | type.SERCOSIIIProfileRevisionNumber;
						if (!_scpTypes.Contains(uiSCPType))
							_scpTypes.Add(uiSCPType);
					}
				}
			}
		}

		#endregion
	}

	#endregion
}
