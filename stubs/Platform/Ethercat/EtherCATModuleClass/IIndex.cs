// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public interface IIndex
    {
        string Value { get; }

        bool DependOnSlotGroup { get; }

        bool DependOnSlotGroupSpecified { get; }

        bool DependOnSlot { get; }

        bool DependOnSlotSpecified { get; }
    }
}
