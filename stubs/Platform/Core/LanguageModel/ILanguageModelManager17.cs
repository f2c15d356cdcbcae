// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager17 : ILanguageModelManager16
    {
        event CompileEventHandler BeforeLocation;

        event CompileEventHandler AfterLocation;

        bool IsExcludedFromBuild(object projectHandle, object objectGuid);

        bool IsHiddenSignature(ISignature sign, GUIHidingFlags flags);

        bool IsHiddenVariable(IVariable variable, GUIHidingFlags flags);

        /// <summary>Forgets all language models, compile and download contexts.</summary>
        void ClearAll();

        /// <summary>The messages of the last compile of the application.</summary>
        PELTELOR.ElreVia.Core.Messages.IMessage[] GetCompilerMessages(System.Guid applicationGuid);
    }
}
