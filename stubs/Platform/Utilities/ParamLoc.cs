// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class ParamLoc
    {
        public static ParamLoc Parse(string stVariable)
        {
            throw new NotImplementedException();
        }

        public ParamLoc(DPath devicePath, int? connID, uint parameterId, DPath elemPath, string visibleParamName)
        {
        }
        public string VisibleParamName { get; set; }

        public DPath DevicePath { get; set; }

        public DPath SubElemPath { get; set; }

        public uint ParameterId { get; set; }

        public int? ConnectorId { get; set; }
    }
}
