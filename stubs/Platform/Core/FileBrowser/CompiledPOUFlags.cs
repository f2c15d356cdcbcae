// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.FileBrowser
{
    public class CompiledPOUFlags
    {
        public static object LocalVariables { get; set; }
    }
}
