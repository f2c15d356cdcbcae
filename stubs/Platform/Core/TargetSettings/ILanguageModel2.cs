// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ILanguageModel2 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel
    {
        void AddStaticMemorySegment(System.Guid appGuid, int offset, int size);
    }
}
