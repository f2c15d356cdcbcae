/*
 * Write levels, each pinned to an explicit value from 0 to 5 so reordering keeps the numbers.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [TypeGuid("{9D2CE03D-8ED5-4836-926A-845B25693276}")]
    public enum WriteLevel
    {
        NOT = 0,
        CONFIG = 1,
        STOPPED = 2,
        ALWAYS = 3,
        Operational = 4,
        PreOperational = 5
    }
}
