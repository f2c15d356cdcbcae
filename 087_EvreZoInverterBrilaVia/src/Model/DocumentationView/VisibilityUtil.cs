// The language model's hiding checks for the documentation view; without flags, hidden is what is
// hidden for any reason.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
    internal static class VisibilityUtil
    {
        internal static bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags = GUIHidingFlags.All)
        {
            return ((ILanguageModelManager17)SystemInstances.LanguageModelMgr).IsHiddenSignature(signature, flags);
        }

        internal static bool IsHiddenVariable(IVariable variable, GUIHidingFlags flags = GUIHidingFlags.All)
        {
            return ((ILanguageModelManager17)SystemInstances.LanguageModelMgr).IsHiddenVariable(variable, flags);
        }
    }
}
