/*
 * Declares a Visit overload for each of five exported top-level variable kinds, so an implementer
 * handles each kind separately, and C# chooses the overload by the argument's compile-time type.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{

    interface IExportedTopLevelVariableVisitor
    {
        void Visit(ExportedCallPropertyVariable exportedCallPropertyVariable);
        void Visit(ExportedVariablePropertyVariable exportedVariablePropertyVariable);
        void Visit(ExportedVariable exportedVariable);
        void Visit(ExportedStaticVariable exportedCallPropertyVariable);
        void Visit(ExportedExecutableVariable exportedExecutableVariable);
    }

}
