// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IECCodeConverter
{
    public enum ConversionFlags
    {
        UseCompatibilityFunctionBlockCode,
        UsePresentationLayer,
        IsInPlugin,
        UseMacrosForAccessingSpecialVariables,
        ReplacePlaceholderVariablesAndStructMembersWithComponentIndices,
        ReplacePlaceholderVariablesAndStructMembersWithConstants,
        SkipVarBlocksRelatedToTimeTasks,
        GenerateElreViaExtensionPlugin,
        GenerateExtension,
        EliminateStringFunctions,
        ExpandLibraryFunctionCallsInPous,
        GenerateVisualElementInterface,
        IecFp,
        RemoveTargetSystemFunctions,
        GenerateCSharp,
        PublishUtilities,
        RemoveThisPointerFromVisualElemInterfaces,
        GenerateAdditionalReferences,
        ExpandLibraryFunctionCalls,
        EliminatePaintCommands
    }
}
