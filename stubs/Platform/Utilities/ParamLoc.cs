// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ParamLoc
    {
        public static PELTELOR.ElreVia.Utilities.ParamLoc Parse(string stVariable)
        {
            throw new System.NotImplementedException();
        }

        public ParamLoc(PELTELOR.ElreVia.Utilities.DPath devicePath, int? connID, uint parameterId, PELTELOR.ElreVia.Utilities.DPath elemPath, string visibleParamName)
        {
        }
        public string VisibleParamName { get; set; }

        public PELTELOR.ElreVia.Utilities.DPath DevicePath { get; set; }

        public PELTELOR.ElreVia.Utilities.DPath SubElemPath { get; set; }

        public uint ParameterId { get; set; }

        public int? ConnectorId { get; set; }
    }
}
