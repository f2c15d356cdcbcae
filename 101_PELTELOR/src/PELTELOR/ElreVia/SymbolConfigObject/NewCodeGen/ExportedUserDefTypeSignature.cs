/*
 * Exports a structure or function block. AddMembers resolves the base signature first, then adds
 * variable members, then the callable methods. Methods are added only when the model includes
 * executables, the POU is a function block and sub-signatures exist. Each method is registered
 * with the model as an executable signature before its members are ensured.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// A structure or function block: its variables and properties, its base type and, for
    /// function blocks, its callable methods.
    /// </summary>
    internal sealed class ExportedUserDefTypeSignature : AbstractExportedUserDefTypeSignature
    {
        private AbstractExportedUserDefTypeSignature _baseSignature;
        /// <summary>
        /// Stays null until the first method is added, so a type without methods shares
        /// NO_EXECUTABLE_MEMBERS.
        /// </summary>
        private IList<ExportedExecutableTypeMember> _exportedExecutables;

        internal ExportedUserDefTypeSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature)
        {
        }

        internal override AbstractExportedUserDefTypeSignature BaseSignature
        {
            get { return _baseSignature; }
        }

        internal override IList<ExportedExecutableTypeMember> ExportedExecutables
        {
            get { return _exportedExecutables ?? NO_EXECUTABLE_MEMBERS; }
        }

        protected override void AddMembers()
        {
            ISignature6 baseSignature = Model.GetBaseSignature(Signature);
            if (baseSignature != null)
            {
                _baseSignature = Model.EnsureTypesPresent(baseSignature);
            }

            AddVariableMembers(true);

            if (Model.IncludeExecutables && Signature.POUType == Operator.FunctionBlock && Signature.SubSignatures != null)
            {
                // The matcher is looked up with the "()" suffix. The consistency checker skips
                // configured names ending in that same suffix.
                var subSigMatcher = Model.ConfiguredTypes.GetMemberMatcher(Signature, "()");
                foreach (ISignature subsig in Signature.SubSignatures.Where(Model.IsCallableMethod))
                {
                    // Unless unconfigured executables are included, a method is kept only if the
                    // matcher accepts its name. With no matcher at all, no method is kept.
                    if (!Model.IncludeUnconfiguredExecutables && (subSigMatcher == null || !subSigMatcher(subsig.Name)))
                    {
                        continue;
                    }
                    if (_exportedExecutables == null)
                    {
                        _exportedExecutables = new List<ExportedExecutableTypeMember>();
                    }
                    var exec = new ExportedExecutableSignature(Model, (ISignature6)subsig, this, subsig.OrgName);
                    Model.AddExportedExecutableSignature(exec);
                    exec.EnsureMembersAndSubTypes();
                    // The member index is the count before adding, so methods are numbered 0, 1, 2
                    // in sub-signature order.
                    _exportedExecutables.Add(new ExportedExecutableTypeMember(this, exec, _exportedExecutables.Count, subsig.OrgName, this));
                }
            }
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
