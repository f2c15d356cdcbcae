/*
 * Answers recipe-loading questions about missing variables or unknown file entries by showing a
 * Yes/No prompt that lists the affected names. Loading continues only when the user picks Yes, and
 * No is preselected as the default answer.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.RecipeManObject
{
  class MessageServiceLoadCallback : IRecipeLoadingCallback
  {
    public bool ContinueWhenVariablesMissing(IRecipeDefinitionObject recipeDefinition, IRecipe2 recipe,
      IEnumerable<IRecipeVariable3> missingVars)
    {
      List<string> names = new List<string>();
      foreach (IRecipeVariable var in missingVars)
        names.Add(var.VariableName);
      return Prompt(Strings.ValuesForVariablesMissing_Prompt, "RecipeManObject_ValuesForVariablesMissing_Prompt", names);
    }

    public bool ContinueWhenUnknownEntries(IRecipeDefinitionObject recipeDefinition, IRecipe2 recipe,
      IEnumerable<string> unknownEntries)
    {
      return Prompt(Strings.UnknownEntriesInFile_Prompt, "RecipeManObject_UnknownEntriesInFile_Prompt", unknownEntries);
    }

    bool Prompt(string stPrefix, string msgKey, IEnumerable<string> values)
    {
      StringBuilder sbText = new StringBuilder();
      sbText.Append(stPrefix);
      sbText.AppendLine();
      sbText.AppendLine();
      int iCount = 0;
      foreach (string stVarName in values)
      {
        // At most eleven names are listed, because counts 0 through 10 pass this check. A twelfth
        // name writes "<...>" instead and stops the list.
        if (iCount++ > 10)
        {
          sbText.AppendLine(" • <...>");
          break;
        }
        sbText.AppendLine(string.Format(" • {0}", stVarName));
      }
      sbText.AppendLine();
      sbText.AppendLine(Strings.Continue_Prompt);
      return APEnvironment.MessageService.Prompt(sbText.ToString(), PromptChoice.YesNo, PromptResult.No,
        msgKey) == PromptResult.Yes;
    }
  } // class MessageServiceLoadCallback

} // namespace
