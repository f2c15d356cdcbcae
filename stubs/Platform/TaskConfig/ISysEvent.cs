// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ISysEvent
    {
        string FunctionToCallName { get; set; }

        string Description { get; }

        string Eventname { get; }

        bool Active { get; set; }

        string ParameterStruct { get; }

        string Library { get; }

        short Position { get; set; }

        bool IsEqualEvent(ISysEvent sysevent);

        string GetCallCounterVariable();

        string GetEventResultVariable();
    }
}
