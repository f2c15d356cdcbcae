// A view the application page can show (its tabs); a red border marks one with errors.
namespace EvreZo.Inverter.BrilaVia.View
{
    public class ViewType
    {
        public bool ShowRedBorder { get; set; }
    }
}
