/*
 * Loads and saves PDO configuration that is kept as numbered parameters in a connector's host
 * parameter set, and from it rebuilds the input and output channel parameters and the sync manager
 * and FMMU lengths. LoadDataFromConfig walks the Rx blocks and then the Tx blocks, and AddData
 * turns each block, its exclude, entry and info-entry parameters, and the channel parameters that
 * already exist into PDOITEM objects that carry their mapped variables, comments and fixed IEC
 * addresses. The save path runs from AddPDOItem or EditPDOItem through AddConfigData, then
 * UpdateExcludes or DeleteExcludes, then AddAndUpdateEntries, then SaveMappingToConfig, which
 * renumbers every channel and calls RestoreMapping to reapply what was read on load. Load and save
 * must number channels the same way: by sync manager first, then by PDO order within it. Parameter
 * ids follow one scheme: block base plus config index times ETX_RXPDO_INCREMENT, then +1 for the
 * excludes and +2+offset for each entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Ethercat.ModularDevice;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// PDO entries and connection point parameters load/save methods
	/// </summary>
	public class LoadSavePDOData
	{	
		/// <summary>
		/// Holds the bare type names that StdTypes prefixes. The constructor is protected and the
		/// class abstract, so only the static fields are used.
		/// </summary>
		internal abstract class BaseTypes
		{
			public static readonly string UInt = "UINT";
			public static readonly string Array = "ARRAY";
			protected BaseTypes()
			{
			}
		}
		/// <summary>
		/// Builds parameter type strings in the "std:" namespace that AddParameter expects when
		/// UpdateExcludes creates the exclude parameter.
		/// </summary>
		internal abstract class StdTypes
		{
			private static readonly string PREFIX_STD = "std:";

			public static readonly string UInt = PREFIX_STD + BaseTypes.UInt;
			public static readonly string Array = PREFIX_STD + BaseTypes.Array;

			/// <summary>
			/// Builds an array type string. Example: BuildArrayType("UINT", 3) returns
			/// "std:ARRAY[0..2] OF UINT", because the upper bound is nLength - 1 and Array already
			/// carries the "std:" prefix. A negative length throws before any formatting happens.
			/// </summary>
			public static string BuildArrayType( string stBaseType, int nLength )
			{
				if( nLength < 0 )
					throw new ArgumentOutOfRangeException( "nLength", nLength, "Length has to be >= 0" );

				return string.Format( "{0}[0..{1}] OF {2}", Array, nLength - 1, stBaseType );
			}
		}

		/// <summary>
		/// All PDOs read in the first load pass; AddData counts channels from this list.
		/// </summary>
		private ArrayList _channelOrderItems;

		#region get value from parameter set
		/// <summary>
		/// Get subparameter from the given parameter
		/// </summary>
		/// <param name="father">the father parameter</param>
		/// <param name="identifier">name of the subparameter the value of which is desired</param>
		/// <returns>the subparameter given by name</returns>
		public IDataElement GetComponent( IDataElement father, string identifier )
		{
			// A null parent is a caller error and throws. Every other failure shows up as a null
			// return value.
			if( father == null )
			{
				throw new ArgumentNullException( "father" );
			}
			if( father.HasSubElements )
			{
				// The indexer may throw for an unknown identifier. The bare catch turns that, and
				// any other exception, into the null return below, so a null result means either
				// "no sub-elements" or "no such identifier".
				try
				{
					return father.SubElements[identifier];
				}
				catch
				{
				}
			}
			return null;
		}

		/// <summary>
		/// Builds one PDOITEM from the PDO block parameter PDOParams, the exclude parameter at
		/// lId+1, the entry parameters at lId+2+offset and the info parameters at lInfoID+2+offset.
		/// For each entry with channels it also reads the channel parameters that already exist, so
		/// their mapped variables, comments and fixed addresses survive the rebuild in
		/// SaveMappingToConfig. The item is appended only if every step succeeds.
		/// </summary>
		private void AddData(ArrayList PDOItems,IParameter PDOParams, PDOTYPE type, IConnector con, int iIndex, long lId, long lInfoID)
		{
			// Without a connector there are no host parameters to read, so nothing is appended.
			if(con == null)
				return;
			
			PDOITEM item;
			uint uiExcludess,uiEntries;
			IConverterFromIEC ConverterFromIEC;
			// Any exception in the block below, whether a missing sub-element, a failed conversion
			// or a range check, ends in the empty catch at the end. The half-built item is then
			// dropped and the PDO is missing from PDOItems, with no error raised.
			try
			{
				item = new PDOITEM();
				// TryParse leaves 0 when a value does not parse. A bad entry count therefore loads
				// a PDO with no entries, and a bad exclude count produces an empty exclude list,
				// because Split with a count of 0 returns no substrings.
				uint.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES].Value, out uiExcludess);
				uint.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES].Value,out uiEntries);				
				ConverterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				TypeClass  tclass;
				object obj;

				item.iPdoEntryCount = (int)uiEntries;
				item.Type = type;
				item.iConfigIndex = iIndex;
			
				// Update PDO Index
				string stValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_INDEX].Value;
				// The PDO index is stored as an IEC literal by AddConfigData, so it is read back
				// through the IEC converter and not with uint.Parse.
				ConverterFromIEC.GetInteger(stValue, out obj, out tclass);
				ulong ulong_temp = (ulong)obj;
				// A value above 65535 throws FormatException. The catch below then discards the
				// whole PDO, not just this field.
				if(ulong_temp < 0 || ulong_temp > ushort.MaxValue)
				{
					throw new FormatException();
				}
				item.uiIndex = (uint)ulong_temp;
				// Update PDO Name
				item.sName = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_NAME].Value;
				// AddConfigData stores the name wrapped in single quotes, so the quotes are
				// stripped here to get the plain name back.
				item.sName = item.sName.Replace("'","");
				// Update PDO Fixed
				stValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_FIXED].Value;
				// bool.TryParse accepts the "True"/"False" text written by bool.ToString in
				// AddConfigData. Any other text reads as false.
				bool.TryParse(stValue, out item.bFixed);
				// Update PDO Mandatory
				stValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_MANDATORY].Value;
				bool.TryParse(stValue, out item.bMandatory);
				// Update PDO Virtual
				stValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_VIRTUAL].Value;
				bool.TryParse(stValue, out item.bVirtual);
				// Update PDO Sm
				stValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value;
				int.TryParse(stValue, out item.iSm);
				// Update PDO Expected Sm
				stValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].DefaultValue;
				// The expected sync manager comes from the Sm sub-element's DefaultValue, not from
				// its Value. A PDO therefore remembers its default assignment even after the user
				// moves it, and SetExcpectedSyncMan may later override this value.
				int.TryParse(stValue, out item.iExpectedSm);
				// Update PDO Sync Unit
				stValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_SU].Value;
				int.TryParse(stValue, out item.iSyncUnit);
                // Update PDO DependOnSlot
                if (PDOParams.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT))
                {
                    // A block that lacks this sub-element loads the flag as true. AddConfigData
                    // writes the flag back only when the sub-element exists, so such blocks never
                    // get a stored value.
                    bool.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT].Value, out item.bDependOnSlot);
                }
                else
                {
                    item.bDependOnSlot = true;
                }
                if (PDOParams.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP))
                {
                    bool.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP].Value, out item.bDependOnSlotGroup);
                }
                else
                {
                    item.bDependOnSlotGroup = true;
                }
                if (PDOParams.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE))
                {
                    bool.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE].Value, out item.bOverwrittenByModule);
                    // The Defined flag records whether the sub-element exists at all.
                    // AddConfigData checks it and writes the value back only to blocks that had
                    // one. The MDP check in LoadDataFromConfig reads bOverwrittenByModule.
                    item.bOverwrittenByModuleDefined = true;
                }
                else
                {
                    item.bOverwrittenByModule = false;
                    item.bOverwrittenByModuleDefined = false;
                }
                // Update Excludes
                if (con.HostParameterSet.Contains(lId + 1))
				{
					// UpdateExcludes stores a single exclude as one integer literal and several as
					// "[a,b,c]". Removing the brackets and splitting on space or comma handles
					// both forms; for example "[5,6]" with a count of 2 gives "5" and "6". If the
					// stored count is smaller than the number of values, the last substring keeps
					// the rest of the text unsplit.
					string stExcludes = con.HostParameterSet.GetParameter(lId + 1).Value;
					char[] separator = " ,".ToCharArray();
					string[] substrings = stExcludes.Replace("[","").Replace("]","").Split(separator, (int)uiExcludess);
					foreach(string stEx in substrings)
					{
						// Each exclude is converted on its own. One bad value throws and the whole
						// PDO is dropped.
						ConverterFromIEC.GetInteger(stEx, out obj, out tclass);
						ulong_temp = (ulong)obj;
						if(ulong_temp < 0 || ulong_temp > ushort.MaxValue)
						{
							throw new FormatException();
						}													
						item.Exclude.Add((uint)ulong_temp);
					}
				}
				
				// Update PDO Entries
				int iPosi = 0;
				// iPosi is the parameter offset of the entry, and i only counts entries. The two
				// differ once the offset skip below applies.
				for(int i = 0;i < uiEntries;i++)
				{
					// When the low 16 bits of the offset reach 254, the offset jumps to the next
					// multiple of 65536. Entries 0 to 253 use offsets 0 to 253, entry 254 uses
					// offset 65536, and entry 299 uses 65581. AddAndUpdateEntries applies the same
					// skip, so the ids used on load and on save match.
					if((iPosi & 0xFFFF) == 254)
						iPosi = (iPosi & 0xFFFF00) + 65536;
					PDOITEMENTRY entry = new PDOITEMENTRY();
					
					// load at index / subindex
					IParameter InfoParams = con.HostParameterSet.GetParameter(lInfoID + 2 + iPosi);
					// When no info parameter exists, sName and sDataType keep the values the
					// PDOITEMENTRY constructor gives them.
					if (InfoParams != null)
					{
						entry.sName = InfoParams.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_NAME].Value;
						entry.sName = entry.sName.Replace("'","");
						entry.sDataType = InfoParams.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE].Value;
						entry.sDataType = entry.sDataType.Replace("'","");
					}

					// An entry whose parameter is missing is never added to item.Entry, yet iPosi
					// still advances. Entry.Count can therefore be less than iPdoEntryCount, which
					// is why PDOSize and AddAndUpdateEntries check i < Entry.Count.
					IParameter Params = con.HostParameterSet.GetParameter(lId + 2 + iPosi);
					if(Params != null)
					{
						// bEntryFromDevDesc is set only when the parameter exposes IParameter6,
						// and becomes true when it has a non-negative index in the device
						// description.
						if (Params is IParameter6)
							entry.bEntryFromDevDesc = (Params as IParameter6).IndexInDevDesc >= 0;
						// Update Index
						if (Params.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_INDEX))
						{
							stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_INDEX].Value;
							ConverterFromIEC.GetInteger(stValue, out obj, out tclass);
							ulong_temp = (ulong)obj;						
							if(ulong_temp < 0 || ulong_temp > ushort.MaxValue)
							{
								throw new FormatException();
							}
							entry.uiIndex = (uint)ulong_temp;
						}
						// Update Subindex
						if (Params.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX))
						{
							stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX].Value;
							// An empty subindex leaves usSubIndex at its default and does not
							// throw.
							if (!string.IsNullOrEmpty(stValue))
							{
								ConverterFromIEC.GetInteger(stValue, out obj, out tclass);
								ulong_temp = (ulong)obj;
								if (ulong_temp < 0 || ulong_temp > ushort.MaxValue)
								{
									throw new FormatException();
								}
								entry.usSubIndex = (ushort)ulong_temp;
							}
						}

						// Update Size
						if (Params.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_SIZE))
						{
							// Size is in bits. PDOSize adds these values up and
							// SaveMappingToConfig divides the sum by 8 for sync manager lengths.
							stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_SIZE].Value;
							ConverterFromIEC.GetInteger(stValue, out obj, out tclass);
							ulong_temp = (ulong)obj;
							if(ulong_temp < 0 || ulong_temp > ushort.MaxValue)
							{
								throw new FormatException();
							}
							entry.uiSize = (uint)ulong_temp;
						}
                        // Update DependOnSlot
                        if (Params.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
                        {
                            // Entry-level DependOnSlot flags follow the same rule as the PDO-level
                            // ones: missing means true.
                            bool.TryParse(Params.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value, out entry.bDependOnSlot);
                        }
                        else
                        {
                            entry.bDependOnSlot = true;
                        }
                        if (Params.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
                        {
                            bool.TryParse(Params.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value, out entry.bDependOnSlotGroup);
                        }
                        else
                        {
                            entry.bDependOnSlotGroup = true;
                        }
                        // Only PDOs assigned to a sync manager (iSm >= 0) that have channels can
                        // have channel parameters. For all other PDOs the entry is stored without
                        // mapping data.
                        if (item.Type == PDOTYPE.RX)
                        {
                            // Update IEC Address
                            if (item.iSm >= 0 && !item.bNoChannels)
                            {
                                // Finds this entry's first channel id. It counts the channels of
                                // all PDOs of the same type that come before this one in sync
                                // manager order (as on save), plus this PDO's earlier entries;
                                // the current entry is not in item.Entry yet.
                                int iInAndOutCount = 0;
                                foreach (PDOITEM compareItem in _channelOrderItems)
                                {
                                    // This filter matches the one SaveMappingToConfig uses to
                                    // build channel parameters: iSm >= 0, same type and not
                                    // bNoChannels. The ordering test matches its sort by sync
                                    // manager number, with iConfigIndex standing in for list order
                                    // inside one sync manager.
                                    if (compareItem.iSm >= 0 && compareItem.Type == item.Type && !compareItem.bNoChannels
                                        && (compareItem.iSm < item.iSm || (compareItem.iSm == item.iSm && compareItem.iConfigIndex < item.iConfigIndex)))
                                    {
                                        CalcInOutParamCount(compareItem, ref iInAndOutCount);
                                    }
                                }

                                // Example: Rx PDO A (sm 2, config 0) has two 16-bit UINT entries,
                                // so the count is 2. When B (sm 2, config 1) loads its first
                                // entry, its own Entry list is still empty, so the count stays 2
                                // and the channel id is ETC_OUT + 3. On save, A's entries land at
                                // ETC_OUT+1 and +2 and B's first entry at +3.
                                CalcInOutParamCount(item, ref iInAndOutCount);

                                long lOutParamStart = ETCConstants.ETC_OUT + iInAndOutCount + 1;

                                IParameter param = null;
                                // No channel parameter at this id means there are no mapping
                                // details to keep. The entry is still added below.
                                if (con.HostParameterSet.Contains(lOutParamStart))
                                {
                                    param = con.HostParameterSet.GetParameter(lOutParamStart);
                                    // A logical parameter marks the whole PDO. On save, its
                                    // channels are created with read access.
                                    if (param is IParameter9 && (param as IParameter9).LogicalParameter)
                                    {
                                        item.bIsLogicalParameter = true;
                                    }

                                    if (param is IParameter16)
                                    {
                                        // AlwaysMapping and its mode are read only for Rx entries.
                                        // The Tx branch below has no such step, and the Tx save
                                        // path sets neither value.
                                        entry.bAlwaysMapping = (param as IParameter16).AlwaysMapping;
                                        entry.mappingMode = (param as IParameter16).AlwaysMappingMode;
                                    }

                                    // When the entry spans more than one bit channel, each of its
                                    // consecutive channel parameters is stored under key "@j".
                                    // SaveMappingToConfig creates one channel per bit, and
                                    // RestoreMapping matches "@j" against the channel number j.
                                    int iMaxBitCount = ModularDevice.PDOMappingData.GetMaxBitCount(entry, ModularDevice.PDOMappingData.GetDataTypeString(entry));
                                    if (iMaxBitCount > 1)
                                    {
                                        for (int j = 0; j < iMaxBitCount; j++)
                                        {
                                            string key = "@" + j;
                                            IParameter paramForVariable = con.HostParameterSet.GetParameter(lOutParamStart + j);
                                            if (paramForVariable?.IoMapping?.VariableMappings != null
                                             && paramForVariable.IoMapping.VariableMappings.Count > 0)
                                            {
                                                // Only the first variable mapping of each channel is
                                                // kept. StoreMapping writes back only Mappings[0].
                                                entry._dictMappingVariable.Add(key, paramForVariable.IoMapping.VariableMappings[0].Variable);
                                            }
                                            entry._dictComments[key] = paramForVariable.Description;
                                            // Only addresses the user fixed are stored. Channels
                                            // with automatic addresses stay automatic after the
                                            // rebuild because RestoreMapping finds no key for
                                            // them.
                                            if (!paramForVariable.IoMapping.AutomaticIecAddress)
                                            {
                                                entry._dictIecAddress[key] = paramForVariable.IoMapping.IecAddress;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A single-channel entry uses the empty key.
                                        // RestoreMapping applies empty-key mappings and comments
                                        // to every channel it restores for the entry, and the
                                        // empty-key address only to channel 0.
                                        if (param.IoMapping != null && param.IoMapping.VariableMappings != null && param.IoMapping.VariableMappings.Count > 0)
                                        {
                                            entry._dictMappingVariable.Add(string.Empty, param.IoMapping.VariableMappings[0].Variable);
                                        }
                                        entry._dictComments[string.Empty] = param.Description;
                                        if (!param.IoMapping.AutomaticIecAddress)
                                        {
                                            entry._dictIecAddress[string.Empty] = param.IoMapping.IecAddress;
                                        }
                                    }

                                    // Structured channel parameters keep per-member mappings and
                                    // comments keyed by member identifier. RestoreMapping applies
                                    // them to the member with the same identifier.
                                    if (param.HasSubElements)
                                    {
                                        foreach (IDataElement dataElement in param.SubElements)
                                        {
                                            if (dataElement.IoMapping != null && dataElement.IoMapping.VariableMappings != null && dataElement.IoMapping.VariableMappings.Count > 0)
                                            {
                                                entry._dictMappingVariable.Add(dataElement.Identifier, dataElement.IoMapping.VariableMappings[0].Variable);
                                            }
                                            entry._dictComments[dataElement.Identifier] = dataElement.Description;
                                        }
                                    }
                                }
                            }
                        }
						else if (item.iSm >= 0 && !item.bNoChannels) // TxPdos
						{
							// Same channel numbering as the Rx branch, but counted in the input
							// range starting at ETC_INP.
							int iInAndOutCount = 0;
							foreach (PDOITEM compareItem in _channelOrderItems)
							{
								if(compareItem.iSm >=0 && compareItem.Type == item.Type && !compareItem.bNoChannels
									&& (compareItem.iSm < item.iSm || (compareItem.iSm == item.iSm && compareItem.iConfigIndex < item.iConfigIndex)))
								{
									CalcInOutParamCount(compareItem,ref iInAndOutCount);
								}
							}

							CalcInOutParamCount(item,ref iInAndOutCount);

							long lInParamStart = ETCConstants.ETC_INP + iInAndOutCount + 1;

							IParameter param = null;
							if(con.HostParameterSet.Contains(lInParamStart))
							{
								param = con.HostParameterSet.GetParameter(lInParamStart);
								if(param is IParameter9 && (param as IParameter9).LogicalParameter)
								{
									item.bIsLogicalParameter = true;
								}

								int iMaxBitCount = ModularDevice.PDOMappingData.GetMaxBitCount(entry, ModularDevice.PDOMappingData.GetDataTypeString(entry));
								if(iMaxBitCount > 1)
								{
									for(int j = 0; j < iMaxBitCount; j++)
									{
										string key = "@" + j;
										IParameter paramForVariable = con.HostParameterSet.GetParameter(lInParamStart + j);
										if(paramForVariable?.IoMapping?.VariableMappings != null && paramForVariable.IoMapping.VariableMappings.Count > 0)
										{
											entry._dictMappingVariable.Add("@" + j, paramForVariable.IoMapping.VariableMappings[0].Variable);
										}
										entry._dictComments[key] = paramForVariable.Description;
										if (!paramForVariable.IoMapping.AutomaticIecAddress)
										{
											entry._dictIecAddress[key] = paramForVariable.IoMapping.IecAddress;
										}
									}
								}
								else
								{
									if(param.IoMapping != null && param.IoMapping.VariableMappings != null && param.IoMapping.VariableMappings.Count > 0)
									{
										entry._dictMappingVariable.Add(string.Empty, param.IoMapping.VariableMappings[0].Variable);
									}
									entry._dictComments[string.Empty] = param.Description;
									if (!param.IoMapping.AutomaticIecAddress)
									{
										entry._dictIecAddress[string.Empty] = param.IoMapping.IecAddress;
									}
								}
								if (param.HasSubElements)
								{
									foreach (IDataElement dataElement in param.SubElements)
									{
										if(dataElement.IoMapping != null && dataElement.IoMapping.VariableMappings != null && dataElement.IoMapping.VariableMappings.Count > 0)
										{
											entry._dictMappingVariable.Add(dataElement.Identifier, dataElement.IoMapping.VariableMappings[0].Variable);
										}
										entry._dictComments[dataElement.Identifier] = dataElement.Description;
									}
								}
							}
						}						
						// The entry is appended only after its channel lookup. Counting the item's
						// own Entry list above therefore covered only earlier entries, as needed.
						item.Entry.Add(entry);
					}
					// The offset advances even when the entry parameter was missing, so later
					// entries keep the offsets the save path gave them.
					iPosi++;
				}
				// Reached only when nothing above threw. Because the add is last, PDOItems never
				// holds a half-loaded item.
				PDOItems.Add(item);
			}
			catch
			{
			}			
		}

		/// <summary>
		/// Adds to iCount the number of channel parameters SaveMappingToConfig creates for the
		/// item's entries. It must give the same per-entry counts as that method's iCount logic, or
		/// loaded mappings would attach to the wrong channels.
		/// </summary>
		private void CalcInOutParamCount(PDOITEM item, ref int iCount)
		{
			foreach (PDOITEMENTRY entry in item.Entry)
			{
				switch (entry.uiSize)
				{
					// Byte-, word- and dword-sized entries, and single bits, give one channel,
					// except "BIT..." types, which give one channel per bit. Example: a BIT8 entry
					// of size 8 adds 8, and a UINT of size 16 adds 1.
					case 1:
					case 8:
					case 16:
					case 32:
						if (entry.sDataType.StartsWith("BIT"))
						{
							iCount += (int)entry.uiSize;
						}
						else
						{
							iCount++;
						}
						break;
					default:
						// For other sizes, padding entries (index 0) and multi-bit BIT types give
						// one channel per bit; a 5-bit padding entry adds 5. Any other typed entry
						// adds 1.
						if (!string.IsNullOrEmpty(entry.sDataType))
						{
							if (entry.uiIndex == 0 || (entry.sDataType.StartsWith("BIT") && entry.uiSize > 1))
							{
								iCount += (int)entry.uiSize;
							}
							else
							{
								iCount++;
							}
						}
						else
						{
							// Without a data type the save path falls back to one BIT channel per
							// bit for these sizes, so the size is added.
							iCount += (int)entry.uiSize;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Writes one variable name into the first variable mapping of a data element. The
		/// CreateVariable flag is true only when the name contains no ".". An empty name removes
		/// the first mapping, if there is one, instead of storing an empty name.
		/// </summary>
		private static void StoreMapping(IDataElement dataElement, string stMappingVariable)
		{
			IVariableMappingCollection Mappings = dataElement.IoMapping.VariableMappings;
			if (!string.IsNullOrEmpty(stMappingVariable))
			{
				if (Mappings.Count == 0)
				{
					Mappings.AddMapping(stMappingVariable, !stMappingVariable.Contains("."));
				}
				else
				{
					Mappings[0].Variable = stMappingVariable;
					Mappings[0].CreateVariable = !stMappingVariable.Contains(".");
				}
			}
			else if (Mappings.Count > 0)
			{
				Mappings.RemoveAt(0);
			}
		}

		/// <summary>
		/// Replaces the element's description only when it differs, the element supports
		/// IDataElement4 and the set has a string table. Otherwise the existing description is
		/// kept.
		/// </summary>
		private static void StoreComment(IParameterSet2 paramset, IDataElement dataElement, string stComment)
		{
			if (dataElement is IDataElement4 && dataElement.Description != stComment && paramset.StringTable != null)
			{
				IStringRef description = paramset.StringTable.CreateStringRef("","", stComment);
				(dataElement as IDataElement4).SetDescription(description);
			}
		}

		internal static void RestoreMapping(IParameterSet2 paramset, IParameter parameter, PDOITEMENTRY entry, int nIndex)
		{
			foreach (KeyValuePair<string, string> mapping in entry._dictMappingVariable)
			{
				if (mapping.Key == "@" + nIndex)
				{
					StoreMapping(parameter, mapping.Value);
				}
				else if (string.IsNullOrEmpty(mapping.Key))
				{
					StoreMapping(parameter, mapping.Value);
				}
				else if (parameter.HasSubElements && parameter.SubElements.Contains(mapping.Key))
				{
					StoreMapping(parameter.SubElements[mapping.Key], mapping.Value);
				}
			}

			// Comments need a string table to create the description reference. Without an
			// IParameterSet2 no comments are restored, but mappings and addresses still are.
			if (paramset != null)
			{
				foreach (KeyValuePair<string, string> comment in entry._dictComments)
				{
					if (comment.Key == "@" + nIndex)
					{
						StoreComment(paramset, parameter, comment.Value);
					}
					else if (string.IsNullOrEmpty(comment.Key))
					{
						StoreComment(paramset, parameter, comment.Value);
					}
					else if (parameter.HasSubElements && parameter.SubElements.Contains(comment.Key))
					{
						StoreComment(paramset, parameter.SubElements[comment.Key], comment.Value);
					}
				}
			}

			foreach (KeyValuePair<string, string> iecAdress in entry._dictIecAddress)
			{
				if (iecAdress.Key == ("@" + nIndex))
				{
					parameter.IoMapping.AutomaticIecAddress = false;
					parameter.IoMapping.IecAddress = iecAdress.Value;
				}
				else if (string.IsNullOrEmpty(iecAdress.Key) && nIndex == 0)
				{
					parameter.IoMapping.AutomaticIecAddress = false;
					parameter.IoMapping.IecAddress = iecAdress.Value;
				}
			}
		}

		/// <summary>
		/// loads the PDO entries from the given connector object
		/// and stores them in the ArrayList
		/// </summary>
		/// <param name="PDOItems">the list of PDO's to store in</param>
		/// <param name="con">the Connector object to load from</param>
		public void LoadDataFromConfig(ArrayList PDOItems, IConnector con)
		{			
			// Reads all Rx PDOs first, then all Tx PDOs. A first pass collects all PDOs so the
			// channel numbering in AddData can follow the sync manager order used on save.
			if(con == null)
				return;
			// The outer call sees a null field and runs the load twice. The first pass fills
			// allItems, which AddData reads through _channelOrderItems while counting channels.
			// The second pass fills the caller's list and can see PDOs that come after the current
			// one. The recursive calls find the field set, so they skip this block and go to the
			// loops.
			if(_channelOrderItems == null)
			{
				ArrayList allItems = new ArrayList();
				_channelOrderItems = allItems;
				try
				{
					// Results of the first pass are used only for channel counting and are never
					// returned. During this pass the list holds only the PDOs loaded so far.
					LoadDataFromConfig(allItems, con);
					LoadDataFromConfig(PDOItems, con);
				}
				finally
				{
					// Resetting in finally means the next load starts a fresh first pass, even if
					// an exception left this one unfinished.
					_channelOrderItems = null;
				}
				return;
			}
			// first check all possible RX PDO's
			int iIndex = 0;
			int i = 0;
			
			// PDO blocks are read in config order and the scan stops at the first block id that is
			// missing. A gap in the numbering hides all later blocks.
			while(con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + i))
			{
				IParameter RxPDOEntries = con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + i);
				// iIndex becomes the PDO's iConfigIndex. Every save method recomputes the block id
				// as the base plus iConfigIndex times ETX_RXPDO_INCREMENT, so this index ties the
				// item to its parameters.
				AddData(PDOItems,RxPDOEntries, PDOTYPE.RX, con, iIndex,ETCConstants.ETC_RXPDO_ENTRIES + i,ETCConstants.ETC_RXPDO_INFOENTRIES + i);
				i += ETCConstants.ETX_RXPDO_INCREMENT;
				iIndex++;
			}
			
			// then check all possible TX PDO's
			i = 0;
			iIndex = 0;
			// Tx blocks restart the config index at 0. Rx and Tx indices are separate.
			while(con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + i))
			{
				IParameter TxPDOEntries = con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + i);
				AddData(PDOItems,TxPDOEntries, PDOTYPE.TX, con, iIndex,ETCConstants.ETC_TXPDO_ENTRIES + i,ETCConstants.ETC_TXPDO_INFOENTRIES + i);
				i += ETCConstants.ETX_RXPDO_INCREMENT;
				iIndex++;
			}

			// check if pdo is overwritten by module
			bool bIsMDPModule = false;
			// Module flags are changed only when the modular-device parameter exists and parses as
			// true. Otherwise bIsMDPModule and bIsMappingVisable keep their PDOITEM values.
			if(con.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICE) && 
				bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MODULARDEVICE).Value, out bIsMDPModule) && 
				bIsMDPModule)
			{
				foreach(PDOITEM item in PDOItems)
				{
					// On a modular device, PDOs overwritten by a module are marked as MDP module
					// PDOs with hidden mapping. SaveMappingToConfig hands such items to the
					// modular PDOMappingData saver.
					if(item.bOverwrittenByModule)
					{
						item.bIsMDPModule = true;
						item.bIsMappingVisable = false;
					}
					else
						item.bIsMappingVisable = true;
				}
			}
		}

		/// <summary>
		/// if the current slave has more than 1 Sync manager the user can change the excpected
		/// sync manager. This method will set the expected sync manager in this case.
		/// </summary>
		/// <param name="PDOItems">the list of PDO's to set the expected sync manager for</param>
		/// <param name="type">type of the PDO</param>
		/// <param name="liSyncs">the sync managers to evaluate from the device object</param>
		public void SetExcpectedSyncMan(ArrayList PDOItems, PDOTYPE type,ArrayList liSyncs)
		{
			//try to sync the PDO with the sync man with the given iSyncUnit
			foreach(PDOITEM item in PDOItems)
			{
				// First pass, over PDOs of the given type only. With one sync manager every PDO
				// expects it. Otherwise a PDO already assigned (iSm >= 0) expects its current sync
				// manager, and a PDO still at -1 takes the sync manager at its sync unit index
				// when that index is valid.
				if(item.Type == type)
				{
					if(liSyncs.Count == 1)
						item.iExpectedSm = (int)liSyncs[0];
					else
					{
						if(item.iSm >= 0)
						{
							item.iExpectedSm = item.iSm;
						}
						// A value other than -1 here is either the current iSm or the default read
						// in AddData, and that value is kept. Example: liSyncs [2,3], iSm -1,
						// default -1 and iSyncUnit 1 give 3.
						if(item.iExpectedSm == -1)
						{
							if(liSyncs.Count > item.iSyncUnit && item.iSyncUnit != -1)
							{
								item.iExpectedSm = (int)liSyncs[item.iSyncUnit];
							}
						}
					}
				}
			}
			//try then to set the excpectd according to excludes in the PDO
			foreach(PDOITEM item in PDOItems)
			{
				if(item.Type == type)
				{
					// Second pass for PDOs still unresolved. The PDO takes the expected sync
					// manager of any PDO in the list, of either type, whose index is in its
					// exclude list. The inner loops do not stop early, so the last match wins.
					if(item.iExpectedSm == -1)
					{
						foreach(uint uiIndex in item.Exclude)
						{
							foreach(PDOITEM otherItem in PDOItems)
							{
								if(otherItem.uiIndex == uiIndex && otherItem.iExpectedSm != -1)
								{
									item.iExpectedSm = otherItem.iExpectedSm;
								}
							}
						}
					}
					// When nothing else applies, the first sync manager is used. With an empty
					// liSyncs the PDO stays at -1.
					if(item.iExpectedSm == -1)
					{
						if(liSyncs.Count > 0)
							item.iExpectedSm = (int)liSyncs[0];
					}
				}
			}
		}

		/// <summary>
		/// Returns the PDO's size in bits: the sum of uiSize over its loaded entries, up to
		/// iPdoEntryCount. Example: entries of 16, 8 and 1 bits give 25. Entries that failed to
		/// load are missing from Entry and add nothing.
		/// </summary>
		private uint PDOSize(ArrayList PDOItems, int iIndex)
		{
			uint uiReturn = 0;
			PDOITEM item = (PDOITEM)PDOItems[iIndex];
			for(int i = 0;i < item.iPdoEntryCount;i++)
			{
				if(i < item.Entry.Count)
				{
					PDOITEMENTRY entry = (PDOITEMENTRY)item.Entry[i];
					uiReturn += entry.uiSize;
				}
			}
			return uiReturn;
		}

		/// <summary>
		/// save the mapping infos for the given item in the config
		/// </summary>
		/// <param name="PDOItems">the ArrayList of all PDO items to evaluate which PDO's 
		/// have the given sm number</param>
		/// <param name="item">the item to store the data for</param>
		/// <param name="con">the connector object the store the data at</param>
		public void SaveMappingToConfig(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			// Modular devices and MDP module PDOs are saved entirely by PDOMappingData, and none
			// of the code below runs for them.
			if (ModularDeviceManager.Instance.CheckModularDevice(con.GetDeviceObject()) || item.bIsMDPModule)
			{
				ModularDevice.PDOMappingData mappingData = new ModularDevice.PDOMappingData();
				mappingData.SaveMappingToConfig(PDOItems, item, con);
				return;
			}

			if(con == null)
				return;
			IStringTable StringTable = null;
			try
			{
				// If the host set is not an IParameterSet2, the cast yields null, the property
				// access throws, and StringTable stays null. Existing channels then cannot be
				// renamed and are recreated instead.
				StringTable = (con.HostParameterSet as IParameterSet2).StringTable;
			}
			catch
			{
			}
			IConverterFromIEC ConverterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			// store/update the number of mapped entries for the given pdo
			SaveSMToConfig(item, con);

			// version for mapping with plc vars
			bool isLogicalParameter = false;
			IDeviceObject device = con.GetDeviceObject();
			// isLogicalParameter becomes true when any child device of this device has one of two
			// identification types. Only channel parameters created in this call get their
			// AlwaysMapping flag from it.
			if(device?.MetaObject?.SubObjectGuids != null)
			{
				foreach (Guid guid in device.MetaObject.SubObjectGuids)
				{
					IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, guid);
					if (obj != null && typeof(IDeviceObject).IsAssignableFrom(obj.Object.GetType()))
					{
						IDeviceObject subDevice = (IDeviceObject)obj.Object;
						if (subDevice.DeviceIdentification.Type == 2051
						 || subDevice.DeviceIdentification.Type == 1027)
						{
							isLogicalParameter = true;
						}
					}
				}
			}
			// Although an item is passed in, the whole output channel range is rebuilt from every
			// Rx PDO with channels. The item only picks the direction and the sync manager type
			// tested below.
			if (item.Type == PDOTYPE.RX)
			{
				// number of out parameters config
				int iOutCount = 0;
				// The previous output count is kept so that channel parameters beyond the new
				// count can be removed afterwards.
				if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
				{
					int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value, out iOutCount);
				}

				// out counter in one tick
				int iClOut = 0;

				// first create a list of Pdos sorted by sm number (PDOItems is probably sorted by pdo index)
				LSortedList<int, ArrayList> channelPdos = new LSortedList<int, ArrayList>();
				// PDOs are grouped per sync manager, keeping PDOItems order inside each group.
				// Channels are then numbered group by group, the order AddData reproduces with iSm
				// and iConfigIndex when it loads mappings.
				foreach (PDOITEM compareItem in PDOItems)
				{
					if (compareItem.iSm >= 0 && compareItem.Type == item.Type && !compareItem.bNoChannels)
					{
						if (!channelPdos.TryGetValue(compareItem.iSm, out ArrayList entryArray))
						{
							entryArray = new ArrayList();
							channelPdos[compareItem.iSm] = entryArray;
						}
						entryArray.Add(compareItem);
					}
				}

				// now store the entries of the Pdos in order sorted by sm number (this preserves chronological order of the PDO+Entries)
				foreach (ArrayList entryArray in channelPdos.Values)
				{
					foreach (PDOITEM compareItem in entryArray)
					{
						if (compareItem.iSm >= 0 && compareItem.Type == item.Type && !compareItem.bNoChannels)
						{
							foreach (PDOITEMENTRY entry in compareItem.Entry)
							{
								string sType = string.Empty;

								if (entry.sDataType != null)
								{
									sType = entry.sDataType.ToUpperInvariant();
								}

								// Data type aliases are normalised so the "std:" parameter type
								// and the check against an existing parameter's type use one
								// spelling: BOOL becomes BIT, FLOAT and REAL32 become REAL, and
								// REAL64 becomes LREAL. Other names stay uppercased.
								switch (sType)
								{
									case "BOOL":
										sType = "BIT";
										break;
									case "FLOAT":
										sType = "REAL";
										break;
									case "REAL32":
										sType = "REAL";
										break;
									case "REAL64":
										sType = "LREAL";
										break;
								}

								int iCount = 1;
								bool bLog = compareItem.bIsLogicalParameter;
								// PDOs flagged as logical parameters get read-only channels, and
								// all others get write access.
								AccessRight access = bLog ? AccessRight.Read : AccessRight.Write;

								// A multi-bit BIT type becomes one BIT channel per bit. Example: a
								// BIT4 entry of size 4 creates four consecutive BIT channels.
								if (sType.StartsWith("BIT") && entry.uiSize > 1)
								{
									sType = ("BIT");
									iCount = (int)entry.uiSize;
								}
								// Untyped entries and padding entries (index 0) are read-only and
								// take their type from the size: 1 gives BIT, 8 USINT, 16 INT and
								// 32 DWORD. Any other size gives one BIT channel per bit, so a
								// 3-bit padding entry creates three BIT channels.
								if (sType == "" || entry.uiIndex == 0)
								{
									access = AccessRight.Read;

									switch (entry.uiSize)
									{
										case 1:
											sType = ("BIT");
											break;
										case 8:
											sType = ("USINT");
											break;
										case 16:
											sType = ("INT");
											break;
										case 32:
											sType = ("DWORD");
											break;
										default:
											sType = ("BIT");
											iCount = (int)entry.uiSize;
											break;
									}
								}

								for (int j = 0; j < iCount; j++)
								{
									// iClOut runs across all PDOs, so channel ids are consecutive:
									// the n-th channel in sync manager order gets ETC_OUT + n.
									long lOutParamStart = ETCConstants.ETC_OUT + iClOut + 1;

									IParameter10 param = null;
									if (con.HostParameterSet.Contains(lOutParamStart))
									{
										param = con.HostParameterSet.GetParameter(lOutParamStart) as IParameter10;

										string btypeIEC = EthercatDeviceDescriptionConverter.BuildIecIdentifier(sType);
										// ParamType looks like "std:INT". An existing parameter
										// whose type after the colon matches neither sType nor its
										// IEC identifier is removed so that it can be recreated
										// with the right type.
										string[] type = param.ParamType.Split(':');
										if (type.Length > 1 && type[1] != sType && type[1] != btypeIEC)
										{
											con.HostParameterSet.RemoveParameter(lOutParamStart);
											param = null;
										}

										// A changed entry name is applied in place when a string
										// table is available, so the parameter keeps its mapping.
										// Without a string table the parameter is recreated
										// instead.
										if (param != null && param.VisibleName != entry.sName)
										{
											if (param != null && StringTable != null)
											{
												IStringRef NameIStringRef = StringTable.CreateStringRef("", "", entry.sName);
												IStringRef DescriptionIStringRef = StringTable.CreateStringRef("", "", entry.sName);
												param.SetName(NameIStringRef);
												param.SetDescription(DescriptionIStringRef);
											}
											else
											{
												con.HostParameterSet.RemoveParameter(lOutParamStart);
												param = null;
											}
										}

										// A parameter whose access no longer matches, for example
										// after its PDO became a logical parameter, cannot be
										// changed in place and is recreated.
										if (param != null && param.GetAccessRight(false) != access)
										{
											con.HostParameterSet.RemoveParameter(lOutParamStart);
											param = null;
										}
									}

									if (param == null)
									{
										try
										{
                                            // Any failure while creating the parameter or setting
                                            // its description is swallowed. The channel number
                                            // below still advances, so later channels keep their
                                            // ids.
                                            param = con.HostParameterSet.AddParameter(lOutParamStart, entry.sName, access, access, ChannelType.Out, "std:" + sType) as IParameter10;

                                            IStringRef DescriptionIStringRef = StringTable.CreateStringRef("", "", entry.sName);
											param.SetDescription(DescriptionIStringRef);
										}
										catch
										{
										}
										if (param != null)
										{
											// Only newly created channels get AlwaysMapping from
											// the child-device check. IParameter16 channels then
											// take the entry's own AlwaysMapping flag ORed with
											// it, along with the mode read in AddData.
											param.AlwaysMapping = isLogicalParameter;
										}
										if (param is IParameter16)
										{
											(param as IParameter16).AlwaysMapping = entry.bAlwaysMapping | isLogicalParameter;
											(param as IParameter16).AlwaysMappingMode = entry.mappingMode;
										}
									}
									if (param != null)
									{
										if (param is IParameter14)
										{
											(param as IParameter14).SetLogicalParameter(bLog);
										}
										// j is the channel's position inside the entry, so
										// RestoreMapping picks the "@j" keys stored for multi-bit
										// entries.
										RestoreMapping(con.HostParameterSet as IParameterSet2, param, entry, j);
									}
									iClOut += 1;
								}
							}
						}
					}
				}
				// remove all out parameters not needed
				for (int j = iClOut; j <= iOutCount; j++)
				{
					// Removes the ids from ETC_OUT+iClOut+1 up to ETC_OUT+iOutCount+1. Example:
					// with an old count of 10 and 7 channels now, ETC_OUT+8 to ETC_OUT+11 are
					// removed if present.
					if (con.HostParameterSet.Contains(ETCConstants.ETC_OUT + j + 1))
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_OUT + j + 1);
					}
				}
				// Both output count parameters are created when missing and then receive the same
				// new channel count.
				iOutCount = iClOut;

				//store map number of outputs
				string sVal = iOutCount.ToString();
				if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
				{
					//add new parameter
					con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS,
						ETCConstants.ETC_NAME_MAPNUMBEROFOUTPUTS, AccessRight.Write, AccessRight.Write, ChannelType.None,
						"std:DWORD");
				}
				con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value = sVal;

				//store map number of outputs infos
				if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS))
				{
					//add new parameter
					con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS,
						ETCConstants.ETC_NAME_NUMBEROFOUTPUTINFO, AccessRight.Write, AccessRight.Write, ChannelType.None,
						"std:DWORD");
				}
				con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS).Value = sVal;
			}

			// Mirrors the Rx branch for inputs at ETC_INP. Entries with a null data type get no
			// channel and no channel number, and AlwaysMapping comes only from the child-device
			// check.
			if (item.Type== PDOTYPE.TX)
			{
				// number of in parameters config
				int iInCount = 0;
				if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
				{
					int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value, out iInCount);
				}

				// in counter in one tick
				int iClIn = 0;

                // first create a list of Pdos sorted by sm number (PDOItems is probably sorted by pdo index)
                LSortedList<int, ArrayList> channelPdos = new LSortedList<int, ArrayList>();
                foreach (PDOITEM compareItem in PDOItems)
                {
                    if (compareItem.iSm >= 0 && compareItem.Type == item.Type && !compareItem.bNoChannels)
                    {
						if (!channelPdos.TryGetValue(compareItem.iSm, out ArrayList entryArray))
						{
							entryArray = new ArrayList();
							channelPdos[compareItem.iSm] = entryArray;
						}
						entryArray.Add(compareItem);
                    }
                }

                // now store the entries of the Pdos in order sorted by sm number (this preserves chronological order of the PDO+Entries)
                foreach (ArrayList entryArray in channelPdos.Values)
                {
					foreach (PDOITEM compareItem in entryArray)
					{
						if (compareItem.iSm >= 0 && compareItem.Type == item.Type && !compareItem.bNoChannels)
						{
							foreach (PDOITEMENTRY entry in compareItem.Entry)
							{
								// Unlike the Rx branch, an entry with a null data type is skipped
								// entirely instead of being treated as untyped.
								if (entry.sDataType != null)
								{
									string sTypeName = entry.sDataType.ToUpperInvariant();

									switch (sTypeName)
									{
										case "BOOL":
											sTypeName = "BIT";
											break;
										case "FLOAT":
											sTypeName = "REAL";
											break;
										case "REAL32":
											sTypeName = "REAL";
											break;
										case "REAL64":
											sTypeName = "LREAL";
											break;
									}

									int iCount = 1;
									bool bLog = compareItem.bIsLogicalParameter;
									AccessRight alRight = bLog ? AccessRight.Read : AccessRight.Write;
									if (sTypeName.StartsWith("BIT") && entry.uiSize > 1)
									{
										sTypeName = "BIT";
										iCount = (int)entry.uiSize;
									}
									if (sTypeName == "" || entry.uiIndex == 0)
									{
										alRight = AccessRight.Read;

										switch (entry.uiSize)
										{
											case 1:
												sTypeName = "BIT";
												break;
											case 8:
												sTypeName = "USINT";
												break;
											case 16:
												sTypeName = "INT";
												break;
											case 32:
												sTypeName = "DWORD";
												break;
											default:
												sTypeName = "BIT";
												iCount = (int)entry.uiSize;
												break;
										}
									}

									for (int j = 0; j < iCount; j++)
									{
										long lInParamStart = ETCConstants.ETC_INP + iClIn + 1;

										IParameter10 param = null;
										if (con.HostParameterSet.Contains(lInParamStart))
										{
											param = con.HostParameterSet.GetParameter(lInParamStart) as IParameter10;

											string btypeIEC = EthercatDeviceDescriptionConverter.BuildIecIdentifier(sTypeName);
											string[] type = param.ParamType.Split(':');
											if (type.Length > 1 && type[1] != sTypeName && type[1] != btypeIEC)
											{
												con.HostParameterSet.RemoveParameter(lInParamStart);
												param = null;
											}

											if (param != null && param.VisibleName != entry.sName)
											{
												if (param != null && StringTable != null)
												{
													IStringRef NameIStringRef = StringTable.CreateStringRef("", "", entry.sName);
													IStringRef DescriptionIStringRef = StringTable.CreateStringRef("", "", entry.sName);
													param.SetName(NameIStringRef);
													param.SetDescription(DescriptionIStringRef);
												}
												else
												{
													con.HostParameterSet.RemoveParameter(lInParamStart);
													param = null;
												}
											}

											if (param != null && param.GetAccessRight(false) != alRight)
											{
												con.HostParameterSet.RemoveParameter(lInParamStart);
												param = null;
											}
										}

										if (param == null)
										{
											try
											{
                                                param = con.HostParameterSet.AddParameter(lInParamStart, entry.sName, alRight, alRight, ChannelType.In, "std:" + sTypeName) as IParameter10;

                                                IStringRef DescriptionIString = StringTable.CreateStringRef("", "", entry.sName);
												param.SetDescription(DescriptionIString);
											}
											catch
											{
											}
											if (param != null)
											{
												param.AlwaysMapping = isLogicalParameter;
											}
										}
										if (param != null)
										{
											if (param is IParameter14)
											{
												(param as IParameter14).SetLogicalParameter(bLog);
											}
											RestoreMapping(con.HostParameterSet as IParameterSet2, param, entry, j);
										}
										// The input counter advances once per created or reused
										// channel, so ETC_INP + iClIn + 1 stays consecutive across
										// PDOs.
										iClIn += 1;
									}
								}
							}
						}
					}
                }

				// remove all in parameters not needed
				for (int j = iClIn; j <= iInCount; j++)
				{
					// Removes leftover input channels above the new count, in the same way as the
					// output cleanup.
					if (con.HostParameterSet.Contains(ETCConstants.ETC_INP + j + 1))
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_INP + j + 1);
					}
				}
				iInCount = iClIn;

				//store map number of inputs
				string sVal = iInCount.ToString();
				if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
				{
					//add new parameter
					con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS,
						ETCConstants.ETC_NAME_MAPNUMBEROFINPUTS, AccessRight.Write, AccessRight.Write, ChannelType.None, 
						"std:DWORD");
				}
				con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value = sVal;

				//store map number of inputs infos
				if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS))
				{
					//add new parameter
					con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS,
						ETCConstants.ETC_NAME_NUMBEROFINPUTINFO, AccessRight.Write, AccessRight.Write, ChannelType.None,
						"std:DWORD");
				}
				con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS).Value = sVal;
			}

			//get all sync managers
			int iNumSync = 0;
			// Updates each sync manager that handles the saved direction: type value 1 for Rx and
			// 0 for Tx. Sync manager parameters are numbered from 1, while PDO iSm is zero-based,
			// so parameter i covers PDOs with iSm == i - 1.
			if (con.HostParameterSet.Contains(ETCConstants.ETC_SYNCMANPARAADR))
			{
				int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR).Value, out iNumSync);
				for (uint i = 1; i <= iNumSync; i++)
				{
					IParameter Params = con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR + i);
					ETCStructSyncChannel PDOControl = new ETCStructSyncChannel();
					ushort usValue;
					
					string stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR].Value;
					ConvertHelper.ConvertToUInt16(ConverterFromIEC, stValue, out usValue);
					PDOControl.uiPhysStartAdr = usValue;
					
					stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value;
					ConvertHelper.ConvertToUInt16(ConverterFromIEC, stValue, out usValue);
					PDOControl.uiLength = usValue;
					
					stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_SYNC_TYPE].Value;
					ConvertHelper.ConvertToByte(ConverterFromIEC, stValue, out PDOControl.byType);
					// Sync managers of the other direction, or of any other type, keep their
					// stored flag and length.
					if( (PDOControl.byType == 1 && item.Type == PDOTYPE.RX) ||
						 (PDOControl.byType == 0 && item.Type == PDOTYPE.TX))
					{
						uint uiBitCounter = 0;
						// calculate the length of the sync manager
						for(int iPdo = 0;iPdo < PDOItems.Count;iPdo++)
						{
							if(((PDOITEM)PDOItems[iPdo]).iSm == i - 1)
							{
								uiBitCounter += PDOSize(PDOItems, iPdo);
							}
						}

						// A sync manager with no mapped bits is written as disabled with length 0.
						if(uiBitCounter == 0)
						{
							//inactive
							int iI = 0;
							Params.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = iI.ToString();
							Params.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = iI.ToString();
						}
						else
						{
							// active
							int iI = 1;
							Params.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = iI.ToString();
							// Bits are rounded up to whole bytes. Example: 25 bits give (25 + 7) /
							// 8 = 4 bytes, and the control flag is 1.
							uint uiRes = (uiBitCounter + 7) / 8;
							Params.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = uiRes.ToString();
						}
					}
				}
			}
			// get the fmmu's
			if (con.HostParameterSet.Contains(ETCConstants.ETC_FMMUPARAADR))
			{
				// Each FMMU is sized from the sync managers that start at its physical start
				// address, or right after the bytes already expected there. Example: an FMMU at
				// 4096 where the first sync manager's PDOs are expected to fill 24 bits also takes
				// in a sync manager at 4096 + 3.
				int iNumFMMU = 0;
				int.TryParse(con.HostParameterSet.
					GetParameter(ETCConstants.ETC_FMMUPARAADR).Value,out iNumFMMU);
				for(int i = 1;i <= iNumFMMU;i++)
				{
					IParameter Params = con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR + i);
					ETCStructMMUChannel FMMUChannel = new ETCStructMMUChannel();
					if(Params != null)
					{
						ushort usValue;
						string stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value;
						ConvertHelper.ConvertToUInt16(ConverterFromIEC, stValue, out usValue);
						FMMUChannel.uiLength = usValue;
						stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR].Value;
						ConvertHelper.ConvertToUInt16(ConverterFromIEC, stValue, out usValue);
						FMMUChannel.uiPhysStartAdr = usValue;
						stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS].Value;
						ConvertHelper.ConvertToByte(ConverterFromIEC, stValue, out FMMUChannel.byAccess);
						stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_STARTBIT].Value;
						ConvertHelper.ConvertToByte(ConverterFromIEC, stValue, out FMMUChannel.byStartBit);
						stValue = Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value;
						ConvertHelper.ConvertToByte(ConverterFromIEC, stValue, out FMMUChannel.byEndBit);
						uint uiBitCounter = 0;
						uint uiBitCounterExp = 0;

						// calculate the length of the sync manager
						for(int j = 1;j <= iNumSync;j++)
						{
							byte btype;
							ushort uiPhSa;
							IParameter PDOParam = con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR + j);
							stValue = PDOParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR].Value;
							ConvertHelper.ConvertToUInt16(ConverterFromIEC, stValue, out uiPhSa);
							stValue = PDOParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_TYPE].Value;
							ConvertHelper.ConvertToByte(ConverterFromIEC, stValue, out btype);
							// uiBitCounterExp grows with each matching sync manager, so a chain of
							// adjacent sync managers can be picked up. Its byte offset is
							// truncated by the integer division by 8.
							if(uiPhSa == FMMUChannel.uiPhysStartAdr ||
								uiPhSa == FMMUChannel.uiPhysStartAdr + uiBitCounterExp/8)
							{
								// The actual size counts PDOs by assigned iSm, and the chain
								// offset counts them by iExpectedSm, so the chain still follows
								// expected placement even for PDOs not yet assigned.
								for(int iPdo = 0;iPdo < PDOItems.Count;iPdo++)
								{
									PDOITEM pdoItem = (PDOITEM)PDOItems[iPdo];
									if(pdoItem.iSm == j - 1 && j != -1)
									{
										uiBitCounter += PDOSize(PDOItems, iPdo);
									}
									if(pdoItem.iExpectedSm == j - 1 && j != -1)
									{
										uiBitCounterExp += PDOSize(PDOItems, iPdo);
									}
								}
								if(btype == 5)	// VendorSpecificMailbox
								{
									// For this sync manager type the bit count is its stored byte
									// length times 8, which replaces the PDO sum instead of adding
									// to it.
									stValue = PDOParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value;
									ConvertHelper.ConvertToUInt16(ConverterFromIEC, stValue, out uiPhSa);
									uiBitCounter = uiPhSa * 8u;
								}
								// The FMMU sub-elements are rewritten for every matching sync
								// manager, so the values from the last match are the ones kept.
								if(uiBitCounter == 0)
								{
									int iI = 0;
									Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = iI.ToString();
									Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = iI.ToString();
									Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = iI.ToString();
								}
								else
								{
									// active
									int iI = 1;
									Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = iI.ToString();
									// Length counts from the start bit and is rounded up to bytes,
									// and the end bit is the last used bit within its byte.
									// Example: start bit 3 and 10 bits give length (3 + 10 + 7) /
									// 8 = 2 and end bit (3 + 10 - 1) % 8 = 4.
									uint uiLength = (FMMUChannel.byStartBit + uiBitCounter + 7) / 8;
									Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = 
										uiLength.ToString();
									uint uiEnd = (FMMUChannel.byStartBit + uiBitCounter - 1) % 8;
									Params.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = 
										uiEnd.ToString();
								}
							}
						}				
					}
				}
			}
		}

		/// <summary>
		/// stores the sm number of the partameter element to the connector host parameter
		/// </summary>
		/// <param name="item">the parameter element to store</param>
		/// <param name="con">the connector to store the parameter at</param>
		public void SaveSMToConfig(PDOITEM item, IConnector con)
		{
			// Writes the PDO's current sync manager, -1 when unassigned, into its block's Sm
			// sub-element. A PDO whose block is missing is skipped without error.
			if(con != null)
			{
				if( (item.Type == PDOTYPE.RX) &&
					(con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT))) )
				{
					con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * 
						ETCConstants.ETX_RXPDO_INCREMENT)).SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = 
						item.iSm.ToString();
				}
				else if( (item.Type == PDOTYPE.TX) &&
					(con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + (item.iConfigIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT))) )
				{
					con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + (item.iConfigIndex * 
						ETCConstants.ETX_RXPDO_INCREMENT)).SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = 
						item.iSm.ToString();
				}
			}
		}

		/// <summary>
		/// updates the excludes in the given pdo item
		/// </summary>
		/// <param name="item">the item to update excludes for</param>
		/// <param name="con">the coneectors host parameter to store the data at</param>
		public void UpdateExcludes(PDOITEM item, IConnector con)
		{
			// Rewrites the PDO's exclude parameter at block id + 1. The old parameter is always
			// deleted first, because the type changes between a single UINT and an array depending
			// on the count. The item must have at least one exclude; AddConfigData calls
			// DeleteExcludes instead when it has none.
			if(con == null)
				return;
			IConverterToIEC ConvtIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.IecLiteral);
			IParameter Param = null;
			//delete all exclude params already in the config
			DeleteExcludes(item.Type, item.iConfigIndex, con);
			int iPDOIndex;
			if(item.Type == PDOTYPE.RX)
				iPDOIndex = ETCConstants.ETC_RXPDO_ENTRIES;
			else
				iPDOIndex = ETCConstants.ETC_TXPDO_ENTRIES;

			IParameterSection2 header = null;
			IParameterSet2 paramset = null;
			IStringTable StringTable = null;
			try
			{
				// A host set that is not an IParameterSet2 makes this throw, and both fields stay
				// null.
				paramset = (con.HostParameterSet as IParameterSet2);
				StringTable = paramset.StringTable;
			}
			catch
			{
			}

			string stName;

			if(item.Type == PDOTYPE.RX)
				stName = "RxPDO";
			else
				stName = "TxPDO";

			// Parameters go into the section "RxPDO" or "TxPDO" and then into a per-PDO subsection
			// numbered from 1. Config index 0 therefore uses "RxPDO1".
			header = SectionHelper.GetOrCreateSection(paramset, null, stName);

			if(header != null)
			{
				IStringRef iDescription = StringTable.CreateStringRef("", "", "");
				IStringRef iName = StringTable.CreateStringRef("", "", ETCConstants.ETC_PARAMETER_PDO_EXCLUDE);
                IParameterSection2 psection = SectionHelper.GetOrCreateSection(paramset, header, stName + (item.iConfigIndex + 1).ToString());
				if (psection != null)
				{
					if (item.Exclude.Count > 1)
					{
						string arrType = null;
						// Example: three excludes create type "std:ARRAY[0..2] OF UINT" with value
						// "[a,b,c]". AddData strips the brackets and splits on the commas when it
						// loads.
						arrType = StdTypes.BuildArrayType(BaseTypes.UInt, item.Exclude.Count);
						Param = paramset.AddParameter(
							iPDOIndex + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT) + 1,
							iName,
							iDescription,
							AccessRight.Write, AccessRight.Write,
							ChannelType.None,
							arrType,
							psection);
						if (Param != null)
						{
							string stExclude = "[";
							for (int i = 0; i < item.Exclude.Count; i++)
							{
								// Indices are written as IEC literals by the converter created
								// above, which AddData reads back through the IEC converter.
								string stValue = ConvtIEC.GetInteger(item.Exclude[i], TypeClass.UIntClass);
								stExclude += stValue;
								if (item.Exclude.Count > i + 1)
									stExclude += ",";
							}
							stExclude += "]";
							Param.Value = stExclude;
						}
					}
					else
					{
						Param = paramset.AddParameter(
							iPDOIndex + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT) + 1,
							iName,
							iDescription,
							AccessRight.Write, AccessRight.Write,
							ChannelType.None,
							StdTypes.UInt,
							psection);
						if (Param != null)
						{
							string stExcludes = ConvtIEC.GetInteger(item.Exclude[0], TypeClass.UIntClass);
							Param.Value = stExcludes;
						}
					}
				}                
			}
		}

		/// <summary>
		/// delete the excludes for the given pdo item
		/// </summary>
		/// <param name="type">the pdo type</param>
		/// <param name="iIndex">the pdo config index</param>
		/// <param name="con">the connector object to delte the params from</param>
		public void DeleteExcludes(PDOTYPE type, int iIndex, IConnector con)
		{
			// Removes the exclude parameter at block id + 1 for the given type and config index,
			// if it exists. A missing parameter is not an error.
			if(con == null)
				return;
			if(type == PDOTYPE.RX)
			{
				if(con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + (iIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT) + 1))
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + (iIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT) + 1);
			}
			if(type == PDOTYPE.TX)
			{
				if(con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + (iIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT) + 1))
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + (iIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT) + 1);
			}
		}

		/// <summary>
		/// add or update the entries for the given item
		/// </summary>
		/// <param name="PDOItems">the list of PDO items</param>
		/// <param name="item">the item to add or update</param>
		/// <param name="con">the conenctor to store the data at</param>
		public void AddAndUpdateEntries(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			// Writes each loaded entry as an entry parameter and an info parameter in its own
			// subsection, removes entry parameters beyond the count, and, when the PDO has a sync
			// manager, rebuilds the channels through SaveMappingToConfig. Only entries up to
			// iPdoEntryCount that are present in Entry are written, and the offset advances only
			// for them.
			if(con == null)
				return;
			IConverterToIEC ConvtIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.IecLiteral);
			IParameter Param = null;
			IParameter iParHostInfo = null;

			IParameterSection2 header = null;

			IParameterSet2 iParamSet = null;
			IStringTable StringTable = null;
			try
			{
				iParamSet = (con.HostParameterSet as IParameterSet2);
				StringTable = iParamSet.StringTable;
			}
			catch
			{
			}
			string stName;

			if(item.Type == PDOTYPE.RX)
				stName = "RxPDO";
			else
				stName = "TxPDO";

			header = SectionHelper.GetOrCreateSection(iParamSet, null, stName);

			if(header != null)
			{
				IParameterSection2 psection = SectionHelper.GetOrCreateSection(iParamSet, header, stName + (item.iConfigIndex + 1).ToString());
                if (psection != null)
				{
					int iIndex = 0;
					for(int i = 0;i < item.iPdoEntryCount;i++)
					{
						if(i < item.Entry.Count)
						{
							PDOITEMENTRY entry = ((PDOITEMENTRY)item.Entry[i]);
							string stEntryName = entry.sName;
							// An unnamed entry uses the default entry name for both its subsection
							// and its parameters, so the name check below still has a stable
							// value.
							if(stEntryName == null || stEntryName == "")
							{
								stEntryName = ETCConstants.ETC_PARAMETER_PDO_ENTRY;
							}

							IParameterSection2 subSection = SectionHelper.GetOrCreateSection(iParamSet, psection, stEntryName);
							if (subSection != null)
							{								
								IStringRef iDescription = StringTable.CreateStringRef("", "", "");
								IStringRef iName = StringTable.CreateStringRef("", "", stEntryName);

								long lParamID = 0;
								long lParamInfoID = 0;

								// Same offset skip as in AddData: once the low 16 bits reach 254,
								// the offset jumps to the next multiple of 65536, so ids written
								// here are the ids loaded there.
								if ((iIndex & 0xFFFF) == 254)
								{
									iIndex = (iIndex & 0xFFFF00) + 65536;
								}

								if (item.Type == PDOTYPE.RX)
								{
									lParamID = ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT) + 2 + iIndex;
									lParamInfoID = ETCConstants.ETC_RXPDO_INFOENTRIES + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT) + 2 + iIndex;
								}
								else
								{
									lParamID = ETCConstants.ETC_TXPDO_ENTRIES + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT) + 2 + iIndex;
									lParamInfoID = ETCConstants.ETC_TXPDO_INFOENTRIES + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT) + 2 + iIndex;
								}

								Param = null;
								if (con.HostParameterSet.Contains(lParamID))
								{
									Param = con.HostParameterSet.GetParameter(lParamID);
									// A parameter whose visible name differs from the entry is
									// removed and recreated under the entry's subsection with the
									// new name.
									if (Param.VisibleName != stEntryName)
									{
										con.HostParameterSet.RemoveParameter(lParamID);
										Param = null;
									}
								}
								if (Param == null)
								{
									Param = iParamSet.AddParameter(lParamID,
										iName,
										iDescription,
										AccessRight.Write, AccessRight.Write, ChannelType.None,
										"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_ENTRY,
										subSection);
								}

								iParHostInfo = null;
								if (con.HostParameterSet.Contains(lParamInfoID))
								{
									iParHostInfo = con.HostParameterSet.GetParameter(lParamInfoID);
									if (iParHostInfo.VisibleName != stEntryName)
									{
										con.HostParameterSet.RemoveParameter(lParamInfoID);
										iParHostInfo = null;
									}
								}

								if (iParHostInfo == null)
								{
									iParHostInfo = iParamSet.AddParameter(lParamInfoID,
										iName,
										iDescription,
										AccessRight.Read, AccessRight.Write, ChannelType.None,
										"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_INFO,
										subSection);
									// The info parameter is flagged not to be downloaded when the
									// parameter supports IParameter4.
									if (iParHostInfo != null && iParHostInfo is IParameter4)
									{
										(iParHostInfo as IParameter4).SetDownload(false);
									}
								}

								if (Param != null)
								{
									// The index is written as an IEC literal, and subindex, size
									// and offset as decimal text. AddData reads the index,
									// subindex and size back through the IEC converter, and the
									// offset is not read there.
									string stIndex = ConvtIEC.GetInteger(entry.uiIndex, TypeClass.UIntClass);

									Param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_INDEX].Value = stIndex;
									Param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX].Value = entry.usSubIndex.ToString();
									Param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_SIZE].Value = entry.uiSize.ToString();
									Param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_OFFSET].Value = entry.uiOffs.ToString();
									if (Param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
									{
										Param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value = entry.bDependOnSlot.ToString();
									}
									if (Param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
									{
										Param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value = entry.bDependOnSlotGroup.ToString();
									}
								}

								if (iParHostInfo != null)
								{
									// Name and type are stored as quoted strings. AddData strips
									// the quotes when it loads, so names containing a quote do not
									// come back unchanged.
									iParHostInfo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_NAME].Value = "'" + entry.sName + "'";
									iParHostInfo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE].Value = "'" + entry.sDataType + "'";
									iParHostInfo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT].Value = "''";
									iParHostInfo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_COMMENT].Value = "''";
								}
							}
							iIndex++;
						}
					}
				}
			}

			// check if there are excess entries in registry
			int k;
			if (item.Type == PDOTYPE.RX)
			{
				// Removes leftover entry parameters from offset iPdoEntryCount upward, stopping at
				// the first missing id. Example: a PDO cut from 5 to 3 entries loses offsets 3 and
				// 4. This count is linear and does not use the 254 skip.
				k = item.iPdoEntryCount;
				while(con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT) + 2 + k))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * 
						ETCConstants.ETX_RXPDO_INCREMENT) + 2 + k);
					k++;
				}
				k = item.iPdoEntryCount;
				while(con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_INFOENTRIES + (item.iConfigIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT) + 2 + k))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_INFOENTRIES + (item.iConfigIndex * 
						ETCConstants.ETX_RXPDO_INCREMENT) + 2 + k);
					k++;
				}
			}
			if(item.Type == PDOTYPE.TX)
			{
				k = item.iPdoEntryCount;
				while(con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + (item.iConfigIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT) + 2 + k))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + (item.iConfigIndex * 
						ETCConstants.ETX_RXPDO_INCREMENT) + 2 + k);
					k++;
				}
				k = item.iPdoEntryCount;
				while(con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_INFOENTRIES + (item.iConfigIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT) + 2 + k))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_INFOENTRIES + (item.iConfigIndex * 
						ETCConstants.ETX_RXPDO_INCREMENT) + 2 + k);
					k++;
				}
			}
			// Only PDOs assigned to a sync manager take part in channel numbering, so only they
			// trigger a rebuild of the channel parameters.
			if(item.iSm > -1)
			{
				SaveMappingToConfig(PDOItems, item, con);
			}
		}

		/// <summary>
		/// delete all entries form all Pdos
		/// </summary>
		/// <param name="PDOItems">the list of PDO's to clean entries from</param>
		/// <param name="item">the current item</param>
		/// <param name="con">the current connector</param>
		public void DeleteAllEntries(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			// Removes the entry and info parameters at offsets 0 to iPdoEntryCount - 1 for the
			// item's block, then empties the item, so later counts treat it as having no entries.
			// Channels are rebuilt when the PDO has a sync manager.
			if(con == null)
				return;
			if(item.Type == PDOTYPE.RX)
			{
				for(int i = 0;i < item.iPdoEntryCount;i++)
				{
					if(con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * 
						ETCConstants.ETX_RXPDO_INCREMENT) + 2 + i))
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * 
							ETCConstants.ETX_RXPDO_INCREMENT) + 2 + i);
					}
				}
				for(int i = 0;i < item.iPdoEntryCount;i++)
				{
					if(con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_INFOENTRIES + (item.iConfigIndex * 
						ETCConstants.ETX_RXPDO_INCREMENT) + 2 + i))
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_INFOENTRIES + (item.iConfigIndex * 
							ETCConstants.ETX_RXPDO_INCREMENT) + 2 + i);
					}
				}
			}
			if(item.Type == PDOTYPE.TX)
			{
				for(int i = 0;i < item.iPdoEntryCount;i++)
				{
					if(con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + (item.iConfigIndex 
						* ETCConstants.ETX_RXPDO_INCREMENT) + 2 + i))
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + 
							(item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT) + 2 + i);
					}
				}
				for(int i = 0;i < item.iPdoEntryCount;i++)
				{
					if(con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_INFOENTRIES + (item.iConfigIndex * 
						ETCConstants.ETX_RXPDO_INCREMENT) + 2 + i))
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_INFOENTRIES + (item.iConfigIndex * 
							ETCConstants.ETX_RXPDO_INCREMENT) + 2 + i);
					}
				}
			}
			item.Entry.Clear();
			item.iPdoEntryCount = 0;
			if(item.iSm > -1)
			{
				SaveMappingToConfig(PDOItems, item, con);
			}
		}

		/// <summary>
		/// adds the given pdo config data to the host parameter
		/// </summary>
		/// <param name="rxtxpdo">the config parameter to add the data to</param>
		/// <param name="PDOItems">the list of PDO's to store</param>
		/// <param name="item">the current item</param>
		/// <param name="con">the connector object to store the data at</param>
		public void AddConfigData(IParameter rxtxpdo, ArrayList PDOItems, PDOITEM item , IConnector con)
		{
			// Writes the item's fields back into its block parameter, the reverse of AddData. It
			// then stores or removes the excludes and writes the entries, and the entry step also
			// rebuilds the channels. The name is quoted here for AddData to strip.
			if(con == null)
				return;
			IConverterToIEC ConvtIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.IecLiteral);
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES].Value = item.Exclude.Count.ToString();
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES].Value = item.iPdoEntryCount.ToString();
			string stValue = ConvtIEC.GetInteger(item.uiIndex, TypeClass.UIntClass);
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_INDEX].Value = stValue;
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_NAME].Value = "'" + item.sName + "'";
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_FIXED].Value = item.bFixed.ToString();
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_MANDATORY].Value = item.bMandatory.ToString();
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_VIRTUAL].Value = item.bVirtual.ToString();
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = item.iSm.ToString();
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_SU].Value = item.iSyncUnit.ToString();
            if (rxtxpdo.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT))
            {
                rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT].Value = item.bDependOnSlot.ToString();
            }
            if (rxtxpdo.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP))
            {
                rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP].Value = item.bDependOnSlotGroup.ToString();
            }
            // OverwrittenByModule is written only to blocks that had the sub-element when loaded,
            // tracked by bOverwrittenByModuleDefined.
            if (rxtxpdo.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE) &&
                item.bOverwrittenByModuleDefined)
            {
                rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE].Value = item.bOverwrittenByModule.ToString();
            }

            if (item.Exclude.Count > 0)
            {
                UpdateExcludes(item, con);
            }
            else
            {
                DeleteExcludes(item.Type, item.iConfigIndex, con);
            }
            AddAndUpdateEntries(PDOItems, item, con);
		}

		/// <summary>
		/// add the pdo item specified by the config parameter
		/// </summary>
		/// <param name="PDOItems">the list containg all PDO items</param>
		/// <param name="item">the pdo item to add</param>
		/// <param name="con">the connector object to store the data at</param>
		public void AddPDOItem(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			// Appends the item as the next PDO block of its type. The current count parameter
			// gives the new config index, and the count is raised by one afterwards. An existing
			// block at that id is reused instead of recreated. When no block parameter can be
			// obtained, nothing is written.
			if(con == null)
				return;

			IParameter param = null;
			IParameterSection2 header = null;

			IParameterSet2 paramset = null;
			IStringTable StringTable = null;
			try
			{
				paramset = (con.HostParameterSet as IParameterSet2);
				StringTable = paramset.StringTable;
			}
			catch
			{				
			}
			string stName;

			int iRXCount = 0,iTXCount = 0;
			if(item.Type == PDOTYPE.RX)
			{
				stName = "RxPDO";
				if (con.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
				{
					int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value, out iRXCount);
				}
				// The config index is set before the sections are created, because the subsection
				// name "RxPDO<n>" is built from it.
				item.iConfigIndex = iRXCount;
			}
			else
			{
				stName = "TxPDO";
				if (con.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
				{
					int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value, out iTXCount);
				}
				item.iConfigIndex = iTXCount;
			}

			header = SectionHelper.GetOrCreateSection(paramset, null, stName);

			if(header != null)
			{
				IParameterSection2 psection = SectionHelper.GetOrCreateSection(paramset, header, stName + (item.iConfigIndex + 1).ToString());
                if (psection != null)
				{
					IStringRef iDescription = StringTable.CreateStringRef("", "", "");
					IStringRef iName = StringTable.CreateStringRef("", "", ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);

					if(item.Type == PDOTYPE.RX)
					{
						if(!con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + iRXCount * 
							ETCConstants.ETX_RXPDO_INCREMENT))
						{
							try
							{
								param = paramset.AddParameter(ETCConstants.ETC_RXPDO_ENTRIES + iRXCount * 
									ETCConstants.ETX_RXPDO_INCREMENT,
									iName,
									iDescription, 
									AccessRight.Write, AccessRight.Write,
									ChannelType.None,
									"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX,
									psection);
							}
							catch
							{
								// A failed block creation is logged against the device and
								// rethrown as a new exception. Without a meta object the failure
								// is swallowed, param stays null, and the count still increases.
								IMetaObject metaObject = con?.GetDeviceObject()?.MetaObject;
								if (metaObject != null)
								{
									string msg = metaObject.Name + " : " + Strings.ErrorDevDescMissing;
									EtherCATMessage message = new EtherCATMessage(msg, PELTELOR.ElreVia.Core.Messages.Severity.Failure, metaObject.ObjectGuid, 0);
									APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
									throw new Exception(msg);
								}
							}
						}
						else
						{
							param = con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + iRXCount * 
								ETCConstants.ETX_RXPDO_INCREMENT);
						}
						item.iConfigIndex = iRXCount;
						iRXCount++;
						// The count is written back only when the count parameter already exists.
						// Otherwise the next add reads 0 again.
						if (con.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
						{
							con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value =
								iRXCount.ToString();
						}
					}
					if(item.Type == PDOTYPE.TX)
					{
						if(!con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + iTXCount * ETCConstants.ETX_RXPDO_INCREMENT))
						{
							try
							{
								param = paramset.AddParameter(ETCConstants.ETC_TXPDO_ENTRIES + iTXCount * ETCConstants.ETX_RXPDO_INCREMENT,
								iName,
								iDescription, 
								AccessRight.Write, AccessRight.Write, 
								ChannelType.None,
								"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX,
								psection);
							}
							catch
							{
								IMetaObject metaObject = con?.GetDeviceObject()?.MetaObject;
								if(metaObject != null)
								{
									string msg = metaObject.Name  + " : " + Strings.ErrorDevDescMissing;
									EtherCATMessage message = new EtherCATMessage(msg, PELTELOR.ElreVia.Core.Messages.Severity.Failure, metaObject.ObjectGuid, 0);
									APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
									throw new Exception(msg);
								}
							}
						}
						else
						{
							param = con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + iTXCount * ETCConstants.ETX_RXPDO_INCREMENT);
						}
						item.iConfigIndex = iTXCount;
						iTXCount++;

						if (con.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
						{
							con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value = 
								iTXCount.ToString();
						}
					}
				}
			}	

			if(param != null)
			{
				AddConfigData(param, PDOItems, item, con);
			}			
		}

		/// <summary>
		/// edit the pdo item specified by the config parameter
		/// </summary>
		/// <param name="PDOItems">the list containg all PDO items</param>
		/// <param name="item">the pdo item to edit</param>
		/// <param name="con">the connector object to store the data at</param>
		public void EditPDOItem(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			// Rewrites an existing block in place at the item's config index. No counts or other
			// blocks change.
			if(con == null)
				return;
			IParameter param = null;
			if(item.Type == PDOTYPE.RX)
			{
				param = con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT));
			}
			if(item.Type == PDOTYPE.TX)
			{
				param = con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + (item.iConfigIndex * 
					ETCConstants.ETX_RXPDO_INCREMENT));
			}
			if(param != null)
			{
				AddConfigData(param, PDOItems, item, con);
			}
		}

		/// <summary>
	    /// delete all rx and tx pdos
		/// </summary>
		/// <param name="con">the connector object</param>
		/// <param name="PDOItems">ArrayList containing all PDO's</param>
		public void DeleteAllPdos(IConnector con, ArrayList PDOItems)
		{
			// Removes every Rx and Tx block, exclude, entry and channel parameter of the
			// connector. The loops work on fresh PDOITEM objects filled by Clone, because
			// DeleteAllEntries clears Entry and zeroes iPdoEntryCount on the object it is given.
			if(con == null)
				return;
			// copy the current pdo items
			ArrayList Temp = new ArrayList();
			foreach(PDOITEM item in PDOItems)
			{
				PDOITEM itemCopy = new PDOITEM();
				itemCopy.Clone(item);
				Temp.Add(itemCopy);
			}
			// delete all pdo items
			foreach(PDOITEM item in Temp)
			{
				if(item.Type == PDOTYPE.RX)
				{
					int iN = 0;
					if (con.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
					{
						int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value, out iN);
					}
					// Every item of a type removes all blocks of that type again.
					// DeleteAllEntries, however, uses the item's own config index, so each item's
					// entries go once; after the first call its count is 0.
					for(int i = 0; i < iN; i++)
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + (i * ETCConstants.ETX_RXPDO_INCREMENT));
						DeleteExcludes(item.Type, i, con);
						if(item.iPdoEntryCount > 0)
						{
							DeleteAllEntries(new ArrayList(), item, con);
						}
					}
					if(iN > 0)
					{
						// The count drops by one per item. Example: three Rx items with a count of
						// 3 leave it at 0.
						con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value = (iN - 1).ToString();
					}
					// clear outputs...
					iN = 0;
					if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
					{
						int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value, out iN);
						// Removes ETC_OUT+1 through ETC_OUT+count+1 and sets the output count to
						// 0.
						for(int j = 0; j <= iN; j++)
						{
							if(con.HostParameterSet.Contains(ETCConstants.ETC_OUT + j + 1))
							{
								con.HostParameterSet.RemoveParameter(ETCConstants.ETC_OUT + j + 1);
							}
						}
						con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value = 0.ToString();
					}
				}

				if(item.Type == PDOTYPE.TX)
				{
					int iN = 0;
					if (con.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
					{
						int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value, out iN);
					}
					for(int i = 0; i < iN; i++)
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + (i * ETCConstants.ETX_RXPDO_INCREMENT));
						DeleteExcludes(item.Type, i, con);
						if(item.iPdoEntryCount > 0)
						{
							DeleteAllEntries(new ArrayList(), item, con);
						}
					}
					if(iN > 0)
					{
						con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value = (iN - 1).ToString();
					}
					// clear inputs...
					iN = 0;
					if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
					{
						int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value, out iN);
						for(int j = 0; j <= iN; j++)
						{
							if(con.HostParameterSet.Contains(ETCConstants.ETC_INP + j + 1))
							{
								con.HostParameterSet.RemoveParameter(ETCConstants.ETC_INP + j + 1);
							}
						}
						con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value = 0.ToString();
					}
				}
			}
		}

		/// <summary>
		/// delete the pdo item specified by the config parameter
		/// </summary>
		/// <param name="PDOItems">the list containg all PDO items</param>
		/// <param name="item">the pdo item to delete</param>
		/// <param name="con">the connector object to store the data at</param>
		public void DeletePDOItem(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			// Removes one PDO block. Deleting the last block of its type only removes it and
			// lowers the count. Deleting any other block removes every block and every entry of
			// that type, sets the count to 0, and re-adds all the other PDOs of the type in list
			// order, so config indices become 0, 1, 2, … without gaps.
			if(con == null)
				return;
			// RX Pdo
			if(item.Type == PDOTYPE.RX)
			{
				int iN;
				int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value, out iN);
				int iConfg = item.iConfigIndex;
				// Example: with 3 Rx blocks, deleting config index 2 takes this branch, and
				// deleting index 1 takes the rebuild below.
				if(iConfg + 1 == iN)
				{
					// just remove it
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + (iConfg * 
						ETCConstants.ETX_RXPDO_INCREMENT));
					DeleteExcludes(item.Type, iConfg, con);
					if(item.iPdoEntryCount > 0)
					{
						DeleteAllEntries(PDOItems, item, con);
					}
					iN--;
					con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value = iN.ToString();
				}
				else
				{
					int iC = 0;
					int iP = 0;					
					while(iC < iN)
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + 
							(iC * ETCConstants.ETX_RXPDO_INCREMENT));
						DeleteExcludes(item.Type, iC, con);
						// Steps iP to the next Rx item in PDOItems, so that each pass deletes the
						// entries of one Rx item, in list order.
						PDOITEM nextItem = (PDOITEM)PDOItems[iP];
						for(; nextItem.Type != PDOTYPE.RX && iP < PDOItems.Count; 
							iP++,nextItem = (PDOITEM)PDOItems[iP]);
						if(nextItem.iPdoEntryCount > 0 && nextItem.Type == PDOTYPE.RX)
						{
							DeleteAllEntries(PDOItems, nextItem, con);
							iP++;
						}
						iC++;
					}
					iC = 0;					
					con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value = iC.ToString();
					foreach(PDOITEM otherItem in PDOItems)
					{
						if(otherItem.Type == PDOTYPE.RX && otherItem.iConfigIndex != iConfg)
						{
							// Each re-add takes the next config index from the count, so the
							// remaining items are renumbered. Example: deleting index 1 of 0, 1, 2
							// moves the third PDO to index 1. Each AddPDOItem also rebuilds the
							// channels through AddConfigData.
							AddPDOItem(PDOItems, otherItem, con);
						}
					}
				}
			}
			// TX Pdo
			if(item.Type == PDOTYPE.TX)
			{
				int iN;
				int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value, out iN);
				int iConfg = item.iConfigIndex;
				if(iConfg + 1 == iN)
				{
					// just remove it
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + (iConfg * 
						ETCConstants.ETX_RXPDO_INCREMENT));
					DeleteExcludes(item.Type, iConfg, con);
					if(item.iPdoEntryCount > 0)
					{
						DeleteAllEntries(PDOItems, item, con);
					}
					iN--;
					con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value = iN.ToString();
				}
				else
				{
					int iC = 0;
					int iP = 0;
					while(iC < iN)
					{
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + 
							(iC * ETCConstants.ETX_RXPDO_INCREMENT));
						DeleteExcludes(item.Type, iC, con);
						// Same walk as the Rx branch, with iP checked against the list length
						// before every read.
						if(iP < PDOItems.Count)
						{
							PDOITEM nextItem = (PDOITEM)PDOItems[iP];
							while(nextItem.Type != PDOTYPE.TX && iP < PDOItems.Count)
							{
								iP++;
								if(iP < PDOItems.Count)
									nextItem = (PDOITEM)PDOItems[iP];
							}
							if(nextItem.iPdoEntryCount > 0 && nextItem.Type == PDOTYPE.TX)
							{
								DeleteAllEntries(PDOItems, nextItem, con);
								iP++;
							}
						}
						iC++;
					}
					iC = 0;
					con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value = iC.ToString();
					foreach(PDOITEM otherItem in PDOItems)
					{
						if(otherItem.Type == PDOTYPE.TX && otherItem.iConfigIndex != iConfg)
						{
							// Renumbers the remaining Tx PDOs from 0 in list order, as in the Rx
							// branch.
							AddPDOItem(PDOItems, otherItem, con);
						}
					}
				}
			}
		}
		#endregion
	}
}
