// Stand-in for the platform's utilities: the location of a device parameter (device path,
// connector, parameter id, path of the sub element, visible name) and its text form, which Parse
// reads back; a text that is not in that form (an IEC expression) gives null.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.Utilities
{
    public class ParamLoc
    {
        private const string PREFIX = "{param}";
        private const char SEPARATOR = '|';

        public static ParamLoc Parse(string stVariable)
        {
            if (stVariable == null || !stVariable.StartsWith(PREFIX, StringComparison.Ordinal))
                return null;
            string[] parts = stVariable.Substring(PREFIX.Length).Split(SEPARATOR);
            int nConnector = 0;
            uint uiParameter;
            if (parts.Length != 5 || (parts[1] != "" && !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out nConnector))
                || !uint.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out uiParameter))
                return null;
            return new ParamLoc(new DPath(parts[0]), parts[1] == "" ? (int?)null : nConnector, uiParameter, new DPath(parts[3]), parts[4]);
        }

        public ParamLoc(DPath devicePath, int? connID, uint parameterId, DPath elemPath, string visibleParamName)
        {
            DevicePath = devicePath;
            ConnectorId = connID;
            ParameterId = parameterId;
            SubElemPath = elemPath;
            VisibleParamName = visibleParamName;
        }

        public string VisibleParamName { get; set; }

        public DPath DevicePath { get; set; }

        public DPath SubElemPath { get; set; }

        public uint ParameterId { get; set; }

        public int? ConnectorId { get; set; }

        public override string ToString()
        {
            return PREFIX + string.Join(SEPARATOR.ToString(), DevicePath,
                ConnectorId.HasValue ? ConnectorId.Value.ToString(CultureInfo.InvariantCulture) : "",
                ParameterId.ToString(CultureInfo.InvariantCulture), SubElemPath, VisibleParamName);
        }
    }
}
