// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class TypeNodeUtilities
    {
        public static bool BelongsToMultipleUsageNode(ITypeNode arg0)
        {
            throw new NotImplementedException();
        }

        public static string GetRootNodeInstanceName(IConverterContext converterContext, ITypeNode arg1)
        {
            throw new NotImplementedException();
        }

        public static bool BelongsToAnimationNode(ITypeNode arg0)
        {
            throw new NotImplementedException();
        }

        public static string GetAnimationParentNodeInstanceName(IConverterContext converterContext, ITypeNode arg1)
        {
            throw new NotImplementedException();
        }

        public static string GetBasicTypeNodePath(IConverterContext converterContext, ITypeNode arg1)
        {
            throw new NotImplementedException();
        }
    }
}
