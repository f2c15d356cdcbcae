// Stand-in for the platform's ICallStackEntry interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICallStackEntry
    {
        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation LocationPOU { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation LocationInstance { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocationInformation LocationInformation { get; }

        ulong StackPointer { get; }

        bool Equals(object obj);
    }
}
