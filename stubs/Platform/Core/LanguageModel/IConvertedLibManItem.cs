// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConvertedLibManItem
    {
        string Path { get; }

        System.Guid ProjectConverterFactoryGuid { get; }
    }
}
