// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Breakpoints
{
    public interface ISentinel
    {
        int ChildCount { get; }

        object Name { get; }

        void AddItem(GenericObject2 typesEntry);

        object GetChild(int i);

        void FillInitCode(ISequenceStatement2 initCode, object lMHelp);

        void FillDeclarations(List<object> declarations, string arg1);
    }
}
