/*
 * Common base for data types such as structures and enumerations. It creates the data-type object
 * under this object's name and Guid, copies the online-change flag onto it, takes its interface
 * from the subclass and adds it to the language model.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    internal abstract class TypeBase : BasePOU
    {
        internal TypeBase(string name, Guid lmGuid)
            : base(name, lmGuid)
        {

        }

        private ILMDataType CreateType(ILanguageModelBuilder3 lmBuilder)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");

            ILMDataType result = lmBuilder.CreateDataType(Name, LanguageModelGuid);

            result.InhibitOnlineChange = InhibitOnlineChange;

            // Each subclass supplies the interface, already wrapped by CreateDeclaration with the
            // attribute and message statements.
            result.Interface = GenerateInterface(lmBuilder);
            return result;
        }

        protected abstract ISequenceStatement GenerateInterface(ILanguageModelBuilder3 lmBuilder);

        internal override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");
            Debug.Assert(languageModel != null, "languageModel != null");

            var type = CreateType(lmBuilder);
            Debug.Assert(type != null, "type != null");

            languageModel.AddDataType(type);
        }

    }
}
