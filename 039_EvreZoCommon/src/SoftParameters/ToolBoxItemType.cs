/*
 * Kinds of diagram toolbox items, numbered implicitly from 0, so inserting one shifts every later
 * value.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [TypeGuid("{756352C0-4F75-4AFC-8CF9-F9608AE22391}")]
    public enum ToolBoxItemType
    {
        Comment,
        Picture,
        BaseTerminalBlock,
        OptionTerminalBlock,
        ParameterGroup,
        Parameter
    }
}
