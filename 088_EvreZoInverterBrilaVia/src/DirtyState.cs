/*
 * Names three states a value can take: clean, dirty or cancelled.
 */
namespace EvreZo.Inverter.BrilaVia
{
    enum DirtyState
    {
        Clean,
        Dirty,
        Cancelled
    }
}
