// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface INewSignature
    {
        System.Guid ObjectGuid { get; }

        System.Guid MessageGuid { get; }

        string Name { get; }

        string LibraryPath { get; }
    }
}
