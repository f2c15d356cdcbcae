// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class TypeNodeUtilities
    {
        public static bool BelongsToMultipleUsageNode(PELTELOR.ElreVia.VisualElem.ITypeNode arg0)
        {
            throw new System.NotImplementedException();
        }

        public static string GetRootNodeInstanceName(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.VisualElem.ITypeNode arg1)
        {
            throw new System.NotImplementedException();
        }

        public static bool BelongsToAnimationNode(PELTELOR.ElreVia.VisualElem.ITypeNode arg0)
        {
            throw new System.NotImplementedException();
        }

        public static string GetAnimationParentNodeInstanceName(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.VisualElem.ITypeNode arg1)
        {
            throw new System.NotImplementedException();
        }

        public static string GetBasicTypeNodePath(PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, PELTELOR.ElreVia.VisualElem.ITypeNode arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
