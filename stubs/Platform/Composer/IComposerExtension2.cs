// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IComposerExtension2 : IComposerExtension
    {

        IEnumerable<IInsertDeclSpec> InsertDeclSpecs { get; }

        void SetDefaultModuleInstanceData(ISec delegateSec, IModuleInstanceObject mio);

        void SetComposerHelperClass(IComposerHelper arg0);
    }
}
