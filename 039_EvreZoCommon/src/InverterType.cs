/*
 * Drive types, numbered explicitly 0 to 7; the AC30 variants take 0 to 3 and the short names 4 to
 * 7.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [TypeGuid("{F721861B-C9AD-46D5-8615-6F7979B23B8A}")]
    public enum InverterType
        : int
    {
        AC30V = 0,
        AC30PD = 1,
        AC30EIPS = 2,
        AC30PNIO = 3,
        Ax = 4,
        Gx = 5,
        Yx = 6,
        Sx = 7
    }
}
