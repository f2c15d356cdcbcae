// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public interface IMailbox
    {
        ICoE CoE { get; }
        object VoE { get; }

        PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IEoE EoE { get; }

        object FoE { get; }

        PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IQuameVik QuameVik { get; }
    }
}
