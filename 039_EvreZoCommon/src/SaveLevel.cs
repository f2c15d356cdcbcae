/*
 * Save levels numbered 0 to 3: not, normal, auto and product.
 */
namespace EvreZo.Common
{
    public enum SaveLevel
        : int
    {
        NOT = 0,
        NORMAL = 1,
        AUTO = 2,
        PRODUCT = 3
    }
}
