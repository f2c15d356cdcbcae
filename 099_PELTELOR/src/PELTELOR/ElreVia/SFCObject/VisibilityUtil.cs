/*
 * Asks the language model whether a variable is hidden for the flags. It returns false when the
 * manager lacks ILanguageModelManager17.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// The language model's hiding checks.
	/// </summary>
	internal static class VisibilityUtil
	{
		internal static bool IsHiddenVariable(ISignature signature, IVariable var, GUIHidingFlags flags)
		{
			ILanguageModelManager17 lmm = APEnvironment.LanguageModelMgr as ILanguageModelManager17;
			return lmm != null && lmm.IsHiddenVariable(var, flags);
		}
	}
}
