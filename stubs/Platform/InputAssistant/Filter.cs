// Stand-in for the platform's input assistant variable filter (the scope that a variables
// category shows). The FILTER_* names of the dialog's scope list are the same filters.
namespace PELTELOR.ElreVia.InputAssistant
{
    public enum Filter
    {
        Default,
        InPut,
        OutPut,
        InOutPut,
        Program,
        Globals,
        IN,
        Device,
        NonDevice,
        Constant,

        FILTER_NONE = Default,
        FILTER_LOCAL = Program,
        FILTER_GLOBAL = IN,
        FILTER_INPUT = InPut,
        FILTER_OUTPUT = OutPut,
        FILTER_EXTERN = Globals,
        FILTER_PARAMETER = InOutPut,
        FILTER_CONSTANT = Constant,
        FILTER_ADDRESS = NonDevice
    }
}
