// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscCompiledCode2 : PELTELOR.ElreVia.Core.LanguageModel.IRiscCompiledCode, PELTELOR.ElreVia.Core.ICompiledCode
    {
        uint CurrentOffset { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IRiscCompiledCodeEntry> InstructionList { get; }

        string DefineLabel(string stLabel);

        void UseLabel(string stLabel);

        void Generate(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou);

        void AppendEntry(PELTELOR.ElreVia.Core.LanguageModel.IRiscCompiledCodeEntry cceNew);
    }
}
