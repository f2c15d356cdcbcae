// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModel
    {
        PELTELOR.ElreVia.Core.Objects.IUndoManager UndoManager { get; }

        System.Windows.Forms.UserControl SymbolConfigEditor { get; }

        PELTELOR.ElreVia.Core.Objects.INodesWithUnusedNormalVariables NodesWithUnusedNormalVariables { get; }

        PELTELOR.ElreVia.Core.Objects.INodesWithUnusedIOs NodesWithUnusedIOs { get; }

        object LastSeenCompileContext { get; }

        object Symbols { get; }

        bool ShowUnusedFromProject { get; }

        bool ShowUnusedFromLibs { get; }

        bool ShowAttributeExported { get; }

        bool LanguageModelUpToDate { get; }

        object AllExportedTypesCount { get; }

        void Insert(int arg0, string iD, string arg2, System.Collections.ArrayList languageTexts);

        void Remove(int iPos);

        void GetArrayBorders(PELTELOR.ElreVia.Core.LanguageModel.IArrayDimension d, PELTELOR.ElreVia.Core.LanguageModel.ISignature contextSignature, out int lower_border, out int upper_border);

        void AddMessage(string stReason, object error);

        object GetTypeSignature(PELTELOR.ElreVia.Utilities.SignatureType fromCompiler, string typeId, string fullQualifiedBaseType);
    }
}
