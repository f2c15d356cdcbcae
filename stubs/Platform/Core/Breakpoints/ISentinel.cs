// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Breakpoints
{
    public interface ISentinel
    {
        int ChildCount { get; }

        object Name { get; }

        void AddItem(PELTELOR.ElreVia.Core.Objects.GenericObject2 typesEntry);

        object GetChild(int i);

        void FillInitCode(PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 initCode, object lMHelp);

        void FillDeclarations(System.Collections.Generic.List<object> declarations, string arg1);
    }
}
