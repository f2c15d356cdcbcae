/*
 * Declares string constants naming attributes that mark language-model type nodes. The attribute
 * provider collects every public static string field here by reflection, so a new constant here is
 * registered automatically.
 */
namespace PELTELOR.ElreVia.TextList
{
    abstract class Attributes
    {

        public static class NodeIdentificationAttributes
        {
            public const string ComboBoxIntegerAnalyzeNumVar = "ComboBoxIntegerAnalyzeNumVar";
            public const string VisuElemsVisuFbElemSimpleTextChanges = "VisuElemsVisuFbElemSimpleTextChanges";
            public const string VisuElemsWinControlsVisuFbElemTextFieldTextChanges = "VisuElemsWinControlsVisuFbElemTextFieldTextChanges";
            public const string AcceptsTextListEnum = "AcceptsTextListEnum";
        }
    }
}
