// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SourcePositionTool
    {
        public static object InvalidPosition { get; set; }

        public static object EmptyPositionPragma { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SourcePositionTool CreateForVariable(PELTELOR.ElreVia.RecipeManObject.IRecipeVariable rvar, object name)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.SourcePositionTool CreateForRecipeName(PELTELOR.ElreVia.RecipeManObject.IRecipe recipe)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.SourcePositionTool CreateForRecipe(PELTELOR.ElreVia.RecipeManObject.IRecipe recipe, int i)
        {
            throw new System.NotImplementedException();
        }

        public SourcePositionTool(long nPosition)
        {
        }
        public long Position { get; set; }

        public string PositionPragma { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.VariablePositionInfo VariableInfo { get; set; }

        public string GetContent(PELTELOR.ElreVia.Core.Objects.IRecipeDefinitionObject2 arg0)
        {
            throw new System.NotImplementedException();
        }

        public string GetPositionText(PELTELOR.ElreVia.Core.Objects.IRecipeDefinitionObject2 arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
