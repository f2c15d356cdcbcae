// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public interface ICoE
    {
        ModuleTypeMailboxCoEInitCmd[] InitCmd { get; }
        bool DiagHistory { get; }

        bool DiagHistorySpecified { get; }

        bool SdoInfo { get; }

        bool SdoInfoSpecified { get; }
    }
}
