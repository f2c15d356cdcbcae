// The drive tool's CFC editor of the application (its wizard manager holds it).
namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface ICfcEditorManager
    {
    }
}
