// A progress callback that tells its listeners when its state changes.
namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IProgressCallbackNotifyEvents
    {
    }
}
