/*
 * Four time formats named by seconds precision 0 to 3, numbered implicitly from 0.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [TypeGuid("{8C26CB3D-A50C-408C-A52A-1C5961AE1185}")]
    public enum TimeFormat
    {
        TIME_SECONDS_PRECISION_0,
        TIME_SECONDS_PRECISION_1,
        TIME_SECONDS_PRECISION_2,
        TIME_SECONDS_PRECISION_3
    }
}
