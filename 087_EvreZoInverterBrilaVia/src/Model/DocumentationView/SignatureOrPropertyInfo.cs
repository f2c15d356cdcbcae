// What a library item of the documentation view stands for: a signature or a property.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
    internal class SignatureOrPropertyInfo
    {
        internal SignatureOrPropertyInfo(ISignature signature)
        {
            Signature = signature;
        }

        internal SignatureOrPropertyInfo(PropertyInfo propertyInfo)
        {
            PropertyInfo = propertyInfo;
        }

        internal ISignature Signature { get; }
        internal PropertyInfo PropertyInfo { get; }
    }
}
