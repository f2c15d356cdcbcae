// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public interface IEeprom
    {
        bool AssignToPdi { get; }

        bool AssignToPdiSpecified { get; }

        object[] Items { get; }

        ItemsChoiceType2[] ItemsElementName { get; }
    }
}
