/*
 * Declares twenty single-letter enum values, G through Z, numbered 0 to 19 in order.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions
{
    public enum Parameters
    {
        G,
        H,
        I,
        J,
        K,
        L,
        M,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Y,
        Z,
    }
}
