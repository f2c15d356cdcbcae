/*
 * Names four auto-indent modes: none, block, smart, and smart with code completion.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
    public enum AutoIndent
    {
        None,
        Block,
        Smart,
        SmartWithCodeCompletion
    }
}
