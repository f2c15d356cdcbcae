/*
 * Generates a global variable list from the declared variables. All variables go into one Global
 * declaration list, which is wrapped with the attribute and message statements from
 * CreateDeclaration. This becomes the Interface of a global variable list object created under
 * this object's name and Guid and added to the language model.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    [DebuggerDisplay("GVL: {Name}")]
    internal class GVL : BasePOU
    {
        internal GVL(string name, Guid lmGuid)
            : base(name, lmGuid)
        {
            // no special...
        }

        internal void SetGlobalInitSlot(int slot)
        {
            // The name-only attribute is removed first so that a later call replaces an earlier
            // slot. For example, calling with 5 and then 7 should leave only "7", as long as the
            // sorted set treats attributes with the same name as equal.
            _attributes.Remove(new Attribute(CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT));
            _attributes.Add(new Attribute(CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT, slot.ToString()));
        }

        private ILMGlobVarlist CreateGVL(ILanguageModelBuilder3 lmBuilder)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");

            ILMGlobVarlist result = lmBuilder.CreateGlobVarlist(Name, LanguageModelGuid);
            result.InhibitOnlineChange = InhibitOnlineChange;
            result.Interface = GenerateInterface(lmBuilder);
            
            return result;
        }

        private ISequenceStatement GenerateInterface(ILanguageModelBuilder3 lmBuilder)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");

            ISequenceStatement2 varBlock = lmBuilder.CreateSequenceStatement(null);
            foreach (Variable var in _variables)
            {
                ISequenceStatement decl = GetVariableDeclaration(lmBuilder, var);

                varBlock.AddStatement(decl);
            }

            // Unlike GeneralPOU, which gives each variable its own list, every variable here
            // shares one list flagged Global.
            IVariableDeclarationListStatement varList =
                lmBuilder.CreateVariableDeclarationListStatement(null, VarFlag.Global, varBlock);

            
            return CreateDeclaration(lmBuilder, varList);
        }

        internal override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");
            Debug.Assert(languageModel != null, "languageModel != null");

            ILMGlobVarlist gvl = CreateGVL(lmBuilder);
            Debug.Assert(gvl != null, "gvl != null");

            languageModel.AddGlobalVariableList(gvl);
        }
    }
}
