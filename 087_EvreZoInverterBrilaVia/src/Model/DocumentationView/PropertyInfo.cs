// A property for the documentation view: its variable and the visibility of its getter and setter.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
    internal class PropertyInfo
    {
        internal PropertyInfo(IVariable variable, ISignature getterSignature, ISignature setterSignature)
        {
            Variable = variable;
            GetterVisibility = Common.ExtractVisibilityFlags(getterSignature);
            SetterVisibility = Common.ExtractVisibilityFlags(setterSignature);
        }

        internal IVariable Variable { get; }
        internal SignatureFlag GetterVisibility { get; }
        internal SignatureFlag SetterVisibility { get; }
    }
}
