/*
 * Turns a process-data channel's bit width into a value type name and has the builder create that
 * type. Widths of 8, 16 and 32 map to local bitfield types. Other multiples of 8 become byte
 * arrays, and any other width becomes a single BIT. The factory supplies the converter's display
 * name and file filter, creates a new converter on each call, and builds the SDDML schema version
 * string. Sercos3SubDevice only holds lists of pluggable modules and extra interface names.
 */
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    #region Sercos3DeviceDescriptionConverter
    public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4
    {
        public partial class InOutType
        {
            public static IBuilderValueType CreateInOutType(uint uiChannelNumber, uint uiChannelWidth, IBuilder builder, out string svalueType)
            {
                // Width 1 is tested first, so it never reaches the multiple-of-8 branch.
                if (uiChannelWidth == 1)
                {
                    svalueType = Sercos3DeviceDescriptionConverter.PREFIX_STD + ":" + "BIT";
                }
                else if (0 == (uiChannelWidth % 8))
                {
                    switch (uiChannelWidth)
                    {
                        case 0:
                            // A width of 0 lands here because 0 % 8 is 0. The method returns null
                            // with an empty type name and never calls the builder, so callers must
                            // check for null.
                            svalueType = string.Empty;
                            return null;
                        case 8:
                            svalueType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + BITFIELDBYTE;
                            break;
                        case 16:
                            svalueType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + BITFIELDWORD;
                            break;
                        case 32:
                            svalueType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + BITFIELDDWORD;
                            break;
                        default:
                            // Only builders that also implement IBuilder4 can register a named
                            // array type; all others get an inline array type string.
                            IBuilder4 builderExtended = builder as IBuilder4;
                            if (builderExtended != null)
                            {
                                // Getting a new unique name for each call keeps two arrays of the
                                // same width from clashing as registered types.
                                string typeName = "ARRAY_" + builderExtended.GetNewUniqueTypeName();

                                // The upper bound counts bytes from zero. For example, 24 bits
                                // gives 24 / 8 - 1 = 2, which is an array of three bytes.
                                builderExtended.AddArrayType(typeName, "std:BYTE", 0, (int)uiChannelWidth / 8 - 1);
                                svalueType = PREFIX_LOCAL_TYPES + ":" + typeName;
                            }
                            else
                            {
                                // Without IBuilder4 the array is spelled out inline, for example
                                // 40 bits gives "std:ARRAY [0..4] OF BYTE".
                                svalueType = "std:" + string.Format("ARRAY [0..{0:D}] OF BYTE", uiChannelWidth / 8 - 1);
                            }
                            break;
                    }
                }
                else
                {
                    // Widths that are neither 1 nor a multiple of 8, such as 12, fall back to a
                    // single BIT.
                    svalueType = Sercos3DeviceDescriptionConverter.PREFIX_STD + ":" + "BIT";
                }
                return builder.CreateValueType(svalueType);
            }
        }
    }
    #endregion

    #region Sercos3DeviceDescriptionConverterFactory
    [TypeGuid("{CDDE0374-9EFD-401e-93C8-F19443FB60ED}")]
    public class Sercos3DeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory, IDeviceDescriptionXmlConverter
    {
        #region IDeviceDescriptionConverterFactory Members

        public string Name
        {
            get
            {
                return strings.Sercos3DeviceDescriptionConverter_Name;
            }
        }

        public string FileFilter
        {
            get
            {
                return strings.Sercos3DeviceDescriptionConverter_Filter;
            }
        }

        /// <summary>
        /// Factory method - creates a new Sercos3 device description converter.
        /// </summary>
        /// <returns>A converter object that implements the IDeviceDescriptionConverter interface.</returns>
        public IDeviceDescriptionConverter Create()
        {
            return new Sercos3DeviceDescriptionConverter();
        }

        #endregion

        #region IDeviceDescriptionXmlConverter Members
        /// <summary>
        /// Get the SDDML version. it contains version + revision.
        /// result looks like this: SDDML_V1.2.1
        /// </summary>
        public string SchemaVersion
        {
            get
            {
                SDDML.SDDML_VersionType version = new SDDML.SDDML_VersionType();
                string sResult = "SDDML_V" + version.MajorRevision + "." + version.MinorRevision;
                // A zero work revision is left out, so version 1.2.0 yields "SDDML_V1.2".
                if (version.WorkRevision == 0)
                    return sResult;

                return sResult + "." + version.WorkRevision;
            }
        }
        #endregion
    }
    #endregion

    #region class Sercos3SubDevice
    public class Sercos3SubDevice
    {
        /// <summary>
        /// Both lists start empty, so readers can iterate them without a null check unless a caller
        /// assigns null.
        /// </summary>
        public List<PluggableModule> _listPluggableModules = new List<PluggableModule>();
        public List<string> _listAdditionalInterfaces = new List<string>();
    }
    #endregion
}
