// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public interface ISlots
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.DeviceTypeSlotsModulePdoGroup> ModulePdoGroup { get; }

        SlotType[] Slot { get; }

        string SlotGroupIndexIncrement { get; }

        string SlotIndexIncrement { get; }

        string SlotGroupPdoIncrement { get; }

        string SlotPdoIncrement { get; }

        string MaxSlotGroupCount { get; }

        string MaxSlotCount { get; }
    }
}
