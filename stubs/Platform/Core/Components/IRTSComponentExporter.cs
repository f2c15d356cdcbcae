// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IRTSComponentExporter
    {
        object MessageCategory { get; set; }

        uint LibVersion { get; set; }

        bool UseCAAGuidelines { get; set; }

        bool GenerateC { get; set; }

        bool GenerateM4 { get; set; }

        string Namespace { get; set; }

        string ProjectName { get; set; }

        string ProjectDirectory { get; set; }

        void Run(ICompileContext comcon, ISignature[] arg1);
    }
}
