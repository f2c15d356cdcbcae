// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICallStackEntry2 : ICallStackEntry
    {
        IDataLocationInformation LocationInformation { get; }

        ulong StackPointer { get; }
    }
}
