// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public interface IDescriptions
    {
        PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsDevice[] Devices { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsModule> Modules { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsGroup> Groups { get; }
    }
}
