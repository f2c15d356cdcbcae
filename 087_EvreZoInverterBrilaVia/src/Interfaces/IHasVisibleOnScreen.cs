// A parameter that is shown on the screen (the CFC parameters of the selected toolbox item).
namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IHasVisibleOnScreen
    {
        bool VisibleOnScreen { get; set; }
    }
}
