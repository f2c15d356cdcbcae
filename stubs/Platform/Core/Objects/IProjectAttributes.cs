// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectAttributes
    {
        System.Guid ReadOnly { get; }

        System.Guid ProvidesLanguageModel { get; }

        System.Guid Library { get; }
    }
}
