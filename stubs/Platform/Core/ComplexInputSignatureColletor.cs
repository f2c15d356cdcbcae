// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class ComplexInputSignatureColletor
    {
        /// <summary>The complex inputs (function blocks with the attribute 'ComplexInput') of the libraries the language model holds.</summary>
        public static VisualElementInputSignatureWrapper[] GetAvailableInputs()
        {
            var inputs = new List<VisualElementInputSignatureWrapper>();
            foreach (IPreCompileContext context in SystemInstances.LanguageModelMgr.AllPreCompileContexts(false, true))
            {
                if (context == null || string.IsNullOrEmpty(context.LibraryPath))
                    continue;
                foreach (ISignature signature in context.AllSignatures)
                    if (signature.HasAttribute("ComplexInput"))
                        inputs.Add(new VisualElementInputSignatureWrapper { Library = context.LibraryPath, Signature = signature, Name = signature.Name, Valid = signature.POUType == Operator.FunctionBlock });
            }
            return inputs.ToArray();
        }
    }
}
