// A task or page whose texts the localisation service takes from the configuration.
namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface ILocalizable
    {
        string Name { get; set; }
        string Description { get; set; }
        string HelpText { get; set; }
        string HelpKeyword { get; set; }
    }
}
