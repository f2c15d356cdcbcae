// Stand-in for the platform (declared from what its callers use): which variables of a
// visualization's interface a visual interface service returns. The callers read each kind by name;
// All is every kind.
namespace PELTELOR.ElreVia.VisualObject
{
    [System.Flags]
    public enum GetVariablesRequest
    {
        Input = 1,
        InputOutputAndParameters = 2,
        Local = 4,
        TaskReference = 8,
        IecVarsOnly = 16,
        VisuElement = 32,
        ReadInterfaceVariables = 64,
        InterfaceVariablesOnly = 128,
        LocalVariables = Local,
        All = Input | InputOutputAndParameters | Local | TaskReference | VisuElement
    }
}
