// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SourcePositionTool
    {
        public static object InvalidPosition { get; set; }

        public static object EmptyPositionPragma { get; set; }

        public static SourcePositionTool CreateForVariable(IRecipeVariable rvar, object name)
        {
            throw new NotImplementedException();
        }

        public static SourcePositionTool CreateForRecipeName(IRecipe recipe)
        {
            throw new NotImplementedException();
        }

        public static SourcePositionTool CreateForRecipe(IRecipe recipe, int i)
        {
            throw new NotImplementedException();
        }

        public SourcePositionTool(long nPosition)
        {
        }
        public long Position { get; set; }

        public string PositionPragma { get; set; }

        public VariablePositionInfo VariableInfo { get; set; }

        public string GetContent(IRecipeDefinitionObject2 arg0)
        {
            throw new NotImplementedException();
        }

        public string GetPositionText(IRecipeDefinitionObject2 arg0)
        {
            throw new NotImplementedException();
        }
    }
}
