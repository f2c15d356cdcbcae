// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public interface IIndex
    {
        string Value { get; }

        object DependOnSlotGroup { get; }

        bool DependOnSlotGroupSpecified { get; }

        object DependOnSlot { get; }

        bool DependOnSlotSpecified { get; }
    }
}
