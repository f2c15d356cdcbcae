using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// This class represents an Assembly in a EDS file. 
    /// </summary>
    public class CIPAssembly
    {
        #region Data-Members

        /// <summary>
        /// LinkPath. Identifies EPATH that must be a valid Assembly Object reference
        /// </summary>
        public EPath LinkPath;

        /// <summary>
        /// SizeValid describes if the Size filed of the EDS file was interpreted 
        /// correctly.
        /// If SizeValid stays false, the EDS size field was not interpreted,
        /// because f.e. a reference to another assembly which has no valid size.  
        /// </summary>
        public bool bSizeValid; // describes if the size is valid or not

        /// <summary>
        /// Size describes the size of the assembly in bytes.
        /// </summary>
        public uint uiSize; // describes size of assembly in bytes

        /// <summary>
        /// Descriptor attribute of the assembly.
        /// </summary>
        public uint uiDescriptor;

        #endregion


        #region Stream-Parser-Methods

        /// <summary>
        /// Reads one assembly entry: name, link path, size, descriptor, then from item 6 on pairs
        /// of bit size and member reference.
        /// </summary>
        public bool ParseAssemblyLine(string stKey, string stLine, CIPEDSFile edsfile)
        {
            string[] stList = CIPHelper.SplitLine(stLine);
            int i = 0;
            uint uiParamSize = 0, uiParamStart = 0, uiHoleSize = 0; ;
            NumberStyles style = NumberStyles.None;

            foreach (string sttmp in stList)
            {
                string current = sttmp.Trim().ToLowerInvariant();
                if (current.StartsWith("0x"))
                {
                    style = NumberStyles.HexNumber;
                    current = current.Replace("0x", "");
                }
                else
                {
                    style = NumberStyles.Integer;
                }

                switch (i)
                {
                    case 0:
                        // Name
                        stName = sttmp.Replace("\"", "");
                        break;
                    case 1:
                        // LinkPath
                        LinkPath = new EPath();
                        // An empty quoted path builds one from the key number; key "Assem100"
                        // gives "20 04 24 64 30 03", with the number written in hex.
                        if (sttmp.Trim().Equals("\"\""))
                        {
                            UInt32 uiAsmIntID = 0;
                            if (UInt32.TryParse(stKey.Trim().ToLowerInvariant().Replace("assem", ""), out uiAsmIntID))
                            {
                                // create a link path from the Asm Instance no
                                string link = "20 04 24 ";
                                link += uiAsmIntID.ToString("X");
                                link += " 30 03";
                                LinkPath.SetEPath(link, true);
                            }
                        }
                        else
                        {
                            LinkPath.SetEPath(sttmp.Replace("\"", ""), true);
                        }
                        break;
                    case 2:
                        // Size
                        bSizeValid = edsfile.TryParseValue(current, style, ref uiSize, false);
                        break;
                    case 3:
                        // Descriptor
                        UInt32.TryParse(current, style, null, out uiDescriptor);
                        break;
                    default:
                        // Members
                        // Check Param of member
                        if (i >= 6)
                        {
                            if (i % 2 != 0)
                            {
                                // Empty references are not recorded, but the lookups below still
                                // run and an empty member becomes padding.
                                if (current != string.Empty)
                                {
                                    stListMemberReference.Add(current);
                                }

                                // new referencing types, we search for our assemblies first
                                CIPAssembly cipasm = edsfile.GetAssembly(current);
   
                                if (cipasm != null)
                                {
                                    // A nested assembly adds its parameters as they are, without
                                    // moving their offsets to this position.
                                    this.AssemblyParameters.AddRange(cipasm.AssemblyParameters);
                                }

                                // normal parameters
                                CIPParameter cipparameter = edsfile.GetParam(current);
                                if (cipparameter != null)
                                {
                                    CIPParameter cipTmpparameter = new CIPParameter();
                                    cipTmpparameter.Clone(cipparameter);
                                    // The copy starts at the running bit start and takes the size
                                    // from the preceding bit-size item.
                                    cipTmpparameter.uiOffset = uiParamStart;
                                    cipTmpparameter.uiBitSize = uiParamSize - uiParamStart;
                                    this.AssemblyParameters.Add(cipTmpparameter);
                                }
                                else if (cipasm == null)
                                {
                                    // A name that is neither assembly nor parameter is padded with
                                    // read-only unused channels: whole bytes first, then single
                                    // bits; 11 bits become one BYTE and three BIT entries.
                                    uint idummy = uiHoleSize; ;
                                    string stType = string.Empty;
                                    string stName = string.Empty;
                                    uint uiSize = 0;
                                
                                    //check bitsize of dummy parameter
                                    while (idummy > 0)
                                    {
                                        if (idummy >= 8)
                                        {
                                            stType = "BYTE";
                                            stName = Strings.UnusedChannel;
                                            uiSize = 8;
                                            idummy -= 8;
                                        }
                                        else
                                        {
                                            stType = "BIT";
                                            stName = Strings.UnusedChannel;
                                            uiSize = 1;
                                            idummy -= 1;
                                        }
                                        cipparameter = new CIPParameter();
                                        cipparameter.GenericParameter(stName, stType, 1, uiSize);
                                        cipparameter.bReadOnly = true;
                                        this.AssemblyParameters.Add(cipparameter);
                                    }

                                }
                                // Moves the start to the end of this member so the next one
                                // follows directly.
                                uiParamStart = uiParamSize;
                            }
                            else
                            {
                                // Bit sizes are parsed as decimal only; a hex or failed value adds
                                // nothing and leaves bSizeValid unchanged.
                                if (UInt32.TryParse(current, out uiHoleSize))
                                {
                                    // add parameter
                                    uiParamSize += uiHoleSize;
                                    bSizeValid = true;
                                }
                            }
                        }
                        break;
                }
                i++;
            }
            if (stList.Length != 0)
            {
                // The size from the member list, when it gives one, replaces the parsed size field,
                // truncated to whole bytes; 20 bits give 2.
                if (uiParamSize != 0)
                {
                    uiSize = uiParamSize / 8;
                }
                return true;
            }
            else
            {
                return false;
            }
        }



        #endregion

        /// <summary>
        ///  Size of the assembly in bytes.
        ///  If the new size bigger than the actual size, generic byte parameters are added.
        ///  If the new size smaller than the actual size parameters for the dropped bytes were deleted.    
        /// </summary>
        public uint Size
        {
            get
            {
                return uiSize;
            }
            // Growing adds one generic BYTE parameter per added byte; shrinking drops trailing
            // parameters before uiSize changes, because RemoveParameters reads the old size.
            set
            {
                if (value > uiSize)
                {
                    this.AddGenericParameters(value - uiSize);
                }
                else if (value < uiSize)
                {
                    this.RemoveParameters(uiSize - value);
                    uiSize = value;
                }
                uiSize = value;
            }
        }

        /// <summary>
        ///  Adds uiNumberBytes generic byte parameter to the assembly.
        /// </summary>
        /// <param name="uiNumberOfBytes">number of added parameter</param>
        private void AddGenericParameters(uint uiNumberOfBytes)
        {
            // Names continue from the current parameter count so new names follow the existing
            // ones.
            int uiCurrentIndexForNamen = this.AssemblyParameters.Count;
            for (uint i = 0; i < uiNumberOfBytes; i++)
            {
                CIPParameter cipParam = new CIPParameter();
                cipParam.GenericParameter(stName + "Param" + uiCurrentIndexForNamen.ToString(), "BYTE", 1);
                this.AssemblyParameters.Add(cipParam);
                uiCurrentIndexForNamen++;
            } 
        }

        /// <summary>
        ///  Removes uiNumberBytes of parameter from the assembly.
        /// </summary>
        /// <param name="uiNumberOfBytes">number of dropped parameter</param>
        private void RemoveParameters(uint uiNumberOfBytes)
        {
            // Keeps parameters while the running bit total still fits into the new byte size; the
            // first one that overflows and all after it are removed.
            uint uiSizeTest = 0;
            int iEndIndex = 0;
            foreach (CIPParameter cipParam in this.AssemblyParameters)
            {
                uiSizeTest += cipParam.uiBitSize;
                if (uiSize - uiNumberOfBytes < uiSizeTest / 8)
                {
                    break;
                }
                iEndIndex++;
            }
            this.AssemblyParameters.RemoveRange(iEndIndex, this.AssemblyParameters.Count - iEndIndex);
        } 
        
        #region TargetMember Parameter
        /// <summary>
        /// List of all parameter belongs to this assembly.
        /// Only exist if it is a target member of a connection.
        /// </summary>
        public List<CIPParameter> AssemblyParameters = new List<CIPParameter>(); // list of all parameters

        /// <summary>
        /// Name of the referenced assembly in the EDS-file.
        /// Only exist for an Assembly.
        /// </summary>
        public string stName = string.Empty;

        /// <summary>
        /// List of the names of all assemblies or parameters belongs to this assembly.
        /// </summary>
        public List<string> stListMemberReference = new List<string>();
        #endregion

        #region AssemblyExtension

        /// <summary>
        /// Rebuilds the parameter list from host parameters with consecutive IDs starting at
        /// parameterID, keeping only those whose DriverSpecific equals the connection number.
        /// </summary>
        public void LoadParamNEntries(IConnector connector, long parameterID, ushort connectionNumber)
        {
            try
            {
                uint bitaccumulator = 0;
                // The list is cleared before reading, so a failure part way leaves only what was
                // read so far.
                AssemblyParameters.Clear();

                while (connector.HostParameterSet.Contains(parameterID))
                {
                    IParameter16 parameter = connector.HostParameterSet.GetParameter(parameterID) as IParameter16;
                    if (parameter != null)
                    {
                        if (parameter.DriverSpecific.Equals(connectionNumber.ToString()))
                        {
                            CIPParameter cipparameter = new CIPParameter();
                            if (parameter.SubElements.Contains("Name"))
                                cipparameter.stParameterName = parameter.SubElements["Name"].Value.Replace("'", "");
                            if (parameter.SubElements.Contains("DataType"))
                            {
                                cipparameter.stDatatype = parameter.SubElements["DataType"].Value.Replace("'", "");
                            }
                            if (parameter.SubElements.Contains("DataSize"))
                            { 
                                cipparameter.byDataSize = Convert.ToByte(parameter.SubElements["DataSize"].Value);
                            }
                            if (parameter.SubElements.Contains("BitSize"))
                                cipparameter.uiBitSize = Convert.ToUInt32(parameter.SubElements["BitSize"].Value);
                            if (parameter.SubElements.Contains("HelpString"))
                                cipparameter.stHelpString = parameter.SubElements["HelpString"].Value.Replace("'", "");
                            bitaccumulator += cipparameter.uiBitSize;

                            AssemblyParameters.Add(cipparameter);
                        }
                    }
                    // Entries for other connections are skipped but the ID still moves on; reading
                    // stops at the first missing ID or once the collected bits reach uiSize bytes.
                    ++parameterID;
                    if (bitaccumulator / 8 >= uiSize)
                        break;
                }

                bSizeValid = true;
            }
            catch
            {
            }
        }
        #endregion
    }
}
