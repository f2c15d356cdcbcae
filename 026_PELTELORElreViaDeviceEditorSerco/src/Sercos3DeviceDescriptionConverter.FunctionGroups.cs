/*
 * Turns Sercos function-group channel data into builder types and parameters, and gathers the
 * related data that is written into the description XML. Each string that becomes a type,
 * component or string-ref key passes through BuildIecIdentifier. CreateInputOutputs calls
 * CreateFuncStructure to get either a struct type or a single bitfield type name, then adds a
 * parameter whose number comes from a direction start address plus a counter that callers share by
 * ref. The other helpers stand alone: they collect replacement EIDN values, pick the device's
 * English description, write multiple-channel data as XML, expand value lists, check IDNs against
 * the configurable producer/consumer lists, and register editor pages on a connector.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
    using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

    /// <summary>
    /// Device Description Converter class. Converting device in device description. Based on IEC device description object model, using IDeviceDescriptionExConverter 
    /// </summary>
    public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4
    {

        /// <summary>
        /// Builds an IEC identifier from another string.
        /// </summary>
        /// <param name="stBase">Base string that might get modified to ensure validity.</param>
        /// <returns>IEC identifier.</returns>
        public string BuildIecIdentifier(string stBase)
        {
            // bWasUnderline records whether the last character written was '_', so a run of
            // rejected characters collapses into one underscore.
            bool bWasUnderline = false;
            StringBuilder sb = new StringBuilder();
            // Identifiers may not start with a digit, so a leading digit gets a '_' prefix; stBase
            // must be non-empty because indexing [0] throws on an empty string.
            if ("0123456789".IndexOf(stBase[0]) >= 0)
            {
                sb.Append('_');
                bWasUnderline = true;
            }
            for (int i = 0; i < stBase.Length; i++)
            {
                char ch = stBase[i];
                // Only ASCII letters and digits are copied, and every other character becomes '_',
                // including an existing '_' and non-ASCII letters. For example, "3 Phase-In"
                // becomes "_3_Phase_In" and "a__b" becomes "a_b".
                if (ch >= '0' && ch <= '9' || ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z')
                {
                    sb.Append(ch);
                    bWasUnderline = false;
                }
                else if (!bWasUnderline)
                {
                    sb.Append('_');
                    bWasUnderline = true;
                }
            }
            string stResult = sb.ToString();
            // The language model's scanner reads only the first token; if that token is not an
            // identifier, a '_' is appended and the result is returned without being scanned
            // again.
            IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(stResult, false, false, false, false);
            IToken token;
            scanner.GetNext(out token);
            if (token.Type != TokenType.Identifier)
            {
                return stResult + '_';
            }
            return stResult;
        }

        /// <summary>
        /// Create a function group structure type
        /// </summary>
        /// <param name="builder"><see cref="IBuilder2"/> Builder instance</param>
        /// <param name="stFGStruct">Function group structure name</param>
        /// <param name="stFGName">Function group name</param>
        /// <param name="uiChannelNbr">Channel number</param>
        /// <param name="uiChannelWidth">Channel wightr</param>
        /// <param name="liChannelNames">Channel name list</param>
        /// <returns>success</returns>
        private bool CreateFuncStructure(IBuilder2 builder, ref string stFGStruct, string stFGName, uint uiChannelNbr, uint uiChannelWidth, List<string> liChannelNames)
        {
            // c counts the bits already placed into bytes in bitfield mode, and iNbr is the number
            // of members (bytes or whole channels) to create.
            int c = 0;
            int iNbr = 0;
            bool bBitField = false;
            IBuilderStructType structType = null;

            // At widths 8, 16 and 32 each channel maps to one member. Any other width packs all
            // bits into bytes, rounded up: 10 channels of 1 bit give (10+7)/8 = 2 bytes, and 3
            // channels of 12 bits give (36+7)/8 = 5.
            switch (uiChannelWidth)
            {
                case 8:
                case 16:
                case 32:
                    iNbr = (int)uiChannelNbr;
                    break;
                default:                   
                    iNbr = (int)((uiChannelNbr * uiChannelWidth + 7) / 8);
                    bBitField = true;
                    break;
            }

            // A struct is created only for two or more members; with exactly one, stFGStruct is
            // overwritten with that member's type, and the method returns false.
            if (iNbr > 1)
            {
                structType = builder.AddStructType(stFGStruct);
            }
            
            bool bBitNames = false;           
            // Per-bit names apply only to 1-bit channels that have a name for every channel; each
            // byte then becomes its own bitfield type with one BOOL per bit.
            if (uiChannelWidth == 1 && liChannelNames.Count >= uiChannelNbr)
            {
                bBitNames = true;
            }

            for (int i = 0; i < iNbr; i++)
            {
                string stFuncType = string.Empty;
                // The member's display name defaults to "<group> i" and is replaced by the channel
                // name at the same index if one exists. In per-bit mode, members are named per
                // byte instead.
                string stFuncName = stFGName + " " + i.ToString();
                if (!bBitNames && liChannelNames.Count > i)
                    stFuncName = liChannelNames[i];
                if (bBitNames)
                    stFuncName = stFGName + " Byte " + i.ToString();

                if (bBitField)
                {
                    if (!bBitNames)
                    {
                        // Without bit names, full bytes use BITFIELDBYTE and a trailing partial
                        // byte uses BITFIELDBYTE with its remaining bit count appended. With 10
                        // bits, the first pass uses BITFIELDBYTE and sets c to 8, and the second
                        // uses BITFIELDBYTE + "2".
                        if (uiChannelNbr * uiChannelWidth - c >= 8)
                        {
                            stFuncType = BITFIELDBYTE;
                            c += 8;
                        }
                        else
                        {
                            stFuncType = BITFIELDBYTE + (uiChannelNbr * uiChannelWidth - c).ToString();
                        }
                    }
                    else
                    {
                        List<string> liBitNames = new List<string>();

                        stFuncType = builder.GetNewUniqueTypeName("Group" + i.ToString());
                        IBuilderBitfieldType t8 = builder.AddBitfieldType(stFuncType, "std:BYTE");
                        // c advances across the outer loop, so byte i covers channels 8*i through
                        // 8*i+7; j restarts at 0 for each byte, and the loop stops at the total
                        // bit count.
                        for (int j = 0; j < 8 && uiChannelNbr * uiChannelWidth > c; ++c, ++j)
                        {
                            string stComponentName;
                            IBuilderStringRef stringRef;
                            if (liChannelNames.Count > c)
                            {
                                // Component names join the byte type name with the sanitized
                                // channel name. If liBitNames already holds the result, "Bit<j>"
                                // is appended to the sanitized name instead.
                                stComponentName = builder.GetNewUniqueTypeName(BuildIecIdentifier(stFuncType + liChannelNames[c]));
                                if (liBitNames.Contains(stComponentName))
                                    stComponentName = BuildIecIdentifier(stFuncType + liChannelNames[c]) + string.Format("Bit{0:d}", j);
                                liBitNames.Add(stComponentName);

                                // The string ref keeps the raw channel name as its English display
                                // text.
                                stringRef = builder.AddStringRef(Sercos3Constants.LANG_EN, stComponentName, liChannelNames[c]);
                            }
                            else
                            {
                                stComponentName = string.Format("Bit{0:d}", j);
                                stringRef = builder.AddStringRef(Sercos3Constants.LANG_EN, stComponentName, stComponentName);                               
                            }
                            // Every bit component is a BOOL that defaults to FALSE.
                            IBuilderValueType valuetype = builder.CreateValueType(PREFIX_STD_BOOL);
                            valuetype.SetDefaultValue("FALSE");
                            t8.AddComponent(stComponentName, PREFIX_STD_BOOL, valuetype, stringRef);
                        }
                    }
                }
                else
                {
                    // Whole-width channels map directly to the byte, word or dword bitfield type,
                    // one member per channel.
                    switch (uiChannelWidth)
                    {
                        case 8: stFuncType = BITFIELDBYTE; break;
                        case 16: stFuncType = BITFIELDWORD; break;
                        case 32: stFuncType = BITFIELDDWORD; break;
                    }
                }
                // With a single member, the ref argument receives that member's type, so the
                // caller uses it in place of a struct name.
                if (iNbr == 1)
                    stFGStruct = stFuncType;

                if (structType != null)
                {

                    // Each struct member gets a string ref keyed by its sanitized display name,
                    // plus a unique "Ident_"-prefixed component name.
                    IBuilderStringRef funcnameref = builder.AddStringRef(Sercos3Constants.LANG_EN, BuildIecIdentifier(stFuncName), stFuncName);
                    string stChildName = builder.GetNewUniqueTypeName(BuildIecIdentifier("Ident_" + stFuncName));
                    structType.AddComponent(stChildName, stFuncType, null, funcnameref);
                }
            }
            // True means stFGStruct names a new struct type; false means it now names the single
            // member's type.
            if (structType != null)
                return true;
            return false;
        }

        /// <summary>
        /// Create input outputs
        /// </summary>
        /// <param name="builder"><see cref="IBuilder2"/> Builder instance</param>
        /// <param name="section"><see cref="IBuilderParameterSection"/> Parameter section instance</param>
        /// <param name="connectormodule"><see cref="IBuilderConnector"/> connector or module instance</param>
        /// <param name="data"><see cref="FunctionGroupData"/> Function Group data of </param>
        /// <param name="iModule">Module index</param>
        /// <param name="iFunctionGroupCount"> Function Group index</param>
        /// <param name="iCounter">Global function group counter</param>
        /// <param name="stInOut">"IN", "OUT" or "INOUT"</param>
        /// <param name="stFGName">Function group name</param>
        /// <param name="channeltype">channel type for input/output</param>
        /// <param name="bCreateParam">creat parameter bool</param>
        private void CreateInputOutputs(IBuilder2 builder, IBuilderParameterSection section, IBuilderConnector2 connectormodule, FunctionGroupData data, int iModule, int iFunctionGroupCount, ref int iCounter, string stInOut, string stFGName, ChannelType channeltype, bool bCreateParam)
        {            
            // The direction text is sanitized because it is reused inside type names and
            // string-ref keys.
            stInOut = BuildIecIdentifier(stInOut);

            // A group with zero channels or zero width creates nothing and leaves the counter
            // unchanged.
            if (data.uiChannelNbr > 0 && data.uiChannelWidth > 0)
            {
                string stFGStruct = string.Empty;
                // iCounter is shared across calls via ref and feeds both the parameter number and
                // the name key. It increments for every group that passes the check above, even
                // when bCreateParam is false.
                iCounter++;

                // Each multiple-channel entry gets its own uniquely named type. The local-types
                // prefixed name is stored only when a real struct was built; otherwise
                // stStructureName keeps its earlier value.
                if (data.liMultipleChannels.Count > 0) // handle multiple channel function groups
                {
                    foreach (MultipleChannel mc in data.liMultipleChannels)
                    {
                        string stEnumType = "TFunctionGroup_" + mc.uiChannelNbr + "_" + mc.uiChannelWidth.ToString() + "_";
                        stEnumType = builder.GetNewUniqueTypeName(stEnumType);
                        if (CreateFuncStructure(builder, ref stEnumType, stFGName, mc.uiChannelNbr, mc.uiChannelWidth, mc.liChannelNames))
                            mc.stStructureName = PREFIX_LOCAL_TYPES + ":" + stEnumType;
                        // The first entry's type becomes the parameter type. If that entry has one
                        // channel and at least one name, its first name also replaces the
                        // parameter's display name.
                        if (string.IsNullOrEmpty(stFGStruct))
                        {
                            stFGStruct = stEnumType;
                            if (mc.uiChannelNbr == 1 && mc.liChannelNames != null && mc.liChannelNames.Count > 0)
                            {
                                stFGName = mc.liChannelNames[0];
                            }
                        }
                    }
                }
                else
                {
                    // The type name comes from direction, module and group index, so "IN", module
                    // 2 and group 3 give "TFunctionGroupIN_2_3". The return value is ignored
                    // because the ref argument holds the right type either way.
                    stFGStruct = "TFunctionGroup" + stInOut + "_" + iModule.ToString() + "_" + iFunctionGroupCount.ToString();
                    CreateFuncStructure(builder, ref stFGStruct, stFGName, data.uiChannelNbr, data.uiChannelWidth, data.liChannelNames);
                }

                if (bCreateParam)
                {
                    // The string-ref key joins direction, module and counter, and its English
                    // display text is the group name.
                    IBuilderStringRef paramname = builder.AddStringRef(Sercos3Constants.LANG_EN, stInOut + iModule.ToString() + "_" + iCounter.ToString(), stFGName);
                    int iParamNbr;
                    // Inputs and outputs count up from separate start addresses by the shared
                    // counter, so a counter of 3 gives INPUTSTARTADDRESS + 3 for an input.
                    if (channeltype == ChannelType.Input) // INPUT CHANNEL CASE:
                    {
                        iParamNbr = Sercos3Constants.INPUTSTARTADDRESS + iCounter;
                    }
                    else  // OUTPUT CHANNEL CASE:
                    {
                        iParamNbr = Sercos3Constants.OUTPUTSTARTADDRESS + iCounter;
                    }

                    IBuilderParameter2 param;
                    // The parameter goes into the section when one is given, otherwise directly
                    // onto the connector or module. The result is cast to IBuilderParameter2 to
                    // reach the attribute setters.
                    if (section != null)
                        param = (IBuilderParameter2)section.AddParameter(iParamNbr, stFGStruct, paramname, null);
                    else
                        param = (IBuilderParameter2)connectormodule.AddParameter(iParamNbr, stFGStruct, paramname, null);
                    // The parameter is read/write offline, tagged with the channel direction, and
                    // included in the download.
                    param.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                    param.SetAttributeChannel(channeltype);
                    param.SetAttributeDownload(true);

                    if (data.stPDComment != String.Empty)
                    {
                        // The description key joins direction, module and group index with no
                        // separators before sanitizing.
                        IBuilderStringRef descriptionText = builder.AddStringRef(Sercos3Constants.LANG_EN, BuildIecIdentifier("PD" + stInOut + "Descr" + iModule.ToString() + iFunctionGroupCount.ToString()), data.stPDComment);                   
                        param.SetDescription(descriptionText);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a dictionary with Function Group informations for writing in description xml
        /// </summary>
        /// <param name="liReplacedFg"></param>
        /// <param name="liReplacedFgParams"></param>
        /// <param name="fgitem"></param>
        private void FillReplaceData(List<uint> liReplacedFg, List<ReplaceFgParam> liReplacedFgParams, FunctionGroupData fgitem)
        {
            // Groups whose EIDN is zero contribute nothing.
            if (fgitem.EIDN.Bin != 0)
            {
                // A single EIDN serves as scratch: each source value is copied into Bin, selected
                // fields are cleared, and Bin is read back.
                EIDN idn = new EIDN();

                // adding fg eidn for updating fg names
                idn.Bin = fgitem.EIDN.Bin;
                idn.uiSE = 0;
                idn.uiSI = 0;
                // Group EIDNs are de-duplicated, but the quantity and width entries below are
                // appended unconditionally, so a repeated group adds repeated parameter entries.
                if (!liReplacedFg.Contains(idn.Bin))
                {
                    liReplacedFg.Add(idn.Bin);
                }

                ReplaceFgParam fgUiChanNbrParam = new ReplaceFgParam();
                // changing fg channenumber eidn. maybe there must be changed more fgs 
                idn.Bin = fgitem.QuantityEIDN.Bin;
                idn.uiSI = 0;
                fgUiChanNbrParam.uiEidn = idn.Bin;
                fgUiChanNbrParam.uiParam = fgitem.uiChannelNbr;
                liReplacedFgParams.Add(fgUiChanNbrParam);

                ReplaceFgParam fgUiChanWidthParam = new ReplaceFgParam();
                // changing fg channel width eidn. maybe there must be changed more fgs 
                idn.Bin = fgitem.WidthEIDN.Bin;
                idn.uiSI = 0;
                fgUiChanWidthParam.uiEidn = idn.Bin;
                fgUiChanWidthParam.uiParam = fgitem.uiChannelWidth;
                liReplacedFgParams.Add(fgUiChanWidthParam);
            }
        }

        /// <summary>
        /// Creates a device description as representation of a Sercos3Device
        /// </summary>
        /// <param name="dev">Device for which the description is constructed</param>
        /// <param name="builder">Builder object for construction</param>
        internal IBuilderStringRef CreateDeviceDescription(Sercos3Device dev, IBuilder2 builder)
        {
            // General Informations
            IBuilderStringRef typedescr = null;
            // Each non-empty user text adds a string ref in its own language under the shared key
            // "typedevicedescription", prefixed with the file name.
            if (dev.sercosdevice.DeviceInfo != null && dev.sercosdevice.DeviceInfo.UserText != null)
            {
                foreach (DeviceInfoTypeUserText userdescr in dev.sercosdevice.DeviceInfo.UserText)
                {
                    if (!string.IsNullOrEmpty(userdescr.Value))
                    {
                        IBuilderStringRef description = builder.AddStringRef(userdescr.lang, "typedevicedescription", Path.GetFileName(dev.strFilename) + " : " + userdescr.Value.Trim());
                        // Only a text whose language starts with "en" is returned; if there are
                        // several, the last one wins.
                        if (userdescr.lang.ToLowerInvariant().StartsWith("en"))
                        {
                            typedescr = description;
                        }
                    }
                }
            }
            // When no English user text exists, an English fallback is built from the file name
            // and the device description.
            if (typedescr == null)
            {
                string stText = "sercos slave imported from SDD XML: ";
                stText += Path.GetFileName(dev.strFilename);
                stText += " Device: ";
                stText += dev.strDeviceDescription;
                typedescr = builder.AddStringRef(Sercos3Constants.LANG_EN, "typedevicedescription", stText);
            }
            return typedescr;
        }

        /// <summary>
        /// Writes one element named stType containing a Channel element per multiple-channel entry,
        /// each with attributes and nested ChannelNames and GlobalConditions lists; every element
        /// opened here is closed here.
        /// </summary>
        private void AddCustomFunctionGroupData(XmlTextWriter xmlwriter, FunctionGroupData funcdata, string stType)
        {
            xmlwriter.WriteStartElement(stType);
            foreach (MultipleChannel mc in funcdata.liMultipleChannels)
            {
                xmlwriter.WriteStartElement("Channel");
                xmlwriter.WriteAttributeString("StructureName", mc.stStructureName);
                xmlwriter.WriteAttributeString("ChannelNbr", mc.uiChannelNbr.ToString());
                xmlwriter.WriteAttributeString("ChannelWidth", mc.uiChannelWidth.ToString());
                xmlwriter.WriteAttributeString("UniqueName", mc.stUniqueName);
                xmlwriter.WriteStartElement("ChannelNames");
                foreach (string chnames in mc.liChannelNames)
                {
                    xmlwriter.WriteStartElement("ChannelName");
                    xmlwriter.WriteString(chnames);
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement();
                xmlwriter.WriteStartElement("GlobalConditions");
                foreach (string globalcond in mc.liGlobalConditions)
                {
                    xmlwriter.WriteStartElement("GlobalCondition");
                    xmlwriter.WriteString(globalcond);
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement();
                xmlwriter.WriteEndElement();
            }
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Expands a space-separated list with inclusive ranges, so "1 3..5 8" gives 1, 3, 4, 5, 8.
        /// Null gives an empty list, a range whose start exceeds its end adds nothing, and
        /// consecutive spaces yield an empty item that int.Parse rejects.
        /// </summary>
        private static List<int> ValueListT_to_Int_List(string valueList)
        {
            List<int> intlist = new List<int>();
            if (valueList != null)
            {
                foreach (string item in valueList.Split(new char[] { ' ' }))
                {
                    if (item.Contains(".."))
                    {
                        string[] stBorderArray = { ".." };
                        string[] temp = item.Split(stBorderArray, StringSplitOptions.None);
                        // The upper bound is parsed again on each pass; it is compared
                        // inclusively.
                        for (int i = int.Parse(temp[0]); i <= int.Parse(temp[1]); i++)
                        {
                            intlist.Add(i);
                        }
                    }
                    else
                    {
                        intlist.Add(int.Parse(item));
                    }
                }
            }
            return intlist;
        }

        /// <summary>
        /// Reports whether an IDN appears in the device's list of data configurable as producer.
        /// </summary>
        private bool SearchVarCfgProducerIdn(SubDeviceType subdevice, string stIdnToSeach)
        {
            string stIdnList = null;
            // The main SCP list is read first, and then each compatibility SCP that has a list
            // overwrites it, so the last list found is searched rather than a merge.
            if (subdevice.SCP != null && subdevice.SCP.Classes != null && subdevice.SCP.Classes.VariableConfigurationOfConnections != null && subdevice.SCP.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsProducer != null)
            {
                stIdnList = subdevice.SCP.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsProducer.IDNList;
            }
            if (subdevice.SCPCompatibilty != null)
            {
                foreach (SubDeviceTypeSCP scp in subdevice.SCPCompatibilty)
                {
                     if (scp.Classes != null && scp.Classes.VariableConfigurationOfConnections != null && scp.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsProducer != null)
                    {
                        stIdnList = scp.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsProducer.IDNList;
                    }
                }
            }

            if (!string.IsNullOrEmpty(stIdnList))
            {
                EIDN idncheck = new EIDN();
                idncheck.Parse(stIdnToSeach);

                // Quotes are stripped and the list is split on commas without trimming, so each
                // item is parsed exactly as it appears between the commas.
                string[] idn = stIdnList.Replace("\"", "").Split(new char[] { ',' });
                foreach (string idnItem in idn)
                {
                    EIDN idntemp = new EIDN();
                    idntemp.Parse(idnItem);
                    // A match is either equal binary values or, when both IDNs are SI-variable,
                    // equality ignoring the SI part.
                    if (idntemp.Bin == idncheck.Bin)
                    {
                        return true;
                    }

                    if (idntemp.bIsSIVariable && idncheck.bIsSIVariable)
                    {
                        if (idntemp.CompareWithoutSI(idncheck))
                        {
                            return true;
                        }
                    }                    
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors the producer search but reads the list of data configurable as consumer.
        /// </summary>
        private bool SearchVarCfgConsumerIdn(SubDeviceType subdevice, string stIdnToSeach)
        {
            string stIdnList = null;
            // As in the producer search, a later compatibility SCP list replaces the main one.
            if (subdevice.SCP != null && subdevice.SCP.Classes != null && subdevice.SCP.Classes.VariableConfigurationOfConnections != null && subdevice.SCP.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsConsumer != null)
            {
                stIdnList = subdevice.SCP.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsConsumer.IDNList;
            }
            if (subdevice.SCPCompatibilty != null)
            {
                foreach (SubDeviceTypeSCP scp in subdevice.SCPCompatibilty)
                {
                    if (scp.Classes != null && scp.Classes.VariableConfigurationOfConnections != null && scp.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsConsumer != null)
                    {
                        stIdnList = scp.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsConsumer.IDNList;
                    }
                }
            }

            if (!string.IsNullOrEmpty(stIdnList))
            {
                EIDN idncheck = new EIDN();
                idncheck.Parse(stIdnToSeach);

                string[] idn = stIdnList.Replace("\"", "").Split(new char[] { ',' });
                foreach (string idnItem in idn)
                {
                    EIDN idntemp = new EIDN();
                    idntemp.Parse(idnItem);
                    if (idntemp.Bin == idncheck.Bin)
                    {
                        return true;
                    }

                    // The SI-free comparison applies only when both the searched IDN and the list
                    // item are SI-variable.
                    if (idntemp.bIsSIVariable && idncheck.bIsSIVariable)
                    {
                        if (idntemp.CompareWithoutSI(idncheck))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds an editor type for every editor page which should shown 
        /// </summary>
        /// <param name="connector">Connector where the types are saved</param>
        private void AddShowEditor(IBuilderConnector3 connector)
        {
            // Each editor page from the adaptation settings is registered on the connector; a null
            // or empty list adds nothing.
            List<string> addEditorPages = SercosIIIAdaption.GetEditorPages;
            if (addEditorPages != null && addEditorPages.Count > 0)
            {
                foreach (string editorType in addEditorPages)
                {
                    connector.AddShowEditor(editorType);
                }
            }
        }

    }

}
