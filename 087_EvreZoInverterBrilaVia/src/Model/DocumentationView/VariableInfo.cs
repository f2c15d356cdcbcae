// A variable of a signature for the documentation view, with the block it is inherited from.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
    internal class VariableInfo
    {
        public readonly IVariable Variable;
        public readonly string InheritedFrom;

        internal VariableInfo(IVariable variable, string stInheritedFrom)
        {
            Variable = variable;
            InheritedFrom = stInheritedFrom;
        }
    }
}
