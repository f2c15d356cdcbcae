using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// A callable (the body of a POU or a method): its inputs and outputs are its members and its
    /// parameter set; clients call it through the generated call glue function by its index.
    /// </summary>
    internal sealed class ExportedExecutableSignature : AbstractExportedUserDefTypeSignature
    {
        /// <summary>The exported POU or type the callable belongs to.</summary>
        internal readonly ExportElement ContainingSignature;

        internal int ExecutableIndex { get; private set; }

        internal ExportedParameterSet ParameterSet { get; private set; }

        internal ExportedExecutableSignature(SymbolConfigDataModel model, ISignature6 signature, ExportElement containingSignature, string name)
            : base(model, signature, name, "T_" + containingSignature.Name + "_" + name)
        {
            ContainingSignature = containingSignature;
            ParameterSet = new ExportedParameterSet(new AbstractExportedTypeMember[0]);
        }

        internal void SetCallableIndex(int index)
        {
            ExecutableIndex = index;
        }

        /// <summary>A callable can be called through the variable access only when each parameter can be passed.</summary>
        internal bool ParameterSetAllowsCallViaIecVarAccess
        {
            get { return ParameterSet.All(p => p.IsSuitableAsCallParameter); }
        }

        /// <summary>The inputs may be written and the outputs read; each is a parameter.</summary>
        protected override void AddMembers()
        {
            foreach (IVariable variable in Signature.All ?? new IVariable[0])
            {
                SymbolAccess access;
                if (variable.GetFlag(VarFlag.VAR_INPUT) || variable.GetFlag(VarFlag.VAR_IN_OUT))
                {
                    access = SymbolAccess.Write;
                }
                else if (variable.GetFlag(VarFlag.VAR_OUTPUT))
                {
                    access = SymbolAccess.Read;
                }
                else
                {
                    continue;
                }
                var member = new ExportedParameterTypeMember(this, (IVariable4)variable, ExportedVars.Count, access, this);
                ExportedVars.Add(member.NeedsDereference ? member.Dereference() : member);
            }
            ParameterSet = new ExportedParameterSet(ExportedVars.ToList());
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
