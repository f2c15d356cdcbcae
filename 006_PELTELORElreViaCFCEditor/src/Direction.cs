/*
 * Four sides something can come from, plus None.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
    enum Direction { FromLeft, FromTop, FromRight, FromBottom, None }
}
