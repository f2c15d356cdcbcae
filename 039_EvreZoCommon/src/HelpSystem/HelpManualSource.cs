/*
 * Selects which help source IHelpSystemManager.ShowHelp opens; values run 0 to 4 in declaration
 * order.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.HelpSystem
{
    [TypeGuid("{5467F058-7B75-47A5-ABA5-40D84DC86CED}")]
    public enum HelpManualSource
        : int
    {

        AC30Manual,
        ElreviaManual,
        AutoGenWebPage,
        AC30HwManualDtoJ,
        AC30HwManualKtoN
    }
}
