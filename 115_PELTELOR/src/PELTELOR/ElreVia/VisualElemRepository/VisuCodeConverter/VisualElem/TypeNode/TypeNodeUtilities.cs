// Where a type node of an element stands in
// the code generated for it: the instance of its root node (an instance used by several nodes),
// the animation node it belongs to, its access path.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class TypeNodeUtilities
    {
        private const string ANIMATION = "Animation";

        private static ITypeNode Root(ITypeNode tn)
        {
            while (tn.Parent != null)
                tn = tn.Parent;
            return tn;
        }

        private static ITypeNode AnimationParent(ITypeNode tn)
        {
            for (ITypeNode parent = tn.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.Attributes != null && parent.Attributes.HasAttribute(ANIMATION))
                    return parent;
            }
            return null;
        }

        /// <summary>A node below a root node that is not an animation: it lives in the instance of its root.</summary>
        public static bool BelongsToMultipleUsageNode(ITypeNode tn)
        {
            return tn.Parent != null && AnimationParent(tn) == null;
        }

        public static string GetRootNodeInstanceName(IConverterContext converterContext, ITypeNode tn)
        {
            return converterContext.IdentifierGenerator.GetNormalizedIdentifier(Root(tn).Name, IdentifierType.Variable);
        }

        public static bool BelongsToAnimationNode(ITypeNode tn)
        {
            return AnimationParent(tn) != null;
        }

        public static string GetAnimationParentNodeInstanceName(IConverterContext converterContext, ITypeNode tn)
        {
            return GetBasicTypeNodePath(converterContext, AnimationParent(tn));
        }

        /// <summary>The access path of the node: the identifiers of the names from its root down to it.</summary>
        public static string GetBasicTypeNodePath(IConverterContext converterContext, ITypeNode tn)
        {
            List<string> parts = new List<string>();
            for (ITypeNode node = tn; node != null; node = node.Parent)
                parts.Insert(0, converterContext.IdentifierGenerator.GetNormalizedIdentifier(node.Name, IdentifierType.Variable));
            return string.Join(".", parts);
        }
    }
}
