// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public enum ModuleTypeMailboxCoEInitCmdTransition
    {
        PS,
        SO,
        SP,
        OP,
        OS
    }
}
