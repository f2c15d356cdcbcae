// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator6 : ICodegenerator5
    {
        bool SupportsTryCatch { get; }

        bool IsIntermediateResult(IExpression expr);

        void GenerateFramePointer();

        void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq);
    }
}
