// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class GetVariablesRequest
    {
        public static object TaskReference { get; set; }

        public static object IecVarsOnly { get; set; }

        public static object Input { get; set; }

        public static object LocalVariables { get; set; }

        public static object InputOutputAndParameters { get; set; }
        public static object Local { get; set; }

        public static object ReadInterfaceVariables { get; set; }

        public static object VisuElement { get; set; }

        public static object InterfaceVariablesOnly { get; set; }
    }
}
