/*
 * Name lookup: one identifier yields variables, signatures and a scope through three out
 * parameters.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    interface IScopeWrapper
    {
        void FindDeclaration(string identifier, out IVariable[] vars, out ISignature[] sigs, out IScopeWrapper scope);
    }

}
