using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Central wrappers around the language model's hiding checks.
    /// </summary>
    internal static class VisibilityUtil
    {

        #region Internal methods
        
        /// <summary>
        /// Kapselt den API-Aufruf, so dass koenfig alle Aufrufe ueber diese Methode laufen.
        /// </summary>
        internal static bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags)
        {
            return APEnvironment.LanguageModelMgr.IsHiddenSignature(signature, flags);
        }


        /// <summary>
        /// Kapselt den API-Aufruf, so dass koenfig alle Aufrufe ueber diese Methode laufen.
        /// </summary>
        internal static bool IsHiddenVariable(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IVariable var, PELTELOR.ElreVia.Core.LanguageModel.GUIHidingFlags flags)
        {
            // Without a signature only the variable and flags are checked.
            if (signature != null)
                return APEnvironment.LanguageModelMgr.IsHiddenVariable(signature, var, flags);
            else
                return APEnvironment.LanguageModelMgr.IsHiddenVariable(var, flags);
        }

        /// <summary>
        /// Kapselt den API-Aufruf, so dass koenfig alle Aufrufe ueber diese Methode laufen.
        /// </summary>
        internal static bool IsHiddenVariable(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IVariable var, PELTELOR.ElreVia.Core.LanguageModel.GUIHidingFlags flags, ISignature signCurrent)
        {
            // The cast is not checked; a manager not implementing ILanguageModelManager24 leads to
            // a NullReferenceException.
            if (signature != null)
                return (APEnvironment.LanguageModelMgr as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager24).IsHiddenVariable(signature, var, flags, signCurrent);
            else
                return APEnvironment.LanguageModelMgr.IsHiddenVariable(var, flags);
        }

        #endregion
    }
}
