// Sets whether a repository content draws
// with converted code.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class AssignUseConvertedCodeAction : AssignGenericAction<bool>
    {
        public AssignUseConvertedCodeAction(RepositoryContent content, bool bConvertedCodeMode)
            : base(content, content.ConvertedCodeDrawingMode, bConvertedCodeMode, (c, b) => c.ConvertedCodeDrawingMode = b)
        {
        }
    }
}
