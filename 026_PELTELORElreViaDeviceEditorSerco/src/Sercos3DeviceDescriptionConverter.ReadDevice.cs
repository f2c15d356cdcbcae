/*
 * Converts a parsed Sercos device description, passed in as a Sercos3Device, into a device
 * description and writes it to a stream. It first declares shared bitfield and struct types, then
 * the device identity and info, then the connector tree: base connector, module connectors, slot
 * connectors and subdevice adapters. Next come the base connector parameters and logical devices,
 * then each module's function groups with their channels, and finally one write to the stream. The
 * method shares a running connector id across every child connector, and the _bsr string-reference
 * fields are stored on the converter instance. Module device ids and interface names built while
 * creating slots must match the ones built later, when the module devices themselves are added.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Xml.XPath;

    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using PELTELOR.ElreVia.Core.Application;
    using PELTELOR.ElreVia.Core.Components;
  
    
    using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

    // Description of interface to the ElreVia development system
    public partial class Sercos3DeviceDescriptionConverter
    {
        #region Read Device
        /// <summary>
        /// Builds the complete description for one device and writes it to stream only as the very
        /// last step. If anything throws earlier, nothing reaches the stream; one such case is the
        /// slot check that rejects a fixed or used slot that is not also listed as allowed. dev
        /// must already be fully parsed, because its modules, subdevices, logical devices and file
        /// name drive every branch. Both the slave branch and the module branch can create the base
        /// connector, and the parameters added later go to whichever one ran last.
        /// </summary>
        public void CreateSlaveDevice(Stream stream, Sercos3Device dev)
        {
            // Use DeviceDescriptionBuilder with appropriate parameters as you see fit
            IBuilder2 builder = (IBuilder2)CreateBuilder();
            // Strings and files share the local namespace, while types get their own. Struct
            // components further down refer to local types as PREFIX_LOCAL_TYPES plus a colon plus
            // the type name, so that text must stay in step with the types namespace set here.
            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
            builder.SetFilesNamespace(PREFIX_LOCAL);

            // Optional builder features are probed by interface. A builder that does not implement
            // IBuilder5 or IBuilder6 skips the import version or the missing-converter flag
            // instead of failing.
            if(builder is IBuilder5)
            {
                (builder as IBuilder5).SetImportPluginVersion(SDDMLImportVersion);
            }
            if (builder is IBuilder6)
            {
                // The missing-converter flag is only recorded when dev reports bMissingLogical and
                // the builder supports IBuilder6.
                if (dev.bMissingLogical)
                {
                    (builder as IBuilder6).SetExternalConverterMissing();
                }
            }
          
            // Holds the bare file name of the source description, which is registered later as the
            // XML file reference. It stays empty when dev has no file name.
            string xmlname = string.Empty;
            int pos;
            if (!string.IsNullOrEmpty(dev.strFilename))
            {
                // LastIndexOf returns -1 when there is no backslash, and the pre-increment then
                // turns that into 0, so Substring keeps the whole name. For a path ending in
                // \dir\dev.xml, pos lands on the last backslash and ++pos skips past it, giving
                // dev.xml.
                pos = dev.strFilename.LastIndexOf("\\");
                xmlname = dev.strFilename.Substring(++pos);
            }
      
            // bitfields declared here to be available in loop
            // first Bit bitfield BYTE
            IBuilderBitfieldType curBitfieldType = builder.AddBitfieldType(BITFIELDBYTE, "std:BYTE");
            // The plain byte bitfield gets eight BOOL components, Bit0 to Bit7, each defaulting to
            // FALSE. The string key and the display text of each component are the same bit name.
            for (int b = 0; b < 8; b++)
            {
                string bitName = String.Format("Bit{0:d}", b);
                IBuilderStringRef bitBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, bitName, bitName);
                IBuilderValueType bitType = builder.CreateValueType(PREFIX_STD_BOOL);
                bitType.SetDefaultValue("FALSE");
                curBitfieldType.AddComponent(bitName, PREFIX_STD_BOOL, bitType, bitBsr);
            }
            // Bit bitfield BYTE[1] till BYTE[7]

            for (int i = 1; i <= 7; i++)
            {
                // Seven more byte bitfields are named by appending a count from 1 to 7 to
                // BITFIELDBYTE, and each holds only that many low bits on a BYTE base. For
                // example, the type with suffix 3 holds Bit0, Bit1 and Bit2.
                curBitfieldType = builder.AddBitfieldType(BITFIELDBYTE + i.ToString(), "std:BYTE");
                // The inner bound is i itself, so the type with suffix 1 has only Bit0 and the one
                // with suffix 7 has Bit0 to Bit6.
                for (int b = 0; b < i; b++)
                {
                    string bitName = String.Format("Bit{0:d}", b);
                    IBuilderStringRef bitBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, bitName, bitName);
                    IBuilderValueType bitType = builder.CreateValueType(PREFIX_STD_BOOL);
                    bitType.SetDefaultValue("FALSE");
                    curBitfieldType.AddComponent(bitName, PREFIX_STD_BOOL, bitType, bitBsr);
                }
            }
          
            // Bit bitfield WORD
            IBuilderBitfieldType bitfiledWord = builder.AddBitfieldType(BITFIELDWORD, "std:WORD");
            // The word bitfield repeats the same pattern with 16 BOOL components, Bit0 to Bit15,
            // on a WORD base.
            for (int i = 0; i < 16; i++)
            {
                string bitName = String.Format("Bit{0:d}", i);
                IBuilderStringRef bitBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, bitName, bitName);
                IBuilderValueType bitType = builder.CreateValueType(PREFIX_STD_BOOL);
                bitType.SetDefaultValue("FALSE");
                bitfiledWord.AddComponent(bitName, PREFIX_STD_BOOL, bitType, bitBsr);
            }
            // Bit bitfield DWORD
            IBuilderBitfieldType bitfiledDWord = builder.AddBitfieldType(BITFIELDDWORD, "std:DWORD");
            // The double-word bitfield has 32 components, Bit0 to Bit31, on a DWORD base. Each
            // default is FALSE, as in the byte and word bitfields above.
            for (int i = 0; i < 32; i++)
            {
                string bitName = String.Format("Bit{0:d}", i);
                IBuilderStringRef bitBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, bitName, bitName);
                IBuilderValueType bitType = builder.CreateValueType(PREFIX_STD_BOOL);
                bitType.SetDefaultValue("FALSE");
                bitfiledDWord.AddComponent(bitName, PREFIX_STD_BOOL, bitType, bitBsr);
            }
            // StructAvailableParams
            IBuilderStructType structAvailableParams = builder.AddStructType(STRUCTAVAILABLEPARAMS);
            // Every component of the available-parameters struct is built in the same three steps.
            // First a string reference is registered, with the SERCOS3_PREFX_ constant as key and
            // the SERCOS_NAME_ constant as text. Then a value type with a default is created, and
            // finally the component is added with that type. The component name, not the string
            // key, is the name values are later addressed by.
            IBuilderStringRef paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IDN, SERCOS_NAME_IDN);
            // IDN, default, minimum and maximum are kept as STRING components with an empty
            // default, so any textual value from a description can be held without conversion.
            IBuilderValueType paType = builder.CreateValueType(PREFIX_STD_STRING);
            paType.SetDefaultValue("");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_STRING, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DEFAULTVALUE, SERCOS_NAME_DEFAULTVALUE);
            paType = builder.CreateValueType(PREFIX_STD_STRING);
            paType.SetDefaultValue("");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_DEFAULTVALUE, PREFIX_STD_STRING, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_MINVALUE, SERCOS_NAME_MINVALUE);
            paType = builder.CreateValueType(PREFIX_STD_STRING);
            paType.SetDefaultValue("");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_MINVALUE, PREFIX_STD_STRING, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_MAXVALUE, SERCOS_NAME_MAXVALUE);
            paType = builder.CreateValueType(PREFIX_STD_STRING);
            paType.SetDefaultValue("");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_MAXVALUE, PREFIX_STD_STRING, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_REALTIME, SERCOS_NAME_REALTIME);
            // The five flags that follow are BOOL components that default to TRUE: realtime,
            // writable, readable, and writable in phases 2, 3 and 4.
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("TRUE");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_REALTIME, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_WRITABLE, SERCOS_NAME_WRITABLE);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("TRUE");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_WRITABLE, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_READABLE, SERCOS_NAME_READABLE);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("TRUE");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_READABLE, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PHASE2WRITEABLE, SERCOS_NAME_PHASE2WRITEABLE);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("TRUE");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_PHASE2WRITEABLE, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PHASE3WRITEABLE, SERCOS_NAME_PHASE3WRITEABLE);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("TRUE");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_PHASE3WRITEABLE, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PHASE4WRITEABLE, SERCOS_NAME_PHASE4WRITEABLE);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("TRUE");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_PHASE4WRITEABLE, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DATATYPE, SERCOS_NAME_DATATYPE);
            paType = builder.CreateValueType(PREFIX_STD_STRING);
            // Data type and dimension default to two single quotes, which is the IEC empty string
            // literal, rather than to an empty text.
            paType.SetDefaultValue("''");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_DATATYPE, PREFIX_STD_STRING, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DIMENSION, SERCOS_NAME_DIMENSION);
            paType = builder.CreateValueType(PREFIX_STD_STRING);
            paType.SetDefaultValue("''");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_DIMENSION, PREFIX_STD_STRING, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SERCOSATTRIBUTE, SERCOS_NAME_SERCOSATTRIBUTE);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            // Attribute defaults use IEC hexadecimal literal syntax, 16# followed by hex digits,
            // here with the value zero.
            paType.SetDefaultValue("16#0");
            structAvailableParams.AddComponent(SERCOS_PARAMETER_SERCOSATTRIBUTE, PREFIX_STD_DWORD, paType, paBsr);
             
            // StructSercosParameter
            IBuilderStructType structSercosParameter = builder.AddStructType(STRUCTSERCOSPARAMETER);
            // The parameter struct starts with a length component, whose default is given as a
            // plain decimal number. It is followed by the IDN, the size, two BOOL error-handling
            // flags, a UINT line number and the attribute.
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_LENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("14");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCT, PREFIX_STD_DWORD, paType, paBsr);
            // The component name SERCOS_PARAMETER_IDN is reused in several structs, and only the
            // string key differs from struct to struct. Values are therefore addressed by
            // component name within the struct they belong to.
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PIDN, SERCOS_NAME_IDN);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("0");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SIZE, SERCOS_NAME_SIZE);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("0");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_SIZE, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_ABORTIFERROR, SERCOS_NAME_ABORTIFERROR);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("FALSE");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_ABORTIFERROR, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_JUMPTOLINE, SERCOS_NAME_JUMPTOLINE);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("FALSE");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_JUMPTOLINE, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_LINE, SERCOS_NAME_LINE);
            paType = builder.CreateValueType(PREFIX_STD_UINT);
            paType.SetDefaultValue("0");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_LINE, PREFIX_STD_UINT, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PSERCOSATTRIBUTE, SERCOS_NAME_SERCOSATTRIBUTE);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("16#0");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_SERCOSATTRIBUTE, PREFIX_STD_DWORD, paType, paBsr);
            // StructInOutChannel
            IBuilderStructType structInOutChannel = builder.AddStructType(STRUCTINOUTCHANNEL);
            // The in-out channel struct carries one function group's config words, its IDN, and
            // the channel number, width and attribute for output and then for input. The values
            // for this struct are filled per function group further down, through AddElementValue
            // with these same component names.
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("28");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCT, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONFIGWRITEABLE, SERCOS_NAME_CONFIGWRITEABLE);
            // Config-writeable and config words are WORD components defaulting to 0. The actual
            // values come from each function group's uiConfigWriteable and uiConfigFG.
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_CONFIGWRITEABLE, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONFIGFG, SERCOS_NAME_CONFIGFG);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_CONFIGFG, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN, SERCOS_NAME_IDN);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("0");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_OUTCHANNELNBR, SERCOS_NAME_OUTCHANNELNBR);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_OUTCHANNELNBR, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_OUTCHANNELWIDTH, SERCOS_NAME_OUTCHANNELWIDTH);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_OUTCHANNELWIDTH, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_OUTSERCOSATTRIBUTE, SERCOS_NAME_OUTSERCOSATTRIBUTE);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("16#0");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_OUTSERCOSATTRIBUTE, PREFIX_STD_DWORD, paType, paBsr);
            
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_INCHANNELNBR, SERCOS_NAME_INCHANNELNBR);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_INCHANNELNBR, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_INCHANNELWIDTH, SERCOS_NAME_INCHANNELWIDTH);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_INCHANNELWIDTH, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_INSERCOSATTRIBUTE, SERCOS_NAME_INSERCOSATTRIBUTE);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("16#0");
            structInOutChannel.AddComponent(SERCOS_PARAMETER_INSERCOSATTRIBUTE, PREFIX_STD_DWORD, paType, paBsr);

            // Structfunctiongroups
            IBuilderStructType structFunctiongroup = builder.AddStructType(STRUCT_FUNCTIONGROUPDATA);
            // The function group data struct describes one channel block: its IDN, channel count
            // and width, and two BOOL flags that default to lower-case true. The extended function
            // group struct below uses it as a nested component four times.
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("14");
            structFunctiongroup.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCT, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN, SERCOS_NAME_IDN);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("0");
            structFunctiongroup.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_DWORD, paType, paBsr);

            // Channel count and width are WORD components; the values set later come from
            // uiChannelNbr and uiChannelWidth of the matching channel block.
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, SERCOS_NAME_FG_CHANNELNBR);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structFunctiongroup.AddComponent(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, SERCOS_NAME_FG_CHANNELWIDTH);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structFunctiongroup.AddComponent(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, SERCOS_NAME_FG_CHANNELCC);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("true");
            structFunctiongroup.AddComponent(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, SERCOS_NAME_FG_CHANNELOUTSIDEC);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("true");
            structFunctiongroup.AddComponent(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, PREFIX_STD_BOOL, paType, paBsr);

            // Structfunctiongroup monitoring

            IBuilderStructType adStructiumonitoring = builder.AddStructType(STRUCT_FUNCTIONGROUPIOMONITORING);
            // The IO monitoring struct names its length component
            // SERCOS_PARAMETER_LENGTHOFSTRUCTIOMONITORING instead of the shared length name. It
            // then holds an input IDN, an output IDN and a container flag.
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("9");
            adStructiumonitoring.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCTIOMONITORING, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN_IN, SERCOS_NAME_IDN_IN);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("0");
            adStructiumonitoring.AddComponent(SERCOS_PARAMETER_IDN_IN, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN_OUT, SERCOS_NAME_IDN_OUT);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("0");
            adStructiumonitoring.AddComponent(SERCOS_PARAMETER_IDN_OUT, PREFIX_STD_DWORD, paType, paBsr);
            // This component reuses the container string reference of the function group data
            // struct. The component itself, however, is named
            // SERCOS_FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER, and that is the name used
            // when its value is set further down.
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, SERCOS_NAME_FG_CHANNELOUTSIDEC);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("true");
            adStructiumonitoring.AddComponent(SERCOS_FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER, PREFIX_STD_BOOL, paType, paBsr);
    

            // Structfunctiongroup
            IBuilderStructType structFunctiongrouo = builder.AddStructType(STRUCT_EXTENDED_FUNCTIONGROUP);
            // The extended function group struct combines config words, the IDN, and removable and
            // replace flags with five nested structs. Removable defaults to TRUE and replace to
            // FALSE.
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("79");
            structFunctiongrouo.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCT, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONFIGWRITEABLE, SERCOS_NAME_CONFIGWRITEABLE);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structFunctiongrouo.AddComponent(SERCOS_PARAMETER_CONFIGWRITEABLE, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONFIGFG, SERCOS_NAME_CONFIGFG);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structFunctiongrouo.AddComponent(SERCOS_PARAMETER_CONFIGFG, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN, SERCOS_NAME_IDN);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("0");
            structFunctiongrouo.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOREMOVABLE, SERCOS_NAME_CONFIGREMOVABLE);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("TRUE");
            structFunctiongrouo.AddComponent(SERCOS_FUNCTIONGROUP_REMOVABLE, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOREPLACE, SERCOS_NAME_CONFIGREPLACE);
            paType = builder.CreateValueType(PREFIX_STD_BOOL);
            paType.SetDefaultValue("FALSE");
            structFunctiongrouo.AddComponent(SERCOS_FUNCTIONGROUP_REPLACE, PREFIX_STD_BOOL, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PDOUT, SERCOS_NAME_CONFIGPDOUT);
            // Nested components refer to a struct declared above through the local types prefix
            // and pass null as the value type, so their defaults come from that struct's own
            // definition. The four channel blocks share STRUCT_FUNCTIONGROUPDATA, and the
            // monitoring block uses its own struct.
            structFunctiongrouo.AddComponent(SERCOS_FUNCTIONGROUP_PDOUT, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPDATA, null, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PDIN, SERCOS_NAME_CONFIGPDIN);
            structFunctiongrouo.AddComponent(SERCOS_FUNCTIONGROUP_PDIN, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPDATA, null, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DIAGOUT, SERCOS_NAME_CONFIGDIAGOUT);
            structFunctiongrouo.AddComponent(SERCOS_FUNCTIONGROUP_DIAGOUT, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPDATA, null, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DIAGIN, SERCOS_NAME_CONFIGDIAGIN);
            structFunctiongrouo.AddComponent(SERCOS_FUNCTIONGROUP_DIAGIN, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPDATA, null, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOMONITORING, SERCOS_NAME_CONFIGIOMONITORING);
            structFunctiongrouo.AddComponent(SERCOS_FUNCTIONGROUP_IOMONITORING, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPIOMONITORING, null, paBsr);

            //StructCn
            IBuilderStructType structConnection = builder.AddStructType(STRUCTCONNECTION);
            // The connection struct defaults three UINT members to 16#FFFF, the largest UINT
            // value, and the telegram type to 1. These are type defaults only, since this method
            // never fills a value of this struct from dev.
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_TELEGRAMTYPE, SERCOS_NAME_TELEGRAMTYPE);
            paType = builder.CreateValueType(PREFIX_STD_DWORD);
            paType.SetDefaultValue("1");
            structConnection.AddComponent(SERCOS_PARAMETER_TELEGRAMTYPE, PREFIX_STD_DWORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONNECTIONINSTANCE, SERCOS_NAME_CONNECTIONINSTANCE);
            paType = builder.CreateValueType(PREFIX_STD_UINT);
            paType.SetDefaultValue("16#FFFF");
            structConnection.AddComponent(SERCOS_PARAMETER_CONNECTIONINSTANCE, PREFIX_STD_UINT, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONSETUP, SERCOS_NAME_CONSETUP);
            paType = builder.CreateValueType(PREFIX_STD_WORD);
            paType.SetDefaultValue("0");
            structConnection.AddComponent(SERCOS_PARAMETER_CONSETUP, PREFIX_STD_WORD, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONNBR, SERCOS_NAME_CONNBR);
            paType = builder.CreateValueType(PREFIX_STD_UINT);
            paType.SetDefaultValue("0");
            structConnection.AddComponent(SERCOS_PARAMETER_CONNBR, PREFIX_STD_UINT, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONLENGTH, SERCOS_NAME_CONLENGTH);
            paType = builder.CreateValueType(PREFIX_STD_UINT);
            paType.SetDefaultValue("0");
            structConnection.AddComponent(SERCOS_PARAMETER_CONLENGTH, PREFIX_STD_UINT, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PRODUCERCYCLETIME, SERCOS_NAME_PRODUCERCYCLETIME);
            paType = builder.CreateValueType(PREFIX_STD_UDINT);
            paType.SetDefaultValue("0");
            structConnection.AddComponent(SERCOS_PARAMETER_PRODUCERCYCLETIME, PREFIX_STD_UDINT, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_ALLOWEDDATALOSSES, SERCOS_NAME_ALLOWEDDATALOSSES);
            paType = builder.CreateValueType(PREFIX_STD_UINT);
            paType.SetDefaultValue("16#FFFF");
            structConnection.AddComponent(SERCOS_PARAMETER_ALLOWEDDATALOSSES, PREFIX_STD_UINT, paType, paBsr);
            paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_ASSIGNEDCONNECTION, SERCOS_NAME_ASSIGNEDCONNECTION);
            paType = builder.CreateValueType(PREFIX_STD_UINT);
            paType.SetDefaultValue("16#FFFF");
            structConnection.AddComponent(SERCOS_PARAMETER_ASSIGNEDCONNECTION, PREFIX_STD_UINT, paType, paBsr);

            // struct safety SMP
            if (dev.LogicalDevices.Count > 0 ||dev.bIsSlave )
            {
                // A session struct holds a UINT session id and a UDINT container IDN, both
                // defaulting to 0.
                IBuilderStructType structSMPSession = builder.AddStructType(STRUCTSAFETYSMPSESSION);
                paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SESSIONID, SERCOS_NAME_SESSIONID);
                paType = builder.CreateValueType(PREFIX_STD_UINT);
                paType.SetDefaultValue("0");
                structSMPSession.AddComponent(SERCOS_PARAMETER_SESSIONID, PREFIX_STD_UINT, paType, paBsr);
                paBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONTAINERIDN, SERCOS_NAME_CONTAINERIDN);
                paType = builder.CreateValueType(PREFIX_STD_UDINT);
                paType.SetDefaultValue("0");
                structSMPSession.AddComponent(SERCOS_PARAMETER_CONTAINERIDN, PREFIX_STD_UDINT, paType, paBsr);

                // This connection struct holds one DWORD component followed by four session
                // structs, covering cyclic and acyclic traffic in each direction. The DWORD
                // component is added without a value type, so no default is set for it here.
                IBuilderStructType structSMPSessionConnecton = builder.AddStructType(STRUCTSAFETYCONNECTIONSMP);
                IBuilderStringRef paBsrWordBitField = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONIECMODID, SERCOS_NAME_SMPSESSIONIECMODID);
                structSMPSessionConnecton.AddComponent(SERCOS_SMPSESSIONIECMODID, PREFIX_STD_DWORD, null, paBsrWordBitField);
                IBuilderStringRef sSCI = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONCYCLICIN,SERCOS_NAME_SMPSESSIONCYCLICIN);
                structSMPSessionConnecton.AddComponent(SERCOS_SMPSESSIONCYCLICIN, PREFIX_LOCAL_TYPES + ":" + STRUCTSAFETYSMPSESSION, null, sSCI);
                IBuilderStringRef sSCO = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONCYCLICOUT, SERCOS_NAME_SMPSESSIONCYCLICOUT);
                structSMPSessionConnecton.AddComponent(SERCOS_SMPSESSIONCYCLICOUT, PREFIX_LOCAL_TYPES + ":" + STRUCTSAFETYSMPSESSION, null, sSCO);
                IBuilderStringRef sSACI = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONACYCLICIN, SERCOS_NAME_SMPSESSIONACYCLICIN);
                structSMPSessionConnecton.AddComponent(SERCOS_SMPSESSIONACYCLICIN, PREFIX_LOCAL_TYPES + ":" + STRUCTSAFETYSMPSESSION, null, sSACI);
                IBuilderStringRef sSACO = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONACYCLICOUT, SERCOS_NAME_SMPSESSIONASCYCLICOUT);
                structSMPSessionConnecton.AddComponent(SERCOS_SMPSESSIONACYCLICOUT, PREFIX_LOCAL_TYPES + ":" + STRUCTSAFETYSMPSESSION, null, sSACO);

            }

            // The revision text is appended after 16#, so strProductRevisionNo is read as a
            // hexadecimal literal; for example, 1A gives Revision=16#1A. Dependent slaves below
            // build their revision text the same way.
            string revisionString = "Revision=16#" + dev.strProductRevisionNo;

            // deviceId stays null when the device is neither slave nor module. When both flags are
            // set, the module identification replaces the slave one because it is assigned second.
            IBuilderDeviceIdentification deviceId = null;
            if (dev.bIsSlave)
            {
                deviceId = builder.CreateDeviceIdentification(Sercos3Constants.SERCOSSLAVE_TYPE, dev.GetDeviceIdString() , revisionString);
            }
            if (dev.bIsModule)
            {
                deviceId = builder.CreateDeviceIdentification(Sercos3Constants.SERCOSMODUL_TYPE, dev.GetDeviceIdString(), revisionString);

            }

            // The English device name is used by default. Any user name entry whose language
            // starts with en replaces it, and if several match, the last one in the list wins.
            // Entries in other languages are still registered under the userdevicename key for
            // their own language, and empty values are skipped.
            IBuilderStringRef deviceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "devicename", dev.strDeviceName);
            if ( dev.sercosdevice.DeviceInfo != null && dev.sercosdevice.DeviceInfo.UserName != null )
            {
                foreach(DeviceInfoTypeUserName userDesc in dev.sercosdevice.DeviceInfo.UserName)
                {
                    if(  !string.IsNullOrEmpty(userDesc.Value))
                    {
                        IBuilderStringRef newstring = builder.AddStringRef(userDesc.lang, "userdevicename", userDesc.Value.Trim());
                        if(userDesc.lang.ToLowerInvariant().StartsWith("en"))
                        {
                            deviceName = newstring;
                        }
                    }
                }
            }


            // prepare deviceDescription
            string vendorId = dev.strVendorName.Replace(" ", "");
            // After spaces are removed, every character outside A-Z, a-z and 0-9 becomes the
            // letter a, so the vendor name can serve as a string key. For example, A-B C becomes
            // A-BC and then AaBC. The display text still uses the unmodified vendor name.
            vendorId = System.Text.RegularExpressions.Regex.Replace(vendorId, "[^a-zA-Z0-9]", "a");
            IBuilderStringRef vendorName = builder.AddStringRef(Sercos3Constants.LANG_EN, vendorId,  dev.strVendorName);
            // CreateDeviceDescription builds the description string reference from dev, using the
            // same builder so it lands in the same string table.
            IBuilderStringRef deviceDescription = CreateDeviceDescription(dev, builder);

          
            // Image and icon stay null unless the description names a graphic or an icon. Their
            // file names are resolved relative to the folder of the source description file, and
            // BuildDeviceImage and BuildDeviceIcon register them with the builder.
            IBuilderFileRef deviceImage = null;
            if ( dev.sercosdevice.DeviceInfo != null && dev.sercosdevice.DeviceInfo.Pictures != null && !string.IsNullOrEmpty(dev.sercosdevice.DeviceInfo.Pictures.Graphic) )
            {
                string imageFilename = Path.Combine(Path.GetDirectoryName(dev.strFilename), dev.sercosdevice.DeviceInfo.Pictures.Graphic);
                deviceImage = BuildDeviceImage(builder, imageFilename);
            }
            IBuilderFileRef deviceIcon = null;
            if ( dev.sercosdevice.DeviceInfo != null && dev.sercosdevice.DeviceInfo.Pictures != null && !string.IsNullOrEmpty(dev.sercosdevice.DeviceInfo.Pictures.Icon) )
            {
                string imageFilename = Path.Combine(Path.GetDirectoryName(dev.strFilename), dev.sercosdevice.DeviceInfo.Pictures.Icon);
                deviceIcon = BuildDeviceIcon(builder, imageFilename);

            }
            // Create deviceInfo
            IBuilderDeviceInfo deviceInfo = builder.CreateDeviceInfo(deviceName, deviceDescription, vendorName, dev.strOrderNumber, deviceImage, deviceIcon);

            // Create device
            IBuilderDevice2 device = builder.CreateDevice2(dev.bHide, deviceId, deviceInfo);
            // Dependent devices are listed only when the builder device supports
            // IBuilderDependentDevice and dev has a module index. Only entries flagged as slaves
            // are added, and only through IBuilderDependentDevice2. Each one uses the slave type
            // code and its own revision text, and is shown unless the main device is hidden.
            if(device is IBuilderDependentDevice && 
                !string.IsNullOrEmpty(dev.strModulIndex) )
            {
                foreach(Sercos3Device depDev in dev.liDependentDevices)
                {
                    if(depDev.bIsSlave && device is IBuilderDependentDevice2)
                    {
                        IBuilderDeviceIdentification depDeviceId = builder.CreateDeviceIdentification(Sercos3Constants.SERCOSSLAVE_TYPE, depDev.GetDeviceIdString() , "Revision=16#" + depDev.strProductRevisionNo);
                        (device as IBuilderDependentDevice2).AddDependentDevice(depDeviceId, !dev.bHide);
                    }
                }
           
            }


            // create basic type and connector
            IBuilderSlotAdapter slotA = device.CreateSlotAdapter(1, false);

            // The base connector is created by the slave branch here or by the module branch
            // further down. It stays null for a device that is neither, or for a module without
            // modules, and in that case the dummy and dialog switch parameters are not added.
            IBuilderConnector2 baseConn = null;
            if ( dev.bIsSlave )
            {
                
                // The base connector gets connector id 0 and host path -1, while each child
                // connector created below gets host path 0, the same value as this connector's id.
                // The single-slot adapter slotA is also used by the module branch.
                baseConn = (IBuilderConnector2)device.AddConnector(Sercos3Constants.SERCOSSLAVE_TYPE, INTERFACE_COMMON_SERCOS3_MASTER, slotA);
                baseConn.SetConnectorRole(ConnectorRole.Master);
                baseConn.SetExplicit(false);
                baseConn.SetHostPath(-1);
                baseConn.SetConnectorId(0);
                IBuilderStringRef interfaceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercos", "sercos");
                baseConn.SetInterfaceName(interfaceName);

                // Running connector id for child connectors. Each child takes the current value
                // and increments it, so ids run 1, 2, 3 in creation order across removable
                // modules, fixed modules, slots and subdevices.
                int connId = 1;

                // Only the first removable module creates a connector: a variable adapter for up
                // to 255 modules. Later removable modules only get their interface string
                // reference and share that connector.
                bool bIndividualModuleAvailable = false;
                // Walks the device's modules in order. The index i becomes part of the module
                // device id for fixed modules, and the function group section later builds module
                // device ids with the same module index, so both formats must stay identical.
                for( int i = 0; i < dev._modules.Count; i++)
                {
                    Sercos3Module mod = dev._modules[i];
                    // If a module's type code matches any pluggable module of any subdevice, the
                    // slot logic further down places it. Here it only gets its interface name and
                    // no connector of its own.
                    bool bAvailInSubdevice = true;
                    if ( dev.liSubDevices != null )
                    {
                        foreach(Sercos3SubDevice subdev in dev.liSubDevices)
                        {
                            if ( subdev._listPluggableModules.Count > 0 )
                            {
                                foreach( PluggableModule muod in  subdev._listPluggableModules )
                                {
                                    if ( muod._uiModuleTypeCode == mod.uiModulTypeCodeSoll)
                                    {
                                        bAvailInSubdevice = false;
                                    }
                                }
                            }
                        }
                    }
                    if(!bAvailInSubdevice)
                    {
                        // slave module declaration
                        mod.strInterface = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");
                        continue;
                    }
                     


                    // Removable modules share one variable adapter, while each fixed module gets
                    // its own fixed adapter, preloaded with its own module device.
                    if(mod.Removable)
                    {
                        if (!bIndividualModuleAvailable)
                        {
                            bIndividualModuleAvailable = true;
                            IBuilderVarAdapter varBase = (IBuilderVarAdapter)device.CreateVarAdapter();
                            varBase.SetMax(255);
                            // SercosIIIAdaption.UseNewModuleType switches the type code of module
                            // connectors. The same switch applies to fixed modules and to
                            // subdevice variable adapters, but not to the slot connectors created
                            // from the allowed-slot lists.
                            int nTypeCode = Sercos3Constants.SERCOSMODUL_TYPE;
                            if (SercosIIIAdaption.UseNewModuleType)
                            {
                                nTypeCode = Sercos3Constants.SERCOSSLAVE_CONNECTOR_MODULE_TYPE;
                            }
                            IBuilderConnector2 conn = (IBuilderConnector2)device.AddConnector(nTypeCode, INTERFACE_COMMON_SERCOS3_SLAVE, varBase);
                            conn.SetConnectorRole(ConnectorRole.Slave);
                            conn.SetExplicit(false);
                            conn.SetConnectorId(connId++);
                            conn.SetHostPath(0);
                            mod.strInterface = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");
                            conn.SetInterfaceName(mod.strInterface);
                            // SetHideInStatusPage exists only on IBuilderConnector4; connectors
                            // from builders without it are not asked to hide.
                            if(conn is IBuilderConnector4)
                            {
                                (conn as IBuilderConnector4).SetHideInStatusPage(true);
                            }

                        }
                        else
                        {
                            mod.strInterface = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");
                        }
                           
                    }
                    else // fixed
                    {

                        // The module device id joins the vendor code, the product code, the
                        // decimal type code and the module index, with spaces turned into
                        // underscores. For example, vendor 12, product ab, type code 5 at index 2
                        // give 12_ab_5_2. For a module without ModuleRefId, the function group
                        // section builds the same id when it adds the module device.
                        string modModId = dev.strVendorCode + "_" + dev.strProductCode + "_" + mod.uiModulTypeCodeSoll + "_" + i ;
                        modModId = modModId.Replace(" ", "_");
                        IBuilderModule modelModuleDevice = device.CreateModuleDevice(modModId);
                        IBuilderModuleList modList = device.CreateModuleList(modelModuleDevice);

                        // The fixed adapter holds exactly the module list created from this one
                        // module device, so the slot is occupied by that module and nothing else.
                        IBuilderFixedAdapter fixedAdapt = device.CreateFixedAdapter(modList);

                        int nTypeCode = Sercos3Constants.SERCOSMODUL_TYPE;
                        if (SercosIIIAdaption.UseNewModuleType)
                        {
                            nTypeCode = Sercos3Constants.SERCOSSLAVE_CONNECTOR_MODULE_TYPE;
                        }
                        IBuilderConnector2 conn = (IBuilderConnector2)device.AddConnector(nTypeCode, INTERFACE_COMMON_SERCOS3_SLAVE, fixedAdapt);
                        conn.SetConnectorRole(ConnectorRole.Slave);
                        conn.SetExplicit(false);
                        conn.SetConnectorId(connId++);
                        conn.SetHostPath(0);
                        // BuildIecIdentifier derives the suffix of the interface string key from
                        // the module device id. Each fixed module thus gets its own key, while the
                        // display text stays sercos Module.
                        string modIecId = BuildIecIdentifier(modModId);

                        mod.strInterface = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule_" + modIecId,  "sercos Module");
                        conn.SetInterfaceName(mod.strInterface);
                        if(conn is IBuilderConnector4)
                        {
                            (conn as IBuilderConnector4).SetHideInStatusPage(true);
                        }
              
                    }
                }

                // First pass over all pluggable modules. nMaxFixedIndex ends as the highest slot
                // any module is allowed in, and nMaxConfigIndex as the highest slot any module is
                // fixed or used in. bAvailInSubDev records whether any allowed slot exists at all,
                // and both maxima start at 0.
                int nMaxFixedIndex = 0;
                int nMaxConfigIndex = 0;
                bool bAvailInSubDev = false;
                foreach (Sercos3SubDevice subdev in dev.liSubDevices)
                {
                    foreach (PluggableModule mod in subdev._listPluggableModules)
                    {
                        foreach (int i in mod._listAllowedSlots)
                        {
                            bAvailInSubDev = true;
                            if (i > nMaxFixedIndex)
                            {
                                nMaxFixedIndex = i;

                            }
                        }
                        foreach (int i in mod._listFixedSlots)
                        {
                            if (i > nMaxConfigIndex)
                            {
                                nMaxConfigIndex = i;
                            }
                        }
                        foreach (int i in mod._listUsedSlots)
                        {
                            if (i > nMaxConfigIndex)
                            {
                                nMaxConfigIndex = i;
                            }
                        }



                    }
                }
                if (bAvailInSubDev)
                {
                    // only put anything in the loop below if Max allowed Slots are available, otherwise 255 lists are created
                    foreach (Sercos3SubDevice subdev in dev.liSubDevices)
                    {
                        foreach (PluggableModule mod in subdev._listPluggableModules)
                        {
                            // For each module allowed in the highest slot, the search walks down
                            // from that slot and stops at the first slot the module is not allowed
                            // in, raising nMaxConfigIndex to it. With allowed slots 1, 2, 4 and 5
                            // and fixed slot 1, the maxima are 5 and 1; the walk passes 5 and 4
                            // and stops at 3. Slots up to 3 then get one connector each, and slots
                            // 4 and 5 become one variable adapter.
                            if (mod._listAllowedSlots.Contains(nMaxFixedIndex))
                            { // a place for all modules are is the maximal fixed Slot
                                // a further smaller fixedSlot is selected
                                for (int i = nMaxFixedIndex; i > nMaxConfigIndex; i--)
                                {
                                    // With no gap, for example allowed slots 1 to 5 with fixed
                                    // slot 1, nMaxConfigIndex stays 1 and slots 2 to 5 form the
                                    // variable adapter.
                                    if (!mod._listAllowedSlots.Contains(i))
                                    {
                                        nMaxConfigIndex = i;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // create the slots of the subdevices
                    for (int nFixedId = 0; nFixedId <= nMaxFixedIndex; nFixedId++)
                    {
                        // For every slot index from 0 to nMaxFixedIndex, each subdevice is
                        // examined separately. A slot index allowed in several subdevices
                        // therefore yields one connector per subdevice.
                        foreach (Sercos3SubDevice subdev in dev.liSubDevices)
                        {
                            // These values are per subdevice and slot. bAvailable is set when any
                            // module is allowed here, bFixed when one is fixed here, and
                            // bIndividual when one is used here. modCodeList keeps every allowed
                            // type code in module order; moduleRefId comes from the last allowed
                            // module, and defModCode from the last fixed or used one.
                            bool bFixed = false;
                            bool bIndividual = false;
                            bool bAvailable = false;
                            List<ulong> modCodeList = new List<ulong>();
                            ulong defModCode = 0;
                            string moduleRefId = string.Empty;
                            foreach (PluggableModule mod in subdev._listPluggableModules)
                            {
                                foreach (int i in mod._listAllowedSlots)
                                {
                                    if (i == nFixedId)
                                    {
                                        modCodeList.Add(mod._uiModuleTypeCode);
                                        moduleRefId = mod.stModuleRefId;
                                        bAvailable = true;
                                    }
                                }
                                // Fixed
                                foreach (int i in mod._listFixedSlots)
                                {
                                    if (i == nFixedId)
                                    {
                                        // A slot listed as fixed or used but not as allowed aborts
                                        // the whole conversion with an exception that names the
                                        // slot. This happens before anything is written to the
                                        // stream.
                                        if (!mod._listAllowedSlots.Contains(nFixedId))
                                        {
                                            string message = string.Format("FixedInSlots {0} not in AllowedInSlots", nFixedId);
                                            throw new Exception(message);
                                        }
                                        bFixed = true;
                                        defModCode = mod._uiModuleTypeCode;
                                    }
                                }
                                // Configurated
                                foreach (int i in mod._listUsedSlots)
                                {
                                    if (i == nFixedId)
                                    {
                                        if (!mod._listAllowedSlots.Contains(nFixedId))
                                        {
                                            string message = string.Format("UsedInSlots {0} not in AllowedInSlots", nFixedId);
                                            throw new Exception(message);
                                        }
                                        defModCode = mod._uiModuleTypeCode;
                                        bIndividual = true;
                                    }
                                }
                            }
                            // Slots that no module is allowed in get no connector. The main
                            // interface name uses the first allowed type code in lower-case hex
                            // after the module prefix and the device vendor code; for example,
                            // type code 31 gives the suffix 1f.
                            if (bAvailable)
                            {
                                string subDevName = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + modCodeList[0].ToString("x");
                                // Slots up to nMaxConfigIndex get one connector each. The first
                                // slot above it gets a single variable adapter that covers all
                                // remaining slots.
                                if (nFixedId <= nMaxConfigIndex)
                                {
                                    int nmodId = -1;
                                    // Without a module reference id, nmodId is the index of the
                                    // first device module whose type code equals defModCode, and
                                    // that index becomes part of the module device id. If no
                                    // device module matches and the slot is fixed or used, this
                                    // subdevice gets no connector for the slot.
                                    if (string.IsNullOrEmpty(moduleRefId))
                                    {
                                        for (int i = 0; i < dev._modules.Count; i++)
                                        {
                                            Sercos3Module mod = dev._modules[i];
                                            if (mod.uiModulTypeCodeSoll == defModCode)
                                            {
                                                nmodId = i;
                                                break;
                                            }
                                        }
                                        if (nmodId < 0 && (bFixed || bIndividual))
                                        {
                                            continue;
                                        }
                                    }
                                    // A slot that is not fixed gets a one-place slot adapter, and
                                    // its second argument is the negation of bIndividual. For a
                                    // used slot, the adapter is preloaded with a module list
                                    // holding the module device for defModCode.
                                    if (!bFixed)
                                    {
                                        IBuilderSlotAdapter varSlot = device.CreateSlotAdapter(1, !bIndividual);
                                        if (bIndividual)
                                        {
                                            // create Module List
                                            string modDevId;
                                            if (string.IsNullOrEmpty(moduleRefId))
                                            {
                                                // This id has to match the one the Extra File
                                                // section gives to the module device, so spaces
                                                // are replaced as in the fixed branch below.
                                                modDevId = dev.strVendorCode + "_" + dev.strProductCode + "_" + defModCode.ToString() + "_" + nmodId.ToString();
                                            }
                                            else
                                            {
                                                // With a module reference id, the id ends in that
                                                // reference id instead of the module index; the
                                                // function group section uses the same rule.
                                                modDevId = dev.strVendorCode + "_" + dev.strProductCode + "_" + defModCode.ToString() + "_" + moduleRefId;
                                            }
                                            modDevId = modDevId.Replace(" ", "_");
                                            IBuilderModule fixedModDevice = device.CreateModuleDevice(modDevId);
                                            IBuilderModuleList fixedModList = device.CreateModuleList(fixedModDevice);
                                            varSlot.SetModuleList(fixedModList);
                                        }
                                        int nTypeCode = Sercos3Constants.SERCOSMODUL_TYPE;
                                        // Slot connectors use SERCOSMODUL_TYPE without the
                                        // UseNewModuleType switch, and they take the next running
                                        // connector id with host path 0.
                                        IBuilderConnector2 conn2 = (IBuilderConnector2)device.AddConnector(nTypeCode, subDevName, varSlot);
                                        conn2.SetConnectorRole(ConnectorRole.Slave);
                                        conn2.SetConnectorId(connId++);
                                        conn2.SetHostPath(0);
                                        if (conn2 is IBuilderConnector4)
                                        {
                                            (conn2 as IBuilderConnector4).SetHideInStatusPage(true);
                                        }
                                        // Every further allowed type code is added as an
                                        // additional interface, so one slot advertises all modules
                                        // allowed in it. Builders without IBuilderConnector3 skip
                                        // these, and only the first type code's interface is set.
                                        for (int i = 1; i < modCodeList.Count; i++)
                                        {
                                            subDevName = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + modCodeList[i].ToString("x");
                                            if (conn2 is IBuilderConnector3)
                                                (conn2 as IBuilderConnector3).AddAdditionalInterface(subDevName);
                                        }
                                    }
                                    else
                                    {
                                        // create fixed module device
                                        string modDevId;
                                        // A fixed slot gets a fixed adapter holding its module
                                        // device. That device is built with the same id scheme as
                                        // in the used-slot case, so both refer to the module
                                        // devices added later.
                                        if (string.IsNullOrEmpty(moduleRefId))
                                        {
                                            modDevId = dev.strVendorCode + "_" + dev.strProductCode + "_" + defModCode.ToString() + "_" + nmodId.ToString();
                                        }
                                        else
                                        {
                                            modDevId = dev.strVendorCode + "_" + dev.strProductCode + "_" + defModCode.ToString() + "_" + moduleRefId;
                                        }
                                        modDevId = modDevId.Replace(" ", "_");
                                        IBuilderModule fixedModDevice = device.CreateModuleDevice(modDevId);
                                        IBuilderModuleList fixedModList = device.CreateModuleList(fixedModDevice);
                                        IBuilderFixedAdapter fixAdapt = device.CreateFixedAdapter(fixedModList);

                                        int nTypeCode = Sercos3Constants.SERCOSMODUL_TYPE;
                                        IBuilderConnector2 conn2 = (IBuilderConnector2)device.AddConnector(nTypeCode, subDevName, fixAdapt);
                                        conn2.SetConnectorRole(ConnectorRole.Slave);
                                        conn2.SetConnectorId(connId++);
                                        conn2.SetHostPath(0);
                                        if (conn2 is IBuilderConnector4)
                                        {
                                            (conn2 as IBuilderConnector4).SetHideInStatusPage(true);
                                        }
                                    }
                                }
                                else
                                {
                                    // This is a configured slot
                                    // Create the var block adapter for modules
                                    nFixedId = nMaxFixedIndex;
                                    // Setting the loop counter to nMaxFixedIndex just above makes
                                    // the outer slot loop end after this pass, while the remaining
                                    // subdevices of this pass are still visited. The adapter's
                                    // maximum is the number of slots above nMaxConfigIndex: for
                                    // example, 5 minus 1 gives 4, for slots 2 to 5.
                                    IBuilderVarAdapter varAdaptConfig = device.CreateVarAdapter();
                                    varAdaptConfig.SetMax(nMaxFixedIndex - nMaxConfigIndex);
                                    int nTypeCode = Sercos3Constants.SERCOSMODUL_TYPE;
                                    IBuilderConnector2 conn2 = (IBuilderConnector2)device.AddConnector(nTypeCode, subDevName, varAdaptConfig);
                                    conn2.SetConnectorRole(ConnectorRole.Slave);
                                    conn2.SetConnectorId(connId++);
                                    conn2.SetHostPath(0);
                                    if (conn2 is IBuilderConnector4)
                                    {
                                        (conn2 as IBuilderConnector4).SetHideInStatusPage(true);
                                    }
                                    // As with single slots, further allowed type codes become
                                    // additional interfaces when the connector supports
                                    // IBuilderConnector3.
                                    for (int i = 1; i < modCodeList.Count; i++)
                                    {
                                        subDevName = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + modCodeList[i].ToString("x");
                                        if (conn2 is IBuilderConnector3)
                                            (conn2 as IBuilderConnector3).AddAdditionalInterface(subDevName);
                                    }
                                }
                            }
                        }
                    }
                }

                // create subdevice modules
                int connCnt = 0;
          
                // connCnt counts every subdevice, including those that get no connector, so the
                // number in a Subdevice interface name is the subdevice's position in the list.
                // With three subdevices where the second has nothing to offer, the names are
                // Subdevice 1 and Subdevice 3.
                foreach (Sercos3SubDevice subdev in dev.liSubDevices)
                {
                    connCnt++;
                    if (subdev._listPluggableModules.Count > 0 || subdev._listAdditionalInterfaces.Count > 0 )
                    {
                        // The main interface comes from a pluggable module that has neither
                        // allowed nor fixed slots, since the slot logic above does not place such
                        // a module. If several qualify, the last one wins. The vendor part is the
                        // module's own vendor code in hex when it is specified, and the device's
                        // vendor code string as is otherwise.
                        string subDevName = string.Empty;
                        if (subdev._listPluggableModules.Count > 0)
                        {
                            foreach (PluggableModule mod in subdev._listPluggableModules)
                            {
                                if (mod._listAllowedSlots.Count == 0 && mod._listFixedSlots.Count == 0)
                                {
                                    if (mod.bVendorCodeSpecified)
                                    {
                                        subDevName = INTERFACE_COMMON_SERCOS3_MODULE + "." + mod.iVendorCode.ToString("x") + "." + mod._uiModuleTypeCode.ToString("x");
                                    }
                                    else
                                    {
                                        subDevName = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + mod._uiModuleTypeCode.ToString("x");
                                    }
                                }
                            }
                        }
                        // A subdevice without such a module falls back to its first additional
                        // interface. If it has neither, no connector is created for it.
                        if(string.IsNullOrEmpty(subDevName) && subdev._listAdditionalInterfaces.Count > 0 )
                        {
                            subDevName = subdev._listAdditionalInterfaces[0];
                        }
                        if (!string.IsNullOrEmpty(subDevName))
                        {

                            // The subdevice connector is a variable adapter with up to 255
                            // modules. It is created through the IBuilderDeviceModuleElements view
                            // of the device and uses the UseNewModuleType switch for its type
                            // code.
                            IBuilderVarAdapter varSlot = (device as IBuilderDeviceModuleElements).CreateVarAdapter();
                            varSlot.SetMax(255);
                            int nTypeCodeSM = Sercos3Constants.SERCOSMODUL_TYPE;
                            if (SercosIIIAdaption.UseNewModuleType)
                            {
                                nTypeCodeSM = Sercos3Constants.SERCOSSLAVE_CONNECTOR_MODULE_TYPE;
                            }

                            IBuilderConnector2 conn2 = (IBuilderConnector2)device.AddConnector(nTypeCodeSM, subDevName, varSlot);
                            conn2.SetConnectorRole(ConnectorRole.Slave);
                            // Explicit connectors and numbered interface names are used only when
                            // the device has more than one subdevice. A single subdevice gets a
                            // non-explicit connector named sercos Module, the same key the module
                            // connectors above use.
                            if (dev.liSubDevices.Count > 1)
                            {
                                conn2.SetExplicit(true);
                            }
                            else
                            {
                                conn2.SetExplicit(false);
                            }
                            conn2.SetConnectorId(connId++);
                            conn2.SetHostPath(0);
                            if (conn2 is IBuilderConnector4)
                            {
                                (conn2 as IBuilderConnector4).SetHideInStatusPage(true);
                            }
                            IBuilderStringRef interfaceBsr;
                            if (dev.liSubDevices.Count > 1)
                            {
                                interfaceBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosSubDevice" + connCnt.ToString(), "Subdevice " + connCnt.ToString());

                            }
                            else
                            {
                                interfaceBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");
                            }

                            conn2.SetInterfaceName(interfaceBsr);
                            // subslot must implent a interface with the devicecode and the pluggable.IModulTypeCode
                            if (subdev._listPluggableModules.Count > 0)
                            {
                                foreach (PluggableModule mod in subdev._listPluggableModules)
                                {
                                    if (mod._listAllowedSlots.Count == 0 && mod._listFixedSlots.Count == 0)
                                    {
                                        if (mod.bVendorCodeSpecified)
                                        {
                                            subDevName = INTERFACE_COMMON_SERCOS3_MODULE + "." + mod.iVendorCode.ToString("x") + "." + mod._uiModuleTypeCode.ToString("x");

                                        }
                                        else
                                        {
                                            subDevName = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + mod._uiModuleTypeCode.ToString("x");
                                        }
                                        if (conn2 is IBuilderConnector3)
                                            (conn2 as IBuilderConnector3).AddAdditionalInterface(subDevName);
                                        else if (conn2 is
                                            PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider && (conn2 as
                                                    PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider).IsFunctionAvailable("AddAdditionalInterface"))
                                        {
                                            XmlDocument doc = new XmlDocument();
                                            doc.AppendChild(doc.CreateElement("Input"));
                                            doc.DocumentElement.AppendChild(doc.CreateElement("value"));
                                            doc.DocumentElement["value"].InnerText = subDevName;
                                            (conn2 as PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider).CallFunction("AddAdditionalInterface", doc);

                                        }
                                    }
                                }
                            }

                            // All additional interfaces listed for the subdevice are added after
                            // the module interfaces, through the same two routes.
                            foreach (string interFace in subdev._listAdditionalInterfaces)
                            {
                                if (conn2 is IBuilderConnector3)
                                    (conn2 as IBuilderConnector3).AddAdditionalInterface(interFace);
                                else if (conn2 is
                                            PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider && (conn2 as
                                                    PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider).IsFunctionAvailable("AddAdditionalInterface"))
                                {
                                    XmlDocument doc = new XmlDocument();
                                    doc.AppendChild(doc.CreateElement("Input"));
                                    doc.DocumentElement.AppendChild(doc.CreateElement("value"));
                                    doc.DocumentElement["value"].InnerText = interFace;
                                    (conn2 as PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider).CallFunction("AddAdditionalInterface", doc);

                                }
                            }
                        }
                    }
                }
            }


      
         
            #region ModuleDevice
            // For a module device, the base connector's main interface is the module prefix, the
            // device vendor code and the first module's type code in hex. With no modules, no base
            // connector is created here and baseConn keeps its earlier value.
            if (dev.bIsModule)
            {
                string dummyInterFace = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode;
                if (dev._modules.Count > 0)
                {
                    dummyInterFace += "." + dev._modules[0].uiModulTypeCodeSoll.ToString("x");

                    baseConn = (IBuilderConnector2)device.AddConnector(Sercos3Constants.SERCOSMODUL_TYPE, dummyInterFace, slotA);
                    baseConn.SetConnectorRole(ConnectorRole.Master);
                    baseConn.SetExplicit(false);
                    baseConn.SetHostPath(-1);
                    baseConn.SetConnectorId(0);
                    IBuilderStringRef interfaceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");
                    baseConn.SetInterfaceName(interfaceName);
                    // Additional interfaces from every subdevice are added first, then one
                    // interface per module type code. The generic extension call is the fallback
                    // when IBuilderConnector3 is missing, as in the subdevice case.
                    foreach (Sercos3SubDevice subdev in dev.liSubDevices)
                    {
                        foreach (string interFace in subdev._listAdditionalInterfaces)
                        {
                            if (baseConn is IBuilderConnector3)
                                (baseConn as IBuilderConnector3).AddAdditionalInterface(interFace);
                            else if (baseConn is 
                                   PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider && (baseConn as
                                           PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider).IsFunctionAvailable("AddAdditionalInterface"))
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.AppendChild(doc.CreateElement("Input"));
                                doc.DocumentElement.AppendChild(doc.CreateElement("value"));
                                doc.DocumentElement["value"].InnerText = interFace;
                                (baseConn as PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider).CallFunction("AddAdditionalInterface", doc);

                            }
                        }

                    }

                    foreach (Sercos3Module mod in dev._modules)
                    {
                        // Built in the same form as a slave's slot interfaces, prefix then vendor
                        // then type code in hex, so the name matches the one a slave slot
                        // connector gives to the same type code and vendor.
                        string camsId = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + mod.uiModulTypeCodeSoll.ToString("x");
                        if (baseConn is IBuilderConnector3)
                        {
                            
                            (baseConn as IBuilderConnector3).AddAdditionalInterface(camsId);
                        }
                        else if (baseConn is 
                                    PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider && (baseConn as
                                            PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider).IsFunctionAvailable("AddAdditionalInterface"))
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.AppendChild(doc.CreateElement("Input"));
                            doc.DocumentElement.AppendChild(doc.CreateElement("value"));
                            doc.DocumentElement["value"].InnerText = camsId;
                            (baseConn as PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider).CallFunction("AddAdditionalInterface", doc);

                        }
                    }
                }
            }

            #endregion
            IBuilderParameter2 parDummy;
            // The dummy string reference and value type are created even without a base connector,
            // because each module connector of a slave later reuses srDummy.
            IBuilderStringRef srDummy = builder.AddStringRef(Sercos3Constants.LANG_EN, "Dummy1", "Dummy Parameter");
            IBuilderValueType valDummy = builder.CreateValueType(PREFIX_STD_DWORD);
            valDummy.SetDefaultValue("0");
            if ( baseConn != null)
            {
                // The dummy parameter is downloaded, but it has no offline access and is not
                // functional.
                parDummy = (IBuilderParameter2)baseConn.AddParameter(Sercos3Constants.SERCOS_DUMMY, PREFIX_STD_DWORD, srDummy, valDummy);
                parDummy.SetAttributeOfflineAccess(AccessRight.NoAccess);
                parDummy.SetAttributeDownload(true);
                parDummy.SetAttributeFunctional(false);
                parDummy.SetDescription(srDummy);
            }

            // Add dialogswitch
            IBuilderStringRef dialogSwitchSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "DialogSwitch", "Switch for dialogs");
            // dialogSwitchSR is registered regardless of this test because module connectors reuse
            // it. Only a non-zero dialog switch becomes a parameter, with its decimal value as the
            // default, and it is not downloaded.
            if (dev.iDialogSwitch != 0)
            {
            
                valDummy = builder.CreateValueType(PREFIX_STD_DWORD);
                valDummy.SetDefaultValue(dev.iDialogSwitch.ToString());
                if (baseConn != null)
                {
                    parDummy = (IBuilderParameter2)baseConn.AddParameter(Sercos3Constants.SERCOS_DIALOGSWITCH, PREFIX_STD_DWORD, dialogSwitchSR, valDummy);
                    parDummy.SetAttributeOfflineAccess(AccessRight.NoAccess);
                    parDummy.SetAttributeDownload(false);
                    parDummy.SetAttributeFunctional(false);
                    parDummy.SetDescription(dialogSwitchSR);
                }
            }


            // Add general Parameters to the device
            IBuilderStringRef paramSectionGeneral = builder.AddStringRef(Sercos3Constants.LANG_EN, "GeneralParameters", "General Parameters");
            // These section and count string references are stored in fields of the converter
            // instead of locals. They are therefore shared with other members of the class and
            // replaced on every call. They are assigned before AddParametersSlaveOrModule runs for
            // the base connector and for each module.
            _bsrSectionPhase2 = builder.AddStringRef(Sercos3Constants.LANG_EN, "Phase2", "Parameters for Phase 2");
            _bsrSectionPhase3 = builder.AddStringRef(Sercos3Constants.LANG_EN, "Phase3", "Parameters for Phase 3");
            _bsrSectionPhase4 = builder.AddStringRef(Sercos3Constants.LANG_EN, "Phase4", "Parameters for Phase 4");
            _bsrSectionAvailParams = builder.AddStringRef(Sercos3Constants.LANG_EN, "AvailableParameter", "Available Parameters");
            _bsrAvailParamsNumber = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberOfAvailabeParams", "Number of available Parameters");
            _bsrPhase2Number = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberParamsPhase2", "Number of Parameters For Phase 2");
            _bsrPhase3Number = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberParamsPhase3", "Number of Parameters For Phase 3");
            _bsrPhase4Number = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberParamsPhase4", "Number of Parameters For Phase 4");


            #region SlaveDevice
            // The general section of a slave holds identification values taken from dev. baseConn
            // is not null here, because the slave branch above assigned it. Most of these
            // parameters are read-only offline; the label check is read-write, and the diagnosis
            // string and acknowledge have no offline access.
            if (dev.bIsSlave)
            {

                IBuilderParameterSection sectionGeFence = baseConn.AddParameterSection(paramSectionGeneral);
                IBuilderStringRef slaveOptionSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "SlaveOptional", "Slave optional");
                // Slave optional defaults to FALSE and slave active to 1. Both are downloaded and
                // marked non-functional.
                IBuilderValueType valSla = builder.CreateValueType(PREFIX_STD_BOOL);
                valSla.SetDefaultValue("FALSE");
                IBuilderParameter2 parSlaveOptional = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEOPTIONAL, PREFIX_STD_BOOL, slaveOptionSR, valSla);
                parSlaveOptional.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                parSlaveOptional.SetAttributeDownload(true);
                parSlaveOptional.SetAttributeFunctional(false);
                parSlaveOptional.SetDescription(slaveOptionSR);
                IBuilderStringRef slavenActiveSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "SlaveActive", "Slave active");
                valDummy = builder.CreateValueType(PREFIX_STD_DWORD);
                valDummy.SetDefaultValue("1");
                IBuilderParameter2 parSlaveActive = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEACTIVE, PREFIX_STD_DWORD, slavenActiveSR, valDummy);
                parSlaveActive.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                parSlaveActive.SetAttributeDownload(true);
                parSlaveActive.SetAttributeFunctional(false);
                parSlaveActive.SetDescription(slavenActiveSR);
                IBuilderStringRef checkLabelSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "LabelCheck", "Check the labels");
                valDummy = builder.CreateValueType(PREFIX_STD_DWORD);
                // The label check default comes from dev.ulLabelCheck, and it is the only general
                // parameter that is editable offline.
                valDummy.SetDefaultValue(dev.ulLabelCheck.ToString());
                IBuilderParameter2 parLabelCheck = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVELABELCHECK, PREFIX_STD_DWORD, checkLabelSR, valDummy);
                parLabelCheck.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                parLabelCheck.SetAttributeDownload(true);
                parLabelCheck.SetAttributeFunctional(false);
                parLabelCheck.SetDescription(checkLabelSR);
                IBuilderStringRef vendorSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "VendorName", "VendorName");
                valDummy = builder.CreateValueType(PREFIX_STD_STRING);
                // String defaults are wrapped in single quotes to form IEC string literals; for
                // example, a vendor name ABC becomes 'ABC'. Vendor and device names are not
                // downloaded, while the vendor code and the vendor device id are.
                valDummy.SetDefaultValue("'" + dev.strVendorName + "'");
                IBuilderParameter2 parVendorName = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEVENDORNAME, PREFIX_STD_STRING, vendorSR, valDummy);
                parVendorName.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                parVendorName.SetAttributeDownload(false);
                parVendorName.SetAttributeFunctional(false);
                parVendorName.SetDescription(vendorSR);
                IBuilderStringRef vendorCodeSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "VendorCode", "VendorCode");
                valDummy = builder.CreateValueType(PREFIX_STD_DWORD);
                valDummy.SetDefaultValue(dev.ulVendorCodeSoll.ToString());
                IBuilderParameter2 parVendorCode = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEVENDORCODE, PREFIX_STD_DWORD, vendorCodeSR, valDummy);
                parVendorCode.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                parVendorCode.SetAttributeDownload(true);
                parVendorCode.SetAttributeFunctional(false);
                parVendorCode.SetDescription(vendorCodeSR);
                IBuilderStringRef deviceNameSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "DeviceName", "DeviceName");
                valDummy = builder.CreateValueType(PREFIX_STD_STRING);
                valDummy.SetDefaultValue("'" + dev.strDeviceName + "'");
                IBuilderParameter2 parDeviceName = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEDEVICENAME, PREFIX_STD_STRING, deviceNameSR, valDummy);
                parDeviceName.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                parDeviceName.SetAttributeDownload(false);
                parDeviceName.SetAttributeFunctional(false);
                parDeviceName.SetDescription(deviceNameSR);
                IBuilderStringRef deviceIdSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "VendorDeviceID", "VendorDeviceID");
                valDummy = builder.CreateValueType(PREFIX_STD_STRING);
                valDummy.SetDefaultValue("'" + dev.strVendorDeviceIDSoll + "'");
                IBuilderParameter2 parDeviceId = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEDEVICEID, PREFIX_STD_STRING, deviceIdSR, valDummy);
                parDeviceId.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                parDeviceId.SetAttributeDownload(true);
                parDeviceId.SetAttributeFunctional(false);
                parDeviceId.SetDescription(deviceIdSR);
                IBuilderStringRef fwAddressSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "SercAddress", "sercos Address");
                valDummy = builder.CreateValueType(PREFIX_STD_WORD);
                // Addresses become decimal WORD defaults taken from dev, and they are downloaded.
                valDummy.SetDefaultValue(dev.usSercAddrSoll.ToString());
                IBuilderParameter2 parSercAddress = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS, PREFIX_STD_WORD, fwAddressSR, valDummy);
                parSercAddress.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                parSercAddress.SetAttributeDownload(true);
                parSercAddress.SetAttributeFunctional(false);
                parSercAddress.SetDescription(fwAddressSR);
                IBuilderStringRef secadrLogSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "SercAddrLog", "Logical sercos Address");
                valDummy = builder.CreateValueType(PREFIX_STD_WORD);
                valDummy.SetDefaultValue(dev.usSercAddrLog.ToString());
                IBuilderParameter2 parSercAddrLog = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER, PREFIX_STD_WORD, secadrLogSR, valDummy);
                parSercAddrLog.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                parSercAddrLog.SetAttributeDownload(true);
                parSercAddrLog.SetAttributeFunctional(false);
                parSercAddrLog.SetDescription(secadrLogSR);
                // The topological address parameter is left out entirely when
                // SercosIIIAdaption.HideTopologyAddress is set.
                if ( !SercosIIIAdaption.HideTopologyAddress)
                {
                    IBuilderStringRef secAdrTopSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "SercAddrTop", "Topological sercos Address");
                    valDummy = builder.CreateValueType(PREFIX_STD_WORD);
                    valDummy.SetDefaultValue(dev.usSercAddrTop.ToString());
                    IBuilderParameter2 parSercAddrTop = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS, PREFIX_STD_WORD, secAdrTopSR, valDummy);
                    parSercAddrTop.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                    parSercAddrTop.SetAttributeDownload(true);
                    parSercAddrTop.SetAttributeFunctional(false);
                    parSercAddrTop.SetDescription(secAdrTopSR);
                }
                IBuilderStringRef fspTypeSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "FSPType", "FSP Type");
                valDummy = builder.CreateValueType(PREFIX_STD_DWORD);
                valDummy.SetDefaultValue(dev.usFspTypeSoll.ToString());
                IBuilderParameter2 parSercFspType = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEFSPTYPE, PREFIX_STD_DWORD, fspTypeSR, valDummy);
                parSercFspType.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                parSercFspType.SetAttributeDownload(true);
                parSercFspType.SetAttributeFunctional(false);
                parSercFspType.SetDescription(fspTypeSR);
                IBuilderStringRef possSercAddrSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "PossibleSercAddrList", "Possible sercos Address List");
                valDummy = builder.CreateValueType(PREFIX_STD_STRING);
                valDummy.SetDefaultValue("");
                // The possible address list starts as an empty string and is not downloaded.
                IBuilderParameter2 paParamEidn = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEPOSSIBLESERCADDRLIST, PREFIX_STD_STRING, possSercAddrSR, valDummy);
                paParamEidn.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                paParamEidn.SetAttributeDownload(false);
                paParamEidn.SetAttributeFunctional(false);
                paParamEidn.SetDescription(possSercAddrSR);
                // The revision parameter is added only when dev reports one, as a UINT that is not
                // downloaded.
                if (dev.bRevisionAvailable)
                {
                    IBuilderStringRef revisionSr = builder.AddStringRef(Sercos3Constants.LANG_EN, "Revision", "Revision");
                    valDummy = builder.CreateValueType(PREFIX_STD_UINT);
                    valDummy.SetDefaultValue(dev.usRevision.ToString());
                    IBuilderParameter2 paParamRev = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEREVISION, PREFIX_STD_UINT, revisionSr, valDummy);
                    paParamRev.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                    paParamRev.SetAttributeDownload(false);
                    paParamRev.SetAttributeFunctional(false);
                    paParamRev.SetDescription(revisionSr);
                }
                if (dev.liScpTypes.Count > 0)
                {
                    IBuilderStringRef scpTypeSr = builder.AddStringRef(Sercos3Constants.LANG_EN, "ScpTypeList", "List of scp types");

                    // The scp type list is an array of DWORD sized to the list: BuildArrayType
                    // supplies the type text, and the default is an IEC array literal.
                    // Convert.ToString with base 16 gives lower-case digits, so types 1 and 26
                    // give [16#1,16#1a].
                    string arrayString = BuildArrayType("DWORD", dev.liScpTypes.Count);
                    valDummy = builder.CreateValueType(arrayString);
                    StringBuilder sb = new StringBuilder();
                    sb.Append("[");
                    for (int i = 0; i < dev.liScpTypes.Count; i++)
                    {
                        sb.Append("16#" + (Convert.ToString(dev.liScpTypes[i], 16)));
                        // A comma is appended only while more elements follow, so the last element
                        // has no trailing comma.
                        if (dev.liScpTypes.Count > i + 1)
                        {
                            sb.Append(",");
                        }
                    }
                    sb.Append( "]" );
                    valDummy.SetDefaultValue(sb.ToString() );
                    IBuilderParameter2 paParamScpType = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SCPTYPELIST, arrayString, scpTypeSr, valDummy);
                    paParamScpType.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                    paParamScpType.SetAttributeDownload(false);
                    paParamScpType.SetAttributeFunctional(false);
                    paParamScpType.SetDescription(scpTypeSr);
                }
                IBuilderStringRef diagStringSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "DiagString", "Diag String");
                valDummy = builder.CreateValueType(PREFIX_STD_STRING255);
                valDummy.SetDefaultValue("");
                // Diagnosis string and acknowledge form a pair: the STRING255 is marked as an
                // alarm and the BOOL as its acknowledge. Both are downloaded and have no offline
                // access.
                IBuilderParameter2 paParamDiag = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEDIAGSTRING, PREFIX_STD_STRING255, diagStringSR, valDummy);
                paParamDiag.SetAttributeOfflineAccess(AccessRight.NoAccess);
                paParamDiag.SetAttributeDownload(true);
                paParamDiag.SetAttributeFunctional(false);
                paParamDiag.SetAttributeDiag(DiagType.Alarm);
                paParamDiag.SetDescription(diagStringSR);
                IBuilderStringRef diagAckSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "DiagAck", "Diag Acknowledge");
                valDummy = builder.CreateValueType(PREFIX_STD_BOOL);
                valDummy.SetDefaultValue("FALSE");
                IBuilderParameter2 paParamDiagAck = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_SLAVEDIAGSTRINGACK, PREFIX_STD_BOOL, diagAckSR, valDummy);
                paParamDiagAck.SetAttributeOfflineAccess(AccessRight.NoAccess);
                paParamDiagAck.SetAttributeDownload(true);
                paParamDiagAck.SetAttributeFunctional(false);
                paParamDiagAck.SetAttributeDiag(DiagType.Acknowledge);
                paParamDiagAck.SetDescription(diagAckSR);
                // Insert Parameter IdnOptionConfigDefault
                if ( SercosIIIAdaption.SupportConfigurationParameter)
                {
                    // With configuration parameters enabled, a BOOL flag defaulting to TRUE and an
                    // INT value defaulting to 0 are added. Unlike the other general parameters,
                    // neither gets a functional flag or a description.
                    IBuilderStringRef ceonfigDefSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "ConfigurationWithDefault", "Configuration with default");
                    valDummy = builder.CreateValueType(PREFIX_STD_BOOL);
                    valDummy.SetDefaultValue("TRUE");
                    IBuilderParameter2 paParamConfDef = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT, PREFIX_STD_BOOL, ceonfigDefSR, valDummy);
                    paParamConfDef.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                    paParamConfDef.SetAttributeDownload(true);
                    IBuilderStringRef configValueSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "ConnectionConfigValue", "Connection config value");
                    valDummy = builder.CreateValueType(PREFIX_STD_INT);
                    valDummy.SetDefaultValue("0");
                    IBuilderParameter2 paParamConfVal = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG, PREFIX_STD_INT, configValueSR, valDummy);
                    paParamConfVal.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                    paParamConfVal.SetAttributeDownload(true);
                }

                // The module diagnosis switch appears only when dev has module diagnosis. It
                // defaults to FALSE and is downloaded.
                if (dev.bHasModuleDiagnosis)
                {
                    IBuilderStringRef hasModuleDiagnosisSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "HasModuleDiagnosis", "Module Diagnosis enabled");
                    valDummy = builder.CreateValueType(PREFIX_STD_BOOL);
                    valDummy.SetDefaultValue("FALSE");
                    IBuilderParameter2 paParamDiagHasDiag = (IBuilderParameter2)sectionGeFence.AddParameter(Sercos3Constants.SERCOS_MODULEDIAGNOSIS, PREFIX_STD_BOOL, hasModuleDiagnosisSR, valDummy);
                    paParamDiagHasDiag.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                    paParamDiagHasDiag.SetAttributeDownload(true);
                }
                // insert timing definitions
                AddParametersSlaveOrModule(builder, baseConn, dev);

                // other SercosParameters
                if ( !SercosIIIAdaption.SkipSercos3Library )
                {               
                    // Unless SercosIIIAdaption.SkipSercos3Library is set, the base connector's
                    // extended driver info requires the IoDrvSercos3 library. It also declares a
                    // Sercos3Slave function block instance, whose instance name is the
                    // $(DeviceName) text, with Initialize as its initialize method.
                    IBuilderExtendedDriverInfo3 drvInfo = (IBuilderExtendedDriverInfo3)baseConn.SetExtendedDriverInfo(false);
                    IBuilderLib helperLib = drvInfo.AddRequiredLib("IoDrvSercos3", "PELTELOR - Smart Software Solutions GmbH", "3.1.2.0", "IoDrvSercos3", "IoDrvSercos3");
                    IBuilderFB initHelperFb = helperLib.AddFBInstance("Sercos3Slave", "$(DeviceName)");
                    initHelperFb.SetInitialize("Initialize");
                }
            }
            #endregion

 
 

            #region LogicalDevice

            // Logical devices are merged into at most two builder logical devices: one for
            // application type 0 and one for type 1. Each sercos logical device of type 0 or 1
            // adds a matching entry to one of them.
            if ( dev.LogicalDevices.Count > 0 )
            {
                // One builder logical device per application type is created on first use and then
                // shared by all later logical devices of that type.
                IBuilderLogicalDevice logicalRealtimeDevice = null;
                IBuilderLogicalDevice logicalAcyclicDevice = null;
                // If the device does not implement IBuilderAddLogicalDevice, the whole logical
                // device handling is skipped, including the dependent devices and CSoS sections.
                IBuilderAddLogicalDevice add = device as IBuilderAddLogicalDevice;
                if ( add != null)
                {
                    foreach (Sercos3LogicalDevice logDev in dev.LogicalDevices)
                    {
                        IBuilderLogicalDevice logical = null;
                        // Only the first byte of ApplicationType is checked. If it is neither 0
                        // nor 1, or empty, logical stays null and no matching logical device is
                        // added for it.
                        if ( logDev.CSosApplication.ApplicationType != null && logDev.CSosApplication.ApplicationType.Length > 0 && logDev.CSosApplication.ApplicationType[0] == 0)
                        {
                            if ( logicalRealtimeDevice == null)
                            {
                                logicalRealtimeDevice = add.AddLogicalDevice();
                                // The auto index is inserted unless SkipInsertAutoIndex is set;
                                // even then, it is inserted when the FSP type masked with FSP_MASK
                                // equals FSP_IO. Only the logical device that creates the builder
                                // entry decides this.
                                if ( !SercosIIIAdaption.SkipInsertAutoIndex || (logDev.Device.usFspTypeSoll & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO )
                                {
                                    logicalRealtimeDevice.SetInsertAutoIndex(0);
                                }
                               
                            }
                            logical = logicalRealtimeDevice;
                        }
                        // A type of 1 selects the acyclic entry. Both checks read the same byte,
                        // so a logical device matches at most one of them.
                        if ( logDev.CSosApplication.ApplicationType != null && logDev.CSosApplication.ApplicationType.Length > 0 && logDev.CSosApplication.ApplicationType[0] == 1)
                        {
                            if ( logicalAcyclicDevice == null)
                            {
                                logicalAcyclicDevice = add.AddLogicalDevice();
                                if ( !SercosIIIAdaption.SkipInsertAutoIndex || (logDev.Device.usFspTypeSoll & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                                {
                                    logicalAcyclicDevice.SetInsertAutoIndex(0);
                                }
                            }
                            logical = logicalAcyclicDevice;
                        }
                        if (logical != null)
                        {
                            // Each match is added with the logical type code, the logical device's
                            // identification and its version.
                            logical.AddMatchingLogicalDevice(Sercos3Constants.LOGICAL_TYPE, logDev.DeviceIdentification, logDev.DeviceVersion);
                        }
                        // Every logical device, whatever its application type, is also listed as a
                        // dependent device when the builder device supports
                        // IBuilderDependentDevice.
                        if (device is IBuilderDependentDevice)
                        {
                            // add dependent Device
                            IBuilderDeviceIdentification depDevIdentif = builder.CreateDeviceIdentification(Sercos3Constants.LOGICAL_TYPE, logDev.DeviceIdentification, logDev.DeviceVersion);
                            (device as IBuilderDependentDevice).AddDependentDevice(depDevIdentif);
                        }
                        // Each logical device with CSoS configuration data adds its own CSoS
                        // section to the base connector. The section holds a byte array parameter
                        // sized to the data: a size of 8 gives std:ARRAY[0..7] OF BYTE. The
                        // parameter is downloaded but has no channel and no online or offline
                        // access.
                        if (logDev.CSos.ConfigurationData != null)
                        {
                            IBuilderStringRef csosStructSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoS", "CSoS");
                            IBuilderParameterSection csosSection = (baseConn as IBuilderAddParameter).AddParameterSection(csosStructSR);
                            IBuilderStringRef csosConfigSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSDeviceParameters", "CSoSDeviceParameters");
                            string dataType = String.Format("std:ARRAY[0..{0}] OF BYTE", logDev.CSos.ConfigurationData.ConfigurationDataSize - 1);
                            valDummy = builder.CreateValueType(dataType);
                            IBuilderParameter csosConfig = csosSection.AddParameter(Sercos3Constants.SERCOS_CSOS_CONFIGPARAM, dataType, csosConfigSR, valDummy);
                            csosConfig.SetAttributeDownload(true);
                            csosConfig.SetAttributeChannel(ChannelType.None);
                            csosConfig.SetAttributeOnlineAccess(AccessRight.NoAccess);
                            csosConfig.SetAttributeOfflineAccess(AccessRight.NoAccess);
                        }
                    }
                }
            }
            #endregion

            #region Extra File
            {
            
                // The source file name computed at the start becomes a local XML file reference.
                // It is attached to the main device info here and to each slave module's info at
                // the end of the module loop.
                IBuilderFileRef deviceXml = builder.AddFileRef(null, "local", "XMLFile", xmlname);
                deviceInfo.AddFileRef(Sercos3Constants.FILEKEY_COMMON_XML, deviceXml);
                #region FunctionGroups
                {
                    // String references shared by every module connector are registered once,
                    // before the loop. The one stored as numberOfOutputsSR labels the function
                    // group count.
                    IBuilderStringRef paramArraySR = builder.AddStringRef(Sercos3Constants.LANG_EN, "Functiongroups", "Function Groups");
                    
                    IBuilderStringRef paramFgGroupSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "InOutSection", "Parameters for input and output channels");
                    // add number of function groups parameter
                    IBuilderStringRef numberOfOutputsSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "NbrOfFunctionGroups", "Number of Function Groups");
                    IBuilderStringRef numberOfInputsSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberOutputs", "Number of Output Channels");
                    IBuilderStringRef numberOfIOInputsSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberInputs", "Number of Input Channels");
                    
                    // Each device module gets its parameters. For a slave, the module first
                    // becomes its own module device with its own connector; otherwise its
                    // parameters go onto the base connector. After the loop, the builder writes
                    // the whole description to stream exactly once.
                    for (int l = 0; l < dev._modules.Count; l++)
                    {
                        Sercos3Module subDev = dev._modules[l];

                        IBuilderConnector2 conn2Mod = null;
                        IBuilderDeviceInfo subDevInfo = null;
                        // subDeviceImage
                        if (dev.bIsSlave)
                        {
                            // create single
                            IBuilderSlotAdapter modSlotA = device.CreateSlotAdapter(1, false);

                            // Module name and description keys include the module index, and the
                            // description key also includes the type code, so keys stay distinct
                            // between modules. The description reads: sercos module imported from
                            // SDD XML: dev.xml Device: followed by the module name.
                            IBuilderStringRef slaveDeviceNameSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "Modulename" + l.ToString(), subDev.strModuleName);
                            string slaveDescriptoinString = "sercos module imported from SDD XML: ";
                            slaveDescriptoinString += Path.GetFileName(dev.strFilename);
                            slaveDescriptoinString += " Device: ";
                            slaveDescriptoinString += subDev.strModuleName;
                            IBuilderFileRef modFileSr = null;
                            IBuilderFileRef modIconSr = null;
                            if (subDev.Modul != null)
                            {
                                if (!string.IsNullOrEmpty(subDev.Modul.Graphic))
                                {
                                    // Module graphic and icon paths are resolved relative to the
                                    // folder of the source description, the same way as the
                                    // device's own image.
                                    string imageFilename = Path.Combine(Path.GetDirectoryName(dev.strFilename), subDev.Modul.Graphic);
                                    modFileSr = BuildDeviceImage(builder, imageFilename);
                                }
                                if (!string.IsNullOrEmpty(subDev.Modul.Icon))
                                {
                                    string imageFilename = Path.Combine(Path.GetDirectoryName(dev.strFilename), subDev.Modul.Icon);
                                    modIconSr = BuildDeviceIcon(builder, imageFilename);
                                }
                            }

                            IBuilderStringRef slaveDescriptoinSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "Moduledescription" + subDev.uiModulTypeCodeSoll.ToString() + "_" + l.ToString(), slaveDescriptoinString);
                            subDevInfo = builder.CreateDeviceInfo(slaveDeviceNameSR, slaveDescriptoinSR, vendorName, dev.strOrderNumber, modFileSr, modIconSr);


                            // modul device
                            string nameModDev;
                            // The module device id is the vendor code, product code and decimal
                            // type code, followed by either the module index or ModuleRefId, with
                            // spaces replaced by underscores. It must equal the ids used for fixed
                            // modules and for preloaded slot module lists above; otherwise those
                            // lists name no module device.
                            if (string.IsNullOrEmpty(subDev.ModuleRefId))
                            {
                                nameModDev = dev.strVendorCode + "_" + dev.strProductCode + "_" + subDev.uiModulTypeCodeSoll.ToString() + "_" + l.ToString();
                            }
                            else
                            {
                                nameModDev = dev.strVendorCode + "_" + dev.strProductCode + "_" + subDev.uiModulTypeCodeSoll.ToString() + "_" + subDev.ModuleRefId;

                            }
                            nameModDev = nameModDev.Replace(" ", "_");
                            IBuilderModuleDevice subDevMod = builder.AddModuleDevice(nameModDev, subDevInfo);
                            // The module connector's interface defaults to the slave interface. It
                            // is replaced by the interface of a pluggable module with the same
                            // type code, built like the slot interfaces, and the last match wins.
                            string subDevInterface = INTERFACE_COMMON_SERCOS3_SLAVE;
                            if (dev.liSubDevices != null)
                            {
                                foreach (Sercos3SubDevice subdevice in dev.liSubDevices)
                                {
                                    foreach (PluggableModule mod in subdevice._listPluggableModules)
                                    {
                                        if (mod._uiModuleTypeCode == subDev.uiModulTypeCodeSoll)
                                        {
                                            if (mod.bVendorCodeSpecified)
                                            {
                                                subDevInterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + mod.iVendorCode.ToString("x") + "." + mod._uiModuleTypeCode.ToString("x");
                                            }
                                            else
                                            {
                                                subDevInterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + mod._uiModuleTypeCode.ToString("x");
                                            }

                                        }
                                    }
                                }
                            }


                            // The module connector is a master connector with id 0 and host path
                            // -1 on its own single slot. It is named with the interface string
                            // reference that the slave branch assigned to this module.
                            conn2Mod = (IBuilderConnector2)subDevMod.AddConnector(Sercos3Constants.SERCOSMODUL_TYPE, subDevInterface, modSlotA);
                            conn2Mod.SetConnectorRole(ConnectorRole.Master);
                            conn2Mod.SetExplicit(false);
                            conn2Mod.SetHostPath(-1);
                            conn2Mod.SetConnectorId(0);
                            conn2Mod.SetInterfaceName(subDev.strInterface);
                            
                        }
                        else
                        {
                            // For a non-slave device, the base connector takes the module's
                            // parameters, so with several modules all of them land on the same
                            // connector.
                            conn2Mod = (IBuilderConnector2)baseConn;
                        }
                        // AddShowEditor is only applied to connectors that implement
                        // IBuilderConnector3.
                        if (conn2Mod is IBuilderConnector3)
                        {
                            AddShowEditor(conn2Mod as IBuilderConnector3);
                        }


                        // Module connectors of a slave repeat the dummy parameter and, when it is
                        // set, the dialog switch, reusing the string references registered for the
                        // base connector.
                        if (dev.bIsSlave)
                        {
                            IBuilderValueType parDummyVal;
                            IBuilderParameter2 parDummyParam;
                            parDummyVal = builder.CreateValueType(PREFIX_STD_DWORD);
                            parDummyVal.SetDefaultValue("0");
                            parDummyParam = (IBuilderParameter2)conn2Mod.AddParameter(Sercos3Constants.SERCOS_DUMMY, PREFIX_STD_DWORD, srDummy, parDummyVal);
                            parDummyParam.SetAttributeOfflineAccess(AccessRight.NoAccess);
                            parDummyParam.SetAttributeDownload(true);
                            parDummyParam.SetAttributeFunctional(false);
                            parDummyParam.SetDescription(srDummy);
                            if (dev.iDialogSwitch != 0)
                            {
                       
                                parDummyVal = builder.CreateValueType(PREFIX_STD_DWORD);

                                parDummyVal.SetDefaultValue(dev.iDialogSwitch.ToString());
                                parDummyParam = (IBuilderParameter2)conn2Mod.AddParameter(Sercos3Constants.SERCOS_DIALOGSWITCH, PREFIX_STD_DWORD, dialogSwitchSR, parDummyVal);
                                parDummyParam.SetAttributeOfflineAccess(AccessRight.NoAccess);
                                parDummyParam.SetAttributeDownload(false);
                                parDummyParam.SetAttributeFunctional(false);
                                parDummyParam.SetDescription(dialogSwitchSR);
                            }
                        }

                        // Add the Parameters section
                        IBuilderParameterSection sectionGeneral = conn2Mod.AddParameterSection(paramSectionGeneral);
                        // add Modultypecode to moduleparameter section
                        IBuilderStringRef modTypeCodeBsr = builder.AddStringRef(Sercos3Constants.LANG_EN, "ModulTypeCode", "Modul Type Code");
                        // The type code is written in decimal as an LWORD and downloaded unless
                        // the module is passive. The major and minor revisions of the description
                        // are read-only and not downloaded.
                        IBuilderValueType modTypeCodeVal = builder.CreateValueType(PREFIX_STD_LWORD);
                        modTypeCodeVal.SetDefaultValue(subDev.uiModulTypeCodeSoll.ToString());
                        IBuilderParameter2 parModTypeCode = (IBuilderParameter2)sectionGeneral.AddParameter(Sercos3Constants.MODULTYPECODESOLL, PREFIX_STD_LWORD, modTypeCodeBsr, modTypeCodeVal);
                        parModTypeCode.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                        parModTypeCode.SetAttributeDownload(!subDev.Passive);
                        parModTypeCode.SetAttributeFunctional(false);
                        parModTypeCode.SetDescription(modTypeCodeBsr);

                        IBuilderStringRef fileVendorCode = builder.AddStringRef(Sercos3Constants.LANG_EN, "MajorRevision", "MajorRevision");
                        IBuilderValueType fileVendorCodeVal = builder.CreateValueType(PREFIX_STD_WORD);
                        fileVendorCodeVal.SetDefaultValue(dev.uiMajorRevision.ToString());
                        IBuilderParameter2 parRevision = (IBuilderParameter2)sectionGeneral.AddParameter(Sercos3Constants.SDDMAJORREVISION, PREFIX_STD_WORD, fileVendorCode, fileVendorCodeVal);
                        parRevision.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                        parRevision.SetAttributeDownload(false);
                        IBuilderStringRef ulFileModTypeCode = builder.AddStringRef(Sercos3Constants.LANG_EN, "MinorRevision", "MinorRevision");
                        IBuilderValueType ulFileModTypeCodeVal = builder.CreateValueType(PREFIX_STD_WORD);
                        ulFileModTypeCodeVal.SetDefaultValue(dev.uiMinorRevision.ToString());
                        IBuilderParameter2 parFileModTypeCode = (IBuilderParameter2)sectionGeneral.AddParameter(Sercos3Constants.SDDMINORREVISION, PREFIX_STD_WORD, ulFileModTypeCode, ulFileModTypeCodeVal);
                        parFileModTypeCode.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                        parFileModTypeCode.SetAttributeDownload(false);

                        IBuilderParameterSection paramSecFunctionGroup = conn2Mod.AddParameterSection(paramArraySR);

                        // The function group count sits at FUNCTIONGROUPSTARTID, and group i sits
                        // at FUNCTIONGROUPSTARTID plus i plus 1. With 3 groups, the ids are
                        // therefore the start id followed by the next three.
                        IBuilderValueType arrayVal = builder.CreateValueType(PREFIX_STD_WORD);
                        arrayVal.SetDefaultValue(subDev.NbrOfFunctionGroups.ToString());
                        IBuilderParameter2 parArrayCount = (IBuilderParameter2)paramSecFunctionGroup.AddParameter(Sercos3Constants.FUNCTIONGROUPSTARTID, PREFIX_STD_WORD, numberOfOutputsSR, arrayVal);
                        parArrayCount.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                        parArrayCount.SetAttributeDownload(true);
                        parArrayCount.SetAttributeFunctional(false);
                        parArrayCount.SetDescription(numberOfOutputsSR);

                        // Create all functiongroups
                        List<uint> replaceDataIdn = new List<uint>();
                        // replaceDataIdn and replaceDataParam are filled by FillReplaceData from
                        // all four channel blocks of each group marked for replacement.
                        // funcCustomTypeTable maps each group to its extended parameter, for the
                        // custom types attached in the second loop.
                        List<ReplaceFgParam> replaceDataParam = new List<ReplaceFgParam>();
                        Hashtable funcCustomTypeTable = new Hashtable();
                        for (int i = 0; i < subDev.NbrOfFunctionGroups; i++)
                        {
                            // The explicit cast expects every entry of _FunctionsGroups below
                            // NbrOfFunctionGroups to be a FunctionGroupItem; any other entry
                            // throws InvalidCastException.
                            FunctionGroupItem fgItem = (FunctionGroupItem)subDev._FunctionsGroups[i];
                            if (fgItem.bReplace)
                            {
                                FillReplaceData(replaceDataIdn, replaceDataParam, fgItem.PDIn);
                                FillReplaceData(replaceDataIdn, replaceDataParam, fgItem.PDOut);
                                FillReplaceData(replaceDataIdn, replaceDataParam, fgItem.DiagIn);
                                FillReplaceData(replaceDataIdn, replaceDataParam, fgItem.DiagOut);
                            }
                            IBuilderStringRef fgSectionSr = builder.AddStringRef(Sercos3Constants.LANG_EN, "FunctionGroup" + l.ToString() + "_" + i.ToString(), fgItem.stName);
                            //struct
                            IBuilderValueType structVal = builder.CreateValueType(STRUCTINOUTCHANNEL);
                            // IDNs and attributes are written as 16# followed by lower-case hex,
                            // so 32784 gives 16#8010; counts, widths and config words are plain
                            // decimal.
                            structVal.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + fgItem.EIDN.Bin.ToString("x"));
                            structVal.AddElementValue(SERCOS_PARAMETER_CONFIGFG, fgItem.uiConfigFG.ToString());
                            structVal.AddElementValue(SERCOS_PARAMETER_CONFIGWRITEABLE, fgItem.uiConfigWriteable.ToString());
                            structVal.AddElementValue(SERCOS_PARAMETER_OUTCHANNELNBR, fgItem.PDOut.uiChannelNbr.ToString());
                            structVal.AddElementValue(SERCOS_PARAMETER_OUTCHANNELWIDTH, fgItem.PDOut.uiChannelWidth.ToString());
                            structVal.AddElementValue(SERCOS_PARAMETER_OUTSERCOSATTRIBUTE, "16#" + fgItem.PDOut.ulSercosAttribute.ToString("x"));
                            structVal.AddElementValue(SERCOS_PARAMETER_INCHANNELNBR, fgItem.PDIn.uiChannelNbr.ToString());
                            structVal.AddElementValue(SERCOS_PARAMETER_INCHANNELWIDTH, fgItem.PDIn.uiChannelWidth.ToString());
                            structVal.AddElementValue(SERCOS_PARAMETER_INSERCOSATTRIBUTE, "16#" + fgItem.PDIn.ulSercosAttribute.ToString("x"));
                            IBuilderParameter2 staticParamObject = (IBuilderParameter2)paramSecFunctionGroup.AddParameter(Sercos3Constants.FUNCTIONGROUPSTARTID + i + 1, STRUCTINOUTCHANNEL, fgSectionSr, structVal);
                            staticParamObject.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                            staticParamObject.SetAttributeDownload(true);

                            // The extended struct repeats the group header, adds the replace and
                            // removable flags, and adds one nested data block per channel kind,
                            // each filled from the matching part of fgItem.
                            structVal = builder.CreateValueType(STRUCT_EXTENDED_FUNCTIONGROUP);
                            structVal.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + fgItem.EIDN.Bin.ToString("x"));
                            structVal.AddElementValue(SERCOS_PARAMETER_CONFIGWRITEABLE, fgItem.uiConfigWriteable.ToString());
                            structVal.AddElementValue(SERCOS_PARAMETER_CONFIGFG, fgItem.uiConfigFG.ToString());
                            structVal.AddElementValue(SERCOS_FUNCTIONGROUP_REPLACE, fgItem.bReplace.ToString());
                            structVal.AddElementValue(SERCOS_FUNCTIONGROUP_REMOVABLE, fgItem.bRemovable.ToString());
                            //nested stuct
                       
                            IBuilderValueType structData = builder.CreateValueType(STRUCT_FUNCTIONGROUPDATA);
                            structData.AddElementValue(SERCOS_PARAMETER_IDN, "16#"  + fgItem.PDOut.EIDN.Bin.ToString("x")); // output , input in v1.2 scheme
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, fgItem.PDOut.uiChannelNbr.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, fgItem.PDOut.uiChannelWidth.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, fgItem.PDOut.bConfigurableAsCC.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, fgItem.PDOut.bConfigurableOutsideContainer.ToString());
                            structVal.AddElementValue(SERCOS_FUNCTIONGROUP_PDOUT,structData);

                            structData = builder.CreateValueType(STRUCT_FUNCTIONGROUPDATA);
                            structData.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + fgItem.PDIn.EIDN.Bin.ToString("x")); // output , input in v1.2 scheme
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, fgItem.PDIn.uiChannelNbr.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, fgItem.PDIn.uiChannelWidth.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, fgItem.PDIn.bConfigurableAsCC.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, fgItem.PDIn.bConfigurableOutsideContainer.ToString());
                            structVal.AddElementValue(SERCOS_FUNCTIONGROUP_PDIN, structData);

                            structData = builder.CreateValueType(STRUCT_FUNCTIONGROUPDATA);
                            structData.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + fgItem.DiagOut.EIDN.Bin.ToString("x")); // output , input in v1.2 scheme
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, fgItem.DiagOut.uiChannelNbr.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, fgItem.DiagOut.uiChannelWidth.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, fgItem.DiagOut.bConfigurableAsCC.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, fgItem.DiagOut.bConfigurableOutsideContainer.ToString());
                            structVal.AddElementValue(SERCOS_FUNCTIONGROUP_DIAGOUT, structData);

                            structData = builder.CreateValueType(STRUCT_FUNCTIONGROUPDATA);
                            structData.AddElementValue(SERCOS_PARAMETER_IDN, "16#"  + fgItem.DiagIn.EIDN.Bin.ToString("x")); // output , input in v1.2 scheme
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, fgItem.DiagIn.uiChannelNbr.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, fgItem.DiagIn.uiChannelWidth.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, fgItem.DiagIn.bConfigurableAsCC.ToString());
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, fgItem.DiagIn.bConfigurableOutsideContainer.ToString());
                            structVal.AddElementValue(SERCOS_FUNCTIONGROUP_DIAGIN, structData);

                            // The monitoring block takes its input and output IDNs from
                            // IoMonitoring rather than from the channel blocks, plus its own
                            // container flag.
                            structData = builder.CreateValueType(STRUCT_FUNCTIONGROUPIOMONITORING);
                            structData.AddElementValue(SERCOS_PARAMETER_IDN_IN, "16#" +fgItem.IoMonitoring.EIDN_IN.Bin.ToString("x")); // output , input in v1.2 scheme
                            structData.AddElementValue(SERCOS_PARAMETER_IDN_OUT, "16#" +fgItem.IoMonitoring.EIDN_OUT.Bin.ToString("x") ); // output , input in v1.2 scheme
                            structData.AddElementValue(SERCOS_FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER, fgItem.IoMonitoring.bConfigurableOutsideContainer.ToString()); // output , input in v1.2 scheme
                            structVal.AddElementValue(SERCOS_FUNCTIONGROUP_IOMONITORING, structData);

                            // The extended struct uses FUNCTIONGROUPSTARTIDEXTENDED plus i plus 1
                            // and shares its section label with the basic struct. It is always
                            // read-only offline and is downloaded only when
                            // SercosIIIAdaption.DownloadExtendedFunctionsGroup is set.
                            IBuilderParameter2 extParamObject = (IBuilderParameter2)paramSecFunctionGroup.AddParameter(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + i + 1, STRUCT_EXTENDED_FUNCTIONGROUP, fgSectionSr, structVal);
                            extParamObject.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                            if ( SercosIIIAdaption.DownloadExtendedFunctionsGroup)
                            {
                                extParamObject.SetAttributeDownload(true);
                            }
                            else
                            {
                                extParamObject.SetAttributeDownload(false);
                            }
                          

                            // Hashtable.Add throws ArgumentException when the same item is added a
                            // second time.
                            funcCustomTypeTable.Add(fgItem, extParamObject);


                        }
                        // Add replace data
                        if ( replaceDataIdn.Count > 0)
                        {
                            // The replace section appears only when at least one IDN was
                            // collected. It holds two counts and three arrays, and all of them are
                            // downloaded.
                            IBuilderStringRef replaceDataSr = builder.AddStringRef(Sercos3Constants.LANG_EN, "Replacedata", "Replace Data");
                            IBuilderParameterSection replaceDataParamSec = conn2Mod.AddParameterSection(replaceDataSr);

                            IBuilderStringRef replaceNbrSr = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberReplacedFg", "Number of replaced function groups");
                            IBuilderValueType replaceNbrVal = builder.CreateValueType(PREFIX_STD_DWORD);
                            replaceNbrVal.SetDefaultValue(replaceDataIdn.Count.ToString());
                            IBuilderParameter2 replaceNbrP = (IBuilderParameter2)replaceDataParamSec.AddParameter(Sercos3Constants.NUMBEROFREPLACEDFG, PREFIX_STD_DWORD, replaceNbrSr, replaceNbrVal);
                            replaceNbrP.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                            replaceNbrP.SetAttributeDownload(true);

                            IBuilderStringRef replaceFgSr = builder.AddStringRef(Sercos3Constants.LANG_EN, "ReplacedFgEIDN", "Replaced function groups");
                            // Array bounds run from 0 to the count minus 1, and values use
                            // upper-case hex through the X format. Two IDNs, 16 and 42, give
                            // std:ARRAY [0..1] OF DWORD with the default [16#10,16#2A].
                            string arrayreplacement = String.Format("std:ARRAY [0..{0}] OF DWORD", (replaceDataIdn.Count - 1).ToString());
                            IBuilderValueType replaceFgVal = builder.CreateValueType(arrayreplacement);
                            string fgArrayVal = "[";
                            bool bFirst = true;
                            foreach (uint idn in replaceDataIdn)
                            {
                                if (bFirst)
                                {
                                    bFirst = false;
                                }
                                else
                                {
                                    fgArrayVal += ",";
                                }
                                fgArrayVal += "16#" + idn.ToString("X");
                            }
                            fgArrayVal += "]";
                            replaceFgVal.SetDefaultValue(fgArrayVal);
                            IBuilderParameter2 replaceFgP = (IBuilderParameter2)replaceDataParamSec.AddParameter(Sercos3Constants.REPLACEDFGEIDN, arrayreplacement, replaceFgSr, replaceFgVal);
                            replaceFgP.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                            replaceFgP.SetAttributeDownload(true);

                            IBuilderStringRef replaceFgParamNbrSr = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberReplacedFGParam", "Number of replaced function group params");
                            IBuilderValueType replaceFgParamNbrVal = builder.CreateValueType(PREFIX_STD_DWORD);
                            replaceFgParamNbrVal.SetDefaultValue(replaceDataParam.Count.ToString());
                            IBuilderParameter2 replaceFgParamNbrP = (IBuilderParameter2)replaceDataParamSec.AddParameter(Sercos3Constants.NUMBEROFREPLACEDPARAM, PREFIX_STD_DWORD, replaceFgParamNbrSr, replaceFgParamNbrVal);
                            replaceFgParamNbrP.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                            replaceFgParamNbrP.SetAttributeDownload(true);


                            arrayreplacement = String.Format("std:ARRAY [0..{0}] OF DWORD", (replaceDataParam.Count - 1).ToString());
                            string fgParamEIDNVal = "[";
                            string fgParamVal = "[";
                            bFirst = true;
                            // Both parameter arrays are built in one pass, so position n in the
                            // EIDN array and position n in the parameter array describe the same
                            // entry. For entries (32, 5) and (33, 7), the texts are [16#20,16#21]
                            // and [5,7].
                            foreach (ReplaceFgParam item in replaceDataParam)
                            {
                                if (bFirst)
                                {
                                    bFirst = false;
                                }
                                else
                                {
                                    fgParamEIDNVal += ",";
                                    fgParamVal += ",";
                                }
                                fgParamEIDNVal += "16#" + item.uiEidn.ToString("X");
                                fgParamVal += item.uiParam.ToString();
                            }

                            fgParamEIDNVal += "]";
                            fgParamVal += "]";


                            IBuilderStringRef replaceParamSr = builder.AddStringRef(Sercos3Constants.LANG_EN, "ReplacedParamFGEIDN", "Replaced function group params EIDN");
                            IBuilderValueType replaceParamVal = builder.CreateValueType( arrayreplacement );
                            replaceParamVal.SetDefaultValue(fgParamEIDNVal);
                            IBuilderParameter2 replaceParamP = (IBuilderParameter2)replaceDataParamSec.AddParameter(Sercos3Constants.REPLACEDFGPARAMEIDN, arrayreplacement, replaceParamSr, replaceParamVal);
                            replaceParamP.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                            replaceParamP.SetAttributeDownload(true);



                            // The parameter values use a WORD array of the same length as the
                            // DWORD EIDN array before it.
                            arrayreplacement = String.Format("std:ARRAY [0..{0}] OF WORD", (replaceDataParam.Count - 1).ToString());
                            IBuilderStringRef replaceParamFgSr = builder.AddStringRef(Sercos3Constants.LANG_EN, "ReplacedParamFG", "Replaced function group params");
                            IBuilderValueType replaceParamFgVal = builder.CreateValueType(arrayreplacement);
                            replaceParamFgVal.SetDefaultValue(fgParamVal );
                            IBuilderParameter2 replaceParamFgP = (IBuilderParameter2)replaceDataParamSec.AddParameter(Sercos3Constants.REPLACEDFGPARAM, arrayreplacement, replaceParamFgSr, replaceParamFgVal);
                            replaceParamFgP.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                            replaceParamFgP.SetAttributeDownload(true);

                        }

                        // Input and output counters start at 0 for each module and are passed by
                        // reference into every CreateInputOutputs call, so they accumulate across
                        // all function groups of the module. Their final values become the start
                        // address parameters below. The call order within a group sets the
                        // numbering: diagnosis input before process input, and diagnosis output
                        // before process output.
                        int startNbrInputs = 0; 
                        int startNbrOutputs = 0; 
                        for (int m = 0; m < subDev.NbrOfFunctionGroups; m++) 
                        {
                            FunctionGroupItem fgItem = (FunctionGroupItem)subDev._FunctionsGroups[m];
                            // A fresh EIDN is used so that setting its SE field leaves the
                            // function group's own EIDN unchanged.
                            EIDN eidn = new EIDN();
                            eidn.Bin = fgItem.EIDN.Bin;
                            eidn.uiSE = 2;  // necessary because EIDN.CompareWithoutSI also compares the SE Attribute
                            bool bAvailableOutput = true;
                            bool bAvailableInput = true;
                            bool bAvailableIO = true;
                            bool bAvailableIoDiag = true;
                            bool bIoMonitoring = false;
                            // The first phase 2 parameter with the same IDN carries the group's
                            // availability bits in the first byte of its default. Bit 0 clears
                            // bAvailableOutput, bit 1 clears bAvailableInput, bit 2 sets
                            // bIoMonitoring, bit 3 clears bAvailableIoDiag and bit 4 clears
                            // bAvailableIO. For example, 0x05 clears output availability and turns
                            // monitoring on, and bit 4 is clear, so the search ends there.
                            for (int u = 0; u < subDev._ParamsPhase2.Count; u++)
                            {
                                IDNITEM siditem = subDev._ParamsPhase2[u] as IDNITEM;
                                if (siditem.EIDN.CompareWithoutSI(eidn))
                                {
                                    // ConvertStringToArray turns the text default into bytes using
                                    // the parameter size. A null or empty result ends the search
                                    // with every flag left at its initial value.
                                    byte[] byData = SercosPropritaryParameterSet.ConvertStringToArray(siditem.stDefault, siditem.ulSize);
                                    if (byData == null || byData.Length <= 0)
                                    {
                                        break;
                                    }
                                    if ((byData[0] & 0x01) != 0)
                                    {
                                        bAvailableOutput = false;
                                    }
                                    if ((byData[0] & 0x02) != 0)
                                    {
                                        bAvailableInput = false;
                                    }
                                    if ((byData[0] & 0x04) != 0)
                                    {
                                        bIoMonitoring = true;
                                    }
                                    if ((byData[0] & 0x08) != 0)
                                    {
                                        bAvailableIoDiag = false;
                                    }
                                    // Only when bit 4 is set does the code go on to clear
                                    // bAvailableIO. Either way, the search stops at this first
                                    // matching parameter.
                                    if ((byData[0] & 0x10) == 0)
                                    {
                                        break;
                                    }

                                    bAvailableIO = false;

                                    break;
                                }

                            }
                            // Each group gets its own section, keyed by module index followed by
                            // group index and labelled with the group name.
                            IBuilderStringRef functionGroupSectionSR = builder.AddStringRef(Sercos3Constants.LANG_EN, "FunctionGroupSection" + l.ToString() + m.ToString(), fgItem.stName);
                            IBuilderParameterSection fGSection = conn2Mod.AddParameterSection(functionGroupSectionSR);

                            string idInProgram = fgItem.stName;
                            // Diagnosis input is passed bAvailableIO and diagnosis output
                            // bAvailableIoDiag. Process input and output are passed false when the
                            // group's config word has the matching disable bit, and the
                            // availability from the phase 2 bits otherwise. Diagnosis channels use
                            // the fixed names from strings, while process channels use the group
                            // name.
                            CreateInputOutputs(builder, fGSection, conn2Mod, fgItem.DiagIn, l, m, ref startNbrInputs, "DiagIn", strings.RealtimeDiagIn, ChannelType.Input, bAvailableIO);
                            CreateInputOutputs(builder, fGSection, conn2Mod, fgItem.DiagOut, l, m, ref startNbrOutputs, "DiagOut", strings.RealtimeDiagOut, ChannelType.Output, bAvailableIoDiag);

                            CreateInputOutputs(builder, fGSection, conn2Mod, fgItem.PDIn, l, m, ref startNbrInputs, "Input", idInProgram, ChannelType.Input, ((fgItem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) != 0) ? false : bAvailableInput);
                            CreateInputOutputs(builder, fGSection, conn2Mod, fgItem.PDOut, l, m, ref startNbrOutputs, "Output", idInProgram, ChannelType.Output, ((fgItem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) != 0) ? false : bAvailableOutput);



                            // With monitoring on, one extra input entry is created per block of up
                            // to 8 channels, as long as inputs are neither disabled nor
                            // unavailable. 20 input channels give widths 8, 8 and 4, each with a
                            // channel count of 1, and they continue the same running input
                            // counter.
                            if (bIoMonitoring)
                            {
                                // create ioInputs for every 8 channels
                                if ((fgItem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
                                {
                                    if (bAvailableInput)
                                    {
                                        for (int nbr = fgItem.PDIn.uiChannelNbr; nbr > 0; nbr -= 8)
                                        {
                                            FunctionGroupData PDInIO = new FunctionGroupData();
                                            PDInIO.uiChannelWidth = (nbr > 8) ? (ushort)8 : (ushort)nbr;
                                            PDInIO.uiChannelNbr = 1;
                                            CreateInputOutputs(builder, fGSection, conn2Mod, PDInIO, l, m, ref startNbrInputs, strings.RealtimeIoMonitoring, strings.RealtimeIoMonitoring, ChannelType.Input, true);
                                        }
                                    }
                                }
                                if ((fgItem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                                {
                                    if (bAvailableOutput)
                                    {
                                        // The output channel count is split into blocks of 8 in
                                        // the same way, unless outputs are disabled or
                                        // unavailable.
                                        for (int nbr = fgItem.PDOut.uiChannelNbr; nbr > 0; nbr -= 8)
                                        {
                                            FunctionGroupData PDOutIO = new FunctionGroupData();
                                            PDOutIO.uiChannelWidth = (nbr > 8) ? (ushort)8 : (ushort)nbr;
                                            PDOutIO.uiChannelNbr = 1;
                                            CreateInputOutputs(builder, fGSection, conn2Mod, PDOutIO, l, m, ref startNbrInputs, strings.RealtimeIoMonitoring, strings.RealtimeIoMonitoring, ChannelType.Input, true);
                                        }
                                    }
                                }
                            }
                            // add custom types
                            if (funcCustomTypeTable.Contains(fgItem))
                            {
                                IBuilderParameter2 bParaCustomType = funcCustomTypeTable[fgItem] as IBuilderParameter2;
                                if (bParaCustomType != null)
                                {
                                    System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                                    System.Xml.XmlTextWriter xmlFunctiongroupData = new System.Xml.XmlTextWriter(stringWriter);
                                    xmlFunctiongroupData.WriteStartElement("FunctionGroupData");
                                    AddCustomFunctionGroupData(xmlFunctiongroupData, fgItem.PDIn, SERCOS_FUNCTIONGROUP_PDIN);
                                    AddCustomFunctionGroupData(xmlFunctiongroupData, fgItem.PDOut, SERCOS_FUNCTIONGROUP_PDOUT);
                                    AddCustomFunctionGroupData(xmlFunctiongroupData, fgItem.DiagIn, SERCOS_FUNCTIONGROUP_DIAGIN);
                                    AddCustomFunctionGroupData(xmlFunctiongroupData, fgItem.DiagOut, SERCOS_FUNCTIONGROUP_DIAGOUT);
                                
                                    xmlFunctiongroupData.WriteEndElement();
                                    xmlFunctiongroupData.Close();
                                    XmlDocument functionGroupCustomTypeDocument = new XmlDocument();
                                    functionGroupCustomTypeDocument.LoadXml(stringWriter.ToString());
                                    (bParaCustomType as IBuilderAddCustomType).AddCustomType(functionGroupCustomTypeDocument.DocumentElement);
                      
                                }
                            }
                        }

                        // Variables for the count of parameters
                        IBuilderParameterSection sectionStartAddresses = conn2Mod.AddParameterSection(paramFgGroupSR);
                        // The accumulated counters are stored as DWORD parameters at
                        // INPUTSTARTADDRESS and OUTPUTSTARTADDRESS, labelled NumberInputs and
                        // NumberOutputs respectively. After them, AddParametersSlaveOrModule adds
                        // the module's own parameters to the same connector, as it did for the
                        // device on the base connector.
                        IBuilderValueType sectionValIn = builder.CreateValueType(PREFIX_STD_DWORD);
                        sectionValIn.SetDefaultValue(startNbrInputs.ToString());
                        IBuilderParameter2 paParamCountIn = (IBuilderParameter2)sectionStartAddresses.AddParameter(Sercos3Constants.INPUTSTARTADDRESS, PREFIX_STD_DWORD,
                                numberOfIOInputsSR, sectionValIn);
                        paParamCountIn.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                        paParamCountIn.SetAttributeDownload(true);
                        paParamCountIn.SetAttributeFunctional(false);
                        paParamCountIn.SetDescription(numberOfIOInputsSR);
                        sectionValIn = builder.CreateValueType(PREFIX_STD_DWORD);
                        sectionValIn.SetDefaultValue(startNbrOutputs.ToString());
                        IBuilderParameter2 paParamCountOut = (IBuilderParameter2)sectionStartAddresses.AddParameter(Sercos3Constants.OUTPUTSTARTADDRESS, PREFIX_STD_DWORD,
                                numberOfInputsSR, sectionValIn);
                        paParamCountOut.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                        paParamCountOut.SetAttributeDownload(true);
                        paParamCountOut.SetAttributeFunctional(false);
                        paParamCountOut.SetDescription(numberOfInputsSR);

                        // Add Slave Parameter
                        AddParametersSlaveOrModule(builder, conn2Mod, subDev);
                        // Add xml Link to device
                        if (dev.bIsSlave)
                        {
                            // subDevInfo exists only for slaves, so only their module devices get
                            // the XML file reference that the main device info already holds.
                            subDevInfo.AddFileRef(Sercos3Constants.FILEKEY_COMMON_XML, deviceXml);
                        }
                    }

                    // sercos devicedescription
                    builder.BuildDeviceDescription(stream);
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
