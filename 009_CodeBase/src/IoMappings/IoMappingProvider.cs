/*
 * Gathers the I/O channel mappings of devices and groups them by each device's meta object. For
 * every device, it walks the connectors, then each connector's host parameters, then each
 * parameter's data elements, and then each element's variable mappings. It creates one IoMapping
 * for each mapped variable. The byte address comes from the parameter's visible name, and the bit
 * address comes from the data element. The project-handle overload only fetches all devices of the
 * project from the object manager and passes them to the enumerable overload.
 */
namespace CodeBase.IoMappings
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using CodeBase.Extensions;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Read-only record of one mapped variable: the setters are private and the constructor is
    /// internal, so code outside this assembly can read these values but cannot create or change
    /// them.
    /// </summary>
    public class IoMapping
    {
        internal IoMapping(string variableName, int byteAddress, int bitAddress, ChannelType channelType, long positionId)
        {
            this.VariableName = variableName;
            this.Byte = byteAddress;
            this.Bit = bitAddress;
            this.ChannelType = channelType;
            this.PositionId = positionId;
        }

        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public string VariableName { get; private set; }

        /// <summary>
        /// Gets the byte address.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public int Byte { get; private set; }

        /// <summary>
        /// Gets the bit address.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public int Bit { get; private set; }

        /// <summary>
        /// Channel type of the host parameter that holds the mapped data element.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public ChannelType ChannelType { get; private set; }

        /// <summary>
        /// Language-model position id of the data element that carries this mapping.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public long PositionId { get; private set; }
    }

    public static class IoMappingProvider
    {
        public static Dictionary<IMetaObject, List<IoMapping>> GetIoMappings(int projectHandle)
        {
            return GetIoMappings(SystemInstances.ObjectMgr.GetAllDevices(projectHandle));
        }

        public static Dictionary<IMetaObject, List<IoMapping>> GetIoMappings(IEnumerable<IDeviceObject> deviceObjects)
        {
            Dictionary<IMetaObject, List<IoMapping>> result = new Dictionary<IMetaObject, List<IoMapping>>();

            foreach (var device in deviceObjects)
            {
                List<IoMapping> deviceMappings = new List<IoMapping>();

                // The list is stored before it is filled, so a device with no mapped variables
                // still appears with an empty list. A later device with the same meta object would
                // replace the earlier entry.
                result[device.MetaObject] = deviceMappings;

                foreach (var connector in device.Connectors.Cast<IConnector>())
                {
                    foreach (var parameter in connector.HostParameterSet.Cast<IParameter>())
                    {
                        foreach (var dataElement in parameter.SubElements.Cast<IDataElement7>())
                        {
                            foreach (var mapVar in dataElement.IoMapping.VariableMappings.Cast<IVariableMapping>())
                            {
                                // All elements of one parameter share the byte offset derived from
                                // the parameter's visible name. The bit offset is formatted as
                                // invariant text and parsed back, which turns whatever numeric
                                // type GetBitOffset returns into an int.
                                deviceMappings.Add(new IoMapping(mapVar.Variable, CommonCode.GetByteOffset(parameter.VisibleName), int.Parse(dataElement.GetBitOffset().ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), parameter.ChannelType, dataElement.LanguageModelPositionId));
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
