/*
 * Wraps one language model together with the helper used to build content for it. The first
 * constructor creates the model from the builder for the given application and object guids. It
 * passes the project Id as the library name only when the project is a library, and an empty
 * string otherwise. The second constructor wraps a model and helper that already exist. AddContent
 * hands programs to the model, and CreateProgramBuilder makes fresh program builders tied to the
 * helper's builder.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    class LanguageModelContainer
    {
        private readonly ILanguageModel _result;
        private readonly LanguageModelHelper _helper;

        internal LanguageModelContainer(ILanguageModelBuilder3 lmBuilder, Guid applicationGuid, Guid objectGuid, int projectHandle)
        {
            Debug.Assert(lmBuilder != null);

            // Determine if the project is a library
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            // The handle has to resolve to a project, because the project's Library flag and Id
            // are read right after.
            Debug.Assert(project != null);
            string projectNameAsLibrary = project.Library ? project.Id : String.Empty;

            _helper = new LanguageModelHelper(lmBuilder);

            _result = lmBuilder.CreateLanguageModel(applicationGuid, Guid.Empty, objectGuid, projectNameAsLibrary);
        }

        internal LanguageModelContainer(ILanguageModel result, LanguageModelHelper lmHelp)
        {
            Debug.Assert(result != null);
            Debug.Assert(lmHelp != null);

            _result = result;
            _helper = lmHelp;
        }

        internal ILanguageModel Result
        {
            get { return _result; }
        }

        internal LanguageModelHelper LMHelp
        {
            get { return _helper; }
        }

        internal void AddContent(BasePOU pou)
        {
            Debug.Assert(pou != null);
            // Programs receive the helper's builder along with the model.
            pou.AddToLanguageModel(_helper.Builder, _result);
        }

        internal void AddContent(IHasVarDeclaration pou)
        {
            Debug.Assert(pou != null);
            // This overload passes null instead of a builder.
            pou.AddToLanguageModel(null, _result);
        }

        internal IProgramBuilder CreateProgramBuilder(string name, Guid lmGuid)
        {
            Debug.Assert(name != null);

            // The model's LanguageModelObject serves as the message guid by default.
            return CreateProgramBuilder(name, lmGuid, _result.LanguageModelObject);
        }

        internal IProgramBuilder CreateProgramBuilder(string name, Guid lmGuid, Guid gdMessage)
        {
            Debug.Assert(name != null);

            // Each call creates a new builder, initializes it with the helper's builder and the
            // given guids, and returns it with its name already set.
            IProgramBuilder pob = APEnvironment.CreateProgramBuilder();
            pob.Initialize(_helper.Builder, lmGuid, gdMessage);
            pob.Name = name;
            return pob;
        }
    }
}
