// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Declarations
{
    public enum ST_StandardTaskInfoFlags
    {
        FixedTask
    }
}
