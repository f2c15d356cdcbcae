/*
 * Loads and stores the Sercos configuration kept in a connector's host parameter set: the table of
 * available IDNs, the parameter lists of phases 2, 3 and 4, the function groups, and the I/O
 * channel parameters built from those groups. Each stored list is a count parameter at a fixed
 * start ID followed by entries at consecutive IDs; readers parse that count, walk the entries into
 * IDNITEM or FunctionGroupItem objects and cache the result in fields for the helper's lifetime.
 * The save methods take an edited list, keep parameters whose name and type still match, replace
 * those that differ, add missing ones and remove entries beyond the new count. IDNs carry a
 * structure instance (SI) stored as the module's position among its Sercos module siblings plus
 * one. _bInstanceNeeded is set only inside CheckInstance, so readers and savers apply the instance
 * only after CheckInstance has run, and SaveNewInstance rewrites stored IDNs only when an earlier
 * CheckInstance call found a mismatch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public partial class Sercos3ConfigHelper
    {
		/// <summary>
		/// Connector whose HostParameterSet every instance method reads or writes. It stays null
		/// when the device constructor finds no connector of the module type; GetAvailableIDN
		/// returns null in that case, while the other readers dereference it without a check.
		/// </summary>
		IConnector _con;
        /// <summary>
        /// Cache of GetAvailableIDN. Once built it is returned as is, so later changes to the
        /// parameter set are not seen by the same helper instance.
        /// </summary>
        ArrayList _idnArray;
        /// <summary>
        /// Caches of the three phase lists, each filled by its GetParametersPhaseN on first call.
        /// The SaveParametersPhaseN methods neither read nor update them.
        /// </summary>
        ArrayList _ArrayPhase2, _ArrayPhase3, _ArrayPhase4;
        /// <summary>
        /// Cache of GetFunctionGroups, filled on first call and then returned unchanged.
        /// </summary>
        ArrayList _ArrayFunctionsgroups;
        /// <summary>
        /// Number of Sercos module siblings (plain or safety) that stand before this module below
        /// its parent, from CalculateInstance. It is never written into an IDN directly: the SI
        /// field receives this value + 1, so the first module gets SI 1.
        /// </summary>
        int  _iModuleInstance;
        /// <summary>
        /// Set only by CheckModularSlave, and stays false until CheckInstance runs. When true, IDNs
        /// other than IDN1500 get SI = _iModuleInstance + 1 when they are read or saved.
        /// </summary>
        bool _bInstanceNeeded;
        /// <summary>
        /// Set by CheckInstance when a stored IDN has an unexpected SI. It is sticky: only
        /// SaveNewInstance clears it, right before rewriting the IDNs.
        /// </summary>
        bool _bInstanceChange;

        /// <summary>
        /// Takes the connector directly and derives the module instance from the meta object of the
        /// connector's device.
        /// </summary>
        public Sercos3ConfigHelper( IConnector con)
        {
            _con = con;
            if (_con != null)
            {
                // An exception from the object manager is swallowed here, so construction does not
                // fail when the device's project object cannot be read.
                try
                {
                    CalculateInstance(((IObject)_con.GetDeviceObject()).MetaObject.ObjectGuid, ((IObject)_con.GetDeviceObject()).MetaObject.ProjectHandle);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Picks the first connector whose ModuleType is the Sercos module type. No instance is
        /// calculated here; _iModuleInstance stays 0 until CheckInstance or SaveNewInstance
        /// recalculates it.
        /// </summary>
        public Sercos3ConfigHelper(IDeviceObject device)
        {
            foreach (IConnector con in device.Connectors)
            {
                if (con.ModuleType == Sercos3Constants.SERCOSMODUL_TYPE)
                {
                    _con = con;
					break;
                }
            }
        }

        /// <summary>
        /// Maps an IEC elementary type name to its width in bits, ignoring case. BOOL counts as one
        /// bit here, not eight. Any other name, including ARRAY and STRING types, gives 0, which
        /// GetAvailableIDN then replaces for arrays.
        /// </summary>
        uint GetDataSize(string stDataType)
        {
            switch (stDataType.ToUpperInvariant())
            {
                case "BOOL":
                case "BIT":
                    return 1;
                case "USINT":
                case "SINT":
                case "BYTE":
                    return 8;                    
                case "INT":
                case "UINT":
                case "WORD":
                    return 16;
                case "DINT":
                case "UDINT":
                case "DWORD":
                case "REAL":
                    return 32;                    
                case "LINT":
                case "LWORD":
                case "LREAL":
                    return 64;                    
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Builds the list of IDNs the device offers, once per helper instance. Each entry of the
        /// returned list is itself an ArrayList holding a single IDNITEM, so callers unwrap one
        /// level. The count is read from the parameter NUMBEROFAVAILABLEPARAMS, and the entries sit
        /// at the IDs directly after it.
        /// </summary>
        public ArrayList GetAvailableIDN()
        {
            // The converter parses IEC integer literals, so attributes may be stored in any base
            // the converter accepts. It is fetched before the null check, so the language model
            // manager is touched even when no connector is set.
            IConverterFromIEC cnv = (IConverterFromIEC)SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            if (_con == null)
            {
                return null;
            }
            if (_idnArray != null)
            {
                return _idnArray;
            }
            _idnArray = new ArrayList();
            TypeClass tClass = default(TypeClass);
            object o = null;
            IParameter param;
            int nrIDNs = 0;
            string stValue;
            // With the count parameter missing, empty or not a number, nrIDNs stays 0, and an
            // empty list is cached and returned.
            if (_con.HostParameterSet.Contains(Sercos3Constants.NUMBEROFAVAILABLEPARAMS))
            {
                stValue = (_con.HostParameterSet.GetParameter(Sercos3Constants.NUMBEROFAVAILABLEPARAMS)).Value;
				if (stValue != null && stValue.Length > 0)
				{
					try
					{
						nrIDNs = Int32.Parse(stValue);
					}
					catch
					{ }
				}
            }
            for (int i = 0; i < nrIDNs; i++)
            {
				// Entry i sits at count ID + i + 1; for example, with the count at N, the third
				// entry is N + 3. IDs that are missing are skipped, so the list can be shorter
				// than the stored count.
				if (_con.HostParameterSet.Contains((long)(Sercos3Constants.NUMBEROFAVAILABLEPARAMS + i + 1)))
				{
                    param = _con.HostParameterSet.GetParameter((long)(Sercos3Constants.NUMBEROFAVAILABLEPARAMS + i + 1));
                    if (param != null)
                    {
                        ArrayList liIdn = new ArrayList();
                        IDNITEM iData = new IDNITEM();
                        iData.stName = param.VisibleName;
                        // If reading any sub-element throws, the remaining fields of this entry
                        // are skipped, but the entry is still added below with the fields read so
                        // far.
                        try
                        {
                            stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_DATATYPE].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								// Stored values carry single quotes, so they are removed before
								// use. The same is done for default, dimension, range and IDN
								// texts.
								iData.stDataType = stValue.Replace("'", "");
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_DEFAULTVALUE].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								iData.stDefault = stValue.Replace("'", "");
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_DIMENSION].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								iData.stDimension = stValue.Replace("'", "");
							}
                            if (param.SubElements.Contains(Sercos3Constants.AVAILABLEPARAM_SERCOSATTRIBUTE))
                            {
                                stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_SERCOSATTRIBUTE].Value;
                                if (stValue != null && stValue.Length > 0)
                                {
                                    try
                                    {
                                        // The attribute is parsed with the IEC converter rather
                                        // than Int32.Parse, so a literal with a base prefix is
                                        // accepted; a failed conversion leaves the attribute at
                                        // its default.
                                        cnv.GetInteger(stValue, out o, out tClass);
                                        iData.ulSercosAttribute = Convert.ToUInt32(o);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_IDN].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								stValue = stValue.Replace("'", "");
								// The IDN text must split into exactly five parts on '-' and '.'.
								// For "P-0-1234.1.2" the parts are P, 0, 1234, 1 and 2: a
								// P-parameter, parameter set 0, number 1234 and SE 2. The fourth
								// part (the SI in the text) is never used; the SI is set from the
								// instance below.
								string[] stTeile = Regex.Split(stValue, "[-.]");
								if (stTeile.Length == 5)
								{
									try
									{
										// Only 'P' or 'p' marks a P-parameter; any other first
										// part, such as 'S', gives an S-parameter.
										if (stTeile[0] == "P" || stTeile[0] == "p")
										{
											iData.EIDN.bPParameter = true;
										}
										else
										{
											iData.EIDN.bPParameter = false;
										}
										iData.EIDN.usParamSet = UInt16.Parse(stTeile[1]);
										iData.EIDN.uiIDN = UInt32.Parse(stTeile[2]);
										// IDN1500 keeps SI 0 even when an instance is needed; all
										// other IDNs get instance + 1, for example SI 3 for the
										// third module. If a number part does not parse, the
										// fields after it keep their defaults.
										if (_bInstanceNeeded && iData.EIDN.uiIDN != Sercos3Constants.IDN1500)
										{
											iData.EIDN.uiSI = (uint)(_iModuleInstance + 1);
										}
										else
										{
											iData.EIDN.uiSI = 0;
										}
										iData.EIDN.uiSE = UInt32.Parse(stTeile[4]);
									}
									catch
									{
									}
								}
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_MAXVALUE].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								iData.stMaximum = stValue.Replace("'", "");
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_MINVALUE].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								iData.stMinimum = stValue.Replace("'", "");
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_PHASE2WRITEABLE].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								// Only the text "true", in any letter case, gives true; any other
								// non-empty text gives false, and an empty value leaves the field
								// at its default. The same rule applies to the other flags below.
								iData.bPhase2Writeable = (String.Compare(stValue, "true", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_PHASE3WRITEABLE].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								iData.bPhase3Writeable = (String.Compare(stValue, "true", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_PHASE4WRITEABLE].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								iData.bPhase4Writeable = (String.Compare(stValue, "true", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_READABLE].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								iData.bIsReadable = (String.Compare(stValue, "true", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_REALTIME].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								iData.bIsMappable = (String.Compare(stValue, "true", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
							}
							stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_WRITABLE].Value;
                            if (stValue != null && stValue.Length > 0)
							{
								iData.bIsWritable = (String.Compare(stValue, "true", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
							}
						}
						catch
						{
						}
						// The bit size comes from the element type name. For non-array types it is
						// the GetDataSize width, and 0 if the type is unknown.
						string stDataType = iData.stDataType.ToUpperInvariant();
						iData.ulSize = GetDataSize(stDataType);
						// For arrays, the element width is taken from the text three characters
						// after "OF" (skipping "OF "), then multiplied by the length of each
						// dimension. For "ARRAY [0..3] OF WORD" the element is WORD (16) and the
						// range "0..3" splits on ',' and '.' into "0", "" and "3", so the size is
						// 16 * (3 - 0 + 1) = 64 bits.
						if (stDataType.StartsWith("ARRAY"))
						{
							int idx = stDataType.IndexOf("OF");
							if (idx > -1)
							{
								idx += 3;
								iData.ulSize = GetDataSize(stDataType.Substring(idx));
							}
							idx = stDataType.IndexOf("[");
							int idxEnd = stDataType.IndexOf("]");
							if (idx > -1 && idxEnd > -1)
							{
								char[] sep = new char[] { ',', '.' };
								string stArr = stDataType.Substring(idx+1, idxEnd-idx-1);
								string[] Teile = stArr.Split(sep);
								try
								{
									// Each dimension yields three parts (start, empty, end), so
									// parts 0/2, 3/5 and 6/8 are the bounds of up to three
									// dimensions. For "[0..1,0..2]" of WORD the size is 16 * 2 * 3
									// = 96. A fourth dimension is not counted.
									if (Teile.Length >= 3)
									{
										uint start = UInt32.Parse(Teile[0]);
										uint end = UInt32.Parse(Teile[2]);
										iData.ulSize *= (end - start) + 1;
									}
									if (Teile.Length >= 6)
									{
										uint start = UInt32.Parse(Teile[3]);
										uint end = UInt32.Parse(Teile[5]);
										iData.ulSize *= (end - start) + 1;
									}
									if (Teile.Length >= 9)
									{
										uint start = UInt32.Parse(Teile[6]);
										uint end = UInt32.Parse(Teile[8]);
										iData.ulSize *= (end - start) + 1;
									}
								}
								catch
								{
								}
							}
						}
                        // The IDNITEM is wrapped in its own one-element list before being added,
                        // so each entry of _idnArray is an ArrayList, not an IDNITEM.
                        liIdn.Add(iData);
                        _idnArray.Add(liIdn);
                    }
                }
            }
            return _idnArray;
        }

        /// <summary>
        /// Reads one phase list starting at iStartID and returns a new list on every call; the
        /// GetParametersPhaseN wrappers cache it. The count sits at iStartID; entry i uses two IDs,
        /// the main parameter at iStartID + 1 + 2i and the value at the next ID. For iStartID S,
        /// entry 0 uses S+1 and S+2, entry 1 uses S+3 and S+4. The data mask and command parameters
        /// sit at those IDs plus NUMBERPARAMSDATAMASKOFFSET.
        /// </summary>
        ArrayList GetParameterPhase(int iStartID)
        {
            ArrayList liIDN = new ArrayList();
            int nrParams = 0;
            string stValue;
            IConverterFromIEC cnv = (IConverterFromIEC)SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            if (_con.HostParameterSet.Contains(iStartID))
            {
                stValue = (_con.HostParameterSet.GetParameter(iStartID)).Value;
                if (!string.IsNullOrEmpty(stValue))
                {
                    // A count that does not parse leaves nrParams at 0, so an empty list is
                    // returned.
                    int.TryParse(stValue, out nrParams);
                }
            }
            TypeClass tClass = default(TypeClass);
            object o = null;
            for (int i = 0; i < nrParams; i++)
            {
                int pid = iStartID + 1 + i * 2;
                if (_con.HostParameterSet.Contains(pid))
                {
                    IParameter param = _con.HostParameterSet.GetParameter(pid);
                    // The value, data mask and command parameters are optional; each is checked
                    // for null before use, so entries without them keep the IDNITEM defaults.
                    IParameter paramValue = _con.HostParameterSet.GetParameter((long)(pid + 1));
                    IParameter paramDataMask = _con.HostParameterSet.GetParameter((long)(pid + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET));
                    IParameter paramCommand = _con.HostParameterSet.GetParameter((long)(pid + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET));
                    if (param != null)
                    {
                        IDNITEM iItem = new IDNITEM();
                        iItem.stName = param.VisibleName;
                        iItem.stComment = param.Description;
                        if (paramValue != null)
                        {
                            iItem.stValue = paramValue.Value;
                            // A custom item on the value parameter marks an enumerated list; its
                            // name is kept as the list type and written back the same way by
                            // SaveParameterPhase.
                            if (paramValue.CustomItems.Count > 0)
                            {
                                ICustomItem ci = paramValue.CustomItems[0];
                                iItem.stListType = ci.Name;
                                if (!string.IsNullOrEmpty(iItem.stListType))
                                {
                                    iItem.bIsList = true;
                                }
                            }
                            // Array values are stored bracketed; the brackets are removed so the
                            // editor sees a plain comma list, and SaveParameterPhase adds them
                            // back for ARRAY types.
                            iItem.stValue = iItem.stValue.Replace("[", "");
                            iItem.stValue = iItem.stValue.Replace("]", "");
                            iItem.stDataType = paramValue.BaseType;
                        }
                        if (paramDataMask != null)
                        {
                            iItem.stDataMask = paramDataMask.Value;
                            iItem.stDataMask = iItem.stDataMask.Replace("[", "");
                            iItem.stDataMask = iItem.stDataMask.Replace("]", "");
                        }
                        if (paramCommand != null)
                        {
                            Byte bData;
                            Byte.TryParse(paramCommand.Value, out bData);
                            // The stored byte packs two things: the low four bits are the
                            // IDNCOMMAND and bit 7 is the after-module-parameters flag. For 0x81
                            // the command value is 1 and the flag is true. If the text does not
                            // parse, bData is 0, giving command value 0 and flag false.
                            iItem.command = (IDNCOMMAND)(bData & 0x0f);
                            iItem.bAfterModuleParams = ((bData & 0x80) != 0);
                        }
                        stValue = param.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value;
                        if (!string.IsNullOrEmpty(stValue))
                        {
                            uint ulIDN = 0;
                            try
                            {
                                // The IDN is stored as one integer and unpacked through EIDN.Bin.
                                // The SI is then overridden: instance + 1 when an instance is
                                // needed (except IDN1500), else 0 when the device itself is a
                                // Sercos module; otherwise the stored SI is kept.
                                cnv.GetInteger(stValue, out o, out tClass);
                                ulIDN = Convert.ToUInt32(o);
                                iItem.EIDN.Bin = ulIDN;
                                if (_bInstanceNeeded && iItem.EIDN.uiIDN != Sercos3Constants.IDN1500)
                                {
                                    iItem.EIDN.uiSI = (uint)(_iModuleInstance + 1);
                                }
                                else if (_con.GetDeviceObject().DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE)
                                {
                                    iItem.EIDN.uiSI = 0;
                                }
                            }
                            catch
                            {
                            }
                        }
                        stValue = param.SubElements[Sercos3Constants.SERCOSPARAMETER_SIZE].Value;
                        if (!string.IsNullOrEmpty(stValue))
                        {
                            // A size that does not parse gives 0, which turns the entry into an
                            // Execute command further down.
                            UInt32.TryParse(stValue, out iItem.ulSize);
                        }
                        stValue = param.SubElements[Sercos3Constants.SERCOSPARAMETER_ABORTIFERROR].Value;
                        if (!string.IsNullOrEmpty(stValue))
                        {
                            iItem.bAbortWhenError = (String.Compare(stValue, "true", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
                        }
                        stValue = param.SubElements[Sercos3Constants.SERCOSPARAMETER_JUMPTOLINE].Value;
                        if (!string.IsNullOrEmpty(stValue))
                        {
                            iItem.bJumpLineWhenError = (String.Compare(stValue, "true", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
                        }
                        stValue = param.SubElements[Sercos3Constants.SERCOSPARAMETER_LINE].Value;
                        if (!string.IsNullOrEmpty(stValue))
                        {
                            UInt32.TryParse(stValue, out iItem.uiJumpLine);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOSPARAMETER_SERCOSATTRIBUTE))
                        {
                            stValue = param.SubElements[Sercos3Constants.SERCOSPARAMETER_SERCOSATTRIBUTE].Value;
                            if (!string.IsNullOrEmpty(stValue))
                            {
                                try
                                {
                                    cnv.GetInteger(stValue, out o, out tClass);
                                    iItem.ulSercosAttribute = Convert.ToUInt32(o);
                                }
                                catch
                                {
                                }
                            }
                        }
                        // A size of 0 means the entry carries no data, so it is treated as an
                        // Execute command. SaveParameterPhase keeps this rule by writing size 0
                        // for every Execute entry.
                        if (iItem.ulSize == 0)
                        {
                            iItem.command = IDNCOMMAND.Execute;
                        }
                        // Line numbers are 1-based positions in the list; they are not read from
                        // the stored parameters.
                        iItem.uiLine = (uint)(i + 1);
                        liIDN.Add(iItem);
                    }
                }
            }
            return liIDN;
        }

        /// <summary>
        /// Returns the cached phase 2 list, reading it from the parameter set on first use. An
        /// empty list is cached too, so the parameters are read only once per helper instance.
        /// </summary>
        public ArrayList GetParametersPhase2()
        {
            if (_ArrayPhase2 != null)
            {
                return _ArrayPhase2;
            }
            _ArrayPhase2 = GetParameterPhase(Sercos3Constants.NUMBERPARAMSPHASE2);
            return _ArrayPhase2;
        }

        /// <summary>
        /// Same caching as phase 2, for the phase 3 list.
        /// </summary>
        public ArrayList GetParametersPhase3()
        {
            if (_ArrayPhase3 != null)
            {
                return _ArrayPhase3;
            }
            _ArrayPhase3 = GetParameterPhase(Sercos3Constants.NUMBERPARAMSPHASE3);
            return _ArrayPhase3;
        }

        /// <summary>
        /// Same caching as phase 2, for the phase 4 list.
        /// </summary>
        public ArrayList GetParametersPhase4()
        {
            if (_ArrayPhase4 != null)
            {
                return _ArrayPhase4;
            }
            _ArrayPhase4 = GetParameterPhase(Sercos3Constants.NUMBERPARAMSPHASE4);
            return _ArrayPhase4;
        }

        /// <summary>
        /// Writes a phase list back in the ID layout that GetParameterPhase reads. The steps are:
        /// ensure the section, remove the entries beyond the new count, set the count, then for
        /// each entry drop optional parameters it no longer needs, replace parameters whose name,
        /// comment or type changed, add missing ones and write the values. The order matters:
        /// parameters are removed before they are re-added under the same ID.
        /// </summary>
        void SaveParameterPhase(IConnector con, int iStartID, ArrayList arrayPhase, string stSection)
        {
            // Hexadecimal display is forced, so IDNs and attributes are written as hexadecimal IEC
            // literals; the reader's IEC converter parses them back.
            IConverterToIEC cnv = (IConverterToIEC)SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal); // Hex forced
            int nrParams=0;
            string stValue;
            IParameterSet2 ps = null;
            IStringTable st = null;
            IParameterSection2 sec = null;
            IStringRef strRef;
            IStringRef strDesc;
            IParameter param = null;
            IParameter paramValue = null;
            IParameter paramDataMask = null;
            IParameter paramCommand = null;
            try
            {
                ps = (IParameterSet2)con.HostParameterSet;
                st = ps.StringTable;
            }
            catch
            { }
            if (ps != null)
            {
                sec = SectionHelper.GetOrCreateSection(ps, null, stSection);
                if (sec == null)
                {
                    return;
                }
            }
            int i;
            int pid;
            if (con.HostParameterSet.Contains(iStartID))
            {
                param = con.HostParameterSet.GetParameter(iStartID);
                stValue = param.Value;
				if (stValue != null && stValue.Length > 0)
				{
					try
					{
						nrParams = Int32.Parse(stValue);
					}
					catch
					{ }
				}
                // For entries from the new count up to the old stored count, the main and value
                // parameters are removed. For example, going from 5 entries to 3 removes the IDs
                // of entries 3 and 4.
                for (i = arrayPhase.Count; i < nrParams; i++)
                {
                    pid = iStartID + 1 + (i * 2);
                    con.HostParameterSet.RemoveParameter(pid);
                    con.HostParameterSet.RemoveParameter(pid + 1);
                }
            }
            else
            {
                // With no count parameter yet, one is created as a DWORD in the phase's section.
                // When creating it throws, param stays null and no count is written.
                try
                {
                    strDesc = st.CreateStringRef("", "", strings.ParameterNumber + " " + stSection);
                    strRef = st.CreateStringRef("", "", "");
                    param = ps.AddParameter(iStartID, strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:DWORD", sec);
                }
                catch
                {
                }
            }
            if (param != null)
            {
                // The count is rewritten even when it is unchanged, so it always matches the list
                // being saved.
                param.Value = arrayPhase.Count.ToString();
            }
            bool bHasParam;
            bool bHasParamValue;
            bool bHasParamDataMask;
            bool bHasParamCommand;
            IDNITEM iItem;
            for (i = 0; i < arrayPhase.Count; i++)
            {
                pid = iStartID + 1 + (i * 2);
                bHasParam = con.HostParameterSet.Contains((long)(pid));
                bHasParamValue = con.HostParameterSet.Contains((long)(pid + 1));
                bHasParamDataMask = con.HostParameterSet.Contains((long)(pid + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET));
                bHasParamCommand = con.HostParameterSet.Contains((long)(pid + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET));
                iItem = (IDNITEM)arrayPhase[i];
                // An Execute entry carries no value, so an existing value parameter is removed and
                // not re-added below.
                if (bHasParamValue && (iItem.command == IDNCOMMAND.Execute))
                {
                    con.HostParameterSet.RemoveParameter(pid + 1);
                    bHasParamValue = false;
                }
                if (bHasParamDataMask)
                {
					// A data mask parameter is kept only for a non-Execute entry with a non-empty
					// mask.
					if (iItem.command == IDNCOMMAND.Execute || string.IsNullOrEmpty(iItem.stDataMask))
					{
						con.HostParameterSet.RemoveParameter(pid + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
						bHasParamDataMask = false;
					}
                }
                if (bHasParamCommand)
                {
                    // A command parameter is stored only when the command is not Read or the
                    // after-module flag is set; a plain Read entry loses an existing one.
                    if (iItem.command == IDNCOMMAND.Read && iItem.bAfterModuleParams == false)
                    {
                        con.HostParameterSet.RemoveParameter(pid + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
                        bHasParamCommand = false;
                    }
                }

                if (bHasParam)
                {
                    if (bHasParamValue)
                    {
                        param = con.HostParameterSet.GetParameter((long)(pid));
                        paramValue = con.HostParameterSet.GetParameter((long)(pid + 1));
                        // When the name, comment or value type differs, all four parameters of the
                        // entry are removed so they are rebuilt below with the new texts and type.
                        // This check runs only when both the main and the value parameter exist.
                        if (param.VisibleName != iItem.stName ||
                            param.Description != iItem.stComment ||
                            paramValue.VisibleName != iItem.stName ||
                            paramValue.Description != iItem.stComment ||
                            paramValue.BaseType != iItem.stDataType)
                        {
                            try
                            {
                                con.HostParameterSet.RemoveParameter((pid));
                                con.HostParameterSet.RemoveParameter((pid + 1));
                                if (bHasParamDataMask)
                                {
                                    con.HostParameterSet.RemoveParameter(pid + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
                                }
                                if (bHasParamCommand)
                                {
                                    con.HostParameterSet.RemoveParameter(pid + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
                                }
                                bHasParam = false;
                                bHasParamValue = false;
                                bHasParamDataMask = false;
                                bHasParamCommand = false;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                // Cleared so that only parameters fetched after creation are written.
                param = null;
                paramValue = null;
                paramCommand = null;
                paramDataMask = null;
                try
                {
                    if (!bHasParam)
                    {
                        strDesc = st.CreateStringRef("", "", iItem.stName);
                        strRef = st.CreateStringRef("", "", iItem.stComment);
                        // The main parameter is a structure holding the IDN, size and
                        // error-handling fields written at the end of the loop.
                        param = ps.AddParameter((long)(pid), strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructSercosParameter", sec);
                    }
                    if (!bHasParamValue && iItem.command != IDNCOMMAND.Execute)
                    {
                        strDesc = st.CreateStringRef("", "", iItem.stName);
                        strRef = st.CreateStringRef("", "", iItem.stComment);
                        // The value parameter is typed with the entry's IEC data type, such as
                        // "std:UDINT" for a UDINT.
                        paramValue = ps.AddParameter((long)(pid + 1), strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:" + iItem.stDataType, sec);
                    }
                    if (!bHasParamDataMask && (iItem.command != IDNCOMMAND.Execute) && (!string.IsNullOrEmpty(iItem.stDataMask)))
                    {
                        strDesc = st.CreateStringRef("", "", iItem.stName);
                        strRef = st.CreateStringRef("", "", iItem.stComment);
                        // The data mask uses the same type as the value, so a mask for an array is
                        // an array of the same shape.
                        paramDataMask = ps.AddParameter((long)(pid + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET), strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:" + iItem.stDataType, sec);
                    }
                    if (!bHasParamCommand)
                    {
                        if (iItem.command != IDNCOMMAND.Read || iItem.bAfterModuleParams == true)
                        {
                            // The command parameter gets the entry's name with the suffix
                            // "_Command" and holds a single USINT byte.
                            strDesc = st.CreateStringRef("", "", iItem.stName + "_Command");
                            strRef = st.CreateStringRef("", "", iItem.stComment);
                            paramCommand = ps.AddParameter((long)(pid + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET), strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:USINT", sec);
                        }
                    }
                }
                catch
                {
                }
                // All parameters are fetched again, so existing and newly added ones are written
                // the same way. The command parameter is fetched only when it should exist;
                // otherwise it stays null and is not written.
                param = con.HostParameterSet.GetParameter((long)(pid));
                paramValue = con.HostParameterSet.GetParameter((long)(pid + 1));
                paramDataMask = con.HostParameterSet.GetParameter((long)(pid + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET));
                if (iItem.command != IDNCOMMAND.Read || iItem.bAfterModuleParams == true)
                {
                    paramCommand = con.HostParameterSet.GetParameter((long)(pid + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET));
                }
                if (paramValue != null)
                {
                    try
                    {
                        // For list entries, the custom items are cleared and a single element
                        // "<listType/>" is added, the form GetParameterPhase reads back as the
                        // custom item's name.
                        paramValue.Value = iItem.stValue;
                        if (iItem.bIsList)
                        {
                            ICustomItemList2 liItems = paramValue.CustomItems as ICustomItemList2;
                            liItems.Clear();
                            liItems.Add(string.Format("<{0}/>", iItem.stListType), -1);
                        }
                        // Array values are written with brackets: a plain "1,2,3" becomes
                        // "[1,2,3]", and a value that already has brackets loses them first, so
                        // they are not doubled.
                        if (iItem.stDataType.ToUpperInvariant().Contains("ARRAY"))
                        {
                            string stUnbracketed = iItem.stValue.Replace("[", "").Replace("]", "");
                            paramValue.Value = "[" + stUnbracketed + "]";
                        }
                    }
                    catch
                    {
                    }
                }
                if (paramDataMask != null)
                {
                    try
                    {
                        paramDataMask.Value = iItem.stDataMask;
                        if (iItem.stDataType.ToUpperInvariant().Contains("ARRAY"))
                        {
                            string stUnbracketed = iItem.stDataMask.Replace("[", "").Replace("]", "");
                            paramDataMask.Value = "[" + stUnbracketed + "]";
                        }
                    }
                    catch
                    {
                    }
                }
                if (paramCommand != null)
                {
                    try
                    {
                        // The byte is packed as the reader unpacks it: the command in the low bits
                        // and 0x80 for the after-module flag. A command of value 2 with the flag
                        // set is stored as "130".
                        byte bData = (byte)iItem.command;
                        if (iItem.bAfterModuleParams)
                        {
                            bData |= 0x80;
                        }
                        paramCommand.Value = bData.ToString();
                    }
                    catch
                    {
                    }
                }
                if (param != null)
                {
                    try
                    {
                        // The SI is set on the item before the IDN is written, so a saved IDN
                        // carries instance + 1 whenever an instance is needed, unless it is
                        // IDN1500.
                        if (_bInstanceNeeded && iItem.EIDN.uiIDN != Sercos3Constants.IDN1500)
                        {
                            iItem.EIDN.uiSI = (uint)(_iModuleInstance + 1);
                        }
                        // Execute entries are saved with size 0, which makes the reader treat them
                        // as Execute again.
                        if (iItem.command == IDNCOMMAND.Execute)
                        {
                            iItem.ulSize = 0;
                        }
                        // The IDN is written as one UDINT literal built from the packed EIDN
                        // fields.
                        stValue = cnv.GetInteger(iItem.EIDN.Bin, TypeClass.UDInt);
                        param.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value = stValue;
                        param.SubElements[Sercos3Constants.SERCOSPARAMETER_SIZE].Value = iItem.ulSize.ToString();
                        param.SubElements[Sercos3Constants.SERCOSPARAMETER_ABORTIFERROR].Value = iItem.bAbortWhenError.ToString();
                        param.SubElements[Sercos3Constants.SERCOSPARAMETER_JUMPTOLINE].Value = iItem.bJumpLineWhenError.ToString();
                        param.SubElements[Sercos3Constants.SERCOSPARAMETER_LINE].Value = iItem.uiJumpLine.ToString();
                        param.SubElements[Sercos3Constants.SERCOSPARAMETER_SERCOSATTRIBUTE].Value = cnv.GetInteger(iItem.ulSercosAttribute, TypeClass.UDInt);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// A null list is ignored; otherwise the phase 2 list is saved under its start ID and
        /// section.
        /// </summary>
        public void SaveParametersPhase2(IConnector con, ArrayList arrayphase)
        {
            if (arrayphase == null)
            {
                return;
            }
            SaveParameterPhase(con, Sercos3Constants.NUMBERPARAMSPHASE2, arrayphase, strings.SectionParameterPhase2);
        }

        /// <summary>
        /// A null list is ignored; otherwise the phase 3 list is saved under its start ID and
        /// section.
        /// </summary>
        public void SaveParametersPhase3(IConnector con, ArrayList arrayphase)
        {
            if (arrayphase == null)
            {
                return;
            }
            SaveParameterPhase(con, Sercos3Constants.NUMBERPARAMSPHASE3, arrayphase, strings.SectionParameterPhase3);
        }

        /// <summary>
        /// A null list is ignored; otherwise the phase 4 list is saved under its start ID and
        /// section.
        /// </summary>
        public void SaveParametersPhase4(IConnector con, ArrayList arrayphase)
        {
            if (arrayphase == null)
            {
                return;
            }
            SaveParameterPhase(con, Sercos3Constants.NUMBERPARAMSPHASE4, arrayphase, strings.SectionParameterPhase4);
        }

        /// <summary>
        /// Picks an IEC type for one channel of the given bit width. Width 1 gives BIT; 8, 16 and
        /// 32 give BYTE, WORD and DWORD; other multiples of 8 give a byte array, such as "ARRAY
        /// [0..2] of BYTE" for 24. Width 0 gives an empty string, and any width not a multiple of
        /// 8, such as 12, gives BIT.
        /// </summary>
        public static string GetFunctionDataType(uint uiChannelWidth)
        {
            if (uiChannelWidth == 1)
            {
                return "BIT";
            }
            else if ((uiChannelWidth % 8) == 0)
            {
                switch (uiChannelWidth)
                {
                    case 0:
                        return "";
                    case 8:
                        return "BYTE";
                    case 16:
                        return "WORD";
                    case 32:
                        return "DWORD";
                    default:
                        return string.Format("ARRAY [0..{0:D}] of BYTE", (uiChannelWidth / 8) - 1);
                }
            }
            else
            {
                return "BIT";
            }
        }

        /// <summary>
        /// Channel layout for device descriptions with major revision 0. A count pass first finds
        /// how many parameters the direction needs and stores that count; a create pass then adds
        /// or replaces one parameter per channel at consecutive IDs after the start ID. Both passes
        /// must follow the same rules, or the stored count and the created IDs disagree.
        /// </summary>
        internal void CreateIOMappingOld(IConnector con, ArrayList arrayFG, ChannelType chtype)
        {
            IParameterSet2 ps = null;
            IStringTable st = null;
            IParameterSection2 secIO = null;
            IParameterSection2 secFunctionGroup = null;
            IStringRef strRef;
            IStringRef strDesc;
            IParameter param = null;
            try
            {
                ps = (IParameterSet2)con.HostParameterSet;
                st = ps.StringTable;
            }
            catch
            { }
            if (ps != null)
            {
                secIO = SectionHelper.GetOrCreateSection(ps, null, strings.SectionInputOutput);
                if (secIO == null)
                {
                    return;
                }
            }
            int i;
            FunctionGroupItem item;
            int u32Channels = 0;
            int instances, channels, i32TotalInstances;
            for (i = 0; i < arrayFG.Count; i++)
            {
                item = (FunctionGroupItem)arrayFG[i];
                // A group counts only when it has channels in this direction and the matching
                // disable bit is clear in uiConfigFG.
                if (chtype == ChannelType.Input && item.PDIn.uiChannelWidth > 0 && (item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
                {
                    instances = item.PDIn.uiChannelWidth;
                    // Widths that are not a multiple of 8 are split into single bits, padded up to
                    // a full byte. For example, 3 channels of width 2 give 6 bits, rounded up to 8
                    // parameters. A width of 16 with 4 channels gives 4 parameters.
                    if ((instances % 8) != 0)
                    {
                        channels = item.PDIn.uiChannelNbr * instances;
                        if ((channels % 8) != 0)
                        {
                            channels = ((channels + 7) / 8) * 8;
                        }
                        u32Channels += channels;
                    }
                    else
                    {
                        u32Channels += item.PDIn.uiChannelNbr;
                    }
                }
                if (chtype == ChannelType.Output && item.PDOut.uiChannelWidth > 0 && (item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                {
                    instances = item.PDOut.uiChannelWidth;
                    if ((instances % 8) != 0)
                    {
                        channels = item.PDOut.uiChannelNbr * instances;
                        if ((channels % 8) != 0)
                        {
                            channels = ((channels + 7) / 8) * 8;
                        }
                        u32Channels += channels;
                    }
                    else
                    {
                        u32Channels += item.PDOut.uiChannelNbr;
                    }
                }
            }
            int iStartID;
            if (chtype == ChannelType.Input)
            {
                iStartID = Sercos3Constants.INPUTSTARTADDRESS;
            }
            else
            {
                iStartID = Sercos3Constants.OUTPUTSTARTADDRESS;
            }                    
            i32TotalInstances = 0;
            string stValue;
            int j;
            int child;
            if (con.HostParameterSet.Contains((long)(iStartID)))
            {
                param = con.HostParameterSet.GetParameter((long)(iStartID));
                stValue = param.Value;
				if (!string.IsNullOrEmpty(stValue))
				{
					int.TryParse(stValue, out i32TotalInstances);
				}
                // IDs from the new count up to the old stored count are removed, one ID per
                // channel at start ID + 1 + j.
                for (j = u32Channels; j < i32TotalInstances; j++)
                {
                    child = iStartID + 1 + j;
                    if (con.HostParameterSet.Contains(child))
                    {
                        con.HostParameterSet.RemoveParameter(child);
                    }
                }
            }
            else
            {
                try
                {
                    strDesc = st.CreateStringRef("", "", strings.ParameterNumber + " " + strings.SectionInputOutput);
                    strRef = st.CreateStringRef("", "", "");
                    param = ps.AddParameter(iStartID, strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:DWORD", secIO);
                }
                catch
                {
                }
            }
            if (param != null)
            {
                param.Value = u32Channels.ToString();
            }
            // The create pass restarts the running channel number at 0; it is incremented before
            // use, so the first channel gets ID start + 1.
            u32Channels = 0;
            for (i = 0; i < arrayFG.Count; i++)
            {
                FunctionGroupItem fgitem = (FunctionGroupItem)arrayFG[i];
                // Each function group gets its own section named after it; the section is created
                // even for groups without channels in this direction.
                secFunctionGroup = SectionHelper.GetOrCreateSection(ps, null, fgitem.stName);
                if (((fgitem.PDOut.uiChannelWidth > 0) && (chtype == ChannelType.Output) && (fgitem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0) ||
                    ((fgitem.PDIn.uiChannelWidth > 0) && (chtype == ChannelType.Input) && (fgitem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0))
                {
                    int iChannelNbr = (chtype == ChannelType.Input) ? fgitem.PDIn.uiChannelNbr : fgitem.PDOut.uiChannelNbr;
                    string stDataType = (chtype == ChannelType.Input) ? GetFunctionDataType(fgitem.PDIn.uiChannelWidth) : GetFunctionDataType(fgitem.PDOut.uiChannelWidth);
                    int u32ChannelWidth = (chtype == ChannelType.Input) ? fgitem.PDIn.uiChannelWidth : fgitem.PDOut.uiChannelWidth;
                    // Widths like 2, 3 or 12 become single BIT parameters. For example, 2 channels
                    // of width 3 give 6 BIT parameters here plus 2 padding parameters below.
                    if (u32ChannelWidth % 8 != 0) // channelwidths not 1, 8, 16, 32
                    {
                        stDataType = "BIT";
                        iChannelNbr *= u32ChannelWidth;
                        u32ChannelWidth = 1;
                    }
                    int j2 = 0;
                    for (j2 = 0; j2 < iChannelNbr; j2++)
                    {
                        try
                        {
                            bool bFound = true;
                            u32Channels++;
                            // The visible name starts with the running channel number, such as "3.
                            // Inputs", so an existing parameter matches only if it still sits at
                            // the same position.
                            string stname = u32Channels.ToString() + ". " + fgitem.stName;
                            if (con.HostParameterSet.Contains((long)(iStartID + u32Channels)))
                            {
                                param = con.HostParameterSet.GetParameter((long)(iStartID + u32Channels));
                                string stType = string.Empty;
                                // The stored type is read from ParamType when available, else from
                                // BaseType. The parameter is removed and re-added when the name
                                // differs or the type does not end with the wanted IEC type.
                                if (param is IParameter10)
                                {
                                    stType = (param as IParameter10).ParamType;
                                }
                                else if ((param as IDataElement2).HasBaseType)
                                {
                                    stType = param.BaseType;
                                }
                                if (param.VisibleName != stname || !stType.EndsWith(stDataType))
                                {
                                    bFound = false;
                                    con.HostParameterSet.RemoveParameter((long)(iStartID + u32Channels));
                                }
                            }
                            else
                            {
                                bFound = false;
                            }
                            if (!bFound)
                            {
                                // Bit parameters are added into the function group's section with
                                // string references. Wider ones use the overload with a plain name
                                // and no section.
                                if (u32ChannelWidth == 1)
                                {
                                    strDesc = st.CreateStringRef("", "", stname);
                                    strRef = st.CreateStringRef("", "", "");
                                    param = ps.AddParameter((long)(iStartID + u32Channels), strDesc, strRef, AccessRight.ReadWrite, AccessRight.ReadWrite, chtype, "std:" + stDataType, secFunctionGroup);
                                }
                                else
                                {
                                    param = ps.AddParameter((long)(iStartID + u32Channels), stname, AccessRight.ReadWrite, AccessRight.ReadWrite, chtype, "std:" + stDataType);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Bit channels are padded with "Dummy" parameters up to a byte boundary,
                    // continuing the IDs. For 5 bits, 3 dummies follow, so the next group starts
                    // on a byte boundary; the count pass rounds up the same way.
                    if (u32ChannelWidth == 1)
                    {
                        iChannelNbr = ((iChannelNbr + 7) / 8) * 8;
                        for (; j2 < iChannelNbr; j2++)
                        {
                            try
                            {
                                bool bFound = true;
                                u32Channels++;
                                string stname = u32Channels.ToString() + ". Dummy";
                                if (con.HostParameterSet.Contains((long)(iStartID + u32Channels)))
                                {
                                    param = con.HostParameterSet.GetParameter((long)(iStartID + u32Channels));
                                    string stType = string.Empty;
                                    if (param is IParameter10)
                                    {
                                        stType = (param as IParameter10).ParamType;
                                    }
                                    else if ((param as IDataElement2).HasBaseType)
                                    {
                                        stType = param.BaseType;
                                    }
                                    if (param.VisibleName != stname ||
                                        !stType.EndsWith(stDataType))
                                    {
                                        bFound = false;
                                        con.HostParameterSet.RemoveParameter((long)(iStartID + u32Channels));
                                    }
                                }
                                else
                                {
                                    bFound = false;
                                }
                                if (!bFound)
                                {
                                    strDesc = st.CreateStringRef("", "", stname);
                                    strRef = st.CreateStringRef("", "", "");
                                    param = ps.AddParameter((long)(iStartID + u32Channels), strDesc, strRef, AccessRight.ReadWrite, AccessRight.ReadWrite, chtype, "std:" + stDataType, secFunctionGroup);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Channel layout for device descriptions with a major revision above 0. Per function
        /// group, it creates the parameters of the diagnostic channel and of the process data, as
        /// CreateIoMappingFunctionData makes them (one for packed bits, else one per channel).
        /// With I/O monitoring, it adds one parameter per started byte of monitored channels. The
        /// count pass and the create pass must follow the same rules, or the stored count and the
        /// IDs disagree.
        /// </summary>
        internal void CreateIOMapping(IConnector con, ArrayList arrayFG, ChannelType chtype)
        {
            IParameter param = null;
            IParameterSet2 ps = null;
            IStringTable st = null;
            IParameterSection2 secIO = null;
            int u32Channels = 0;
            try
            {
                ps = (IParameterSet2)con.HostParameterSet;
                st = ps.StringTable;
            }
            catch
            { }
            if (ps != null)
            {
                secIO = SectionHelper.GetOrCreateSection(ps, null, strings.SectionInputOutput);
                if (secIO == null)
                {
                    return;
                }
            }
            int i;
            FunctionGroupItem item;
            for (i = 0; i < arrayFG.Count; i++)
            {
                item = (FunctionGroupItem)arrayFG[i];
                // In the input direction the count includes the diagnostic input channels, the
                // input process data and, with I/O monitoring, one parameter per started byte of
                // both input and output channels. The monitoring bytes of outputs are placed in
                // the input image.
                if (chtype == ChannelType.Input)
                {
                    if (item.DiagIn.uiChannelWidth > 0)
                    {
                        u32Channels += CountIoMappingFunctionData(item.DiagIn);
                    }
                    if (item.PDIn.uiChannelWidth > 0 && (item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
                    {
                        u32Channels += CountIoMappingFunctionData(item.PDIn);
                        if (item.IoMonitoring.bEnabled)
                        {
                            // One parameter per started byte: 10 monitored channels give (10 + 7)
                            // / 8 = 2 parameters, 8 give 1.
                            u32Channels += (item.PDIn.uiChannelNbr + 7) / 8;
                        }
                    }
                    if (item.PDOut.uiChannelWidth > 0 && (item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0 && item.IoMonitoring.bEnabled)
                    {
                        u32Channels += (item.PDOut.uiChannelNbr + 7) / 8;
                    }
                }
                // In the output direction the count includes only the diagnostic outputs and the
                // output process data; monitoring adds nothing here.
                if (chtype == ChannelType.Output)
                {
                    if (item.DiagOut.uiChannelWidth > 0)
                    {
                        u32Channels += CountIoMappingFunctionData(item.DiagOut);
                    }
                    if (item.PDOut.uiChannelWidth > 0 && (item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                    {
                        u32Channels += CountIoMappingFunctionData(item.PDOut);
                    }
                }
            }
            int iStartID;
            if (chtype == ChannelType.Input)
            {
                iStartID = Sercos3Constants.INPUTSTARTADDRESS;
            }
            else
            {
                iStartID = Sercos3Constants.OUTPUTSTARTADDRESS;
            }
            int i32TotalInstances = 0;
            string stValue;
            int j;
            int child;
            IStringRef strRef;
            IStringRef strDesc;
            if (con.HostParameterSet.Contains((long)(iStartID)))
            {
                param = con.HostParameterSet.GetParameter((long)(iStartID));
                stValue = param.Value;
				if (!string.IsNullOrEmpty(stValue))
				{
					int.TryParse(stValue, out i32TotalInstances);
				}
                // IDs from the new count up to the old stored count are removed, one ID per
                // channel at start ID + 1 + j.
                for (j = u32Channels; j < i32TotalInstances; j++)
                {
                    child = iStartID + 1 + j;
                    if (con.HostParameterSet.Contains(child))
                    {
                        con.HostParameterSet.RemoveParameter(child);
                    }
                }
            }
            else
            {
                try
                {
                    strDesc = st.CreateStringRef("", "", strings.ParameterNumber + " " + strings.SectionInputOutput);
                    strRef = st.CreateStringRef("", "", "");
                    param = ps.AddParameter(iStartID, strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:DWORD", secIO);
                }
                catch
                {
                }
            }
            // The new count is written even if the parameter already existed, so it always matches
            // the create pass below.
            if (param != null)
            {
                param.Value = u32Channels.ToString();
            }
            // The create pass restarts the running number at 0; CreateIoMappingFunctionData
            // increments it before use, so the IDs start at start ID + 1.
            u32Channels = 0;
            for (i = 0; i < arrayFG.Count; i++)
            {
                FunctionGroupItem fgitem = (FunctionGroupItem)arrayFG[i];
                IParameterSection2 secFunctionGroup = null;
                // Without a parameter set the section stays null, and CreateIoMappingFunctionData
                // leaves parameters in whatever section they already have.
                if (ps != null)
                {
                    secFunctionGroup = SectionHelper.GetOrCreateSection(ps, null, fgitem.stName);
                }
                if (chtype == ChannelType.Input)
                {
                    // The diagnostic channels come first in each group, then the process data,
                    // then the monitoring bytes, matching the order of the count pass.
                    CreateIoMappingFunctionData(secFunctionGroup, ps, chtype, fgitem.DiagIn, "DiagIn", iStartID, ref u32Channels);
                    if ((fgitem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
                    {
                        CreateIoMappingFunctionData(secFunctionGroup, ps, chtype, fgitem.PDIn, fgitem.stName, iStartID, ref u32Channels);
                        if (fgitem.IoMonitoring.bEnabled)
                        {
                            // Monitored channels are split into chunks of at most 8, each created
                            // as one parameter of that bit width. For 10 channels this gives one
                            // 8-bit and one 2-bit parameter, matching the 2 counted above.
                            for (int iTmp = fgitem.PDIn.uiChannelNbr; iTmp > 0; iTmp -= 8)
                            {
                                FunctionGroupData fgdata = new FunctionGroupData();
                                fgdata.uiChannelWidth = (iTmp > 8) ? (UInt16)8 : (UInt16)iTmp;
                                fgdata.uiChannelNbr = 1;
                                CreateIoMappingFunctionData(secFunctionGroup, ps, chtype, fgdata, strings.RealtimeIoMonitoring, iStartID, ref u32Channels);
                            }
                        }
                    }
                    if ((fgitem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0 && fgitem.IoMonitoring.bEnabled)
                    {
                        for (int iTmp = fgitem.PDOut.uiChannelNbr; iTmp > 0; iTmp -= 8)
                        {
                            FunctionGroupData fgdata = new FunctionGroupData();
                            fgdata.uiChannelWidth = (iTmp > 8) ? (UInt16)8 : (UInt16)iTmp;
                            fgdata.uiChannelNbr = 1;
                            CreateIoMappingFunctionData(secFunctionGroup, ps, chtype, fgdata, strings.RealtimeIoMonitoring, iStartID, ref u32Channels);
                        }
                    }
                }
                if (chtype == ChannelType.Output)
                {
                    CreateIoMappingFunctionData(secFunctionGroup, ps, chtype, fgitem.DiagOut, "DiagOut", iStartID, ref u32Channels);
                    if ((fgitem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                    {
                        CreateIoMappingFunctionData(secFunctionGroup, ps, chtype, fgitem.PDOut, fgitem.stName, iStartID, ref u32Channels);
                    }
                }
            }
        }

        /// <summary>
        /// Records the first variable mapping of each element in the tree, keyed by its dotted path
        /// from the root identifier, such as "Root.Sub.Bit". Elements without mappings add nothing,
        /// and their sub-elements are still visited.
        /// </summary>
        void StoreMappings(Dictionary<string, string> dictMappings, IDataElement dataElement, string stPath)
        {
            if (dataElement.IoMapping.VariableMappings.Count > 0)
            {
                dictMappings.Add(stPath, dataElement.IoMapping.VariableMappings[0].Variable);
            }
			foreach (IDataElement subElement in dataElement.SubElements)
			{
				StoreMappings(dictMappings, subElement, stPath + "." + subElement.Identifier);
			}
        }

        /// <summary>
        /// Walks the tree for the element whose dotted path equals the stored key and adds the
        /// saved variable there. It stops at the first match. A mapping is restored only if the new
        /// parameter has the same identifier path as the removed one.
        /// </summary>
        bool RestoreMappings(KeyValuePair<string, string> mapping, IDataElement dataElement, string stPath)
        {
            if (stPath == mapping.Key)
            {
                // The second argument is true when the variable name contains no '.'.
                dataElement.IoMapping.VariableMappings.AddMapping(mapping.Value, !mapping.Value.Contains("."));
                return true;
            }
            else
            {
				foreach (IDataElement subElement in dataElement.SubElements)
				{
					if (RestoreMappings(mapping, subElement, stPath + "." + subElement.Identifier))
					{
						return true;
					}
				}
            }
            return false;
        }

        /// <summary>
        /// The number of parameters that CreateIoMappingFunctionData creates for one channel block:
        /// one per matching structured channel, else one for bits packed into a byte, WORD or
        /// DWORD, else one per channel.
        /// </summary>
        static int CountIoMappingFunctionData(FunctionGroupData data)
        {
            // Matching structured channels are counted first, with the same test as in
            // CreateIoMappingFunctionData.
            int iCount = 0;
            foreach (MultipleChannel muchan in data.liMultipleChannels)
            {
                if (muchan.uiChannelNbr == data.uiChannelNbr && muchan.uiChannelWidth == data.uiChannelWidth && !string.IsNullOrEmpty(muchan.stStructureName))
                {
                    iCount++;
                }
            }
            // A width of 0 gives 0 parameters, since CreateIoMappingFunctionData returns without
            // adding any.
            if (iCount > 0 || data.uiChannelWidth == 0)
            {
                return iCount;
            }
            // Bit channels that the create method packs count as one parameter: 5 bits, 16 bits or
            // 32 bits of width 1 give 1, and 0 channels give 0. Other counts of single bits, such
            // as 12, give one parameter per bit.
            if (data.uiChannelWidth == 1 && (data.uiChannelNbr <= 8 || data.uiChannelNbr == 16 || data.uiChannelNbr == 32))
            {
                return data.uiChannelNbr == 0 ? 0 : 1;
            }
            return data.uiChannelNbr;
        }

        /// <summary>
        /// Adds or reuses the parameters of one channel block, starting after the current running
        /// number and advancing it by one per used ID. It keeps IDs in step with
        /// CountIoMappingFunctionData, which must count the same cases.
        /// </summary>
        void CreateIoMappingFunctionData(IParameterSection2 section, IParameterSet paramset, ChannelType chtype, FunctionGroupData data, string stName, int iStartID, ref int iNumberChannels)
        {
            IParameter param = null;
            // A structured channel matches when its count and width equal the block's and it names
            // a structure type; each match gets one parameter of that structure type.
            if (data.liMultipleChannels.Count > 0)
            {
                bool bStored = false;
                foreach (MultipleChannel muchan in data.liMultipleChannels)
                {
                    if (muchan.uiChannelNbr == data.uiChannelNbr && muchan.uiChannelWidth == data.uiChannelWidth && !string.IsNullOrEmpty(muchan.stStructureName))
                    {
                        bStored = true;
                        iNumberChannels++;
                        param = null;
                        if (paramset.Contains(iStartID + iNumberChannels))
                        {
                            param = paramset.GetParameter(iStartID + iNumberChannels);
                            // An existing parameter is replaced only when its ParamType differs
                            // from the structure name; one without IParameter10 is reused as is.
                            if (param is IParameter10)
                            {
                                string paramtype = (param as IParameter10).ParamType;
                                if (paramtype != muchan.stStructureName)
                                {
                                    paramset.RemoveParameter(iStartID + iNumberChannels);
                                    param = null;
                                }
                            }
                        }
                        if (param == null)
                        {
                            try
                            {
                                param = paramset.AddParameter(iStartID + iNumberChannels, stName, AccessRight.ReadWrite, AccessRight.ReadWrite, chtype, muchan.stStructureName);
                            }
                            catch
                            {
                            }
                        }
                        // Reused or new parameters are moved into the function group's section
                        // when they sit elsewhere.
                        if (param != null && section != null && section != param.Section)
                        {
                            (param as IParameter3).MoveToSection(section);
                        }
                    }
                }
                // If any structured channel was created, the plain layout below is skipped; if
                // none matched, the block falls through to it.
                if (bStored)
                {
                    return;
                }
            }
            // Bit channels are packed into one parameter. For example, 5 bits of width 1 become
            // one 5-bit channel, and 16 or 32 bits become one WORD or DWORD-sized channel. The
            // packing works on copies, so the fields of data stay as they are.
            ushort uiChannelNbr = data.uiChannelNbr, uiChannelWidth = data.uiChannelWidth;
            if (uiChannelNbr <= 8 && uiChannelWidth == 1)
            {
                uiChannelWidth = uiChannelNbr;
                uiChannelNbr = 1;
            }
            if (uiChannelNbr == 16 && uiChannelWidth == 1)
            {
                uiChannelNbr = 1;
                uiChannelWidth = 16;
            }
            if (uiChannelNbr == 32 && uiChannelWidth == 1)
            {
                uiChannelNbr = 1;
                uiChannelWidth = 32;
            }
            // A width of 0 ends here without using any ID, which matches the count of 0 for that
            // case.
            int u32ChannelWidth = uiChannelWidth;
            if (uiChannelWidth == 0)
            {
                return;
            }
            for (int i = 0; i < uiChannelNbr; i++)
            {
                iNumberChannels++;
                param = null;
                string stType = string.Empty;
                // An explicit data type is used as is, except BYTE, WORD and DWORD, which, like an
                // empty type, fall back to the bitfield types below.
                if (!string.IsNullOrEmpty(data.stDataType) && data.stDataType.ToLowerInvariant() != "byte" && data.stDataType.ToLowerInvariant() != "word" && data.stDataType.ToLowerInvariant() != "dword")
                {
                    stType = "std:" + data.stDataType;
                }
                if (string.IsNullOrEmpty(stType))
                {
                    // Bitfield types are chosen by width: 8, 16 and 32 use the byte, word and
                    // dword bitfields; widths below 8 add the width, such as BITFIELDBYTE + "5"
                    // for 5 bits. Other widths, like 12, leave the type empty, so no parameter is
                    // added although the ID is still counted.
                    switch (u32ChannelWidth)
                    {
                        case 8:
                            stType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + Sercos3DeviceDescriptionConverter.BITFIELDBYTE;
                            break;
                        case 16:
                            stType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + Sercos3DeviceDescriptionConverter.BITFIELDWORD;
                            break;
                        case 32:
                            stType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + Sercos3DeviceDescriptionConverter.BITFIELDDWORD;
                            break;
                        default:
                            if (u32ChannelWidth < 8)
                            {
                                stType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + Sercos3DeviceDescriptionConverter.BITFIELDBYTE + u32ChannelWidth.ToString();
                            }
                            break;
                    }
                }
                // Variable mappings of a parameter about to be replaced are saved so they can be
                // put on the new parameter at the same ID.
                Dictionary<string, string> dictMappings = new Dictionary<string, string>();
                if (paramset.Contains(iStartID + iNumberChannels))
                {
                    param = paramset.GetParameter(iStartID + iNumberChannels);
                    string stParamType = string.Empty;
                    if (param is IParameter10)
                    {
                        stParamType = (param as IParameter10).ParamType;
                    }
                    else if ((param is IDataElement2) && (param as IDataElement2).HasBaseType)
                    {
                        stParamType = param.BaseType;
                    }
                    // The parameter is replaced when its name differs or its type differs,
                    // ignoring case.
                    if (param.VisibleName != stName || stParamType.ToLowerInvariant() != stType.ToLowerInvariant())
                    {
                        StoreMappings(dictMappings, param, param.Identifier);
                        paramset.RemoveParameter(iStartID + iNumberChannels);
                        param = null;
                    }
                }
                // Saved mappings are re-attached only to a parameter created in this step; a
                // reused parameter keeps its own mappings.
                if (param == null && !string.IsNullOrEmpty(stType))
                {
                    param = paramset.AddParameter(iStartID + iNumberChannels, stName, AccessRight.ReadWrite, AccessRight.ReadWrite, chtype, stType);
                    if (param != null)
                    {
                        foreach (KeyValuePair<string, string> mapping in dictMappings)
                        {
                            RestoreMappings(mapping, param, param.Identifier);
                        }
                    }
                }
                if (param != null && section != null && section != param.Section)
                {
                    (param as IParameter3).MoveToSection(section);
                }
            }
        }

        /// <summary>
        /// Chooses the channel layout from the major revision of the device description: a missing,
        /// empty or non-numeric revision counts as 0 and uses the older layout. Outputs are laid
        /// out before inputs in both cases.
        /// </summary>
        public void CreateIOMapping(IConnector con, ArrayList arrayFG)
        {
            UInt32 revision = 0;
            if (con.HostParameterSet.Contains(Sercos3Constants.SDDMAJORREVISION))
            {
                IParameter parameter = con.HostParameterSet.GetParameter(Sercos3Constants.SDDMAJORREVISION);
                if (!string.IsNullOrEmpty(parameter.Value))
                {
                    UInt32.TryParse(parameter.Value, out revision);
                }
            }
            if (revision == 0)
            {
                CreateIOMappingOld(con, arrayFG, ChannelType.Output);
                CreateIOMappingOld(con, arrayFG, ChannelType.Input);
            }
            else
            {
                CreateIOMapping(con, arrayFG, ChannelType.Output);
                CreateIOMapping(con, arrayFG, ChannelType.Input);
            }
        }

        /// <summary>
        /// Writes the function group list back. The count sits at FUNCTIONGROUPSTARTID with one
        /// basic structure per group after it; for major revision above 0, a second, extended
        /// structure per group sits after FUNCTIONGROUPSTARTIDEXTENDED. GetFunctionGroups reads the
        /// extended one when it exists.
        /// </summary>
        public void SaveFunctionsGroups(IConnector con, ArrayList arrayFG)
        {
            IConverterToIEC cnv = (IConverterToIEC)SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal); // Hex forced
            IParameterSet2 ps = null;
            IStringTable st = null;
            IParameterSection2 secFG = null;
            IStringRef strRef;
            IStringRef strDesc;
            IParameter param = null;
            try
            {
                ps = (IParameterSet2)con.HostParameterSet;
                st = ps.StringTable;
            }
            catch
            { }
            if (ps != null)
            {
                secFG = SectionHelper.GetOrCreateSection(ps, null, strings.SectionFunctionGroups);
                if (secFG == null)
                {
                    return;
                }
            }
            // Only the major revision decides whether the extended structures are written.
            UInt32 revisionMajor = 0;
            UInt32 revisionMinor = 0;
            if (con.HostParameterSet.Contains(Sercos3Constants.SDDMAJORREVISION))
            {
                param = con.HostParameterSet.GetParameter(Sercos3Constants.SDDMAJORREVISION);
                if (!string.IsNullOrEmpty(param.Value))
                {
                    UInt32.TryParse(param.Value, out revisionMajor);
                }
            }
            if (con.HostParameterSet.Contains(Sercos3Constants.SDDMINORREVISION))
            {
                param = con.HostParameterSet.GetParameter(Sercos3Constants.SDDMINORREVISION);
                if (!string.IsNullOrEmpty(param.Value))
                {
                    UInt32.TryParse(param.Value, out revisionMinor);
                }
            }
            int iStartID = Sercos3Constants.FUNCTIONGROUPSTARTID;
            int nrFG = 0;
            if (con.HostParameterSet.Contains(iStartID))
            {
                param = con.HostParameterSet.GetParameter(iStartID);
                if (!string.IsNullOrEmpty(param.Value))
                {
                    int.TryParse(param.Value, out nrFG);
                }
                // Groups beyond the new count lose both their basic and their extended parameter.
                for (int i = arrayFG.Count; i < nrFG; i++)
                {
                    int pid = iStartID + 1 + i;
                    if (con.HostParameterSet.Contains(pid))
                    {
                        con.HostParameterSet.RemoveParameter(pid);
                    }
                    if (con.HostParameterSet.Contains(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + 1 + i))
                    {
                        con.HostParameterSet.RemoveParameter(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + 1 + i);
                    }
                }
            }
            else
            {
                try
                {
                    strDesc = st.CreateStringRef("", "", strings.ParameterNumber + " " + strings.SectionFunctionGroups);
                    strRef = st.CreateStringRef("", "", "");
                    param = ps.AddParameter(iStartID, strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:DWORD", secFG);
                }
                catch
                {
                }
            }
            if (param != null)
            {
                // The count is rewritten even when unchanged, so it matches the list just saved.
                param.Value = arrayFG.Count.ToString();
            }
            string stValue;
            IParameter paramValue = null;
            for (int i = 0; i < arrayFG.Count; i++)
            {
                int pid = iStartID + 1 + i;
                int pidnew = Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + 1 + i;
                bool bHasParam = con.HostParameterSet.Contains(pid);
                FunctionGroupItem myItem = (FunctionGroupItem)arrayFG[i];
                if (bHasParam)
                {
                    param = con.HostParameterSet.GetParameter((long)(pid));
                    // A group whose name changed loses both its basic and its extended parameter,
                    // so both are rebuilt under the new name.
                    if (param.VisibleName != myItem.stName)
                    {
                        try
                        {
                            con.HostParameterSet.RemoveParameter(pid);
                            if (con.HostParameterSet.Contains(pidnew))
                            {
                                con.HostParameterSet.RemoveParameter(pidnew);
                            }
                            bHasParam = false;
                        }
                        catch
                        {
                        }
                    }
                }
                param = null;
                if (!bHasParam)
                {
                    try
                    {
                        strDesc = st.CreateStringRef("", "", myItem.stName);
                        strRef = st.CreateStringRef("", "", "");
                        param = ps.AddParameter((long)(pid), strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructInOutChannel", secFG);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    param = con.HostParameterSet.GetParameter(pid);
                }
                if (param != null)
                {
                    try
                    {
                        // The IDN is written as one hexadecimal UDINT literal built from the
                        // packed EIDN.
                        stValue = cnv.GetInteger(myItem.EIDN.Bin, TypeClass.UDInt);
                        param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGFG].Value = myItem.uiConfigFG.ToString();
                        if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE))
                        {
                            param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE].Value = myItem.uiConfigWriteable.ToString();
                        }
                        if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT))
                        {
                            // The write-protect field receives the same value as the writeable
                            // field; GetFunctionGroups reads both into uiConfigWriteable, and the
                            // later one wins.
                            param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT].Value = myItem.uiConfigWriteable.ToString();
                        }
                        param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = stValue;
                        param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELNBR].Value = myItem.PDIn.uiChannelNbr.ToString();
                        param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELWIDTH].Value = myItem.PDIn.uiChannelWidth.ToString();
                        param.SubElements[Sercos3Constants.FUNCTIONGROUP_INSERCOSATTRIBUTE].Value = cnv.GetInteger(myItem.PDIn.ulSercosAttribute, TypeClass.UDInt);
                        param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELNBR].Value = myItem.PDOut.uiChannelNbr.ToString();
                        param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELWIDTH].Value = myItem.PDOut.uiChannelWidth.ToString();
                        param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTSERCOSATTRIBUTE].Value = cnv.GetInteger(myItem.PDOut.ulSercosAttribute, TypeClass.UDInt);
                    }
                    catch
                    {
                    }
                }
                // An existing extended parameter is reused as is; its fields are rewritten below.
                if (revisionMajor > 0)
                {
                    paramValue = null;
                    if (con.HostParameterSet.Contains(pidnew))
                    {
                        paramValue = con.HostParameterSet.GetParameter(pidnew);
                    }
                    else
                    {
                        try
                        {
                            strDesc = st.CreateStringRef("", "", myItem.stName);
                            strRef = st.CreateStringRef("", "", "");
                            paramValue = ps.AddParameter((long)(pidnew), strDesc, strRef, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructExtendedChannel", secFG);
                        }
                        catch
                        {
                        }
                    }
                    if (paramValue != null)
                    {
                        stValue = cnv.GetInteger(myItem.EIDN.Bin, TypeClass.UDInt);
                        paramValue.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGFG].Value = myItem.uiConfigFG.ToString();
                        if (paramValue.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE))
                        {
                            paramValue.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE].Value = myItem.uiConfigWriteable.ToString();
                        }
                        paramValue.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = stValue;
                        if (paramValue.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_REMOVABLE))
                        {
                            paramValue.SubElements[Sercos3Constants.FUNCTIONGROUP_REMOVABLE].Value = myItem.bRemovable.ToString();
                        }
                        if (paramValue.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_REPLACE))
                        {
                            paramValue.SubElements[Sercos3Constants.FUNCTIONGROUP_REPLACE].Value = myItem.bReplace.ToString();
                        }
                        if (paramValue.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDOUT))
                        {
                            IDataElement de = paramValue.SubElements[Sercos3Constants.FUNCTIONGROUP_PDOUT];
                            // The channel block's data type is kept as the sub-element's
                            // description; ReadFunctionGroupData reads the description back as
                            // stDataType.
                            if (de is IDataElement4 && !string.IsNullOrEmpty(myItem.PDOut.stDataType))
                            {
                                strRef = st.CreateStringRef("", "", myItem.PDOut.stDataType);
                                (de as IDataElement4).SetDescription(strRef);
                            }
                            SaveFunctionGroupData(de, myItem.PDOut);
                        }
                        if (paramValue.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDIN))
                        {
                            IDataElement de = paramValue.SubElements[Sercos3Constants.FUNCTIONGROUP_PDIN];
                            if (de is IDataElement4 && !string.IsNullOrEmpty(myItem.PDIn.stDataType))
                            {
                                strRef = st.CreateStringRef("", "", myItem.PDIn.stDataType);
                                (de as IDataElement4).SetDescription(strRef);
                            }
                            SaveFunctionGroupData(de, myItem.PDIn);
                        }
                        if (paramValue.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGOUT))
                        {
                            IDataElement de = paramValue.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGOUT];
                            if (de is IDataElement4 && !string.IsNullOrEmpty(myItem.DiagOut.stDataType))
                            {
                                strRef = st.CreateStringRef("", "", myItem.DiagOut.stDataType);
                                (de as IDataElement4).SetDescription(strRef);
                            }
                            SaveFunctionGroupData(de, myItem.DiagOut);
                        }
                        if (paramValue.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGIN))
                        {
                            IDataElement de = paramValue.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGIN];
                            if (de is IDataElement4 && !string.IsNullOrEmpty(myItem.DiagIn.stDataType))
                            {
                                strRef = st.CreateStringRef("", "", myItem.DiagIn.stDataType);
                                (de as IDataElement4).SetDescription(strRef);
                            }
                            SaveFunctionGroupData(de, myItem.DiagIn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills one channel block (process data or diagnostic, input or output) from a sub-element
        /// of the extended function group parameter. Values that are missing or do not parse leave
        /// the fields unchanged.
        /// </summary>
        void ReadFunctionGroupData(IDataElement dataelement, FunctionGroupData data)
        {
            TypeClass tClass = default(TypeClass);
            object o = null;
            IConverterFromIEC cnv = (IConverterFromIEC)SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            // The description holds the data type that SaveFunctionsGroups stored there.
            data.stDataType = dataelement.Description;
            string stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
            if (!string.IsNullOrEmpty(stValue))
            {
                uint ulIDN = 0;
                try
                {
                    cnv.GetInteger(stValue, out o, out tClass);
                    ulIDN = Convert.ToUInt32(o);
                    data.EIDN.Bin = ulIDN;
                }
                catch
                {
                }
            }
            if (dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR))
            {
                stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR].Value;
                if (!string.IsNullOrEmpty(stValue))
                {
                    UInt16.TryParse(stValue, out data.uiChannelNbr);
                }
                // The default value of the same sub-element gives the default channel count, next
                // to the current one.
                stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR].DefaultValue;
                if (!string.IsNullOrEmpty(stValue))
                {
                    UInt16.TryParse(stValue, out data.uiChannelNbrDefault);
                }
            }
            if (dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH))
            {
                stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH].Value;
                if (!string.IsNullOrEmpty(stValue))
                {
                    UInt16.TryParse(stValue, out data.uiChannelWidth);
                }
                stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH].DefaultValue;
                if (!string.IsNullOrEmpty(stValue))
                {
                    UInt16.TryParse(stValue, out data.uiChannelWidthDefault);
                }
            }
            if (dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCC))
            {
                stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCC].Value;
                if (!string.IsNullOrEmpty(stValue))
                {
                    bool.TryParse(stValue, out data.bConfigurableAsCC);
                }
            }
            if (dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER))
            {
                stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER].Value;
                if (!string.IsNullOrEmpty(stValue))
                {
                    bool.TryParse(stValue, out data.bConfigurableOutsideContainer);
                }
            }
            // Without a stored data type, one is derived from the width: 8, 16 and 32 give BYTE,
            // WORD and DWORD; any other width, such as 1 or 12, leaves it empty.
            if (string.IsNullOrEmpty(data.stDataType))
            {
                switch (data.uiChannelWidth)
                {
                    case 8:
                        data.stDataType = "BYTE";
                        break;
                    case 16:
                        data.stDataType = "WORD";
                        break;
                    case 32:
                        data.stDataType = "DWORD";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the IDN, channel count, channel width and the two configuration flags of one
        /// channel block. Defaults are not written, and the data type is stored by the caller as
        /// the description.
        /// </summary>
        void SaveFunctionGroupData(IDataElement dataelement, FunctionGroupData data)
        {
            IConverterToIEC cnv = (IConverterToIEC)SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal); // Hex forced
            string stValue = cnv.GetInteger(data.EIDN.Bin, TypeClass.UDInt);
            dataelement.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = stValue;
            if (dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR))
            {
                dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR].Value = data.uiChannelNbr.ToString();
            }
            if (dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH))
            {
                dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH].Value = data.uiChannelWidth.ToString();
            }
            if (dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCC))
            {
                dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCC].Value = data.bConfigurableAsCC.ToString();
            }
            if (dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER))
            {
                dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER].Value = data.bConfigurableOutsideContainer.ToString();
            }
        }

        /// <summary>
        /// Reads the function groups once and caches them. For each group, the extended parameter
        /// is used when it exists; otherwise the basic one is read. Groups whose parameters are
        /// both missing are skipped, so the list can be shorter than the stored count.
        /// </summary>
        public ArrayList GetFunctionGroups()
        {
            if (_ArrayFunctionsgroups != null)
            {
                return _ArrayFunctionsgroups;
            }
            int nrFG = 0;
            string stValue;
            IConverterFromIEC cnv = (IConverterFromIEC)SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            _ArrayFunctionsgroups = new ArrayList();
            TypeClass tClass = default(TypeClass);
            object o = null;
            int iStartID = Sercos3Constants.FUNCTIONGROUPSTARTID;
            if (_con.HostParameterSet.Contains(iStartID))
            {
                stValue = (_con.HostParameterSet.GetParameter(iStartID)).Value;
                if (stValue != null && stValue.Length > 0)
                {
                    try
                    {
                        nrFG = Int32.Parse(stValue);
                    }
                    catch
                    {
                    }
                }
            }
            for (int i = 0; i < nrFG; i++)
            {
                // Incremented before use, so the basic parameter of group i sits at
                // FUNCTIONGROUPSTARTID + 1 + i, the same layout that SaveFunctionsGroups writes.
                iStartID++;
                if (_con.HostParameterSet.Contains(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + 1 + i))
                {
                    IParameter param = _con.HostParameterSet.GetParameter(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + 1 + i);
                    if (param != null)
                    {
                        FunctionGroupItem myItem = new FunctionGroupItem();
                        try
                        {
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGFG].Value;
                            if (!string.IsNullOrEmpty(stValue))
                            {
                                // TryParse here leaves a bad value as 0 instead of aborting the
                                // rest of the group.
                                UInt16.TryParse(stValue, out myItem.uiConfigFG);
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE))
                            {
                                stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE].Value;
                                if (!string.IsNullOrEmpty(stValue))
                                {
                                    UInt16.TryParse(stValue, out myItem.uiConfigWriteable);
                                }
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT))
                            {
                                // When both fields exist, the write-protect value replaces the
                                // writeable value read just before.
                                stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT].Value;
                                if (!string.IsNullOrEmpty(stValue))
                                {
                                    UInt16.TryParse(stValue, out myItem.uiConfigWriteable);
                                }
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
                            if (!string.IsNullOrEmpty(stValue))
                            {
                                uint ulIDN = 0;
                                try
                                {
                                    cnv.GetInteger(stValue, out o, out tClass);
                                    ulIDN = Convert.ToUInt32(o);
                                    myItem.EIDN.Bin = ulIDN;
                                }
                                catch
                                {
                                }
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_REMOVABLE))
                            {
                                stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_REMOVABLE].Value;
                                if (!string.IsNullOrEmpty(stValue))
                                {
                                    bool.TryParse(stValue, out myItem.bRemovable);
                                }
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_REPLACE))
                            {
                                stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_REPLACE].Value;
                                if (!string.IsNullOrEmpty(stValue))
                                {
                                    bool.TryParse(stValue, out myItem.bReplace);
                                }
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDOUT))
                            {
                                IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_PDOUT];
                                ReadFunctionGroupData(de, myItem.PDOut);
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDIN))
                            {
                                IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_PDIN];
                                ReadFunctionGroupData(de, myItem.PDIn);
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGOUT))
                            {
                                IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGOUT];
                                ReadFunctionGroupData(de, myItem.DiagOut);
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGIN))
                            {
                                IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGIN];
                                ReadFunctionGroupData(de, myItem.DiagIn);
                            }
                            // The I/O monitoring structure holds the IDNs for inputs and outputs
                            // and a container flag; each part is read only if present.
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_IOMONITORING))
                            {
                                IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IOMONITORING];
                                if (de.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_IN))
                                {
                                    stValue = de.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_IN].Value;
                                    if (!string.IsNullOrEmpty(stValue))
                                    {
                                        try
                                        {
                                            cnv.GetInteger(stValue, out o, out tClass);
                                            myItem.IoMonitoring.EIDN_IN.Bin = Convert.ToUInt32(o);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                if (de.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_OUT))
                                {
                                    stValue = de.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_OUT].Value;
                                    if (!string.IsNullOrEmpty(stValue))
                                    {
                                        try
                                        {
                                            cnv.GetInteger(stValue, out o, out tClass);
                                            myItem.IoMonitoring.EIDN_OUT.Bin = Convert.ToUInt32(o);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                if (de.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER))
                                {
                                    stValue = de.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER].Value;
                                    if (!string.IsNullOrEmpty(stValue))
                                    {
                                        bool.TryParse(stValue, out myItem.IoMonitoring.bConfigurableOutsideContainer);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
						// The first custom item may hold XML with a root element named
						// FunctionGroupData. Its child elements add the structured channels of
						// each block. Malformed XML is ignored, and the group keeps what was read
						// from the sub-elements.
						if (param.CustomItems != null && param.CustomItems.Count > 0)
						{
							try
							{
								XmlDocument doc = new XmlDocument();
								doc.LoadXml(param.CustomItems[0].Data);
								if (doc.DocumentElement.Name == "FunctionGroupData")
								{
                                    foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                                    {
                                        if (node.Name == Sercos3DeviceDescriptionConverter.SERCOS_FUNCTIONGROUP_PDIN)
                                        {
                                            GetAdditionalFunctionGroupData(node, myItem.PDIn);
                                        }
                                        if (node.Name == Sercos3DeviceDescriptionConverter.SERCOS_FUNCTIONGROUP_PDOUT)
                                        {
                                            GetAdditionalFunctionGroupData(node, myItem.PDOut);
                                        }
                                        if (node.Name == Sercos3DeviceDescriptionConverter.SERCOS_FUNCTIONGROUP_DIAGIN)
                                        {
                                            GetAdditionalFunctionGroupData(node, myItem.DiagIn);
                                        }
                                        if (node.Name == Sercos3DeviceDescriptionConverter.SERCOS_FUNCTIONGROUP_DIAGOUT)
                                        {
                                            GetAdditionalFunctionGroupData(node, myItem.DiagOut);
                                        }
                                    }
								}
							}
							catch
							{ }
						}
                        myItem.stName = param.VisibleName;
                        // Function group numbers are 1-based positions in the stored list.
                        myItem.uiFunctionGroupNumber = (UInt16)(i + 1);
                        _ArrayFunctionsgroups.Add(myItem);
                        // The basic parameter is not read once the extended one has been used.
                        continue;
                    }
                }
                if (_con.HostParameterSet.Contains(iStartID))
                {
                    IParameter param = _con.HostParameterSet.GetParameter(iStartID);
                    if (param != null)
                    {
                        FunctionGroupItem myItem = new FunctionGroupItem();
                        try
                        {
                            // The basic layout uses Parse, so a bad number jumps to the catch and
                            // skips the rest, including the name; the group is still added.
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGFG].Value;
                            if (stValue != null && stValue.Length > 0)
                            {
                                myItem.uiConfigFG = ushort.Parse(stValue);
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE))
                            {
                                stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE].Value;
                                if (stValue != null && stValue.Length > 0)
                                {
                                    myItem.uiConfigWriteable = ushort.Parse(stValue);
                                }
                            }
                            if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT))
                            {
                                stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT].Value;
                                if (stValue != null && stValue.Length > 0)
                                {
                                    myItem.uiConfigWriteable = ushort.Parse(stValue);
                                }
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
                            if (stValue != null && stValue.Length > 0)
                            {
                                uint ulIDN = 0;
                                try
                                {
                                    cnv.GetInteger(stValue, out o, out tClass);
                                    ulIDN = Convert.ToUInt32(o);
                                    myItem.EIDN.Bin = ulIDN;
                                }
                                catch
                                {
                                }
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELNBR].Value;
                            if (stValue != null && stValue.Length > 0)
                            {
                                myItem.PDIn.uiChannelNbr = ushort.Parse(stValue);
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELWIDTH].Value;
                            if (stValue != null && stValue.Length > 0)
                            {
                                myItem.PDIn.uiChannelWidth = ushort.Parse(stValue);
                            }
                            // Default channel counts and widths come from the sub-elements'
                            // default values.
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELNBR].DefaultValue;
                            if (stValue != null && stValue.Length > 0)
                            {
                                myItem.PDIn.uiChannelNbrDefault = ushort.Parse(stValue);
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELWIDTH].DefaultValue;
                            if (stValue != null && stValue.Length > 0)
                            {
                                myItem.PDIn.uiChannelWidthDefault = ushort.Parse(stValue);
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INSERCOSATTRIBUTE].Value;
                            if (stValue != null && stValue.Length > 0)
                            {
                                try
                                {
                                    cnv.GetInteger(stValue, out o, out tClass);
                                    myItem.PDIn.ulSercosAttribute = Convert.ToUInt32(o);
                                }
                                catch
                                {
                                }
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELNBR].Value;
                            if (stValue != null && stValue.Length > 0)
                            {
                                myItem.PDOut.uiChannelNbr = ushort.Parse(stValue);
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELWIDTH].Value;
                            if (stValue != null && stValue.Length > 0)
                            {
                                myItem.PDOut.uiChannelWidth = ushort.Parse(stValue);
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELNBR].DefaultValue;
                            if (stValue != null && stValue.Length > 0)
                            {
                                myItem.PDOut.uiChannelNbrDefault = ushort.Parse(stValue);
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELWIDTH].DefaultValue;
                            if (stValue != null && stValue.Length > 0)
                            {
                                myItem.PDOut.uiChannelWidthDefault = ushort.Parse(stValue);
                            }
                            stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTSERCOSATTRIBUTE].Value;
                            if (stValue != null && stValue.Length > 0)
                            {
                                try
                                {
                                    cnv.GetInteger(stValue, out o, out tClass);
                                    myItem.PDOut.ulSercosAttribute = Convert.ToUInt32(o);
                                }
                                catch
                                {
                                }
                            }
                            myItem.stName = param.VisibleName;
                        }
                        catch
                        {
                        }
                        // The group number is set outside the try, so it is correct even when
                        // reading failed.
                        myItem.uiFunctionGroupNumber = (UInt16)(i + 1);
                        _ArrayFunctionsgroups.Add(myItem);
                    }
                }
            }
            return _ArrayFunctionsgroups;
        }

        /// <summary>
        /// Adds one MultipleChannel per "Channel" child. StructureName, ChannelNbr and ChannelWidth
        /// are read without a null check, so a missing one throws to the caller's catch. Channel
        /// names and global conditions are taken two levels down, from the children of each child
        /// of the Channel element.
        /// </summary>
        void GetAdditionalFunctionGroupData(XmlNode node, FunctionGroupData funcdata)
        {
            foreach (XmlNode nodeChild in node.ChildNodes)
            {
                if (nodeChild.Name == "Channel")
                {
                    MultipleChannel multiChannel = new MultipleChannel();
                    multiChannel.stStructureName = nodeChild.Attributes["StructureName"].Value;
                    UInt16.TryParse(nodeChild.Attributes["ChannelNbr"].Value, out multiChannel.uiChannelNbr);
                    UInt16.TryParse(nodeChild.Attributes["ChannelWidth"].Value, out multiChannel.uiChannelWidth);
                    if (nodeChild.Attributes["UniqueName"] != null)
                    {
                        multiChannel.stUniqueName = nodeChild.Attributes["UniqueName"].Value;
                    }
                    foreach (XmlNode Node in nodeChild.ChildNodes)
                    {
                        foreach (XmlNode node2 in Node.ChildNodes)
                        {
                            if (node2.Name == "ChannelName")
                            {
                                multiChannel.liChannelNames.Add(node2.InnerText);
                            }
                            if (node2.Name == "GlobalCondition")
                            {
                                multiChannel.liGlobalConditions.Add(node2.InnerText);
                            }
                        }
                    }
                    funcdata.liMultipleChannels.Add(multiChannel);
                }
            }
        }

        /// <summary>
        /// The structure instance of a module: how many Sercos modules stand before it below its
        /// parent.
        /// </summary>
        void CalculateInstance(Guid objectGuid, int nProjectHandle)
        {
            // Reset first, so a module without a readable parent gets instance 0 and SI 1.
            _iModuleInstance = 0;
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            if (mo == null || mo.ParentObjectGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, mo.ParentObjectGuid))
                return;
            IMetaObject moParent = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, mo.ParentObjectGuid);
            // Siblings are counted in the parent's sub-object order until this module is reached.
            // For siblings [module, other device, safety module, this], the instance is 2 and the
            // stored SI becomes 3.
            foreach (Guid guid in moParent.SubObjectGuids)
            {
                if (guid == objectGuid)
                    break;
                IMetaObject moSibling = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                IDeviceObject sibling = moSibling != null ? moSibling.Object as IDeviceObject : null;
                if (sibling != null && (sibling.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE || sibling.DeviceIdentification.Type == Sercos3Constants.SERCOSMODULSAFETY_TYPE))
                    _iModuleInstance++;
            }
        }

        /// <summary>
        /// Decides whether IDNs of this module need a structure instance. It starts at true and
        /// stays true when the module has no parent. A parent of master type gives false; a parent
        /// that is neither a device nor an explicit connector gives false.
        /// </summary>
        void CheckModularSlave()
        {
            IMetaObject mo = ((IObject)_con.GetDeviceObject()).MetaObject;
            _bInstanceNeeded = true;
            if (mo != null && mo.ParentObjectGuid != Guid.Empty && SystemInstances.ObjectMgr.ExistsObject(mo.ProjectHandle, mo.ParentObjectGuid))
            {
                IMetaObject moParent = SystemInstances.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ParentObjectGuid);
                if (moParent != null)
                {
                    if (moParent.Object is IDeviceObject)
                    {
                        IDeviceObject parent = (IDeviceObject)moParent.Object;
                        if (parent != null && parent.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
                        {
                            _bInstanceNeeded = false;
							return;
                        }
                        else if (parent != null && parent.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
                        {
                            // Below a slave, the instance is needed only if the slave's
                            // parent-role connectors hold a non-fixed adapter or more than one
                            // fixed adapter. One fixed adapter gives false, two give true, and one
                            // non-fixed gives true.
                            _bInstanceNeeded = false;
                            bool bFixedFound = false;
							foreach (IConnector con in parent.Connectors)
							{
								if (con.ConnectorRole == ConnectorRole.Parent)
								{
									foreach (IAdapter adapter in con.Adapters)
									{
										if (typeof(IFixedAdapter).IsAssignableFrom(adapter.GetType()))
										{
											if (bFixedFound == false)
											{
												bFixedFound = true;
											}
											else
											{
												_bInstanceNeeded = true;
											}
										}
										else
										{
											_bInstanceNeeded = true;
										}
									}
								}
							}
                        }
                    }
                    else if (moParent.Object is IExplicitConnector)
                    {
                        IExplicitConnector parent = (IExplicitConnector)moParent.Object;
                        foreach (IAdapter adapter in parent.Adapters)
                        {
                            if (!typeof(IFixedAdapter).IsAssignableFrom(adapter.GetType()))
                            {
                                _bInstanceNeeded = true;
                            }
                        }
                    }
                    else
                    {
                        _bInstanceNeeded = false;
                    }
                }
            }
        }

		/// <summary>
		/// Uses the language model manager's build-exclusion check when the newer interface is
		/// available; otherwise it looks for a build property with ExcludeFromBuild set on the
		/// object.
		/// </summary>
		static bool IsExcludedFromBuild(IMetaObject metaObject)
		{
			if (SystemInstances.LanguageModelMgr is ILanguageModelManager17)
			{
				return ((ILanguageModelManager17)SystemInstances.LanguageModelMgr).IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
			}
			else
			{
				foreach (IObjectProperty prop in metaObject.Properties)
				{
					if (prop is IBuildProperty && ((IBuildProperty)prop).ExcludeFromBuild)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when stored IDNs carry a structure instance other than the current one.
		/// SaveNewInstance then rewrites them. The stored SI is compared with _iModuleInstance + 1,
		/// as it is stored as instance + 1.
		/// </summary>
		public bool CheckInstance()
        {
			// The need for an instance is decided first; when none is needed, the instance is
			// reset to 0 and false is returned without scanning. _bInstanceChange is left as it
			// was.
			CheckModularSlave();
			if (_bInstanceNeeded)
			{
				IMetaObject guid = ((IObject)_con.GetDeviceObject()).MetaObject;
				CalculateInstance(guid.ObjectGuid, guid.ProjectHandle);
			}
			else
			{
				_iModuleInstance = 0;
				return false;
			}

            IConverterFromIEC cnv = (IConverterFromIEC)SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            TypeClass tClass = default(TypeClass);
            object o = null;
            int i = 0;
            EIDN eidn = new EIDN();
            int pid;
            IParameter param;
            int iStartID = Sercos3Constants.FUNCTIONGROUPSTARTID;
            // Walks the basic function group parameters from FUNCTIONGROUPSTARTID + 1 upward and
            // stops at the first missing ID.
            do
            {
                pid = iStartID + 1 + i;
                if (_con.HostParameterSet.Contains(pid))
                {
                    param = _con.HostParameterSet.GetParameter(pid);
                    if (param != null)
                    {
                        try
                        {
                            string stIDNValue = param.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value;
                            if (stIDNValue != null && stIDNValue.Length > 0)
                            {
                                uint ulIDN = 0;
                                try
                                {
                                    cnv.GetInteger(stIDNValue, out o, out tClass);
                                    ulIDN = Convert.ToUInt32(o);
                                    eidn.Bin = ulIDN;
                                }
                                catch
                                {
                                }
                            }
                            // IDN1500 must keep SI 0; any other non-zero IDN must carry instance +
                            // 1. With instance 2, an IDN stored with SI 1 sets the flag, one with
                            // SI 3 does not.
                            if (eidn.uiIDN == Sercos3Constants.IDN1500)
                            {
                                if (eidn.uiSI != 0)
                                {
                                    _bInstanceChange = true;
                                }
                            }
                            else if (eidn.uiSI != _iModuleInstance + 1 && eidn.uiIDN != 0)
                            {
                                _bInstanceChange = true;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                i++;
            } while (_con.HostParameterSet.Contains(pid));

            if (_bInstanceChange)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the IDN literal with its SI replaced by instance + 1, formatted as a hexadecimal
        /// UDINT. IDN1500 and IDN 0 keep their SI. An empty or null input gives an empty string.
        /// </summary>
        string CalcIdnWithInstance(string stIDN)
        {
            if (!string.IsNullOrEmpty(stIDN))
            {
                IConverterToIEC cnvTo = (IConverterToIEC)SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal); // Hex forced
                IConverterFromIEC cnv = (IConverterFromIEC)SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                TypeClass tClass = default(TypeClass);
                object o = null;
                try
                {
                    uint ulIDN = 0;
                    EIDN eidn = new EIDN();
                    try
                    {
                        cnv.GetInteger(stIDN, out o, out tClass);
                        ulIDN = Convert.ToUInt32(o);
                        eidn.Bin = ulIDN;
                        if (eidn.uiIDN != Sercos3Constants.IDN1500 && eidn.uiIDN != 0)
                        {
                            eidn.uiSI = (uint)(_iModuleInstance + 1);
                        }
                    }
                    catch
                    {
                    }
                    return cnvTo.GetInteger(eidn.Bin, TypeClass.UDInt);
                }
                catch
                {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Rewrites the IDNs of one phase list with the current instance. It walks the main
        /// parameters at iStartID + 1 + 2n and stops at the first missing one. Only main parameters
        /// with a non-empty value are changed.
        /// </summary>
        void SavePhaseParametersNewInstance(IConnector con, int iStartID)
        {
            IParameter param;
            int nrParams = 0;
            int pid;
            do
            {
                pid = iStartID + 1 + (nrParams * 2);
                bool bHasParamList = false;
                string stParamList = string.Empty;
                uint ulLength = 0;
                uint ulOffset = 0;
                if (con.HostParameterSet.Contains(pid))
                {
                    param = con.HostParameterSet.GetParameter(pid);
                    if (param != null && !string.IsNullOrEmpty(param.Value))
                    {
                        string stValueIntern = param.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value;
                        param.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value = CalcIdnWithInstance(stValueIntern);
                        UInt32.TryParse(param.SubElements[Sercos3Constants.SERCOSPARAMETER_SIZE].Value, out ulLength);
                        // The first custom item is scanned as text for Offset="…" and List="…";
                        // the value is the text between the two quotes following each key.
                        if (param.CustomItems != null && param.CustomItems.Count > 0)
                        {
                            string stCustomItem = param.CustomItems[0].Data;
                            int iIndex = stCustomItem.IndexOf("Offset=");
                            if (iIndex >= 0)
                            {
                                int iValueStart = stCustomItem.IndexOf('"', iIndex) + 1;
                                int iValueEnd = stCustomItem.IndexOf('"', iValueStart);
                                if (iValueStart >= 0 && iValueEnd >= 0)
                                {
                                    string stResPart = stCustomItem.Substring(iValueStart, iValueEnd - iValueStart);
                                    UInt32.TryParse(stResPart, out ulOffset);
                                }
                            }
                            iIndex = stCustomItem.IndexOf("List=");
                            if (iIndex >= 0)
                            {
                                int iValueStart = stCustomItem.IndexOf('"', iIndex) + 1;
                                int iValueEnd = stCustomItem.IndexOf('"', iValueStart);
                                if (iValueStart >= 0 && iValueEnd >= 0)
                                {
                                    stParamList = stCustomItem.Substring(iValueStart, iValueEnd - iValueStart);
                                    bHasParamList = true;
                                }
                            }
                        }
                    }
                }
                if (bHasParamList && con.HostParameterSet.Contains(pid + 1))
                {
                    param = con.HostParameterSet.GetParameter(pid + 1);
                    if (param != null && !string.IsNullOrEmpty(param.Value))
                    {
                        // For a parameter list, every IDN of the list, rebuilt with instance + 1,
                        // is written as a DWORD into the value's bytes at offset + 4i. With offset
                        // 8 and three IDNs, the bytes at 8, 12 and 16 are rewritten; the size
                        // field gives the array length.
                        List<PossibleValueAsEIDN> liEIDN = Sercos3XMLFileHelper.GetEIDNList(stParamList, (byte)(_iModuleInstance + 1));
                        byte[] bValues = new byte[ulLength];
                        bValues = SercosPropritaryParameterSet.ConvertStringToArray(param.Value, ulLength);
                        for (int i = 0; i < liEIDN.Count; i++)
                        {
                            PrmDataUtil.SetValue(bValues, (uint)(ulOffset + i * 4), new DataType("DWORD", 4, false), liEIDN[i].eidn.Bin);
                        }
                        param.Value = SercosPropritaryParameterSet.ConvertArrayToString(bValues);
                    }
                }
                nrParams++;
            } while (con.HostParameterSet.Contains(pid));
        }

        /// <summary>
        /// Acts only when CheckInstance has set _bInstanceChange, and clears the flag first. It
        /// then rewrites the IDNs of the function groups (basic, extended and their channel
        /// blocks), of the two replaced-function-group arrays and of the three phase lists.
        /// </summary>
        public void SaveNewInstance(IConnector con)
        {
            if (_bInstanceChange)
            {
                _bInstanceChange = false;
                int iStartID = Sercos3Constants.FUNCTIONGROUPSTARTID;
                IMetaObject readMetaObject = ((IObject)(con.GetDeviceObject())).MetaObject;
                // The instance is recalculated, so the value written is the new instance + 1.
                CalculateInstance(readMetaObject.ObjectGuid, readMetaObject.ProjectHandle);
                int i = 0;
                int pid;
                do
                {
                    pid = iStartID + 1 + i;
                    if (con.HostParameterSet.Contains(pid))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(pid);
                        if (param != null)
                        {
                            string stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
                            param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = CalcIdnWithInstance(stValue);
                        }
                    }
                    // pid now holds the extended ID, so the loop ends at the first index without
                    // an extended function group parameter.
                    pid = Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + 1 + i;
                    if (con.HostParameterSet.Contains(pid))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(pid);
                        string stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
                        param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = CalcIdnWithInstance(stValue);
                        if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDOUT))
                        {
                            IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_PDOUT];
                            stValue = de.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
                            de.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = CalcIdnWithInstance(stValue);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDIN))
                        {
                            IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_PDIN];
                            stValue = de.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
                            de.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = CalcIdnWithInstance(stValue);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGOUT))
                        {
                            IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGOUT];
                            stValue = de.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
                            de.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = CalcIdnWithInstance(stValue);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGIN))
                        {
                            IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGIN];
                            stValue = de.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
                            de.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = CalcIdnWithInstance(stValue);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_IOMONITORING))
                        {
                            IDataElement de = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IOMONITORING];
                            stValue = de.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_IN].Value;
                            de.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_IN].Value = CalcIdnWithInstance(stValue);
                            stValue = de.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_OUT].Value;
                            de.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_OUT].Value = CalcIdnWithInstance(stValue);
                        }
                    }
                    i++;
                } while (con.HostParameterSet.Contains(pid));
                // These parameters hold arrays of IDNs; each element is rewritten on its own.
                if (con.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGEIDN))
                {
                    string stValue = con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGEIDN).Value;
                    con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGEIDN).Value = CalcIdnWithInstanceForArray(stValue);
                }
                if (con.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGPARAMEIDN))
                {
                    string stValue = con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGPARAMEIDN).Value;
                    con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGPARAMEIDN).Value = CalcIdnWithInstanceForArray(stValue);
                }
                SavePhaseParametersNewInstance(con, Sercos3Constants.NUMBERPARAMSPHASE2);
                SavePhaseParametersNewInstance(con, Sercos3Constants.NUMBERPARAMSPHASE3);
                SavePhaseParametersNewInstance(con, Sercos3Constants.NUMBERPARAMSPHASE4);
            }
        }

        /// <summary>
        /// Rewrites each element of a bracketed IDN array with the current instance. "[a,b]"
        /// becomes "[a',b']". An empty input splits into one empty element, which gives "[]"; a
        /// null input throws inside the try and also gives "[]".
        /// </summary>
        internal string CalcIdnWithInstanceForArray(string stArray)
        {
            string val = "[";
            bool bComma = false;
            try
            {
                string stValue = stArray.Replace("[", "").Replace("]", "");
                char[] sep = new char[] { ',' };
                string[] liValues = stValue.Split(sep);
                foreach (string str in liValues)
                {
                    if (bComma)
                    {
                        val += ",";
                    }
                    val += CalcIdnWithInstance(str);
                    bComma = true;
                }
            }
            catch
            {
            }
            val += "]";
            return val;
        }

        /// <summary>
        /// Parses a bracketed, comma-separated array of IEC integer literals. There is one result
        /// per comma-separated part, and a part that does not parse stays 0, so "[1,2,x]" gives {1,
        /// 2, 0} and "" gives {0}.
        /// </summary>
        internal static uint[] GetArrayValues(string stIecArray)
        {
            string stValue = stIecArray.Replace("[", "").Replace("]", "");
            char[] sep = new char[] { ',' };
            string[] allValues = stValue.Split(sep);
            uint[] dwValues = new uint[allValues.Length];
            IConverterFromIEC cnv = (IConverterFromIEC)SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            TypeClass tClass = default(TypeClass);
            object o = null;
            for (int i = 0; i < allValues.Length; i++)
            {
                try
                {
                    cnv.GetInteger(allValues[i], out o, out tClass);
                    dwValues[i] = Convert.ToUInt32(o);
                }
                catch
                {
                }
            }
            return dwValues;
        }

        /// <summary>
        /// Looks for the topology-by-index flag on every connector of the master; when several have
        /// it, the last one read wins. A value that does not parse as a bool sets the result to
        /// false.
        /// </summary>
        internal static bool TopologyAddressByIndex(IDeviceObject masterdevice)
        {
            bool bIndexMode = false;
            foreach (IConnector con in masterdevice.Connectors)
            {
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERTOPOLOGYBYINDEX))
                {
                    bool.TryParse(con.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_MASTERTOPOLOGYBYINDEX).Value, out bIndexMode);
                }
            }
            return bIndexMode;
        }

        /// <summary>
        /// The topology address is the object's 1-based position below its parent: index 0 gives
        /// address 1.
        /// </summary>
        internal static UInt16 GetTopologyAddressByIndex(IDeviceObject slavedevice)
        {
            return (ushort)(((IObject)slavedevice).MetaObject.Index + 1);
        }
    }
    // class Sercos3ConfigHelper
}
