// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject  : IObject, ILanguageModelProvider
    {
        ITaskObject[] Tasks { get; }

        ITaskChecker Checker { get; }
    }
}
