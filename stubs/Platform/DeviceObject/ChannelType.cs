// Stand-in for the platform's device object: the IO channel kind of a parameter. The parts spell
// the same kinds in several ways; each spelling names one value.
namespace PELTELOR.ElreVia.DeviceObject
{
    public enum ChannelType
    {
        None,
        Input,
        Output,
        OutputReadOnly,
        ParameterArrayIn,
        ParameterArrayOut,
        Invalid,
        AsynchronousInputs,
        SynchronousInputs,
        SynchronousOutputs,
        MessageChannel,
        DigitalInput,
        AnalogInput,
        DigitalOutput,
        State,

        NONE = None,
        none = None,
        CT_NONE = None,
        NoChannel = None,
        ixNone = None,
        ctDefault = None,
        Default = None,
        Parameter = None,
        unknown = None,
        Unspecified = None,
        INPUT = Input,
        CT_INPUT = Input,
        input = Input,
        In = Input,
        ixIn = Input,
        OUTPUT = Output,
        CT_OUTPUT = Output,
        output = Output,
        Out = Output,
        ixOut = Output
    }
}
