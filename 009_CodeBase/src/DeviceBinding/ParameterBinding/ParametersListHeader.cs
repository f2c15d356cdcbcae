using System.Globalization;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>
    /// This class helps to read the header information of a fixed parameter list defined by a ELREVIA device.
    /// </summary>
    public class ParametersListHeader
    {
        private const string CountElementName = "Count";
        private const string MaxCountElementName = "MaxCount";
        private const string DefaultParameterIdElementName = "DefaultParameterId";
        private const string FirstParameterIdElementName = "FirstParameterId";

        private ParametersListHeader()
        {
        }

        /// <summary>
        /// Gets or sets the fixed number of parameters.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets the maximum number of parameters that can be added when the device is discovered for drivers if it is the case.
        /// </summary>
        public int MaxCount { get; set; }

        /// <summary>
        /// Gets the out of range value that is displayed to the user.
        /// </summary>
        public long DefaultParameterId { get; set; }

        /// <summary>
        /// Gets the first available parameter identification. The list contains parameters with sequential ids starting with this value.
        /// </summary>
        public long FirstParameterId { get; set; }

        /// <summary>
        /// Gets the connector identification.
        /// </summary>
        public int ConnectorId { get; private set; }

        /// <summary>
        /// Gets the header identification.
        /// </summary>
        private long HeaderId { get; set; }

        /// <summary>
        /// Gets a parameters list header from a provided connector.
        /// </summary>
        /// <param name="connector">The connector reference.</param>
        /// <param name="parameterListHeaderId">The parameter list header identification.</param>
        /// <returns>A ParametersListHeader instance. Null (Nothing in VB.NET) in case of not found that parameter identification
        /// in the connector parameters.
        /// </returns>
        public static ParametersListHeader GetParametersListHeader(PELTELOR.ElreVia.DeviceObject.IConnector connector, long parameterListHeaderId)
        {
            // Returns null when the header parameter is missing, and callers dereference the
            // result without a check.
            PELTELOR.ElreVia.DeviceObject.IParameter parameter = connector.HostParameterSet.GetParameter(parameterListHeaderId);

            if (parameter != null)
            {
                // All four sub-elements must exist and hold invariant-culture integers, or the
                // indexer or Parse throws.
                return new ParametersListHeader()
                {
                    HeaderId = parameterListHeaderId,
                    Count = int.Parse(parameter.SubElements[CountElementName].Value, CultureInfo.InvariantCulture),
                    MaxCount = int.Parse(parameter.SubElements[MaxCountElementName].Value, CultureInfo.InvariantCulture),
                    DefaultParameterId = long.Parse(parameter.SubElements[DefaultParameterIdElementName].Value, CultureInfo.InvariantCulture),
                    FirstParameterId = long.Parse(parameter.SubElements[FirstParameterIdElementName].Value, CultureInfo.InvariantCulture),
                    ConnectorId = connector.ConnectorId
                };
            }

            return null;
        }

        /// <summary>
        /// Writes back all four header fields, for example after Count changes. ConnectorId and
        /// HeaderId must come from GetParametersListHeader.
        /// </summary>
        public void Save(DeviceEditorWrapper deviceEditor)
        {
            string count = Count.ToString(CultureInfo.InvariantCulture);
            string maxCount = MaxCount.ToString(CultureInfo.InvariantCulture);
            string defaultParamId = DefaultParameterId.ToString(CultureInfo.InvariantCulture);
            string firstParamId = FirstParameterId.ToString(CultureInfo.InvariantCulture);

            deviceEditor.SetDataElementValue(count, ConnectorId, HeaderId, CountElementName);
            deviceEditor.SetDataElementValue(maxCount, ConnectorId, HeaderId, MaxCountElementName);
            deviceEditor.SetDataElementValue(defaultParamId, ConnectorId, HeaderId, DefaultParameterIdElementName);
            deviceEditor.SetDataElementValue(firstParamId, ConnectorId, HeaderId, FirstParameterIdElementName);
        }
    }
}
