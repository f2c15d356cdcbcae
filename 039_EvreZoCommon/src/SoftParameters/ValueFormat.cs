/*
 * Real value formats for precision 0 to 4, numbered implicitly from 0 in that order.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [TypeGuid("{750F4F3E-FC3C-420F-A928-4A5CC30341A1}")]
    public enum ValueFormat
    {
        REAL_PRECISION_0,
        REAL_PRECISION_1,
        REAL_PRECISION_2,
        REAL_PRECISION_3,
        REAL_PRECISION_4
    }
}
