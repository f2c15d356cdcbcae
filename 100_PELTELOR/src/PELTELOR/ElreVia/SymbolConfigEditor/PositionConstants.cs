/*
 * Defines two adjacent long marker values, one for signatures and one for variables that are not
 * available.
 */
namespace PELTELOR.ElreVia.SymbolConfigEditor
{
  internal static class PositionConstants
  {
    public const long NotAvailableSignature = 0xFFFFFFFFFF00;
    public const long NotAvailableVariable = 0xFFFFFFFFFF00 + 1;


  }
} // namespace
