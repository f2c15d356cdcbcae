/*
 * Holds a language-model variable together with the string InheritedFrom. Both are readonly and
 * set once by the internal constructor.
 */
namespace PELTELOR.ElreVia.InputAssistant
{
    internal class VariableInfo
    {
        public readonly PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable;
        public readonly string InheritedFrom;

        internal VariableInfo(PELTELOR.ElreVia.Core.LanguageModel.IVariable variable, string stInheritedFrom)
        {
            this.Variable = variable;
            this.InheritedFrom = stInheritedFrom;
        }
    }
}
