// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICallStackEntry2 : PELTELOR.ElreVia.Core.LanguageModel.ICallStackEntry
    {
        PELTELOR.ElreVia.Core.LanguageModel.IDataLocationInformation LocationInformation { get; }

        ulong StackPointer { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation LocationPOU { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation LocationInstance { get; }
    }
}
