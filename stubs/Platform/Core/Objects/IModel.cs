// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModel
    {
        IUndoManager UndoManager { get; }

        UserControl SymbolConfigEditor { get; }

        INodesWithUnusedNormalVariables NodesWithUnusedNormalVariables { get; }

        INodesWithUnusedIOs NodesWithUnusedIOs { get; }

        object LastSeenCompileContext { get; }

        object Symbols { get; }

        bool ShowUnusedFromProject { get; }

        bool ShowUnusedFromLibs { get; }

        bool ShowAttributeExported { get; }

        bool LanguageModelUpToDate { get; }

        object AllExportedTypesCount { get; }

        void Insert(int arg0, string iD, string arg2, ArrayList languageTexts);

        void Remove(int iPos);

        void GetArrayBorders(IArrayDimension d, ISignature contextSignature, out int lower_border, out int upper_border);

        void AddMessage(string stReason, object error);

        object GetTypeSignature(SignatureType fromCompiler, string typeId, string fullQualifiedBaseType);
    }
}
