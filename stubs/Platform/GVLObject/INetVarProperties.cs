// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.GVLObject
{
    public interface INetVarProperties
    {
        string ListIdentifier { get; set; }

        bool PackVariables { get; set; }

        string ProtocolName { get; set; }

        bool TransmitCyclic { get; set; }

        string TaskName { get; set; }

        string Interval { get; set; }

        bool Checksum { get; set; }

        bool Acknowledge { get; set; }

        string EventVariable { get; }

        bool TransmitOnEvent { get; }

        string MinimumGap { get; }

        bool TransmitOnChange { get; }

        bool HasEqualSettings(INetVarProperties nwProps);

        bool GetParameterValue(string name, ref string value);
        bool Enabled { get; }
    }
}
