// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Resources
{
    public delegate void ToolTipCommentSizeCallback(out int? nCommentWidth, out int? nCommentHeight);
}
