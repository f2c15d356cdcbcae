// A page of the drive tool's wizard.
namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IViewModel
    {
        string Name { get; set; }
    }
}
