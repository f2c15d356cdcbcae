/*
 * Common base for programs, functions and function blocks. Each of these adds one POU, built by
 * GeneralPOU.CreatePou, to the language model.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    internal abstract class POU : GeneralPOU
    {
        internal POU(string name, Guid lmGuid) : base(name, lmGuid)
        {
            
        }

        internal override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
        {
            System.Diagnostics.Debug.Assert(lmBuilder != null, "lmBuilder != null");
            System.Diagnostics.Debug.Assert(languageModel != null, "languageModel != null");

            var fb = CreatePou(lmBuilder);
            System.Diagnostics.Debug.Assert(fb != null, "fb != null");

            languageModel.AddPou(fb);
        }
    }
}
