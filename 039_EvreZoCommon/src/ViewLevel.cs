/*
 * Operator view levels numbered 0 to 2, as listed and selected by IViewLevelManager.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [TypeGuid("{EF725068-89EE-42D3-A18B-F9634462D3DD}")]
    [StorageVersion("3.5.1.0")]
    public enum ViewLevel
        : int
    {
        OPERATOR = 0,
        TECHNICIAN = 1,
        ENGINEER = 2
    }
}
