/*
 * Two grouping choices, AND and OR; an unassigned value defaults to AND, which is 0.
 */
namespace Hadron.Bindings
{
    public enum QualityGroupingLogic
    {
        AND,
        OR
    }
}
